// The start: plays the host (Unity player and Android) for the game scripts, one host event a line from standard input (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using InterSource;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// depth first, each node before its children, inactive ones included: for A holding B (which
	/// holds C) and D it yields A, B, C, D.
	/// </summary>
	public static IEnumerable<GameObject> All(GameObject root)
	{
		yield return root;
		foreach (Transform child in root.transform)
		{
			foreach (GameObject o in All(child.gameObject))
			{
				yield return o;
			}
		}
	}

	/// <summary>
	/// the n-th match, counting from 0, among active objects of that name, with the UI tree first
	/// and Prefabs never searched; with button set only objects that have a UIButtonMessage count,
	/// and too few matches throw for Main to print.
	/// </summary>
	static GameObject Find(string name, int n, bool button)
	{
		return All(Scene.UiRoot).Concat(All(Scene.World)).Where(o => o.name == name && o.activeInHierarchy && (!button || o.GetComponent<UIButtonMessage>() != null)).ElementAt(n);
	}

	/// <summary>
	/// text is converted to the parameter type; for Msgparam it names an MSGTYPE member, so
	/// "MSGTYPE_TASK_WINDOW" gives a message of that type with a null param.
	/// </summary>
	static object Arg(string text, Type type)
	{
		if (type != typeof(Msgparam))
		{
			return Convert.ChangeType(text, type);
		}
		Msgparam msg = new Msgparam();
		msg.msgType = (int)Enum.Parse<MSGTYPE>(text);
		return msg;
	}

	/// <summary>
	/// Main splits at most four ways, so the fourth word keeps the rest of the line, spaces
	/// included, as send's argument.
	/// </summary>
	static void Do(string[] words)
	{
		switch (words[0])
		{
		case "send":
			// every component of the first match is tried; those without the method are skipped,
			// and void calls print nothing.
			foreach (MonoBehaviour behaviour in Find(words[1], 0, false).GetComponents<MonoBehaviour>())
			{
				MethodInfo method = behaviour.GetType().GetMethod(words[2], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				ParameterInfo[] parameters = method == null ? null : method.GetParameters();
				object result = method == null ? null : method.Invoke(behaviour, parameters.Length == 0 ? null : new[] { Arg(words[3], parameters[0].ParameterType) });
				if (result != null)
				{
					Console.WriteLine(words[2] + ": " + result);
				}
			}
			break;
		case "click":
			// "click Close 1" picks the second active Close button.
			Find(words[1], words.Length > 2 ? int.Parse(words[2]) : 0, true).SendMessage("OnClick");
			break;
		case "key":
			Input.Press(Enum.Parse<KeyCode>(words[1]));
			break;
		case "wait":
			// "wait 1" runs 20 frames of 0.05 s each.
			PlayerLoop.Run(float.Parse(words[1]));
			break;
		case "talk":
			Global.mInterClient.NpcTalk(int.Parse(words[1]), string.Empty);
			break;
		case "spawn":
			UnityEngine.Object.Instantiate(All(Scene.Prefabs).First(o => o.name == words[1])).transform.parent = Scene.UiRoot.transform;
			break;
		case "show":
			Show(Scene.UiRoot, string.Empty);
			Show(Scene.World, string.Empty);
			break;
		default:
			throw new ArgumentException("commands: send, click, key, wait, talk, spawn, show");
		}
	}

	// the screen: active objects with their label texts and textures
	static void Show(GameObject o, string indent)
	{
		if (!o.activeSelf)
		{
			return;
		}
		UILabel label = o.GetComponent<UILabel>();
		UITexture texture = o.GetComponent<UITexture>();
		Texture image = texture == null ? null : texture.mainTexture ?? (texture.material == null ? null : texture.material.mainTexture);
		Console.WriteLine(indent + o.name + (label == null || label.text == string.Empty ? string.Empty : " \"" + label.text + "\"")
			+ (image == null ? string.Empty : " [" + image.width + "x" + image.height + "]"));
		foreach (Transform child in o.transform)
		{
			Show(child.gameObject, indent + "  ");
		}
	}

	/// <summary>
	/// end of input disposes the login server; a line that throws skips Idle, and the loop goes on.
	/// </summary>
	public static void Main(string[] args)
	{
		Scene.Build();
		using (new LoginServer(args.Length > 0 ? args[0] : Initializer.GetInstance().GetAllIps()[0].Ip))
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim() == string.Empty)
				{
					continue;
				}
				Console.WriteLine("> " + line.Trim());
				try
				{
					Do(line.Trim().Split(' ', 4));
					PlayerLoop.Idle();
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
			}
		}
	}
}
