/*
 * Localizes and drives a quit confirmation dialog. Start sets the question and the yes/no labels
 * from the system language, with English for any unlisted language. Show and ClickNoBtn toggle the
 * dialog content. ClickYesBtn exits through the SDK when its initialization succeeded, and through
 * Application.Quit otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGamePage : MonoBehaviour
{
    public GameObject _content;
    public Text _descript;
    public Text _yes;
    public Text _no;

    // Use this for initialization
    void Start()
    {
		// Labels are set once at Start, so a language change while running is not picked up.
		switch (YUtil.GetSystemLanguage())
		{
			case "Chinese":
				_descript.text = "确认要退出游戏吗？";
				_yes.text = "是的";
				_no.text = "不要";
				break;

			case "ChineseTraditional":
				_descript.text = "確認要退出遊戲嗎？";
				_yes.text = "是的";
				_no.text = "不要";
				break;

			case "English":
				_descript.text = "Do you want to exit the game?";
				_yes.text = "Yes";
				_no.text = "No";
				break;

			case "French":
				_descript.text = "Voulez-vous quitter le jeu?";
				_yes.text = "Oui";
				_no.text = "Non";
				break;

			case "German":
				_descript.text = "Willst du das Spiel beenden?";
				_yes.text = "Ja";
				_no.text = "Nein";
				break;

			case "Indonesian":
				_descript.text = "Apakah Anda ingin keluar dari permainan?";
				_yes.text = "Ya";
				_no.text = "Tidak";
				break;

			case "Italian":
				_descript.text = "Vuoi terminare il gioco?";
				_yes.text = "sì";
				_no.text = "No";
				break;

			case "Japanese":
				_descript.text = "ゲームを終了しますか？";
				_yes.text = "はい";
				_no.text = "いいえ";
				break;

			case "Korean":
				_descript.text = "게임을 종료 하시겠습니까?";
				_yes.text = "예";
				_no.text = "아니";
				break;

			case "Portuguese":
				_descript.text = "Você quer acabar com o jogo?";
				_yes.text = "sim";
				_no.text = "Não";
				break;

			case "Russian":
				_descript.text = "Вы хотите закончить игру?";
				_yes.text = "да";
				_no.text = "Нет.";
				break;
			case "Spanish":
				_descript.text = "Quieres terminar el juego?";
				_yes.text = "Sí";
				_no.text = "No";
				break;

			default:
				_descript.text = "Do you want to exit the game?";
				_yes.text = "Yes";
				_no.text = "No";
				break;
        }
    }

    public void Show()
    {
        // Only the content child is toggled, so this component keeps running while the dialog is
        // hidden.
        _content.SetActive(true);
    }

    public void ClickYesBtn()
    {
        // _initSuccess selects the exit path: DalnoRexSDKCallback.Instance.QuitGame after a
        // successful SDK init, otherwise the engine's own quit.
        if (DalnoRexSDKCallback._initSuccess)
        {
            DalnoRexSDKCallback.Instance.QuitGame();
        }
        else
        {
            Application.Quit();
        }
    }

    public void ClickNoBtn()
    {
        // Hides the dialog without resetting any state, so Show can reopen it as it was.
        _content.SetActive(false);
    }
}
