using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class XmlDataParse : MonoBehaviour
{
	public static XmlDataParse mInstance;

	public TaskController taskController;
	public Dictionary<int, TaskData> mTaskMap = new Dictionary<int, TaskData>();
	public UILabel mLeftTaskLabel;
	public TaskLabelData taskLabelData;
	public GameObject taskBar;
	public NGUIHTML mCurTaskHtml;
	public bool isXytips;
	public string mTaskHtml = string.Empty;
	public string mTaskName = string.Empty;
	public string mDialogHtml = string.Empty;
	public int mCurNpcID;
	public int mFlyButtonState;

	public int mTaskCount
	{
		get { return mTaskMap.Count; }
	}

	void Awake()
	{
		mInstance = this;
	}

	// the mini label shows the task and remembers its id
	public void initTaskMini(GameObject label, string desc, int taskID, Dictionary<int, TaskData> taskMap)
	{
		label.GetComponent<UILabel>().text = desc;
		label.transform.parent.GetComponent<TaskLabelData>().mTaskIDs[desc] = taskID;
	}

	// the server's tasks arrive here: a new one rebuilds the open window's list, a known one refreshes its description
	public void UpdateTask(TaskData task)
	{
		bool isNew = !mTaskMap.ContainsKey(task.mTaskID);
		mTaskMap[task.mTaskID] = task;
		if (taskController == null)
		{
			return;
		}
		if (isNew)
		{
			taskController.UpdateTaskUI();
		}
		else
		{
			taskController.UpdateTaskDescript(new string[] { task.mName, task.mDesp });
		}
	}

	public void StartToGetTask()
	{
		GotoTheTarget(mTaskHtml);
	}

	public void GetToFly()
	{
		Global.mInterClient.GotoTarget(GetTarget(mTaskHtml), true);
	}

	public void GotoTheTarget(string link)
	{
		Global.mInterClient.GotoTarget(GetTarget(link), false);
	}

	// the [url=..] target of a task, or the link itself
	static string GetTarget(string link)
	{
		Match url = Regex.Match(link, @"\[url=([^\]]*)\]");
		return url.Success ? url.Groups[1].Value : link;
	}
}
