using UnityEngine;
using System.Collections.Generic;

public class Initializer
{
	private static Initializer mInstance;

	public static Initializer GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = new Initializer();
		}
		return mInstance;
	}

	// the login server addresses of Resources/ips.txt, a new array each call
	public IpAddr[] GetAllIps()
	{
		List<IpAddr> ips = new List<IpAddr>();
		foreach (string line in ((TextAsset)Resources.Load("ips")).text.Split('\n'))
		{
			if (line.Trim() != string.Empty)
			{
				ips.Add(new IpAddr(line.Trim()));
			}
		}
		return ips.ToArray();
	}
}
