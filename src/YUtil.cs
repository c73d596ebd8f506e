/*
 * Static helpers and process-wide state shared by any caller, with no instance ever needed. The
 * static fields hold input flags, the current language name, a teleport room id and feature
 * switches; C# zeroes them at load, so the bools start false until some caller sets them. The
 * button-alpha overloads all funnel into the GameObject version. The text helpers and SetLanguage
 * delegate to the LanguageService singleton. GetSystemLanguage turns the device language into one
 * of the language-name constants, which can then be passed to SetLanguage.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Language;

	///Y的工具类
/**
 * ========================================================
 * 类功能：Y的自定义工具方法类
 * 
 */
public class YUtil
{
	///主角是否能响应，true能响应 false不能响应
	public static bool isHeroCanResponse = true;

	/// <summary>
	/// These names are what SetLanguage stores and hands to LanguageInfo, and what
	/// GetSystemLanguage returns, so the strings must match what the language service expects.
	/// </summary>
	public const string LANGUAGE_CHINESE = "Chinese";
	public const string LANGUAGE_CHINESE_TRADITIONAL = "ChineseTraditional";
	public const string LANGUAGE_ENGLISH = "English";
	public const string LANGUAGE_FRENCH = "French";
	public const string LANGUAGE_GERMAN = "German";
	public const string LANGUAGE_INDONESIAN = "Indonesian";
	public const string LANGUAGE_ITALIAN = "Italian";
	public const string LANGUAGE_JAPANESE = "Japanese";
	public const string LANGUAGE_KOREAN = "Korean";
	public const string LANGUAGE_PORTUGUESE = "Portuguese";
	public const string LANGUAGE_RUSSIAN = "Russian";
	public const string LANGUAGE_SPANISH = "Spanish";

	///包含本地化设置
	public static string Language = YUtil.LANGUAGE_CHINESE;

	//跳转房间使用
	public static int teleportRoomId;

	//当前方向键是否按下
	public static bool isLeftClicked;
	/// <summary>
	/// Plain static bools shared by every reader and writer; nothing here resets them, so a flag
	/// set once stays set until its writer clears it.
	/// </summary>
	public static bool isRightClicked;
	public static bool isJumpClicked;
	public static bool isMapClicked;

	//手机端跳转键按下使用
	public static bool isJumpKeyDown;
    
	public static bool isGameTest;//如果是测试版本必须为true; 发布版本必须为false
	/// <summary>
	/// Each of these starts false, since static bools default to false, so video ads, IAP and debug
	/// stay off until set elsewhere.
	/// </summary>
	public static bool isVideoAdsON;
	public static bool isIAPON;
	public static bool isDebugON;
	/// <summary>
	/// 修改按钮图片与文字的alpha
	/// </summary>
	/// <param name="btn">.</param>
	/// <param name="imgA">.</param>
	/// <param name="textA">.</param>
	public static void setButtonAlpha(GameObject btn, float imgA, float textA)
	{
		// Only the alpha is replaced; the RGB values are copied into a new Color, because Color is
		// a struct returned by value and its channels cannot be assigned in place through the
		// property.
		Image img = btn.GetComponent<Image>();
		// Looks only for a direct child named exactly "Text"; if none exists, just the image alpha
		// changes.
		Transform textTrans = btn.transform.Find("Text");
		if (textTrans != null)
		{
			Text text = textTrans.gameObject.GetComponent<Text>();
			text.color = (new Color(text.color.r, text.color.g, text.color.b, textA));
		}

		img.color = (new Color(img.color.r, img.color.g, img.color.b, imgA));
	}
	/// <summary>
	/// One value dims both parts, e.g. 0.5 sets image and label alpha to 0.5.
	/// </summary>
	public static void setButtonAlpha(GameObject btn, float a)
	{
		setButtonAlpha(btn, a, a);
	}
	public static void setButtonAlpha(Transform btn, float imgA, float textA)
	{
		setButtonAlpha(btn.gameObject, imgA, textA);
	}
	public static void setButtonAlpha(Transform btn, float a)
	{
		setButtonAlpha(btn.gameObject, a);
	}

