/*
 * Fills a rebirth dialog from the dialog HTML held by XmlDataParse. setMessage reads a comma list
 * inside <value> into six requirement strings and formats the gold and the two item counts. It
 * also binds icons from the <item> list and pulls out the help text. Without a complete <value>
 * block, it shows the raw message as a completed notice instead. Icons whose item definitions are
 * not yet loaded are requested and polled every 0.5 s by WaitItemDef. Reborn requires the player
 * to be within 5 logic units of the current NPC on each axis before it sends the reborn talk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InterSource;

public class Zhuanshengshizhe : MonoBehaviour {
	public UITexture Nv;
	public UILabel GoldLabel;
	public UILabel ZhuanshengdanLabel;
	public UILabel ShenmiaowanLabel;

	public UILabel HelpLabel;

	public GameObject helpPenal;

	public GameObject content;

	public UILabel completed;

	public XmlDataParse _xmlDataParse;

	public string message;
	public string needLevel;
	public string needMoney;
	public string haveSMW;
	public string needSMW;
	public string haveZSD;
	public string needZSD;
	public string helpcontent = string.Empty;
	
	private string ImageFormat = ".png";

	public Shader IconShader;

	public List<UITexture> mTextures = new List<UITexture>();


	void Start()
	{
		// With SongShen, the portrait stays at full size at a fixed position. Otherwise it is
		// scaled to 80% and keeps its placed position.
		Nv.mainTexture = Global.TextAssetToTexture("Women/nv_2");
		Nv.MakePixelPerfect();
		if (config.SongShen)
		{
			Nv.transform.localScale = Vector3.one;
			Nv.transform.localPosition = new Vector3(-470f, -255f, 0);
		}
		else
		{
			Nv.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		}
	}


	public UIScrollBar Scroll;
	public bool LockingSize = true;

	void Update()
	{
		// This is re-applied every frame, so the scrollbar thumb stays at 0.19 of the track while
		// LockingSize is true.
		if (LockingSize)
		{
			Scroll.barSize = 0.19f;
		}
		Scroll.Karl_IsChange = true;
	}

	public void setMessage(XmlDataParse _XmlDataParse)
	{
		if (message != null)
		{
			_xmlDataParse = _XmlDataParse;
			message = _xmlDataParse.mDialogHtml;
			int startindex = message.IndexOf("<value>");
			int endindex = message.IndexOf("</value>");
			string _msg = string.Empty;

			if (startindex != -1 && endindex != -1)
			{
				// The 7 skips the "<value>" tag. The list order is level, money, owned and needed
				// of the first item, then owned and needed of the second.
				_msg = message.Substring(startindex + 7, endindex - startindex - 7);
				string[] _msgs = _msg.Split(',');
				needLevel = _msgs[0];
				needMoney = _msgs[1];
				haveSMW = _msgs[2];
				needSMW = _msgs[3];
				haveZSD = _msgs[4];
				needZSD = _msgs[5];

				initData();

				// Each <item> entry is split at '_' and its second part is parsed as an ID. The
				// i-th ID is paired with mTextures[i], so "x_101,y_202" gives slot 0 item 101 and
				// slot 1 item 202. IDs must be unique for Dictionary.Add.
				startindex = message.IndexOf("<item>");
				endindex = message.IndexOf("</item>");
				string id1 = message.Substring(startindex + 6, endindex - startindex - 6);
				string[] idss = id1.Split(',');

				for (int i = 0; i < idss.Length; i++) {
					string[] _id = idss [i].Split ('_');
					int id;
					int.TryParse(_id [1], out id);
					itemTextures.Add (id, mTextures [i]);

					// mItemDesp2 is always locked when read here, in WaitItemDef and in
					// SetItemTexture. Known definitions load their icon at once, while unknown
					// ones are requested and queued.
					lock (Global.mInterClient.mItemDesp2)
					{
						if(Global.mInterClient.mItemDesp2.ContainsKey (id))
						{
							string url = ToolsID2String.tran (Global.mInterClient.mItemDesp2 [id].mIconID);
							url = "data/i/" + url + ImageFormat;
							SetItemTexture (url);
						}
						else
						{
							Global.mInterClient.GetItemDesp (id, string.Empty);
							waitDefList.Add (id);
						}
					}

				}
				if (waitDefList.Count > 0) {
					StartCoroutine (WaitItemDef());
				}

				startindex = message.IndexOf("<loccal save>");
				endindex = message.IndexOf("</loccal save>");
				// The 13 skips "<loccal save>". The help text then has each <br> turned into a
				// newline.
				helpcontent = message.Substring(startindex + 13, endindex - startindex - 13);

				helpcontent = TipStringHandler(helpcontent);

			}
			else
			{
				completed.text = message;
				completed.gameObject.SetActive(true);
				content.SetActive(false);
			}
		}
	}

	private string TipStringHandler(string desp)
	{
		if (!string.IsNullOrEmpty(desp))
		{
			desp = desp.Replace("<br>", "\n");
		}
		return desp;
	}
	Dictionary<int, UITexture> itemTextures = new Dictionary<int, UITexture>();
	List<int> waitDefList = new List<int>();

	IEnumerator WaitItemDef()
	{
		string url = string.Empty;
		while (waitDefList.Count > 0) {
			// The queue is walked backwards so RemoveAt does not skip entries. Missing definitions
			// are requested again on each 0.5 s pass until the queue is empty.
			for (int i = waitDefList.Count - 1; i >= 0; i--) {
				lock (Global.mInterClient.mItemDesp2) {
					if (Global.mInterClient.mItemDesp2.ContainsKey (waitDefList [i])) {
						url = ToolsID2String.tran (Global.mInterClient.mItemDesp2 [waitDefList [i]].mIconID);
						url = "data/i/" + url + ImageFormat;
						SetItemTexture (url);
						waitDefList.RemoveAt (i);
					} else {
						Global.mInterClient.GetItemDesp (waitDefList [i], string.Empty);
					}
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void SetItemTexture(string url)
	{
		// The method stops after the first slot whose item icon path equals url. That slot gets a
		// new material that uses IconShader and the loaded texture.
		foreach (int key in itemTextures.Keys) {
			lock(Global.mInterClient.mItemDesp2)
			{
				if(Global.mInterClient.mItemDesp2.ContainsKey (key))
				{
					string _url = ToolsID2String.tran(Global.mInterClient.mItemDesp2[key].mIconID);
					_url = "data/i/" + _url + ImageFormat;
					if(_url == url)
					{
						byte[] _result = Global.netload.LoadData (_url, 15872);
						if (_result != null) {
							Texture _texture = Global.byte2texture (_result);
							if (_texture != null) {
								Material tex = new Material (IconShader);
								tex.mainTexture = _texture;
								itemTextures [key].material = tex;
								return;
							}
						}
					}
				}
			}
		}
	}

	private void initData()
	{
		InitGold();
		InitShenmiaowan();
		InitZhuanshengdan();
	}
	

	public void close()
	{
		Msgparam tMsg = new Msgparam();
		tMsg.msgType = (int)MSGTYPE.MSGTYPE_ZHUANSHENGSHIZHE_WINDOW;
		Global.mUIReceive.SendMessage("uiToui", tMsg);
	}


	public void Help()
	{
		// Help toggles the panel and refreshes its text every time.
		helpPenal.SetActive(!helpPenal.activeSelf);

		HelpLabel.text = helpcontent;
	}

	public void CancleHelp()
	{
		helpPenal.SetActive(false);
	}
	public void setHelpContent(string zhuanshenshuoming)
	{
		helpcontent = "\n" + zhuanshenshuoming;
	}

	public void Reborn()
	{
		// A press while help is visible only closes the help.
		if (HelpLabel.gameObject.activeInHierarchy)
		{
			CancleHelp();
			return;
		}

		DisplayObjectPlayer _npc = DisplayMap.mLayerMid.find_object((uint)_xmlDataParse.mCurNpcID);

		if (_npc != null)
		{
			// The NPC must exist and be within 5 logic units on both axes. Otherwise an alert
			// shows and the window closes.
			if (Mathf.Abs(DisplayMap.mTarget.mLogicPositionX - _npc.mLogicPositionX) > 5 || Mathf.Abs(DisplayMap.mTarget.mLogicPositionY - _npc.mLogicPositionY) > 5)
			{
				Global.Alert("距离太远了！");
				close();
				return;
			}
		}
		else
		{
			Global.Alert("距离太远了！");
			close();
			return;
		}


		if (!HelpLabel.gameObject.activeInHierarchy)
		{
			Global.mInterClient.NpcTalk(_xmlDataParse.mCurNpcID, "reborn");
		}
	}


	private void InitGold()
	{
		int wan;
		int yi;

		int.TryParse(needMoney, out wan);

		// The amount is split into units of 100,000,000 (E) and 10,000 (W), and anything under
		// 10,000 is dropped. For example, 1,234,567,890 gives 12E3456W, 300,000,000 gives 3E, and
		// 5,000 gives 0W.
		yi = wan / 100000000;
		wan = wan % 100000000 / 10000;
		string moneyStr = string.Empty;

		if (yi > 0 && wan > 0)
			moneyStr = yi + "E" + wan + "W";
		else if (yi > 0)
			moneyStr = yi + "E";
		else
			moneyStr = wan + "W";

		GoldLabel.text = "[ffff00]" + moneyStr + "[-]";
	}

	private void InitShenmiaowan()
	{
		int have;
		int.TryParse(haveSMW, out have);

		int need;
		int.TryParse(needSMW, out need);

		// The owned count is green when it meets the need and red otherwise, and the "/ need" part
		// is always green. InitZhuanshengdan formats its count the same way.
		string haveColor = have >= need ? "[00ff00]" : "[ff0000]";

		ShenmiaowanLabel.text = haveColor + have + "[-][00ff00] / " + need + "[-]";
	}
	private void InitZhuanshengdan()
	{
		int have;
		int.TryParse(haveZSD, out have);

		int need;
		int.TryParse(needZSD, out need);

		string haveColor = have >= need ? "[00ff00]" : "[ff0000]";

		ZhuanshengdanLabel.text = haveColor + have + "[-][00ff00] / " + need + "[-]";
	}

	public void shenmiaowanInfo()
	{
		Global.mUIReceive.GetComponent<UIMsgReceive>().itemTipPanel.Init(null, 0, "神妙丸", true, true, -1);
	}

	public void zhuanshengdanInfo()
	{
		Global.mUIReceive.GetComponent<UIMsgReceive>().itemTipPanel.Init(null, 0, "转生丹", true, true, -1);
	}
}
