/*
 * Runs a two-step permission prompt before starting an external SDK. On first launch, when
 * PlayerPrefs has no confirmation and DalnoRexSDKCallback.Instance.CallAndroidFuncGetReturn()
 * returns at least 23, Start subscribes NeedPermission, localizes the texts and shows the first
 * tip. Otherwise it starts the SDK directly, once, guarded by JalranoPoint._init. ClickNext starts
 * the SDK, and a later permission-needed callback shows the second tip, whose text changes from
 * its second showing on. ClickSettings either opens the app settings page or retries the SDK
 * start. OnApplicationPause retries once when the app returns to the foreground after that
 * settings page. OnDestroy clears the shared callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PermissionUI : MonoBehaviour
{
    /// <summary>
    /// First prompt panel, asking to proceed; its Next button is expected to call ClickNext.
    /// </summary>
    public GameObject _tipsOne;
    /// <summary>
    /// Second prompt panel, offering Exit (ClickExit) and Settings (ClickSettings).
    /// </summary>
    public GameObject _tipsTwo;

    public Text _tipsOneDesc;
    public Text _tipsOnenextBtnLab;
    public Text _tipsTwoTitle;
    public Text _tipsTwoDesc;
    public Text _tipsTwoExitLab;
    public Text _tipsTwoSettings;

    /// <summary>
    /// Counts ShowTwoTips calls; from the second call onward the second tip switches to the
    /// stronger wording of SetLanguageTwo.
    /// </summary>
    private int _callTipTwoCount = 0;
    /// <summary>
    /// Guards OnApplicationPause so the SDK is restarted only once per trip to the settings page.
    /// ClickSettings clears it, and the resume handler sets it.
    /// </summary>
    private bool _applicationPause = false;

    // Use this for initialization
    void Start()
    {
        //0表示第一次打开游戏，没有授权，1表示授权访问
        int permissionInt = PlayerPrefs.GetInt("ConfirmPermission", 0);
        // Both conditions must hold for the prompt flow. A stored value other than 0, or a return
        // below 23, goes straight to SDK init.
        if (permissionInt == 0 && DalnoRexSDKCallback.Instance.CallAndroidFuncGetReturn() >= 23)
        {
            // Subscribing before any SDK call means a permission-needed signal raised by InitSDK
            // can reach NeedPermission.
            LocalData.Instance._needPermissionCallback += NeedPermission;
            //根据不同的系统设置语言
            SetLanguage();
            ShowOneTips();
        }

        else
        {
            // The flag is cleared before InitSDK, so later Start calls in this branch skip
            // initialization.
            if (JalranoPoint._init)
            {
                JalranoPoint._init = false;
                DalnoRexSDKCallback.Instance.InitSDK();
            }
        }
    }

    //需要显示权限提示界面的回调
    private void NeedPermission()
    {
        // Each call goes through ShowTwoTips, so repeated permission requests advance
        // _callTipTwoCount.
        ShowTwoTips();
    }

    //设置语言
    private void SetLanguage()
    {
        // Sets the texts of both tips for the first showing. A language string with no matching
        // case falls to default, which uses the same English texts.
        switch (YUtil.GetSystemLanguage())
        {
            case "Chinese":
                _tipsOneDesc.text = "英雄与城堡需要您授予权限才能运行，立即执行？";
                _tipsOnenextBtnLab.text = "下一步";

                _tipsTwoTitle.text = "授予访问权限";
                _tipsTwoDesc.text = "前往应用设定中授予访问权限，英雄与城堡才能为您创建一个游戏账号。";
                _tipsTwoExitLab.text = "离开";
                _tipsTwoSettings.text = "确认";
                break;

            case "ChineseTraditional":
                _tipsOneDesc.text = "英雄與城堡需要您授予權限才能運行，立即執行？";
                _tipsOnenextBtnLab.text = "下一步";

                _tipsTwoTitle.text = "授予訪問權限";
                _tipsTwoDesc.text = "前往應用設定中授予訪問權限，英雄與城堡才能為您創建一個遊戲賬號。";
                _tipsTwoExitLab.text = "離開";
                _tipsTwoSettings.text = "確認";
                break;

            case "English":
                _tipsOneDesc.text = "Hero\u00A0and\u00A0Castle\u00A0needs\u00A0your\u00A0permission\u00A0to\u00A0run，do\u00A0it\u00A0now\u00A0?";
                _tipsOnenextBtnLab.text = "Next";

                _tipsTwoTitle.text = "Grant access";
                _tipsTwoDesc.text = "Change permissions in your Device’s app settings. Give Hero\u00A0and\u00A0Castle access to create a game account for you.";
                _tipsTwoExitLab.text = "Exit";
                _tipsTwoSettings.text = "Confirm";
                break;

            case "French":
                _tipsOneDesc.text = "Hero and Castle a besoin de votre permission pour courir, faites-le maintenant?";
                _tipsOnenextBtnLab.text = "Prochain";

                _tipsTwoTitle.text = "Accorder l'accès";
                _tipsTwoDesc.text = "Changez les autorisations dans les paramètres de l'application de votre appareil. Donnez l'accès au Héros et au Château pour créer un compte de jeu pour vous.";
                _tipsTwoExitLab.text = "Sortie";
                _tipsTwoSettings.text = "Confirmer";
                break;

            case "German":
                _tipsOneDesc.text = "Helden und Burg braucht deine Erlaubnis zu rennen, mach es jetzt?";
                _tipsOnenextBtnLab.text = "Nächster";

                _tipsTwoTitle.text = "Zugriff gewähren";
                _tipsTwoDesc.text = "Ändern Sie die Berechtigungen in den App-Einstellungen Ihres Geräts. Gib Hero und Castle Zugang, um ein Spielkonto für dich zu erstellen.";
                _tipsTwoExitLab.text = "Ausgang";
                _tipsTwoSettings.text = "Bestätigen";
                break;

            case "Indonesian":
                _tipsOneDesc.text = "Hero dan Castle membutuhkan izinmu untuk berlari, lakukan sekarang?";
                _tipsOnenextBtnLab.text = "Berikutnya";

                _tipsTwoTitle.text = "Berikan akses";
                _tipsTwoDesc.text = "Ubah izin di setelan aplikasi Perangkat Anda. Berikan akses Hero and Castle untuk membuat akun game untuk Anda.";
                _tipsTwoExitLab.text = "Keluar";
                _tipsTwoSettings.text = "Memastikan";
                break;

            case "Italian":
                _tipsOneDesc.text = "Eroe e Castello ha bisogno del tuo permesso di correre, farlo adesso?";
                _tipsOnenextBtnLab.text = "Il prossimo";

                _tipsTwoTitle.text = "Concedere l'accesso";
                _tipsTwoDesc.text = "Modifica le autorizzazioni nelle impostazioni dell'applicazione del tuo dispositivo. Dai accesso a Hero e Castle per creare un account di gioco per te.";
                _tipsTwoExitLab.text = "Uscita";
                _tipsTwoSettings.text = "Conferma";
                break;

            case "Japanese":
                _tipsOneDesc.text = "ヒーローとキャッスルはあなたの許可を必要とします。";
                _tipsOnenextBtnLab.text = "次";

                _tipsTwoTitle.text = "アクセス許可";
                _tipsTwoDesc.text = "端末のアプリ設定で権限を変更します。 ヒーローとキャッスルにアクセスしてゲームアカウントを作成します。";
                _tipsTwoExitLab.text = "出口";
                _tipsTwoSettings.text = "確認する";
                break;

            case "Korean":
                _tipsOneDesc.text = "영웅과 성이 도망 가려면 당신의 허락이 필요합니까?";
                _tipsOnenextBtnLab.text = "다음 것";

                _tipsTwoTitle.text = "액세스 권한 부여";
                _tipsTwoDesc.text = "기기의 앱 설정에서 권한을 변경합니다. 영웅과성에 대한 액세스 권한을 부여하여 게임 계정을 만드십시오.";
                _tipsTwoExitLab.text = "출구";
                _tipsTwoSettings.text = "확인하다";
                break;

            case "Portuguese":
                _tipsOneDesc.text = "Hero and Castle precisa da sua permissão para correr, faça agora?";
                _tipsOnenextBtnLab.text = "Próximo";

                _tipsTwoTitle.text = "Garantir acesso";
                _tipsTwoDesc.text = "Altere as permissões nas configurações do aplicativo do dispositivo. Dê acesso ao Hero e Castle para criar uma conta de jogo para você.";
                _tipsTwoExitLab.text = "Saída";
                _tipsTwoSettings.text = "Confirme";
                break;

            case "Russian":
                _tipsOneDesc.text = "Герою и замку нужно ваше разрешение бежать, сделать это сейчас?";
                _tipsOnenextBtnLab.text = "следующий";

                _tipsTwoTitle.text = "Предоставление доступа";
                _tipsTwoDesc.text = "Измените разрешения в настройках приложения вашего устройства. Предоставьте доступ герою и замку для создания игровой учетной записи для вас.";
                _tipsTwoExitLab.text = "Выход";
                _tipsTwoSettings.text = "подтвердить";
                break;
            case "Spanish":
                _tipsOneDesc.text = "Hero and Castle necesita tu permiso para correr, hazlo ahora?";
                _tipsOnenextBtnLab.text = "Siguiente";

                _tipsTwoTitle.text = "Autorizará el acceso";
                _tipsTwoDesc.text = "Cambia los permisos en la configuración de la aplicación de tu dispositivo. Da acceso a Hero y Castle para crear una cuenta de juego para ti.";
                _tipsTwoExitLab.text = "Salida";
                _tipsTwoSettings.text = "Confirmar";
                break;

            default:
                // Fallback for any unlisted language, identical to the English case so the prompt
                // is never left with scene texts.
                _tipsOneDesc.text = "Hero\u00A0and\u00A0Castle\u00A0needs\u00A0your\u00A0permission\u00A0to\u00A0run，do\u00A0it\u00A0now\u00A0?";
                _tipsOnenextBtnLab.text = "Next";

                _tipsTwoTitle.text = "Grant access";
                _tipsTwoDesc.text = "Change permissions in your Device’s app settings. Give Hero\u00A0and\u00A0Castle access to create a game account for you.";
                _tipsTwoExitLab.text = "Exit";
                _tipsTwoSettings.text = "Confirm";
                break;
        }
    }

    //设置权限提示二多语言
    private void SetLanguageTwo()
    {
        // Rewrites only the second tip's four texts, leaving the first tip's texts as SetLanguage
        // left them. Each description says the game cannot run without permission and points to
        // the confirm button.
        switch (YUtil.GetSystemLanguage())
        {
            case "Chinese":
                _tipsTwoTitle.text = "授予访问权限";
                _tipsTwoDesc.text = "没有授权则无法运行游戏，点击“确认”按钮，更改设置并进入游戏";
                _tipsTwoExitLab.text = "离开";
                _tipsTwoSettings.text = "确认";
                break;

            case "ChineseTraditional":
                _tipsTwoTitle.text = "授予訪問權限";
                _tipsTwoDesc.text = "沒有授權則無法運行遊戲，點擊“確認”按鈕，更改設置並進入遊戲";
                _tipsTwoExitLab.text = "離開";
                _tipsTwoSettings.text = "確認";
                break;

            case "English":
                _tipsTwoTitle.text = "Grant access";
                _tipsTwoDesc.text = "Without the permissions, you can not run the game. Click 'Confirm' to change the permissions and run the game.";
                _tipsTwoExitLab.text = "Exit";
                _tipsTwoSettings.text = "Confirm";
                break;

            case "French":
                _tipsTwoTitle.text = "Accorder l'accès";
                _tipsTwoDesc.text = "Sans les autorisations, vous ne pouvez pas exécuter le jeu. Cliquez sur 'Confirmer' pour modifier les autorisations et lancer le jeu.";
                _tipsTwoExitLab.text = "Sortie";
                _tipsTwoSettings.text = "Confirmer";
                break;

            case "German":
                _tipsTwoTitle.text = "Zugriff gewähren";
                _tipsTwoDesc.text = "Ohne die Berechtigungen können Sie das Spiel nicht ausführen. Klicken Sie auf 'Bestätigen', um die Berechtigungen zu ändern und das Spiel auszuführen.";
                _tipsTwoExitLab.text = "Ausgang";
                _tipsTwoSettings.text = "Bestätigen";
                break;

            case "Indonesian":
                _tipsTwoTitle.text = "Berikan akses";
                _tipsTwoDesc.text = "Tanpa izin, Anda tidak bisa menjalankan permainan. Klik 'Konfirmasi' untuk mengubah hak akses dan menjalankan permainan.";
                _tipsTwoExitLab.text = "Keluar";
                _tipsTwoSettings.text = "Memastikan";
                break;

            case "Italian":
                _tipsTwoTitle.text = "Concedere l'accesso";
                _tipsTwoDesc.text = "Senza le autorizzazioni, non puoi eseguire il gioco. Fai clic su 'Conferma' per modificare le autorizzazioni e eseguire il gioco.";
                _tipsTwoExitLab.text = "Uscita";
                _tipsTwoSettings.text = "Conferma";
                break;

            case "Japanese":
                _tipsTwoTitle.text = "アクセス許可";
                _tipsTwoDesc.text = "権限がなければ、ゲームを実行することはできません。 権限を変更してゲームを実行するには、[確認]をクリックします。";
                _tipsTwoExitLab.text = "出口";
                _tipsTwoSettings.text = "確認する";
                break;

            case "Korean":
                _tipsTwoTitle.text = "액세스 권한 부여";
                _tipsTwoDesc.text = "권한이 없으면 게임을 실행할 수 없습니다. 권한을 변경하고 게임을 실행하려면 '확인' 을 클릭하십시오.";
                _tipsTwoExitLab.text = "출구";
                _tipsTwoSettings.text = "확인하다";
                break;

            case "Portuguese":
                _tipsTwoTitle.text = "Garantir acesso";
                _tipsTwoDesc.text = "Sem as permissões, você não pode executar o jogo. Clique em 'Confirmar' para alterar as permissões e executar o jogo.";
                _tipsTwoExitLab.text = "Saída";
                _tipsTwoSettings.text = "Confirme";
                break;

            case "Russian":
                _tipsTwoTitle.text = "Предоставление доступа";
                _tipsTwoDesc.text = "Без разрешений вы не можете запустить игру. Нажмите «Подтвердить», чтобы изменить разрешения и запустить игру.";
                _tipsTwoExitLab.text = "Выход";
                _tipsTwoSettings.text = "подтвердить";
                break;
            case "Spanish":
                _tipsTwoTitle.text = "Autorizará el acceso";
                _tipsTwoDesc.text = "Sin los permisos, no puedes ejecutar el juego. Haga clic en 'Confirmar' para cambiar los permisos y ejecutar el juego.";
                _tipsTwoExitLab.text = "Salida";
                _tipsTwoSettings.text = "Confirmar";
                break;

            // Unmatched languages get the English wording, as in SetLanguage.
            default:
                _tipsTwoTitle.text = "Grant access";
                _tipsTwoDesc.text = "Without the permissions, you can not run the game. Click 'Confirm' to change the permissions and run the game.";
                _tipsTwoExitLab.text = "Exit";
                _tipsTwoSettings.text = "Confirm";
                break;
        }
    }

    /// <summary>
    /// Leaves exactly one tip visible, the first.
    /// </summary>
    public void ShowOneTips()
    {
        _tipsOne.SetActive(true);
        _tipsTwo.SetActive(false);
    }

    public void ShowTwoTips()
    {
        _callTipTwoCount++;
        // The first call keeps the texts from SetLanguage; the second and later calls replace
        // them. For example, a second permission request gets the stronger message.
        if (_callTipTwoCount >= 2)
        {
            SetLanguageTwo();
        }
        // Hides the first tip so the two panels never show together.
        _tipsOne.SetActive(false);
        _tipsTwo.SetActive(true);
    }

    //下一步
    public void ClickNext()
    {
        // Hides the prompt before InitSDK, so a permission-needed callback raised by it can show
        // the second tip cleanly.
        _tipsOne.SetActive(false);
        DalnoRexSDKCallback.Instance.InitSDK();
    }

    //初始化成功的回调
    private void InitSuccessCallback()
    {
        // Hides both tips; no caller of this method appears among the shown methods.
        _tipsOne.SetActive(false);
        _tipsTwo.SetActive(false);
    }

    //退出
    public void ClickExit()
    {
        // Application.Quit has no effect in the editor and closes the player on device.
        Application.Quit();
    }

    //设置
    public void ClickSettings()
    {
        //召唤打开app设置界面
        _tipsTwo.SetActive(false);
        // When _clickNeverAskAgain is set, the app's settings page is opened and the retry waits
        // for the app to resume. Otherwise InitSDK is called again so the request is repeated in
        // place.
        if (DalnoRexSDKCallback._clickNeverAskAgain)
        {
            // Re-arms the one-shot retry in OnApplicationPause for this visit to the settings
            // page.
            _applicationPause = false;
            DalnoRexSDKCallback.Instance.CallAppLocalPage();
        }
        else
        {
            DalnoRexSDKCallback.Instance.InitSDK();
        }
    }

    //本函数在游戏暂停和恢复（切到后台和恢复前台）时会被调用。
    private void OnApplicationPause(bool pause)
    {
        // Fires on resume (pause false) only after the never-ask-again path. The guard keeps
        // repeated focus changes from restarting the SDK more than once.
        if (pause == false && DalnoRexSDKCallback._clickNeverAskAgain && _applicationPause == false)
        {
            _applicationPause = true;
            _tipsTwo.SetActive(false);
            DalnoRexSDKCallback.Instance.InitSDK();
        }
    }

    void OnDestroy()
    {
        Debug.Log("************peimission ondestroy");
        // Assigning null drops every subscriber of the shared callback, not just NeedPermission,
        // so nothing calls into this destroyed component afterwards.
        LocalData.Instance._needPermissionCallback = null;
    }
}
