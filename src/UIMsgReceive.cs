/*
 * handles UI messages on the UI root: uiToui dispatches on msgType to login, to the task or
 * Zhuanshengshizhe window, or to destroying the GameObject in param. Window copies are kept per
 * message type, so a second message closes the copy the first one opened.
 */
using UnityEngine;
using System.Collections.Generic;
using InterSource;

public class UIMsgReceive : MonoBehaviour
{
	public GameObject JiaZai;
	public ItemTipPanel itemTipPanel;
	public GameObject mTaskWindowPrefab;
	public GameObject mZhuanshengshizhePrefab;

	private Dictionary<int, GameObject> mWindows = new Dictionary<int, GameObject>();

	void Awake()
	{
		Global.mUIReceive = gameObject;
	}

	public void uiToui(Msgparam msg)
	{
		switch (msg.msgType)
		{
		// param must hold a string dictionary; anything else fails the cast.
		case 5635:
			Global.mInterClient.Login((Dictionary<string, string>)msg.param);
			break;
		case (int)MSGTYPE.MSGTYPE_TASK_WINDOW:
			OpenOrClose(msg.msgType, mTaskWindowPrefab);
			break;
		case (int)MSGTYPE.MSGTYPE_ZHUANSHENGSHIZHE_WINDOW:
			GameObject window = OpenOrClose(msg.msgType, mZhuanshengshizhePrefab);
			if (window != null)
			{
				window.GetComponent<Zhuanshengshizhe>().setMessage(XmlDataParse.mInstance);
			}
			break;
		case (int)MSGTYPE.MSGTYPE_POPUPUI_ONCLICK_HIDE:
			Destroy((GameObject)msg.param);
			break;
		}
	}

	// opens the window, or closes it when it is open
	GameObject OpenOrClose(int msgType, GameObject prefab)
	{
		GameObject window;
		// once destroyed, a stored window equals null, so after a close the next message opens a
		// new copy.
		if (mWindows.TryGetValue(msgType, out window) && window != null)
		{
			Destroy(window);
			return null;
		}
		window = Instantiate(prefab);
		window.transform.parent = transform;
		mWindows[msgType] = window;
		return window;
	}

	public void IsBackToLogin(bool ok)
	{
		if (!ok)
		{
			GetComponent<Recieve>().SwitchAccount();
		}
	}
}