	/// <summary>
	/// 检查是否为编辑运行状态
	/// </summary>
	/// <returns><c>true</c>, if editor runtime was ised, <c>false</c> otherwise.</returns>
	public static bool isEditorRuntime()
	{
		// Only the Windows and macOS editors return true; any other platform, the Linux editor
		// included, returns false.
		RuntimePlatform platform = Application.platform;
		if (platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 为按钮设置一个Callback，并返回button对象
	/// </summary>
	/// <param name="trans">Trans.</param>
	/// <param name="onClickCallback">On click callback.</param>
	public static GameObject setClickCallback(Transform trans, UnityAction onClickCallback)
	{
		// A null transform returns null and registers nothing; otherwise the same GameObject comes
		// back so the caller can keep using it. AddListener appends, so calling this twice on one
		// button fires the callback twice.
		if (trans != null)
		{
			GameObject btn = trans.gameObject;
			Button btnA = btn.GetComponent<Button>();
			btnA.onClick.AddListener(onClickCallback);

			return btn;
		}
		return null;
	}


	//获取对应key的文字
	public static string GetStringByKey(string key, string defaultValue = "")
	{
		// Pure pass-through; what comes back for a missing key is decided by the language service.
		return LanguageService.Instance.GetStringByKey(key, defaultValue);
	}

	//设置key的文字 
	public static void UpdateText(Transform textTrans, string key, params object[] args)
	{
		// A null target is logged and skipped before the service is touched.
		if (textTrans == null)
		{
			Debug.LogError("YUtil.UpdateText textTrans is null");
			return;
		}
		LanguageService.Instance.UpdateText(textTrans, key, args);
	}

	public static void SetLanguage(string language)
	{
		// The static copy and the service are updated together so code reading YUtil.Language
		// agrees with the text the service produces.
		YUtil.Language = language;
		LanguageService.Instance.Language = new LanguageInfo(language);
	}

	/// <summary>
	/// 更换图片
	/// </summary>
	/// <returns><c>true</c>, if image sprite is seted, <c>false</c> otherwise.</returns>
	/// <param name="img">Image.</param>
	/// <param name="filepath">Filepath.</param>
	public static bool SetImageSprite(Image img, string filepath)
	{
		// The new Sprite only supplies the type for Resources.Load, which searches Resources
		// folders by a path without extension. If the asset is not found or img is null, the image
		// is left unchanged and false is returned.
		Sprite sprite = new Sprite();
		System.Object obj = Resources.Load(filepath, sprite.GetType());
		if (obj != null && img != null)
		{
			sprite = obj as Sprite;
			img.sprite = sprite;
			return true;
		}
		return false;
	}

	//获取当前系统的语言
	public static string GetSystemLanguage()
	{
		// Only Chinese, the two Chinese variants and the nine other languages with constants map
		// to themselves; Chinese and ChineseSimplified share one constant. Every other listed case
		// returns English, e.g. Thai gives "English".
		SystemLanguage systemLanguage = Application.systemLanguage;
		switch (systemLanguage)
		{
			case SystemLanguage.Afrikaans: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Arabic: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Basque: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Belarusian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Bulgarian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Catalan: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Chinese: return YUtil.LANGUAGE_CHINESE;
			case SystemLanguage.ChineseSimplified: return YUtil.LANGUAGE_CHINESE;
			case SystemLanguage.ChineseTraditional: return YUtil.LANGUAGE_CHINESE_TRADITIONAL;
			case SystemLanguage.Czech: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Danish: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Dutch: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.English: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Estonian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Faroese: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Finnish: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.French: return YUtil.LANGUAGE_FRENCH;
			case SystemLanguage.German: return YUtil.LANGUAGE_GERMAN;
			case SystemLanguage.Greek: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Hebrew: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Icelandic: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Indonesian: return YUtil.LANGUAGE_INDONESIAN;
			case SystemLanguage.Italian: return YUtil.LANGUAGE_ITALIAN;
			case SystemLanguage.Japanese: return YUtil.LANGUAGE_JAPANESE;
			case SystemLanguage.Korean: return YUtil.LANGUAGE_KOREAN;
			case SystemLanguage.Latvian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Lithuanian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Norwegian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Polish: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Portuguese: return YUtil.LANGUAGE_PORTUGUESE;
			case SystemLanguage.Romanian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Russian: return YUtil.LANGUAGE_RUSSIAN;
			case SystemLanguage.SerboCroatian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Slovak: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Slovenian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Spanish: return YUtil.LANGUAGE_SPANISH;
			case SystemLanguage.Swedish: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Thai: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Turkish: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Ukrainian: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Unknown: return YUtil.LANGUAGE_ENGLISH;
			case SystemLanguage.Vietnamese: return YUtil.LANGUAGE_ENGLISH;
			// Values not listed, including any the platform adds later, also fall back to English.
			default:
				return YUtil.LANGUAGE_ENGLISH;
		}
	}

	/// <summary>
	/// Static flag starting false; nothing in this class sets or reads it.
	/// </summary>
	public static bool isFromIAPSuccess = false;
}
