/*
 * shared statics and helpers: the UI receiver that UIMsgReceive sets, one client, one loader,
 * logging, and texture and sound loading. A missing asset, or bytes that LoadImage rejects, give a
 * null texture.
 */
using UnityEngine;

public class Global
{
	public static GameObject mUIReceive;
	public static InterClient mInterClient = new InterClient();
	public static NetLoad netload = new NetLoad();

	public static void Alert(string msg)
	{
		Debug.Log("[Alert] " + msg);
	}

	public static Texture TextAssetToTexture(string path)
	{
		TextAsset asset = Resources.Load(path) as TextAsset;
		return asset == null ? null : byte2texture(asset.bytes);
	}

	public static Texture byte2texture(byte[] bytes)
	{
		Texture2D texture = new Texture2D(2, 2);
		return texture.LoadImage(bytes) ? texture : null;
	}

	public static void OpenCloseSound()
	{
		AudioSource.PlayClipAtPoint(Resources.Load("Sound/openclose") as AudioClip, Vector3.zero);
	}
}
