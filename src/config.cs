/// <summary>
/// Holds one static flag, SongShen, false unless other code sets it.
/// </summary>
public class config
{
	public static bool SongShen = false;
}
