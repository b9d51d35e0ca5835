/*
 * Runs a store SDK login, a session check and a coin purchase by posting forms to a client PHP
 * endpoint on a list of server addresses. Each flow resets mClientUrlIndex to -1. Its Sub method
 * then advances the index, builds a URL and starts a coroutine, and a network error calls the Sub
 * method again, so addresses are tried in order until one answers or the list runs out. An
 * answering address moves to slot 0 of mIps and is saved in PlayerPrefs. U3D_Login fills mIps and
 * stores the uid and session that isSessionValid reuses.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class Recieve : MonoBehaviour
{
    private const string NOTIFY_URL = "http://203.0.113.9:81/xiaomi/pay_callback.php";

    /// <summary>
    /// Cleared whenever a session check finishes or gives up; nothing in this class sets it to
    /// true.
    /// </summary>
    public bool mIsConnecting;

    /// <summary>
    /// Prefixed uid used for the game login and charge requests; empty means not logged in, which
    /// ChargeCoin and Game_Login check.
    /// </summary>
    public string uid = string.Empty;
    /// <summary>
    /// Raw uid and session kept from the last accepted login check, reused by checkSession.
    /// </summary>
    private string mUid = string.Empty;
    private string mSession = string.Empty;

    /// <summary>
    /// Server addresses in try order; null until SetupIps runs, with index 0 holding the last
    /// address that answered.
    /// </summary>
    private IpAddr[] mIps;
    /// <summary>
    /// Position in mIps of the address being tried; -1 until the first Sub call increments it to 0.
    /// </summary>
    private int mClientUrlIndex;
    private string mClientUrl;

    void Update()
    {
        // The back key asks the Android activity to show its quit dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SDKApi.U3D_SendToAndroid("A_QuitDialog");
        }
    }

    public void isSessionValid()
    {
        // Starting at -1 makes the first SubIsSessionValid call try address 0.
        mClientUrlIndex = -1;
        SubIsSessionValid();
    }

    void SubIsSessionValid()
    {
        mClientUrlIndex++;

        mClientUrl = GetClientUrl(mIps, mClientUrlIndex);

        // A null URL means every address failed or mIps was never filled, so the UI is told the
        // session is not valid.
        if (!string.IsNullOrEmpty(mClientUrl))
        {
            StartCoroutine(checkSession());
        }
        else
        {
            Global.mUIReceive.SendMessage("IsBackToLogin", false);
            mIsConnecting = false;
        }
    }

    private IEnumerator checkSession()
    {
        // Without a stored uid and session there is nothing to check, so the result is invalid and
        // no request is sent.
        if (string.IsNullOrEmpty(mUid) || string.IsNullOrEmpty(mSession))
        {
            Global.mUIReceive.SendMessage("IsBackToLogin", false);
            mIsConnecting = false;
        }
        else
        {
            WWWForm sdkForm = new WWWForm();
            sdkForm.AddField("operation", "CHECK_UID");
            sdkForm.AddField("uid", mUid); //  设置用户ID
            sdkForm.AddField("session", mSession);  // 设置用户session

            WWW getSDKData = new WWW(mClientUrl, sdkForm);
            yield return getSDKData;

            if (getSDKData.error == null)
            {
                Debug.Log("doCheckuidSession getSDKData.text = " + getSDKData.text.Trim());
                // Any reply, valid or not, marks this address as the best one.
                MoveIpToFirst(mClientUrlIndex);

                bool isSessionOK = false;
                try
                {
                    // Only the JSON string value "true" under "valid" counts; a parse or cast
                    // error is swallowed and leaves the result false.
                    string valid = (string)JsonMapper.ToObject(getSDKData.text.Trim())["valid"];
                    bool isValid = valid == "true";

                    if (isValid)
                    {
                        isSessionOK = true;
                    }
                }
                catch
                {
                }

                Global.mUIReceive.SendMessage("IsBackToLogin", isSessionOK);
                mIsConnecting = false;
            }
            else
            {
                // A network error moves on to the next address.
                SubIsSessionValid();
            }
        }
    }

    public void U3D_Login(string uid_session)  // 登陆成功后调用
    {
        // Fills mIps once, putting the saved best address first.
        SetupIps();

        Debug.Log("U3D_Login, uid_session = " + uid_session);

        // Expects "uid:session", for example "123:abc" gives uid 123 and session abc; text after a
        // second colon is ignored.
        string[] uid_session_ary = uid_session.Split(':');

        string _uid = uid_session_ary[0];
        string _session = uid_session_ary[1];

        mClientUrlIndex = -1;
        SubDoTryLogin(_uid, _session);
    }

    void SubDoTryLogin(string _uid, string _session)
    {
        mClientUrlIndex++;

        mClientUrl = GetClientUrl(mIps, mClientUrlIndex);

        if (!string.IsNullOrEmpty(mClientUrl))
        {
            // The pair is passed along each retry because it is stored only once a server accepts
            // it.
            StartCoroutine(doCheckUidSession(_uid, _session));
        }
        else
        {
            Global.Alert("登录服务器无响应，请检查网络");
            SwitchAccount();
        }
    }

    private IEnumerator doCheckUidSession(string _uid, string _session)
    {
        WWWForm sdkForm = new WWWForm();
        sdkForm.AddField("operation", "CHECK_UID");
        sdkForm.AddField("uid", _uid); //  设置用户ID
        sdkForm.AddField("session", _session);  // 设置用户session

        WWW getSDKData = new WWW(mClientUrl, sdkForm);
        yield return getSDKData;

        if (getSDKData.error == null)
        {
            MoveIpToFirst(mClientUrlIndex);

            bool isServerOk = false;
            try
            {
                string valid = (string)JsonMapper.ToObject(getSDKData.text.Trim())["valid"];
                bool isValid = valid == "true";

                if (isValid)
                {
                    // State is stored only after the server accepts the pair, and then the game
                    // login runs.
                    isServerOk = true;

                    uid = "xiaomi_" + _uid;
                    mUid = _uid;
                    mSession = _session;

                    // Game_Login runs inside the try, so an exception it throws is also swallowed
                    // and ends in the error alert and account switch.
                    Game_Login();
                }
            }
            catch
            {
            }

            // Covers both an invalid answer and an unreadable reply; the user is sent back through
            // logout and login.
            if (!isServerOk)
            {
                Global.Alert("认证服务器错误，请重新登录。");
                SwitchAccount();
            }
        }
        else
        {
            // A network error tries the next address with the same uid and session.
            SubDoTryLogin(_uid, _session);
        }
    }

    /// <summary>
    /// Sends the prefixed uid and session to the UI receiver as a typed message, then starts the
    /// update check; does nothing if either is empty.
    /// </summary>
    private void Game_Login()
    {
        if (!string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(mSession))
        {
            Dictionary<string, string> repDic = new Dictionary<string, string>();
            repDic["uid"] = this.uid;     // sdk渠道返回
            repDic["sessionId"] = mSession;    // sdk渠道返回
            repDic["pid"] = string.Empty;      // 渠道id返回
            InterSource.Msgparam repParam = new InterSource.Msgparam();
            repParam.msgType = 5635;
            repParam.param = repDic;

            Global.mUIReceive.SendMessage("uiToui", repParam);
            // The update check passes url id "1" to pick the download link.
            checkUpdate();
        }
    }

    void checkUpdate()
    {
        SDKApi.update(this, "1");
    }

    public void OpenAccountsManager()
    {
        Global.Alert("小米用户不支持个人中心");
    }

    public void Login()
    {
        SDKApi.U3D_SendToAndroid("A_Login");
    }

    private void Logout()
    {
        uid = string.Empty;
        SDKApi.U3D_SendToAndroid("A_Logout");
    }

    /// <summary>
    /// Clears uid before asking Android to log in again, so charging and game login refuse to run
    /// until a new login is accepted.
    /// </summary>
    public void SwitchAccount()
    {
        Logout();
        Login();
    }

    public void ChargeCoin(int coinNum)
    {
        // Both the game uid and the main character name go into the charge request, so either one
        // missing stops it.
        if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(Global.mInterClient.mMainCharacter.mName))
        {
            Global.Alert("用户参数错误，放弃充值");
            return;
        }

        Global.Alert("正在获取充值服务器信息，请稍等");

        mClientUrlIndex = -1;
        SubChargeCoin(coinNum);
    }

    void SubChargeCoin(int coinNum)
    {
        mClientUrlIndex++;

        mClientUrl = GetClientUrl(mIps, mClientUrlIndex);

        if (!string.IsNullOrEmpty(mClientUrl))
        {
            StartCoroutine(doCharge(coinNum));
        }
        else
        {
            // When all addresses have failed, the loading object is hidden before the alert.
            Global.mUIReceive.GetComponent<UIMsgReceive>().JiaZai.SetActive(false);
            Global.Alert("充值服务器无响应，请检查网络");
        }
    }

    private IEnumerator doCharge(int coinNum)
    {
        string zoneId = DisplayMap.mServerId;
        string username = Global.mInterClient.mMainCharacter.mName;

        WWWForm sdkForm = new WWWForm();
        sdkForm.AddField("operation", "GET_CPID");
        sdkForm.AddField("zoneId", zoneId);
        sdkForm.AddField("paytouser", this.uid);
        sdkForm.AddField("chrname", username);

        WWW getSDKData = new WWW(mClientUrl, sdkForm);
        yield return getSDKData;

        if (getSDKData.error == null)
        {
            // The loading object is hidden as soon as any reply arrives.
            Global.mUIReceive.GetComponent<UIMsgReceive>().JiaZai.SetActive(false);

            MoveIpToFirst(mClientUrlIndex);

            bool isServerOk = false;
            try
            {
                string cpid = (string)JsonMapper.ToObject(getSDKData.text.Trim())["cpid"];
                // The server's cpid, with the zone, uid, name and coin count, goes to the Android
                // activity, which runs the payment itself.
                SDKApi.U3D_SendToAndroid("A_ChargeCoin", cpid, zoneId, this.uid, username, coinNum);
                isServerOk = true;
            }
            catch
            {
            }

            if (!isServerOk)
            {
                Global.Alert("充值暂不可用，请稍后再试。");
            }
        }
        else
        {
            SubChargeCoin(coinNum);
        }
    }

    public string getChannel()
    {
        return "Android_xiaomi";
    }

    /// <summary>
    /// Runs once per component, so later logins keep the order that earlier attempts left.
    /// </summary>
    void SetupIps()
    {
        if (mIps == null)
        {
            mIps = Initializer.GetInstance().GetAllIps();

            if (PlayerPrefs.HasKey("login_best_ip"))
            {
                string bestIp = PlayerPrefs.GetString("login_best_ip");
                MoveIpToFirst(bestIp);
            }
        }
    }

    /// <summary>
    /// Swaps the entry into slot 0 instead of shifting: for [A,B,C] and index 2 the list becomes
    /// [C,B,A]. Out-of-range indexes change and save nothing.
    /// </summary>
    void MoveIpToFirst(int index)
    {
        if (mIps == null || index < 0 || index >= mIps.Length)
        {
            return;
        }

        if (index != 0)
        {
            IpAddr tmp = mIps[0];
            mIps[0] = mIps[index];
            mIps[index] = tmp;
        }

        PlayerPrefs.SetString("login_best_ip", mIps[0].Ip);
    }

    void MoveIpToFirst(string ip)
    {
        if (mIps == null)
        {
            return;
        }

        int index = 0;
        // The search starts at 1 because slot 0 needs no move; an ip that is not found leaves
        // index 0, so the call only saves the current first address again.
        for (int i = 1; i < mIps.Length; i++)
        {
            if (ip == mIps[i].Ip)
            {
                index = i;
                break;
            }
        }

        if (index < 0 || index >= mIps.Length)
        {
            return;
        }

        MoveIpToFirst(index);
    }

    /// <summary>
    /// Returns null past the end of the list, which callers take to mean every address has failed.
    /// </summary>
    string GetClientUrl(IpAddr[] allIps, int index)
    {
        if (allIps == null || index < 0 || index >= allIps.Length)
        {
            return null;
        }

        return string.Format("https://{0}/xiaomi/client.php", allIps[index]);
    }
}
