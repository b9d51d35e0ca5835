// Stand-in for the Xiaomi login/pay web server (https://ADDRESS/xiaomi/client.php: CHECK_UID, GET_CPID) that also serves the update XML; listens on a 127.0.0.1 address with a self-signed certificate, its accounts are in stubs/world.json.
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class LoginServer : IDisposable
{
	public static JsonNode World = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubs", "world.json")));
	public static string UpdateXml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubs", "update.xml"));
	public static string Address;
	public static X509Certificate2 Certificate = CreateCertificate();
	static int sOrder;
	TcpListener mListener;
	string mAddress;

	public LoginServer(string address)
	{
		Address = mAddress = address;
		mListener = new TcpListener(IPEndPoint.Parse(address));
		mListener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	static X509Certificate2 CreateCertificate()
	{
		CertificateRequest request = new CertificateRequest("CN=127.0.0.1", ECDsa.Create(), HashAlgorithmName.SHA256);
		SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
		names.AddIpAddress(IPAddress.Loopback);
		request.CertificateExtensions.Add(names.Build());
		return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				using (TcpClient client = mListener.AcceptTcpClient())
				using (SslStream stream = new SslStream(client.GetStream()))
				{
					try
					{
						stream.AuthenticateAsServer(Certificate);
						Answer(stream);
					}
					catch (Exception)
					{
						// not TLS, or the client went away
					}
				}
			}
		}
		catch (Exception)
		{
			// closed
		}
	}

	void Answer(SslStream stream)
	{
		StreamReader reader = new StreamReader(stream);
		string path = reader.ReadLine().Split(' ')[1];
		int length = 0;
		// Only Content-Length sets the body size here; a chunked request body, which an HTTP/1.1
		// server must accept, is left unread.
		for (string line = reader.ReadLine(); !string.IsNullOrEmpty(line); line = reader.ReadLine())
		{
			if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
			{
				length = int.Parse(line.Substring(15));
			}
		}
		char[] content = new char[length];
		reader.ReadBlock(content, 0, length);
		var form = HttpUtility.ParseQueryString(new string(content));
		string operation = form["operation"], body = null;
		Console.WriteLine("[login server " + mAddress + "] " + path + " " + operation);
		if (path == "/xiaomi/update.xml")
		{
			body = UpdateXml;
		}
		else if (path == "/xiaomi/client.php" && operation == "CHECK_UID")
		{
			string session = (string)World["accounts"][form["uid"] ?? string.Empty];
			body = "{\"valid\":\"" + (session != null && session == form["session"] ? "true" : "false") + "\"}";
		}
		else if (path == "/xiaomi/client.php" && operation == "GET_CPID")
		{
			body = "{\"cpid\":\"xm" + DateTime.Now.ToString("yyyyMMddHHmmss") + Interlocked.Increment(ref sOrder) + "\"}";
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body ?? "not found");
		stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + (body == null ? "404 Not Found" : "200 OK") + "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
		stream.Write(bytes);
	}

	public void Dispose()
	{
		mListener.Stop();
	}
}
