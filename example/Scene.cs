// The host's part: what the game's scene and prefabs would hold, built in code (public strings as Unity serialises them, "" rather than null).
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Build replaces all three roots; Program searches UiRoot and World and takes only copies from
	/// Prefabs.
	/// </summary>
	public static GameObject UiRoot, World, Prefabs;

	static GameObject Node(GameObject parent, string name)
	{
		GameObject node = new GameObject(name);
		node.transform.parent = parent == null ? null : parent.transform;
		return node;
	}

	/// <summary>
	/// AddComponent runs a MonoBehaviour's Awake at once when the node is active in its hierarchy,
	/// so components under the inactive Prefabs root wait until they are copied.
	/// </summary>
	static T Add<T>(GameObject parent, string name) where T : Component, new()
	{
		return Node(parent, name).AddComponent<T>();
	}

	static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>
	/// a click calls function on target's components and passes the button's GameObject; the
	/// button's node is returned.
	/// </summary>
	static GameObject Button(GameObject parent, string name, GameObject target, string function)
	{
		UIButtonMessage button = Add<UIButtonMessage>(parent, name);
		button.target = target;
		button.functionName = function;
		return button.gameObject;
	}

	/// <summary>
	/// old roots go at once (the null entries of a first call do nothing) and the client is
	/// renewed, so each call gives a fresh scene.
	/// </summary>
	public static void Build()
	{
		foreach (GameObject old in new[] { UiRoot, World, Prefabs })
		{
			Object.DestroyImmediate(old);
		}
		Global.mInterClient = new InterClient();
		Prefabs = Node(null, "Prefabs");
		// templates below never wake; each copy keeps its template's own active flag, which is on,
		// and so it does run.
		Prefabs.SetActive(false);

		UiRoot = Node(null, "UIRoot");
		// its Awake runs here and records UiRoot as Global.mUIReceive.
		UIMsgReceive ui = UiRoot.AddComponent<UIMsgReceive>();
		UiRoot.AddComponent<Recieve>();
		ui.JiaZai = Node(UiRoot, "JiaZai");
		ui.JiaZai.SetActive(false);
		ui.itemTipPanel = Add<ItemTipPanel>(UiRoot, "ItemTip");
		ui.itemTipPanel.mNameLabel = Label(ui.itemTipPanel.gameObject, "Name");
		ui.itemTipPanel.gameObject.SetActive(false);

		// its Awake sets XmlDataParse.mInstance, which TaskLabelData and UIMsgReceive read.
		World = Node(null, "XmlDataParse");
		XmlDataParse data = World.AddComponent<XmlDataParse>();
		data.taskLabelData = Add<TaskLabelData>(World, "TaskMini");
		// the label is a child of TaskMini, so initTaskMini finds TaskLabelData on the label's
		// parent.
		data.mLeftTaskLabel = Label(data.taskLabelData.gameObject, "LeftTaskLabel");
		data.taskBar = Node(World, "TaskBar");
		data.mCurTaskHtml = data.taskBar.AddComponent<NGUIHTML>();

		// UIMsgReceive copies this template; references inside its tree point at the copy.
		TaskController task = Add<TaskController>(Prefabs, "TaskWindow");
		GameObject window = ui.mTaskWindowPrefab = task.gameObject;
		// TaskName and Reward sit beside the window under Prefabs, so every window copy refers to
		// these same templates.
		task.mNameTask = Node(Prefabs, "TaskName");
		task.mNameTask.AddComponent<Task>().mNameLabel = Label(task.mNameTask, "Label");
		task.mNameTask.AddComponent<UIButtonMessage>().functionName = "onBtnDemoClicked";
		task.mNameTask.AddComponent<UIDragScrollView>();
		task.mTitleText = Label(window, "TitleText", "任务").gameObject;
		task.mNoTaskTips = Label(window, "NoTaskTips", "暂无任务").gameObject;
		task.mNameLabel = Label(window, "NameLabel");
		task.mTaskList = Add<UIScrollView>(window, "TaskList").gameObject;
		task.mTaskSelected = Node(task.mTaskList, "0_TaskSelected");
		task.mUIPanel = Add<UIPanel>(window, "Panel");
		// Describe, under Panel, also holds a label; its clicks go to OnDescLabelClick on the
		// window.
		task.mTaskDescribeList = Button(task.mUIPanel.gameObject, "Describe", window, "OnDescLabelClick");
		task.mTaskDescribeList.AddComponent<UILabel>();
		task.mGetTaskButton = Button(window, "GetTask", window, "GotoGetTask");
		task.mTaskTipsUp = Node(window, "TaskTipsUp");
		task.mLine = Node(window, "Line");
		task.nameScrollbar = Node(window, "NameScrollbar");
		task.mRewardPrefab = Add<RewardItem>(Prefabs, "Reward");
		task.mRewardPrefab.mIcon = Add<UITexture>(task.mRewardPrefab.gameObject, "Icon");
		task.mRewardPrefab.mNum = Label(task.mRewardPrefab.gameObject, "Num");
		task.mRewardPrefab.mName = Label(task.mRewardPrefab.gameObject, "Name");
		Button(window, "Link", window, "onLinkClicked").AddComponent<NGUILinkText>().linkText = "8";
		Button(window, "Fly", window, "FlyToTask");
		Button(window, "Close", window, "CloseTask");
		Button(window, "Outside", window, "OtherClick");
		Button(window, "Sound", window, "PlaySound");

		// copied for MSGTYPE_ZHUANSHENGSHIZHE_WINDOW, which then calls setMessage on the copy.
		Zhuanshengshizhe rebirth = Add<Zhuanshengshizhe>(Prefabs, "Zhuanshengshizhe");
		window = ui.mZhuanshengshizhePrefab = rebirth.gameObject;
		rebirth.message = string.Empty;
		rebirth.Nv = Add<UITexture>(window, "Nv");
		rebirth.content = Node(window, "Content");
		rebirth.GoldLabel = Label(rebirth.content, "Gold");
		rebirth.ShenmiaowanLabel = Label(rebirth.content, "Shenmiaowan");
		rebirth.ZhuanshengdanLabel = Label(rebirth.content, "Zhuanshengdan");
		// both item buttons also carry the textures held in mTextures, Item1 first.
		rebirth.mTextures.Add(Button(rebirth.content, "Item1", window, "shenmiaowanInfo").AddComponent<UITexture>());
		rebirth.mTextures.Add(Button(rebirth.content, "Item2", window, "zhuanshengdanInfo").AddComponent<UITexture>());
		rebirth.completed = Label(window, "Completed");
		rebirth.completed.gameObject.SetActive(false);
		rebirth.helpPenal = Button(window, "HelpPanel", window, "CancleHelp");
		rebirth.HelpLabel = Label(rebirth.helpPenal, "HelpLabel");
		rebirth.helpPenal.SetActive(false);
		rebirth.Scroll = Add<UIScrollBar>(window, "Scroll");
		rebirth.IconShader = new Shader();
		Button(window, "Help", window, "Help");
		Button(window, "Reborn", window, "Reborn");
		Button(window, "Close", window, "close");

		// no field here holds the effect; it is reached by name, as Program's spawn command does.
		zhuanshengsucess effect = Add<zhuanshengsucess>(Prefabs, "zhuanshengsucess");
		effect.mLevelTitle = Label(effect.gameObject, "LevelTitle", "转生成功").gameObject;
		// the title starts hidden at a tenth of full size in x and y.
		effect.mLevelTitle.transform.localScale = new Vector3(0.1f, 0.1f, 1);
		effect.mLevelTitle.SetActive(false);
		// Particle1 and Particle2 are each a Renderer with a material whose _TintColor is opaque
		// white.
		for (int i = 1; i <= 2; i++)
		{
			Renderer particle = Add<Renderer>(effect.gameObject, "Particle" + i);
			particle.sharedMaterial = new Material(new Shader());
			particle.sharedMaterial.SetColor("_TintColor", new Color(1, 1, 1, 1));
			effect.mParticle.Add(particle.gameObject);
		}
	}
}
