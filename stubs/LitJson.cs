// Stand-in for the game's JSON library (LitJson): hands on to System.Text.Json.Nodes.
using System.Text.Json.Nodes;

namespace LitJson
{
	public static class JsonMapper
	{
		public static JsonNode ToObject(string json)
		{
			// Gives a JsonNode; LitJson's ToObject gives JsonData.
			return JsonNode.Parse(json);
		}
	}
}
