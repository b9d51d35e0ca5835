/*
 * Wraps Unity's Android bridge so game code can call Java methods by name with boxed arguments,
 * either static methods on a support library class or instance methods on the current Unity
 * activity. It also runs an update check. It asks the library for an update URL, downloads an XML
 * document from it in a coroutine on the caller's MonoBehaviour, and passes the version, download
 * link and description back only when all three are found.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Xml.Linq;

public sealed class SDKApi
{
    /// <summary>
    /// Java class whose static methods the U3D_*Library helpers call.
    /// </summary>
    const string SUPPORT_CLASS = "com.brivania.library.SupportClass";

    /// <summary>
    /// fromId selects which url element's link is offered.
    /// </summary>
    public static void update(MonoBehaviour obj, string fromId)
    {
        androidUpdate(obj, fromId);
    }

    static void androidUpdate(MonoBehaviour obj, string fromId)
    {
        string url = U3D_GetFromLibrary<string>("A_GetUpdateUrl");
        // The coroutine belongs to obj, so it stops if that object is destroyed.
        obj.StartCoroutine(tryUpdate(url, fromId));
    }

    static IEnumerator tryUpdate(string url, string fromId)
    {
        WWW www = new WWW(url);
        yield return www;

        string version = string.Empty;
        string download_url = string.Empty;
        string description = string.Empty;

        if (www.error == null)
        {
            try
            {
                // Expects a root info element with version, description and url children that
                // carry an id attribute; bad XML or a missing element lands in the empty catch.
                XDocument xmlFile = XDocument.Parse(www.text.Trim());

                XElement info = xmlFile.Element("info");
                version = info.Element("version").Value;
                description = info.Element("description").Value;

                foreach (XElement the_url in info.Elements("url"))
                {
                    // With fromId "1", a url element with id "1" and text "link" gives
                    // download_url "link"; the first match wins.
                    if (the_url.Attribute("id").Value == fromId)
                    {
                        download_url = the_url.Value;
                        break;
                    }
                }
            }
            catch
            {
            }
        }

        // If the request failed or any field is empty, nothing is sent and no update prompt
        // appears.
        if (!string.IsNullOrEmpty(version)
            && !string.IsNullOrEmpty(download_url)
            && !string.IsNullOrEmpty(description))
        {
            U3D_SendToLibrary("A_CheckUpdate", version, download_url, description);
        } 
    }

    public static string getVersion()
    {
        return U3D_GetFromLibrary<string>("A_GetVersion");
    }

    public static float getBatteryPercent()
    {
        return U3D_GetFromLibrary<float>("A_GetBattery");
    }

    public static void setNotifyEnabled(bool enabled)
    {
        U3D_SendToLibrary("A_SetNotifyEnabled", enabled);
    }

    public static void addNotifyAt(int hour, int minute, string title, string content)
    {
        U3D_SendToLibrary("A_AddNotifyAt", hour, minute, title, content);
    }

    public static void addNotifyAfter(string title, string content, int minutesAfter)
    {
        U3D_SendToLibrary("A_AddNotifyAfter", title, content, minutesAfter);
    }

    public static void clearOnceTimeNotify()
    {
        U3D_SendToLibrary("A_ClearAfterNotify");
    }

    public static void showAllNotify()
    {
        U3D_SendToLibrary("A_ShowAllNotify");
    }

    /// <summary>
    /// Opens a Java class reference for each call and disposes it through using; T must fit the
    /// Java method's return type.
    /// </summary>
    public static T U3D_GetFromLibrary<T>(string method, params object[] args)
    {
        using (AndroidJavaClass cls_SupportClass = new AndroidJavaClass(SUPPORT_CLASS))
        {
            return cls_SupportClass.CallStatic<T>(method, args);
        }
    }

    public static void U3D_SendToLibrary(string method, params object[] args)
    {
        using (AndroidJavaClass cls_SupportClass = new AndroidJavaClass(SUPPORT_CLASS))
        {
            cls_SupportClass.CallStatic(method, args);
        }
    }

    /// <summary>
    /// Calls the method on UnityPlayer.currentActivity, an instance, while the library helpers call
    /// static methods.
    /// </summary>
    public static void U3D_SendToAndroid(string method, params object[] args)
    {
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            obj_Activity.Call(method, args);
        }
    }

    public static T U3D_GetFromAndroid<T>(string method, params object[] args)
    {
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            return obj_Activity.Call<T>(method, args);
        }
    }
}
