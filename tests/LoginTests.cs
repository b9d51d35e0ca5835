using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Login, session, charge, account, update, device bridge, TryAllUrls
public class LoginTests
{
	/// <summary>
	/// Tests bind the first two entries, so the file needs two or more, each an ip:port that
	/// IPEndPoint.Parse accepts.
	/// </summary>
	public static readonly IpAddr[] Ips = Initializer.GetInstance().GetAllIps();

	// runs the action and the frames after it, and returns what was printed
	public static string Run(Action action)
	{
		StringWriter output = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
			PlayerLoop.Idle();
		}
		finally
		{
			// Restored even when the action throws, so later output is not swallowed by this
			// writer.
			Console.SetOut(old);
		}
		return output.ToString();
	}

	// a new scene, nothing saved
	public static Recieve Fresh()
	{
		// Drops the saved login_best_ip too, so an address kept by an earlier test cannot change
		// which server is tried first.
		File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
		Scene.Build();
		return Scene.UiRoot.GetComponent<Recieve>();
	}

	public static string Login(Recieve recieve)
	{
		return Run(() => recieve.U3D_Login("10001:s3ss10n"));
	}

	[Fact]
	public void XiaomiLoginReachesTheGameServerAndChecksForUpdates()
	{
		Recieve recieve = Fresh();
		using (new LoginServer(Ips[0].Ip))
		{
			string log = Login(recieve);
			Assert.Equal("xiaomi_10001", recieve.uid);
			Assert.Contains("[game server] login xiaomi_10001", log);
			Assert.Equal("小米勇士", Global.mInterClient.mMainCharacter.mName);
			Assert.Contains("A_CheckUpdate 1.0.1", log);
		}
	}

	[Fact]
	public void TheAnsweringServerIsKeptAndTriedFirstNextTime()
	{
		Recieve recieve = Fresh();
		using (new LoginServer(Ips[1].Ip))
		{
			Assert.Contains("login xiaomi_10001", Login(recieve));
		}
		Assert.Equal(Ips[1].Ip, PlayerPrefs.GetString("login_best_ip"));
		// Rebuilt without Fresh, so the saved Ips[1] survives; with both servers up, only Ips[1]
		// is then expected to log a request.
		Scene.Build();
		using (new LoginServer(Ips[0].Ip))
		using (new LoginServer(Ips[1].Ip))
		{
			string log = Login(Scene.UiRoot.GetComponent<Recieve>());
			Assert.Contains("[login server " + Ips[1].Ip + "] /xiaomi/client.php CHECK_UID", log);
			Assert.DoesNotContain("[login server " + Ips[0].Ip + "]", log);
		}
	}

	[Theory]
	[InlineData(true, "认证服务器错误")]
	[InlineData(false, "登录服务器无响应")]
	public void FailedLoginAlertsAndSwitchesAccount(bool serverUp, string alert)
	{
		Recieve recieve = Fresh();
		// A running server answers CHECK_UID with valid false, since "wrong" is not the stored
		// session, and no server means a refused connection; each case expects its own alert.
		LoginServer server = serverUp ? new LoginServer(Ips[0].Ip) : null;
		string log = Run(() => recieve.U3D_Login("10001:wrong"));
		server?.Dispose();
		Assert.Matches(alert + "[\\s\\S]*A_Logout[\\s\\S]*A_Login", log);
		Assert.DoesNotContain("[game server]", log);
	}

	[Fact]
	public void SessionCheckAsksTheServerOnlyWhenLoggedIn()
	{
		Recieve recieve = Fresh();
		using (new LoginServer(Ips[0].Ip))
		{
			// Before login the check is expected to log out without asking the server.
			string log = Run(recieve.isSessionValid);
			Assert.DoesNotContain("CHECK_UID", log);
			Assert.Contains("A_Logout", log);
			Login(recieve);
			log = Run(recieve.isSessionValid);
			Assert.Contains("{\"valid\":\"true\"}", log);
			Assert.DoesNotContain("A_Logout", log);
		}
	}

	[Fact]
	public void ChargeNeedsACharacterThenGetsAnOrderForBilling()
	{
		Recieve recieve = Fresh();
		using (new LoginServer(Ips[0].Ip))
		{
			// A uid set by hand, without login, leaves no character, so no order is expected.
			recieve.uid = "xiaomi_10001";
			string log = Run(() => recieve.ChargeCoin(60));
			Assert.Contains("用户参数错误", log);
			Assert.DoesNotContain("GET_CPID", log);
			Login(recieve);
			GameObject jiaZai = Scene.UiRoot.GetComponent<UIMsgReceive>().JiaZai;
			jiaZai.SetActive(true);
			// The cpid is xm plus the server's timestamp and counter; 3 is the world.json zone
			// that InterClient.Login stores.
			Assert.Matches("A_ChargeCoin xm\\d+ 3 xiaomi_10001 小米勇士 60: .*not paid", Run(() => recieve.ChargeCoin(60)));
			Assert.False(jiaZai.activeSelf);
		}
	}

	[Fact]
	public void AccountCallsAndTheEscapeKeyReachAndroid()
	{
		Recieve recieve = Fresh();
		recieve.uid = "xiaomi_10001";
		Assert.Matches("A_Logout[\\s\\S]*A_Login", Run(recieve.SwitchAccount));
		Assert.Equal(string.Empty, recieve.uid);
		Assert.Contains("A_QuitDialog", Run(() => Input.Press(KeyCode.Escape)));
		Assert.Contains("小米用户不支持个人中心", Run(recieve.OpenAccountsManager));
		Assert.Equal("Android_xiaomi", recieve.getChannel());
	}

	/// <summary>
	/// Only the first XML has version, description and a url with id 1; the others lack the
	/// description or carry id 2.
	/// </summary>
	[Theory]
	[InlineData("<info><version>2</version><description>new</description><url id=\"1\">apk</url></info>", true)]
	[InlineData("<info><version>2</version><url id=\"1\">apk</url></info>", false)]
	[InlineData("<info><version>2</version><description>new</description><url id=\"2\">apk</url></info>", false)]
	public void AnUpdateIsOfferedOnlyWithVersionUrlAndDescription(string xml, bool offered)
	{
		Recieve recieve = Fresh();
		string old = LoginServer.UpdateXml;
		LoginServer.UpdateXml = xml;
		using (new LoginServer(Ips[0].Ip))
		{
			Assert.Equal(offered, Run(() => SDKApi.update(recieve, "1")).Contains("A_CheckUpdate 2 apk new"));
		}
		LoginServer.UpdateXml = old;
	}

	[Fact]
	public void NotificationsAndDeviceValuesGoThroughTheLibrary()
	{
		string log = Run(() =>
		{
			SDKApi.setNotifyEnabled(true);
			SDKApi.addNotifyAt(9, 30, "早", "a");
			SDKApi.addNotifyAt(20, 0, "晚", "b");
			SDKApi.addNotifyAfter("once", "c", 10);
			// Clearing the one-time notification before showing leaves only the two daily ones.
			SDKApi.clearOnceTimeNotify();
			SDKApi.showAllNotify();
		});
		Assert.Contains("daily 09:30 早: a", log);
		Assert.Contains("daily 20:00 晚: b", log);
		Assert.DoesNotContain("once", log);
		SDKApi.setNotifyEnabled(false);
		Assert.Equal(string.Empty, Run(SDKApi.showAllNotify));
		Assert.Equal(com.brivania.library.SupportClass.A_GetVersion(), SDKApi.getVersion());
		Assert.Equal(com.brivania.library.SupportClass.A_GetBattery(), SDKApi.getBatteryPercent());
	}

	[Fact]
	public void TryAllUrlsGivesTheFirstAnswerOrEveryFailure()
	{
		Recieve recieve = Fresh();
		// Nothing listens on Ips[1] here, so this address refuses connections.
		string refused = "https://" + Ips[1].Ip + "/xiaomi/update.xml";
		WWW answer = null;
		List<WWW> failed = null;
		using (new LoginServer(Ips[0].Ip))
		{
			Run(() => new TryAllUrls(recieve, new[] { refused, "https://" + Ips[0].Ip + "/xiaomi/update.xml" }, null, www => answer = www, all => failed = all).Connect());
			Assert.Contains("<version>1.0.1</version>", answer.text);
			Assert.Null(failed);
			WWWForm form = new WWWForm();
			form.AddField("operation", "CHECK_UID");
			// The success callback would null answer, so answer staying set and two failures show
			// only the failure callback ran.
			Run(() => new TryAllUrls(recieve, new[] { refused, refused }, form, www => answer = null, all => failed = all).Connect());
		}
		Assert.Equal(2, failed.Count);
		Assert.NotNull(answer);
	}
}
