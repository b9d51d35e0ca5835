/*
 * Builds the task window. Start hides the list, links this controller to the shared XmlDataParse
 * instance, and creates one clickable name entry for each task in its map. It then shows the list
 * after 0.1 s and sets the description clip 0.1 s after that. Picking an entry, whether clicked or
 * chosen by default, renders that task's description through SetTaskDesp. SetTaskDesp reads the
 * description as a small taskdesp XML of label text and reward items. A delayed coroutine then
 * decides from the rendered text whether the get-task button shows. Close, fly and link actions
 * first send a task-window message through Global.mUIReceive and then hand off to XmlDataParse.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using InterSource;

public class TaskController : MonoBehaviour {
	public XmlDataParse _xmlDataParse;
	public GameObject mNameTask;
	public GameObject mTitleText;
	public GameObject mNoTaskTips;
	public UILabel mNameLabel;
	public UILabel desciptLabel;
	public GameObject mTaskList;
	public GameObject mTaskDescribeList;
	public GameObject mTaskSelected;
	public GameObject mGetTaskButton;
	public GameObject mTaskTipsUp;
	public UIPanel mUIPanel;
	public GameObject mLine;
	public RewardItem mRewardPrefab;
	public GameObject nameScrollbar;

	public static bool IsWaitForNewTask=false;

	// Use this for initialization
	void Start ()
	{
		// The order matters. GetTaskName reads _xmlDataParse and desciptLabel, and SetFields
		// assigns both, so SetFields must run first. The hidden objects come back through the
		// delayed ShowPanel and SetUIPanelClip.
		HideElements();
		SetFields();
		GetTaskName();
		
		Invoke("ShowPanel",0.1f);
	}
	void SetFields() {
		SetTaskControllerFields();
		setXmlDataParseFields();
	}

	void SetTaskControllerFields ()
	{
		// This replaces any value set in the inspector. mTaskDescribeList is used both as the
		// description label and as the parent that SetTaskDesp clears and fills with reward items.
		_xmlDataParse = XmlDataParse.mInstance;
		desciptLabel = mTaskDescribeList.GetComponent<UILabel>();
	}
	void setXmlDataParseFields()
	{
		_xmlDataParse.taskController = this;
	}
	
	public void UpdateTaskDescript(string[] args)
	{
		// args must be exactly {name, description}. The call is ignored while the window is
		// inactive, when the array length differs, or when the name is not the one now shown in
		// mNameLabel. Only the displayed task is re-rendered.
		if (!gameObject.activeSelf)
		{
			return;
		}
		if (args.Length != 2)
			return;
		string tName = args[0];
		string tDescript = args[1];
		if (mNameLabel.text == tName)
		{
			SetTaskDesp(desciptLabel, tDescript, mTaskDescribeList);
		}
	}
	private void HideElements()
	{
		mTaskList.SetActive(false);
		mTaskSelected.SetActive(false);
		mGetTaskButton.SetActive(false);
		mLine.SetActive (false);
		mUIPanel.gameObject.SetActive(false);
	}
	
	private void ShowPanel()
	{
		mTaskList.SetActive (true);
		mLine.SetActive (true);
		mNoTaskTips.SetActive(false);
		// With no tasks, the get-task button, the highlight and the title stay hidden, and only
		// the no-task tip shows.
		if (_xmlDataParse.mTaskCount == 0)
		{
			mGetTaskButton.SetActive (false);
			mTaskSelected.SetActive (false);
			mTitleText.SetActive (false);
			mNoTaskTips.SetActive (true);
		}
		// The clip is applied after a further 0.1 s, so the description panel appears about 0.2 s
		// after Start.
		Invoke("SetUIPanelClip",0.1f);
	}
	
	public void CloseTask()
	{
		// GotoGetTask, onLinkClicked and FlyToTask send this same uiToui task-window message
		// before doing their own work.
		Msgparam tMsg = new Msgparam();
		tMsg.msgType = (int)MSGTYPE.MSGTYPE_TASK_WINDOW;
		Global.mUIReceive.SendMessage("uiToui",tMsg);
	}
	public void GetTaskName()
	{
		int tNameCount = 0;
		string taskid=string.Empty; 
		GameObject mTargetName = null;
		bool isFinish = false;
		// The parent of mLeftTaskLabel may carry a TaskLabelData. When it does, it maps the
		// label's description to the task ID that should start out selected.
		TaskLabelData labelData = _xmlDataParse.mLeftTaskLabel.transform.parent.GetComponent<TaskLabelData>();
		foreach(TaskData tTaskData in _xmlDataParse.mTaskMap.Values)
		{
			GameObject tNameInstance = UnityEngine.Object.Instantiate(mNameTask);
			UIDragScrollView drag=tNameInstance.GetComponent<UIDragScrollView>();
			if(drag!=null)
			{
				drag.scrollView=mTaskList.GetComponent<UIScrollView>();
			}
			tNameInstance.transform.parent = mTaskList.transform;
			// Entries step 67 units down from y=130. For example, the third entry (tNameCount=2)
			// sits at 130-134 = -4.
			tNameInstance.transform.localPosition = new Vector3(0,130-67*tNameCount,-2);
			tNameInstance.transform.localScale = Vector3.one;
			Task tName = tNameInstance.GetComponent<Task>();
			if(tName!=null)
			{
				tName.SetTaskData(tTaskData.mDesp,tTaskData.mName,tTaskData.mTaskID,tTaskData.mState,tTaskData.mParam_1,tTaskData.mParam_2,tTaskData.mParam_3,tTaskData.mParam_4);
				tName.mNameLabel.text = tTaskData.mName;
				// The shown name is cut at the first space, so "Quest Two" shows as "Quest".
				// SetTaskData still receives the full name.
				if(tTaskData.mName.Contains(" "))
				{
					tName.mNameLabel.text = tTaskData.mName.Substring(0,tTaskData.mName.IndexOf(" "));
				}
				else
				{
					tName.mNameLabel.text = tTaskData.mName;
				}
			}
			UIButtonMessage tBtnMsg = tNameInstance.GetComponent<UIButtonMessage>();
			if(tBtnMsg!=null)
			{
				tBtnMsg.target=gameObject;
			}
			// When isXytips is set, no entry is matched here. Otherwise the entry whose ID matches
			// the left task label is selected: its description is rendered, the shared html and
			// name fields are updated, and the highlight is placed 30 units above it.
			if(_xmlDataParse.isXytips) {
				
			} else if (labelData != null && labelData.GetIDByDesc(_xmlDataParse.mLeftTaskLabel) == tTaskData.mTaskID) {
				taskid = tName.mName;
				_xmlDataParse.mTaskHtml = _xmlDataParse.mCurTaskHtml.html = tTaskData.mDesp;
				SetTaskDesp(desciptLabel, _xmlDataParse.mTaskHtml, mTaskDescribeList);
				_xmlDataParse.mTaskName = mNameLabel.text = tTaskData.mName;
				mTaskSelected.transform.localPosition = new Vector3(-15, tNameInstance.transform.localPosition.y + 30,-1);
				isFinish = true;
			}
			if (tNameCount == 0)
			{
				mTargetName = tNameInstance;
			}
			tNameCount++;
		}
		// If no entry matched, the first created entry is selected as if it were clicked. With an
		// empty task map mTargetName stays null and nothing is selected.
		if (!isFinish && mTargetName != null)
			onBtnDemoClicked(mTargetName);

		UIScrollView taskScroll= mTaskList.GetComponent<UIScrollView>();
		if(tNameCount==1)
		{
			mTaskSelected.SetActive(false);
		}
		else
		{
			mTaskSelected.SetActive(true);
		}
		// Up to six entries fit without scrolling. From the seventh entry on, drag scrolling and
		// the scrollbar are turned on.
		if(tNameCount<=6)
		{
			taskScroll.enabled=false;
			nameScrollbar.SetActive(false);
		}
		else
		{
			taskScroll.enabled=true;
			nameScrollbar.SetActive(true);
		}
		StartCoroutine(ShowButton(taskid));
	}
	
	
	/// <summary>
	/// 解析任务描述Xml并生成对应UI
	/// </summary>
	/// <param name="descLabel">描述Label,文字taskdesp/label/@text</param>
	/// <param name="xml">要求格式如下:
	/// <taskdesp>
	///		<label text=""/>
	///  	<reward img=""num=""/>
	/// </taskdesp>
	///  
	///  <taskdesp>
	/// 	<label text="[ffffff]baidu[-] " />
	/// </taskdesp>
	/// </param>
	/// <param name="descList">描述UI列表,将添加一些XML解析之后生成的对应UI</param>
	
	private void SetTaskDesp(UILabel descLabel, string xml, GameObject descList)
	{
		// Old reward items are removed and the raw string is shown first as a fallback. If the
		// string fails to parse, or its root is not taskdesp, that raw text remains. Otherwise
		// each label child replaces the text, so the last one wins, and each reward child adds a
		// RewardItem. Other children are ignored.
		ClearChildren(descList);
		
		descLabel.text = xml;
		
		XmlDocument taskXml = new XmlDocument();
		// With a null resolver, LoadXml does not fetch external DTDs or entities that the string
		// refers to.
		taskXml.XmlResolver = null;
		try
		{
			taskXml.LoadXml(xml);
		}
		catch
		{
			taskXml = null;
		}
		if (taskXml == null)
			return;
		
		XmlElement taskNode = taskXml.DocumentElement;
		if (taskNode.Name != "taskdesp")
			return;
		
		XmlNodeList taskNodeList = taskNode.ChildNodes;
		foreach (XmlNode node in taskNodeList)
		{
			switch (node.Name)
			{
			case "label":
				SetDespText(node, descLabel);
				break;
			case "reward":
				SetDespReward(node, descList);
				break;
			default:
				break;
			}
		}
	}
	
	private void ClearChildren(GameObject go)
	{
		foreach (Transform child in go.transform) {
			// Unity defers Destroy to the end of the frame, so the old items still exist while new
			// rewards are added in the same call.
			GameObject.Destroy(child.gameObject);
		}
	}
	
	public void SetDespReward(XmlNode node, GameObject descList)
	{
		XmlAttributeCollection attrs = node.Attributes;
		
		float x = 0, y = 0;
		// A reward reads the img, num, name, x and y attributes. If x or y fails to parse, it
		// stays 0. The icon path gets a data/ prefix, so img="a.png" becomes data/a.png.
		string iconUrl = "data/" + attrs["img"].Value;
		string num = attrs["num"].Value;
		string tDesc = attrs["name"].Value;
		float.TryParse(attrs["x"].Value, out x);
		float.TryParse(attrs["y"].Value, out y);
		
		RewardItem rewardItem = GameObject.Instantiate(mRewardPrefab);
		rewardItem.transform.parent = descList.transform;
		rewardItem.transform.localScale = Vector3.one;
		rewardItem.transform.localPosition = new Vector3(x, y, 0);
		rewardItem.SetData(iconUrl, num,tDesc ,"1",0);
	}
	public void SetDespText(XmlNode node, UILabel label)
	{
		XmlAttributeCollection attrs = node.Attributes;

		label.text = attrs["text"].Value;
	
	}

	public void GotoGetTask()
	{
		Msgparam tMsg = new Msgparam();
		tMsg.msgType = (int)MSGTYPE.MSGTYPE_TASK_WINDOW;
		Global.mUIReceive.SendMessage("uiToui",tMsg);


		// The fly-button state is reset before the left task label is passed to StartToGetTask.
		_xmlDataParse.mFlyButtonState = 0;
		_xmlDataParse.taskLabelData.StartToGetTask(_xmlDataParse.mLeftTaskLabel.gameObject);
	}
	public void UpdateTaskUI()
	{

		foreach(Transform childItem in mTaskList.transform)
		{
			// The child named 0_TaskSelected is kept and every other entry is destroyed.
			// GetTaskName then rebuilds the list.
			if(childItem.name != "0_TaskSelected")
				GameObject.Destroy(childItem.gameObject);
		}

		
		GetTaskName();
	}
	
	void OnDescLabelClick()
	{
		// NGUI returns null when the press is not on a url span. Only clicks on a link in the
		// description start getting the task.
		String url = desciptLabel.GetUrlAtPosition(UICamera.lastWorldPosition);
		if (url != null)
		{
			_xmlDataParse.StartToGetTask ();
		}
	}
	void SetUIPanelClip()
	{
		// Any SpringPanel left from earlier scrolling is removed so it stops moving the panel. The
		// fixed position and clip set next then hold.
		SpringPanel panel=mUIPanel.GetComponent<SpringPanel>();
		if(panel!=null)
		{
			Destroy(panel);
		}
		mUIPanel.transform.localPosition = new Vector3(-25,-89,-2);
		mUIPanel.clipRange = new Vector4(275,-120,590,340);
		mUIPanel.clipOffset = new Vector2(0,0);
		mUIPanel.gameObject.SetActive(true);
		desciptLabel.ResizeCollider();
	}
	public void OtherClick()
	{
		Msgparam tMsg = new Msgparam();
		tMsg.msgType = (int)MSGTYPE.MSGTYPE_POPUPUI_ONCLICK_HIDE;
		tMsg.param = gameObject;
		Global.mUIReceive.SendMessage("uiToui",tMsg);
	}
	public void onBtnDemoClicked(GameObject sender)
	{
		// This runs from entry buttons, whose target is set in GetTaskName, and directly for the
		// default pick. It renders the task's description, copies it to the task bar's NGUIHTML,
		// and refreshes the left label through initTaskMini. It then tweens the highlight over 0.5
		// s to 30 units above the entry and re-checks the get-task button.
		DisplayMap.mIsCollecting = false;
		SetUIPanelClip();
		
		Task tTask = sender.GetComponent<Task>();
		if(tTask != null && desciptLabel.text != null)
		{
			_xmlDataParse.mTaskHtml = tTask.mDesp;
			SetTaskDesp(desciptLabel, _xmlDataParse.mTaskHtml, mTaskDescribeList);
			
			NGUIHTML _xml = _xmlDataParse.taskBar.GetComponent<NGUIHTML>();
			_xml.html = tTask.mDesp;
			mNameLabel.text = tTask.mName;
			
			_xmlDataParse.initTaskMini(_xmlDataParse.mLeftTaskLabel.gameObject,desciptLabel.text,tTask.mTaskID,_xmlDataParse.mTaskMap);
			Vector3 v = new Vector3(-15, sender.transform.localPosition.y + 30,-1);
			iTween.MoveTo(mTaskSelected, iTween.Hash("position", v, "time", 0.5, "islocal", true, "easetype", "easeOutCubic"));
			StartCoroutine(ShowButton(tTask.mName));
		}
	}

	IEnumerator ShowButton(string task_name)
	{
		// The wait lets the new description settle. The button shows only when the label text
		// holds a [/url] closing tag, and never for task names that contain either of two fixed
		// phrases.
		yield return new WaitForSeconds(0.2f);
		bool showflag = false;
		if (desciptLabel.text.Contains("[/url]"))
		{
			showflag = true;
		}
		mGetTaskButton.SetActive (showflag);

		if (task_name.Contains("每日玩法") || task_name.Contains("武器栏强化"))
		{
			mGetTaskButton.SetActive(false);
		}


	}
	
	public void onLinkClicked(GameObject sender)
	{
		Msgparam tMsg = new Msgparam();
		tMsg.msgType = (int)MSGTYPE.MSGTYPE_TASK_WINDOW;
		Global.mUIReceive.SendMessage("uiToui",tMsg);

		// The window closes first. The link target is followed only when the sender carries an
		// NGUILinkText.
		NGUILinkText _link = sender.GetComponent<NGUILinkText>();

		if(_link != null)
		{
			_xmlDataParse.GotoTheTarget(_link.linkText);

		}
	}
	void FlyToTask()
	{
		Msgparam tMsg = new Msgparam();
		tMsg.msgType = (int)MSGTYPE.MSGTYPE_TASK_WINDOW;
		Global.mUIReceive.SendMessage("uiToui",tMsg);
		// The fly state is reset to 0 before GetToFly, matching GotoGetTask.
		_xmlDataParse.mFlyButtonState = 0;
		_xmlDataParse.GetToFly();
	}
	void PlaySound()
	{
		Global.OpenCloseSound();
	}
}
