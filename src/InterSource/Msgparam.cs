/*
 * a UI message: msgType picks the branch of UIMsgReceive.uiToui, and param carries its data.
 */
namespace InterSource
{
	public class Msgparam
	{
		public int msgType;
		public object param;
	}
}
