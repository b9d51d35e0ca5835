using System.IO;
using UnityEngine;

public class NetLoad
{
	// a file of the downloaded-data folder, null when it is missing
	public byte[] LoadData(string url, int size)
	{
		string path = Path.Combine(Application.persistentDataPath, url);
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}
}
