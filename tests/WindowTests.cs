/*
 * Opens the task window, the rebirth dialog and the rebirth effect in a fresh scene and checks
 * their labels, buttons and positions. Windows open through uiToui messages or the InterClient
 * stub, tasks arrive through XmlDataParse.UpdateTask as the game server's would, and clicks are
 * OnClick messages sent to named objects found with Program.All.
 */
using System.Collections.Generic;
using System.Linq;
using InterSource;
using UnityEngine;
using Xunit;

// The task window, the rebirth dialog and the rebirth effect
public class WindowTests
{
	/// <summary>
	/// The first T found under UiRoot, null when no such window is open.
	/// </summary>
	static T Open<T>() where T : Component
	{
		return Program.All(Scene.UiRoot).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	/// <summary>
	/// n picks among same-named objects, so TaskName(Clone) with 1 is the second task entry.
	/// </summary>
	static void Click(Component window, string button, int n = 0)
	{
		LoginTests.Run(() => Program.All(window.gameObject).Where(o => o.name == button).ElementAt(n).SendMessage("OnClick"));
	}

	static TaskController OpenTasks()
	{
		Msgparam msg = new Msgparam();
		msg.msgType = (int)MSGTYPE.MSGTYPE_TASK_WINDOW;
		LoginTests.Run(() => Global.mUIReceive.SendMessage("uiToui", msg));
		return Open<TaskController>();
	}

	/// <summary>
	/// Ids run from from to from+count-1; id 2 gets the 每日玩法 prefix and the rest 主线, each with one
	/// reward at -120, -60.
	/// </summary>
	static void AddTasks(int from, int count, string label = "[url=7]去找[/url]")
	{
		for (int id = from; id < from + count; id++)
		{
			XmlDataParse.mInstance.UpdateTask(new TaskData { mTaskID = id, mName = (id == 2 ? "每日玩法 " : "主线 ") + id, mDesp = "<taskdesp><label text=\"" + label + "\"/><reward img=\"i/2001.png\" num=\"2\" name=\"神妙丸\" x=\"-120\" y=\"-60\"/></taskdesp>" });
		}
	}

	static List<string> Names(TaskController window)
	{
		return Program.All(window.mTaskList).Select(o => o.GetComponent<Task>()).Where(t => t != null).Select(t => t.mNameLabel.text).ToList();
	}

	[Fact]
	public void TaskWindowListsTasksAndDescribesTheFirst()
	{
		LoginTests.Fresh();
		AddTasks(1, 2);
		TaskController window = OpenTasks();
		// The list is expected to show the name's first word, while the description panel shows
		// the first task's whole name.
		Assert.Equal(new[] { "主线", "每日玩法" }, Names(window));
		Assert.Equal("主线 1", window.mNameLabel.text);
		Assert.Equal("[url=7]去找[/url]", window.desciptLabel.text);
		RewardItem reward = Program.All(window.mTaskDescribeList).Select(o => o.GetComponent<RewardItem>()).Single(r => r != null);
		Assert.Equal(new Vector3(-120, -60, 0), reward.transform.localPosition);
		Assert.Equal("神妙丸", reward.mName.text);
		Assert.True(window.mGetTaskButton.activeSelf);
	}

	[Theory]
	[InlineData(0, true, false)]
	[InlineData(7, false, true)]
	public void NoTasksShowTipsAndManyTasksScroll(int count, bool tips, bool scrolls)
	{
		LoginTests.Fresh();
		AddTasks(3, count);
		TaskController window = OpenTasks();
		Assert.Equal(tips, window.mNoTaskTips.activeSelf);
		Assert.Equal(scrolls, window.mTaskList.GetComponent<UIScrollView>().enabled);
	}

	[Fact]
	public void AClickedTaskStaysSelectedAndNewTasksReachTheOpenWindow()
	{
		LoginTests.Fresh();
		AddTasks(1, 2, "[url=8]除妖[/url]");
		TaskController window = OpenTasks();
		Click(window, "TaskName(Clone)", 1);
		Assert.False(window.mGetTaskButton.activeSelf);
		Assert.Equal("[url=8]除妖[/url]", XmlDataParse.mInstance.mLeftTaskLabel.text);
		Click(window, "Close");
		// A destroyed Unity object compares equal to null, so this shows Close destroyed the
		// window.
		Assert.True(window == null);
		window = OpenTasks();
		Assert.Equal("每日玩法 2", window.mNameLabel.text);
		// A known id makes UpdateTask refresh the open window's description; the new id 3 makes it
		// rebuild the list to three entries.
		LoginTests.Run(() => AddTasks(2, 1, "done"));
		Assert.Equal("done", window.desciptLabel.text);
		LoginTests.Run(() => AddTasks(3, 1));
		Assert.Equal(3, Names(window).Count);
	}

	/// <summary>
	/// Both buttons send a target through GetTarget to InterClient.GotoTarget, which stands the
	/// player one cell left of the NPC; 39 thus means an NPC at x 40.
	/// </summary>
	[Theory]
	[InlineData("GetTask", 39)]
	[InlineData("Link", 11)]
	public void GetTaskAndLinkCloseTheWindowAndWalkToTheTarget(string button, int x)
	{
		LoginTests.Fresh();
		Global.mInterClient.Login(new Dictionary<string, string> { { "uid", "xiaomi_10001" } });
		Click(OpenTasks(), button);
		Assert.Null(Open<TaskController>());
		Assert.Equal(x, DisplayMap.mTarget.mLogicPositionX);
	}

	[Fact]
	public void RebirthDialogShowsCostsItemsAndHelp()
	{
		LoginTests.Fresh();
		// An empty cmd makes NpcTalk store NPC 7's dialog and send the message that opens this
		// dialog.
		string log = LoginTests.Run(() => Global.mInterClient.NpcTalk(7, string.Empty));
		Zhuanshengshizhe dialog = Open<Zhuanshengshizhe>();
		Assert.Equal("[ffff00]1E5000W[-]", dialog.GoldLabel.text);
		// A held count below the need is expected in red, 1 of 2, and a full one in green, 3 of 3.
		Assert.Equal("[ff0000]1[-][00ff00] / 2[-]", dialog.ShenmiaowanLabel.text);
		Assert.Equal("[00ff00]3[-][00ff00] / 3[-]", dialog.ZhuanshengdanLabel.text);
		Assert.Contains("[game server] item 2002", log);
		Assert.All(dialog.mTextures, t => Assert.Equal(64, t.material.mainTexture.width));
		Click(dialog, "Help");
		Assert.Equal("转生需要80级\n转生后属性提升", dialog.HelpLabel.text);
		Assert.True(dialog.helpPenal.activeSelf);
		Click(dialog, "Close");
		LoginTests.Run(() => Global.mInterClient.NpcTalk(8, string.Empty));
		dialog = Open<Zhuanshengshizhe>();
		Assert.Equal("你已经完成了转生。", dialog.completed.text);
		Assert.False(dialog.content.activeSelf);
	}

	/// <summary>
	/// NPC 7 with the player at x 38 is close enough; x 10 or NPC 9 is not; with the help panel
	/// open, Reborn prints nothing and only closes that panel.
	/// </summary>
	[Theory]
	[InlineData(7, 38, false, "NpcTalk 7 reborn", true)]
	[InlineData(7, 10, false, "距离太远了！", false)]
	[InlineData(9, 38, false, "距离太远了！", false)]
	[InlineData(7, 38, true, "", true)]
	public void RebornNeedsTheNpcNearby(int npc, int x, bool help, string said, bool stays)
	{
		LoginTests.Fresh();
		Global.mInterClient.Login(new Dictionary<string, string> { { "uid", "xiaomi_10001" } });
		LoginTests.Run(() => Global.mInterClient.NpcTalk(7, string.Empty));
		Zhuanshengshizhe dialog = Open<Zhuanshengshizhe>();
		dialog.helpPenal.SetActive(help);
		XmlDataParse.mInstance.mCurNpcID = npc;
		DisplayMap.mTarget.mLogicPositionX = x;
		string log = LoginTests.Run(dialog.Reborn);
		Assert.Contains(said, log);
		Assert.Equal(help, log == string.Empty);
		Assert.Equal(stays, dialog != null);
		Assert.False(dialog != null && dialog.helpPenal.activeSelf);
	}

	[Fact]
	public void RebirthEffectShowsTheTitleThenFadesAndGoesAway()
	{
		LoginTests.Fresh();
		zhuanshengsucess effect = Object.Instantiate(Scene.Prefabs.transform.Cast<Transform>().Select(t => t.GetComponent<zhuanshengsucess>()).First(e => e != null));
		Material particle = effect.mParticle[0].GetComponent<Renderer>().material;
		// After 2.8 seconds of frames the title is at full scale and the particle tint still
		// opaque.
		PlayerLoop.Run(2.8f);
		Assert.True(effect.mLevelTitle.activeSelf);
		Assert.Equal(Vector3.one, effect.mLevelTitle.transform.localScale);
		Assert.Equal(new Vector3(-22f, 900f, 0f), effect.mLevelTitle.transform.localPosition);
		Assert.Equal(1, particle.GetColor("_TintColor").a);
		// The remaining frames fade the tint to zero or below and destroy the effect.
		PlayerLoop.Idle();
		Assert.True(effect == null);
		Assert.True(particle.GetColor("_TintColor").a <= 0);
	}
}
