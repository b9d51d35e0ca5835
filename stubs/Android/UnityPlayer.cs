// Stand-in for Unity's Android activity (com.unity3d.player.UnityPlayer.currentActivity) with the Xiaomi SDK calls: it prints what the phone would show; billing never takes a payment.
using System;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static UnityPlayer currentActivity = new UnityPlayer();

		public void A_QuitDialog()
		{
			Console.WriteLine("[phone] A_QuitDialog: quit the game?");
		}

		public void A_Login()
		{
			Console.WriteLine("[phone] A_Login: Xiaomi login page");
		}

		public void A_Logout()
		{
			Console.WriteLine("[phone] A_Logout: Xiaomi account logged out");
		}

		public void A_ChargeCoin(string cpid, string zoneId, string uid, string name, int coins)
		{
			Console.WriteLine("[phone] A_ChargeCoin " + cpid + " " + zoneId + " " + uid + " " + name + " " + coins + ": Xiaomi pay page, not paid");
		}
	}
}
