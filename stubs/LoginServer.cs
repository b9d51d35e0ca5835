// Stand-in for the Xiaomi login/pay web server (http://ADDRESS/xiaomi/client.php: CHECK_UID, GET_CPID) that also serves the update XML; listens on a loopback address, its accounts are in stubs/world.json.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class LoginServer : IDisposable
{
	public static JsonNode World = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubs", "world.json")));
	public static string UpdateXml = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubs", "update.xml"));
	public static string Address;
	static int sOrder;
	HttpListener mListener = new HttpListener();
	string mAddress;

	public LoginServer(string address)
	{
		Address = mAddress = address;
		mListener.Prefixes.Add("http://" + address + "/");
		mListener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				Answer(mListener.GetContext());
			}
		}
		catch (Exception)
		{
			// closed
		}
	}

	void Answer(HttpListenerContext context)
	{
		var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
		string path = context.Request.Url.AbsolutePath, operation = form["operation"], body = null;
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
		context.Response.StatusCode = body == null ? 404 : 200;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	public void Dispose()
	{
		mListener.Close();
	}
}
