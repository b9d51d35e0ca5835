/*
 * tip panel: Init writes itemName to the name label and shows the panel.
 */
using UnityEngine;

public class ItemTipPanel : MonoBehaviour
{
	public UILabel mNameLabel;

	public void Init(object item, int count, string itemName, bool isPreview, bool hideButtons, int bagIndex)
	{
		mNameLabel.text = itemName;
		gameObject.SetActive(true);
	}
}
