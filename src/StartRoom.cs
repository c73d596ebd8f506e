/*
 * Keeps the first room's progress state, stored in PlayerPrefs, and sets up the room from it.
 * RoomEnter sets the lighting, torch, UI and hero input for each state. HeroGetTorch moves the
 * room into GameGuide, which StartGuide watches, and walks the hero. During GameEnding, Update
 * waits for the hero to reach endPoint, then shows the end names popup and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartRoom : MonoBehaviour {
    [HideInInspector]
    public StartRoomState state;
    private Hero hero;
    private Torch torch;
    private Transform black;
    private Transform endPoint;
    private bool isHeroCtrl;
    /// <summary>
    /// PlayerPrefs key that holds the state as an int.
    /// </summary>
    public static string Key_StartRoomState = "Key_StartRoomState_Dis";
    [HideInInspector]
    public float torchPosDelta;
    private RoomInfo parentRoomInfo;

    // Use this for initialization
    void Start() {
        state = GetState();
        parentRoomInfo = gameObject.GetComponentInParent<Room>().m_info;
        hero = FindObjectOfType<Hero>();
        black = transform.Find("black");
        endPoint = transform.Find("endPoint");
        torch = transform.Find("torch").GetComponent<Torch>();
        Transform startPoint = transform.Find("startPoint");
        BoxCollider2D torchCollider = torch.GetComponent<BoxCollider2D>();
        torchPosDelta = torch.transform.position.x - startPoint.position.x - (torchCollider.size.x / 2);
        Debug.Log("state:" + (int)state);
    }

    public static StartRoomState GetState() {
        // With no saved value this returns the enum member numbered 0.
        return (StartRoomState)UnityEngine.PlayerPrefs.GetInt(Key_StartRoomState, 0);
    }
    public void SaveRoomState() {
        UnityEngine.PlayerPrefs.SetInt(Key_StartRoomState, (int)state);
        // Writes the preferences to disk at once rather than waiting for the application to quit.
        UnityEngine.PlayerPrefs.Save();
    }

    public void RoomEnter() {
        // GameStart shows the lit torch in the room, hides the game UI and control buttons, opens
        // StartUI and blocks hero input.
        if (state == StartRoomState.GameStart) {
            hero.setRoomLight(true);
            hero.TorchActive(false);
            torch.gameObject.SetActive(true);
            Transform torchFire = torch.transform.Find("torch_fire");
            Transform torchLight = torch.transform.Find("torch_light");
            torchFire.gameObject.SetActive(true);
            torchLight.gameObject.SetActive(true);
            GameUI gameUI = FindObjectOfType<GameUI>();
            if (gameUI != null) {
                gameUI.SetGameUIActive(false);
            }
            DebugBtn debugBtn = FindObjectOfType<DebugBtn>();
            debugBtn.SetCtrlBtnActive(false);
            StartUI.Show();
            YUtil.isHeroCanResponse = false;
        } else if (state == StartRoomState.GamePlay || state == StartRoomState.GameGuide) {
            hero.setRoomLight(true);
            hero.TorchActive(true);
            torch.gameObject.SetActive(false);
        } else if (state == StartRoomState.GameEnding) {
            hero.setRoomLight(true);
            hero.TorchActive(true);
            torch.gameObject.SetActive(false);
            Animator anim = black.GetComponent<Animator>();
            anim.Play("game_end_black_gone");
            // Moves the hero the distance to endPoint over 10 s while the black overlay plays its
            // fade animation.
            float dis = endPoint.position.x - hero.transform.position.x;
            hero.ControlMove(dis, 10);
        } else if (state == StartRoomState.GameEnd) {
            hero.setRoomLight(true);
            hero.TorchActive(true);
            torch.gameObject.SetActive(false);
            Animator anim = black.GetComponent<Animator>();
            anim.Play("game_end_black_none");
        }
    }

    // Update is called once per frame
    void Update() {
        if (state == StartRoomState.GameEnding && parentRoomInfo.roomId == UserInfo.getIns().GetCurrentRoomId()) {
            if (hero.transform.position.x <= endPoint.position.x) {
                // Switching to GameEnd at once keeps the popup from opening again on later frames.
                // The state is saved only in the popup's callback, together with the archived room
                // and user data.
                state = StartRoomState.GameEnd;
                PopupEndNames.Show(end => {
                    hero.InControl();
                    SaveRoomState();
                    UserInfo.getIns().ArchiveRoomIdChange(parentRoomInfo.roomId);
                    UserInfo.getIns().SaveData();
                    Toast.ShowMsgByKey("Msg.GameSave");
                });
            }
        }
    }

    public void HeroGetTorch() {
        state = StartRoomState.GameGuide;
        // Walks 2.2 units over 2 s, then restores input and the game UI 2 s after the walk ends.
        float time = 2;
        hero.ControlMove(2.2f, time);
        Sequence sequence = DOTween.Sequence();
        sequence.id = this.gameObject;
        sequence.AppendInterval(time + 2).AppendCallback(() => {
            YUtil.isHeroCanResponse = true;
            GameUI gameUI = FindObjectOfType<GameUI>();
            if (gameUI != null) {
                gameUI.SetGameUIActive(true);
            }
        });
    }
}
