/// <summary>
/// one task: id, name, description, state and four integer parameters.
/// </summary>
public class TaskData
{
	public int mTaskID;
	public string mName;
	public string mDesp;
	public int mState;
	public int mParam_1;
	public int mParam_2;
	public int mParam_3;
	public int mParam_4;
}
