/*
 * Keeps one persistent object that owns the room-background AudioSource and its two clips. It
 * tracks the page on screen through the static _currentState. Each frame it checks the Escape key,
 * which is the Android back key. On the home page it opens the quit confirmation; on the main page
 * it plays a click and opens the pause popup; in any other state it does nothing. Other classes
 * reach the AudioSource through Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class JalranoPoint : MonoBehaviour {

    public bool _clearPlayerPrefs;
    public AudioSource _audioSource;
    public AudioClip _bgm1;
    public AudioClip _bgm2;
    public enum PageState
    {
        None = 0,
        HomePage = 1,
        MainPage = 2,
        PausePage = 3,
        MuralsPage = 4,
        SettingPage = 5,
        MapPage = 6,
        PictureSharePage = 7,
    }
    /// <summary>
    /// Static, so it lasts across scenes and any class can set it.
    /// </summary>
    public static PageState _currentState = PageState.HomePage;

    public static bool _init = true;

    private static JalranoPoint instance;

    /// <summary>
    /// Every load of the home scene resets the page state; the first instance is kept across
    /// scenes, and a later copy destroys itself so only one handles the back key.
    /// </summary>
    void Awake()
    {
        _currentState = PageState.HomePage;

        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
    }

    public static JalranoPoint Instance
    {
        get
        {
            return instance;
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_currentState == PageState.HomePage)
            {
                Debug.Log("Pop confirm quit page");
                // The quit page is looked up by its full hierarchy path on each press. If the page
                // is absent or has no QuitGamePage component, the key press is ignored.
                var quitGamePage = GameObject.Find("CanvasNode/UICanvas/QuitGamePage");
                if (quitGamePage != null)
                {
                    var quitGamePagescript = quitGamePage.GetComponent<QuitGamePage>();
                    if (quitGamePagescript != null)
                    {
                        quitGamePagescript.Show();
                    }
                }

            }
            else if(_currentState == PageState.MainPage)
            {
                Debug.Log("***************MainPage GetKeyDown Escape");
                AudioCtrl.Ins.PlayBtnClick();
                PopupPause.Show(null);
            }
        }

    }
}
