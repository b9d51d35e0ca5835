// Stand-in for iTween, the tween library: moves or scales a local transform over game time (every ease is linear), then sends oncomplete.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds an iTween component whose coroutine tweens the transform, then removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutCubic,
		easeOutBack
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		// Local position here; real iTween MoveTo uses world space unless islocal is set.
		Begin(target, args, "position");
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Begin(target, args, "scale");
	}

	static void Begin(GameObject target, Hashtable args, string key)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.StartCoroutine(tween.Tween(args, key));
	}

	IEnumerator Tween(Hashtable args, string key)
	{
		if (args.ContainsKey("delay"))
		{
			yield return new WaitForSeconds(Convert.ToSingle(args["delay"]));
		}
		Vector3 from = key == "scale" ? transform.localScale : transform.localPosition;
		Vector3 to = (Vector3)args[key];
		float time = Convert.ToSingle(args["time"]);
		for (float t = 0; t <= time; t += Time.deltaTime)
		{
			Set(key, from + (to - from) * (t / time));
			yield return null;
		}
		Set(key, to);
		if (args.ContainsKey("oncomplete"))
		{
			((GameObject)(args["oncompletetarget"] ?? gameObject)).SendMessage((string)args["oncomplete"]);
		}
		Destroy(this);
	}

	void Set(string key, Vector3 value)
	{
		if (key == "scale")
		{
			transform.localScale = value;
		}
		else
		{
			transform.localPosition = value;
		}
	}
}
