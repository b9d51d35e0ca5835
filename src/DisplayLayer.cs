/*
 * objects keyed by id; find_object gives null for an unknown id instead of throwing.
 */
using System.Collections.Generic;

public class DisplayLayer
{
	public Dictionary<uint, DisplayObjectPlayer> mObjects = new Dictionary<uint, DisplayObjectPlayer>();

	public DisplayObjectPlayer find_object(uint id)
	{
		DisplayObjectPlayer found;
		return mObjects.TryGetValue(id, out found) ? found : null;
	}
}
