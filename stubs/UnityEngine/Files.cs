// Stand-in for the Unity engine (UnityEngine): files (Resources, PlayerPrefs) and the web (WWW, real HTTP, done when constructed; the device trusts the login server stand-in's certificate).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Writable and set to the binaries' folder here; in Unity it is read-only and names a
		/// per-user data folder.
		/// </summary>
		public static string persistentDataPath = AppContext.BaseDirectory;
	}

	public class TextAsset : Object
	{
		public byte[] bytes;

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}
	}

	// the files of Resources/ beside the binaries, named without their extension
	public static class Resources
	{
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			if (file == null)
			{
				return null;
			}
			// Any non-.wav file becomes a TextAsset and the AudioClip holds no sound; Unity would
			// load an image as a texture.
			return file.EndsWith(".wav") ? new AudioClip { name = Path.GetFileName(path) } : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
		}
	}

	// kept in a file of the persistent data folder
	public static class PlayerPrefs
	{
		static string File()
		{
			return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		}

		static Dictionary<string, string> Load()
		{
			return System.IO.File.Exists(File()) ? System.IO.File.ReadAllLines(File()).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static bool HasKey(string key)
		{
			return Load().ContainsKey(key);
		}

		public static string GetString(string key)
		{
			string value;
			return Load().TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			Dictionary<string, string> prefs = Load();
			prefs[key] = value;
			// Each SetString rewrites the file at once, while Unity writes on PlayerPrefs.Save or
			// quit.
			System.IO.File.WriteAllLines(File(), prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

		public void AddField(string name, string value)
		{
			mFields.Add(new KeyValuePair<string, string>(name, value));
		}
	}

	// GET, or POST with the form; error stays null on success
	public class WWW
	{
		public string error;
		public string text = string.Empty;

		public WWW(string url) : this(url, null)
		{
		}

		public WWW(string url, WWWForm form)
		{
			try
			{
				using (HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => errors == SslPolicyErrors.None || errors == SslPolicyErrors.RemoteCertificateChainErrors && certificate.GetCertHashString() == LoginServer.Certificate.GetCertHashString() }) { Timeout = TimeSpan.FromSeconds(10) })
				{
					HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (form != null)
					{
						request.Content = new FormUrlEncodedContent(form.mFields);
					}
					HttpResponseMessage response = client.Send(request);
					text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
					if (!response.IsSuccessStatusCode)
					{
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}
	}
}
