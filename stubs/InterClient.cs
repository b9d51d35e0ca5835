// Stand-in for the game server and the client's connection to it (InterClient): it answers at once from stubs/world.json.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using InterSource;
using UnityEngine;

public class InterClient
{
	public class Character
	{
		public string mName = string.Empty;
	}

	public class ItemDesp
	{
		public int mIconID;
	}

	public Character mMainCharacter = new Character();
	public Dictionary<int, ItemDesp> mItemDesp2 = new Dictionary<int, ItemDesp>();

	static JsonNode World
	{
		get { return LoginServer.World; }
	}

	// message 5635: the character, zone, NPCs and tasks of the account reach the client
	public void Login(Dictionary<string, string> param)
	{
		Console.WriteLine("[game server] login " + param["uid"]);
		mMainCharacter.mName = (string)World["character"];
		DisplayMap.mServerId = (string)World["zone"];
		DisplayMap.mTarget = new DisplayObjectPlayer { mLogicPositionX = (int)World["player"][0], mLogicPositionY = (int)World["player"][1] };
		foreach (KeyValuePair<string, JsonNode> npc in World["npcs"].AsObject())
		{
			DisplayMap.mLayerMid.mObjects[uint.Parse(npc.Key)] = new DisplayObjectPlayer { mLogicPositionX = (int)npc.Value["x"], mLogicPositionY = (int)npc.Value["y"] };
		}
		foreach (JsonNode task in World["tasks"].AsArray())
		{
			XmlDataParse.mInstance.UpdateTask(new TaskData { mTaskID = (int)task["id"], mName = (string)task["name"], mDesp = (string)task["desp"] });
		}
	}

	public void GetItemDesp(int id, string s)
	{
		Console.WriteLine("[game server] item " + id);
		JsonNode icon = World["items"][id.ToString()];
		if (icon != null)
		{
			lock (mItemDesp2)
			{
				mItemDesp2[id] = new ItemDesp { mIconID = (int)icon };
			}
		}
	}

	// an empty cmd asks for the NPC's dialog, which opens its window
	public void NpcTalk(int npc, string cmd)
	{
		Console.WriteLine("[game server] NpcTalk " + npc + " " + cmd);
		if (cmd == string.Empty)
		{
			XmlDataParse.mInstance.mCurNpcID = npc;
			XmlDataParse.mInstance.mDialogHtml = (string)World["npcs"][npc.ToString()]["dialog"];
			Msgparam msg = new Msgparam();
			msg.msgType = (int)MSGTYPE.MSGTYPE_ZHUANSHENGSHIZHE_WINDOW;
			Global.mUIReceive.SendMessage("uiToui", msg);
		}
	}

	// walks or flies the player next to the NPC that the target names
	public void GotoTarget(string target, bool fly)
	{
		Console.WriteLine("[game server] " + (fly ? "fly" : "walk") + " to " + target);
		uint id;
		DisplayObjectPlayer npc = uint.TryParse(target, out id) ? DisplayMap.mLayerMid.find_object(id) : null;
		if (npc != null)
		{
			DisplayMap.mTarget.mLogicPositionX = npc.mLogicPositionX - 1;
			DisplayMap.mTarget.mLogicPositionY = npc.mLogicPositionY;
		}
	}
}
