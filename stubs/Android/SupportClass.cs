// Stand-in for the game's Android library com.brivania.library.SupportClass (the phone side): it prints what the phone would show.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.brivania.library
{
	public static class SupportClass
	{
		static bool sNotifyEnabled = true;
		static List<string> sDaily = new List<string>();
		static List<string> sOnce = new List<string>();

		// the update XML on the login server stand-in
		public static string A_GetUpdateUrl()
		{
			return "https://" + LoginServer.Address + "/xiaomi/update.xml";
		}

		public static void A_CheckUpdate(string version, string url, string description)
		{
			Console.WriteLine("[phone] A_CheckUpdate " + version + " " + url + " " + description);
		}

		public static string A_GetVersion()
		{
			return "1.0.0";
		}

		public static float A_GetBattery()
		{
			return 80f;
		}

		public static void A_SetNotifyEnabled(bool enabled)
		{
			sNotifyEnabled = enabled;
		}

		public static void A_AddNotifyAt(int hour, int minute, string title, string content)
		{
			sDaily.Add(string.Format("daily {0:00}:{1:00} {2}: {3}", hour, minute, title, content));
		}

		public static void A_AddNotifyAfter(string title, string content, int minutesAfter)
		{
			sOnce.Add(string.Format("once in {0} min {1}: {2}", minutesAfter, title, content));
		}

		public static void A_ClearAfterNotify()
		{
			sOnce.Clear();
		}

		public static void A_ShowAllNotify()
		{
			if (!sNotifyEnabled)
			{
				return;
			}
			foreach (string notify in sDaily.Concat(sOnce))
			{
				Console.WriteLine("[phone] notify " + notify);
			}
		}
	}
}
