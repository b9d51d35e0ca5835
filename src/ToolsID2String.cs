/// <summary>
/// the id as decimal text, so 42 gives "42".
/// </summary>
public class ToolsID2String
{
	public static string tran(int id)
	{
		return id.ToString();
	}
}
