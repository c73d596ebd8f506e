/*
 * Passes calls between the game and the running Android activity. Outgoing methods such as InitSDK
 * or PayProduct call an activity method by name through AndroidJavaClass. The other public methods
 * take no argument or one string, the form Unity's UnitySendMessage can deliver. They record
 * results in static flags or pass them on, for example to LocalData's permission handler. The
 * object Instance creates is named DalnoRexSDKCallback and persists across scenes.
 */
using UnityEngine;

public class DalnoRexSDKCallback : MonoBehaviour {
    public static bool _isFirstEnterGame = true;
    /// <summary>
    /// Set to true by InitSuccessful; nothing in this class sets it back to false.
    /// </summary>
    public static bool _initSuccess;
    /// <summary>
    /// Set to true by ClickNeverAskAgain and reset to false by InitSuccessful.
    /// </summary>
    public static bool _clickNeverAskAgain;
    private static DalnoRexSDKCallback _instance;

    /// <summary>
    /// Awake always overwrites _instance, so the most recently awakened copy wins. Unlike the
    /// getter, it does not make the object persist.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Runs the search only while _instance is null. An existing scene copy is reused. If more than
    /// one copy exists, it logs an error and returns the first one found. If none exists, it
    /// creates a new persistent GameObject.
    /// </summary>
    public static DalnoRexSDKCallback Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (DalnoRexSDKCallback)FindObjectOfType(typeof(DalnoRexSDKCallback));
                if (FindObjectsOfType(typeof(DalnoRexSDKCallback)).Length > 1)
                {
                    Debug.LogError("[Singleton] Something went really wrong  - there should never be more than 1 singleton! Reopening the scene might fix it.");
                    return _instance;
                }
                if (_instance == null)
                {
                    GameObject singleton = new GameObject();
                    _instance = singleton.AddComponent<DalnoRexSDKCallback>();
                    singleton.name = "DalnoRexSDKCallback";
                    DontDestroyOnLoad(singleton);
                }
            }
            return _instance;
        }
    }

    public void InitSDK()
    {
        CallAndroidFunc("init", string.Empty);
    }

    public void CallAppLocalPage()
    {
        CallAndroidFunc("OpenLocalPage", string.Empty);
    }

    public void PayProduct(string productId)
    {
        Debug.Log("PayProduct Game id: " + productId);
        CallAndroidFunc("payProduct", productId);

    }

    public void QueryProduct()
    {
        CallAndroidFunc("queryPayment", string.Empty);
    }

    public void QuitGame()
    {
        CallAndroidFunc("quitGame", string.Empty);
    }

    /// <summary>
    /// A null or empty parm calls the Java method with no arguments, so an empty string is never
    /// sent. The Java references are disposed after each call.
    /// </summary>
    void CallAndroidFunc(string funcName, string parm = "")
    {
        Debug.Log("Unity Call android func: " + funcName + " , " + parm);

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        if (string.IsNullOrEmpty(parm))
        {
            currentActivity.Call(funcName);
        }
        else
        {
            currentActivity.Call(funcName, parm);
        }
        currentActivity.Dispose();
        unityPlayer.Dispose();
    }

    /// <summary>
    /// Calls the activity's GetSysVersion and returns its int; the initial 0 is always overwritten.
    /// </summary>
    public int CallAndroidFuncGetReturn()
    {
        int value = 0;

        Debug.Log("Unity Call android get system version func");

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        value = currentActivity.Call<int>("GetSysVersion");
        currentActivity.Dispose();
        unityPlayer.Dispose();

        return value;
    }

    /// <summary>
    /// The permission flag in PlayerPrefs is written only once; later calls read 1 and leave it as
    /// it is.
    /// </summary>
    public void InitSuccessful()
    {
        Debug.Log("Unity get android InitSuccessful");
        _initSuccess = true;
        _clickNeverAskAgain = false;
        if (PlayerPrefs.GetInt("ConfirmPermission", 0) == 0)
        {
            PlayerPrefs.SetInt("ConfirmPermission", 1);
        }
    }

    /// <summary>
    /// Forwards to the handler LocalData holds; with no handler set, the call does nothing.
    /// </summary>
    public void NeedPermissionCallback()
    {
        if (LocalData.Instance._needPermissionCallback != null)
        {
            LocalData.Instance._needPermissionCallback();
        }
    }

    public void ClickNeverAskAgain()
    {
        _clickNeverAskAgain = true;
    }

    public void onPurchaseSuccess(string productIdentifier)
    {
        Debug.Log("Unity get android onPurchaseSuccess : " + productIdentifier);
        
    }
    public void onPurchaseFail(string productId)
    {
        Debug.Log("Unity get android onPurchaseFail ：" + productId);
        
    }

    public void OnGetProductInfo(string productstr)
    {
        Debug.Log("Unity get android OnGetProductInfo");
        SetProduct(productstr);
    }

    /// <summary>
    /// Quits the app when the native side confirms.
    /// </summary>
    public void ConfirmQuitGameCallback()
    {
        Debug.Log("Unity get android ConfirmQuitGameCallback");        
        Application.Quit();
    }

    void SetProduct(string productJson)
    {
        
    }
}
