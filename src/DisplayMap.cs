/// <summary>
/// static state: a server id, a collecting flag, one layer and one target.
/// </summary>
public class DisplayMap
{
	public static string mServerId = string.Empty;
	public static bool mIsCollecting;
	public static DisplayLayer mLayerMid = new DisplayLayer();
	public static DisplayObjectPlayer mTarget = new DisplayObjectPlayer();
}
