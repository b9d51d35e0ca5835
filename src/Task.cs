/*
 * task list entry with a name label; SetTaskData records the description, name and task id.
 */
using UnityEngine;

public class Task : MonoBehaviour
{
	public UILabel mNameLabel;
	public string mName;
	public string mDesp;
	public int mTaskID;

	public void SetTaskData(string desp, string name, int taskID, int state, int param1, int param2, int param3, int param4)
	{
		mDesp = desp;
		mName = name;
		mTaskID = taskID;
	}
}
