// Stand-in for NGUI, the UI library: the widgets' state that the game's scripts read and write; nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;

	// the link of the label's [url=..]
	public string GetUrlAtPosition(Vector3 worldPosition)
	{
		Match url = Regex.Match(text, @"\[url=([^\]]*)\]");
		return url.Success ? url.Groups[1].Value : null;
	}

	public void ResizeCollider()
	{
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	public Vector2 clipOffset;
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
	public Material material;
	public int width, height;

	public void MakePixelPerfect()
	{
		width = mainTexture.width;
		height = mainTexture.height;
	}
}

public class UIScrollBar : MonoBehaviour
{
	public float barSize;
	public bool Karl_IsChange;
}

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class SpringPanel : MonoBehaviour
{
}

// a click sends functionName, with the button's GameObject, to target
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		target.SendMessage(functionName, gameObject);
	}
}

public class UICamera : MonoBehaviour
{
	public static Vector3 lastWorldPosition;
}
