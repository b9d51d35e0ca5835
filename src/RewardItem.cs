/*
 * one reward entry: SetData loads the icon file if it is present, otherwise keeps the current
 * icon, then sets the number and name.
 */
using UnityEngine;

public class RewardItem : MonoBehaviour
{
	public UITexture mIcon;
	public UILabel mNum;
	public UILabel mName;

	public void SetData(string iconUrl, string num, string name, string type, int quality)
	{
		byte[] data = Global.netload.LoadData(iconUrl, 0);
		if (data != null)
		{
			mIcon.mainTexture = Global.byte2texture(data);
		}
		mNum.text = num;
		mName.text = name;
	}
}
