/*
 * task ids looked up by label text, filled by XmlDataParse.initTaskMini; StartToGetTask sends the
 * matching task's description to GotoTheTarget, and does nothing when no task has the id, such as
 * -1 for an unknown text.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskLabelData : MonoBehaviour
{
	public Dictionary<string, int> mTaskIDs = new Dictionary<string, int>();

	public int GetIDByDesc(UILabel label)
	{
		int taskID;
		return mTaskIDs.TryGetValue(label.text, out taskID) ? taskID : -1;
	}

	public void StartToGetTask(GameObject label)
	{
		TaskData task;
		if (XmlDataParse.mInstance.mTaskMap.TryGetValue(GetIDByDesc(label.GetComponent<UILabel>()), out task))
		{
			XmlDataParse.mInstance.GotoTheTarget(task.mDesp);
		}
	}
}
