/// <summary>
/// a logic position as two integers, both 0 when created.
/// </summary>
public class DisplayObjectPlayer
{
	public int mLogicPositionX;
	public int mLogicPositionY;
}
