/*
 * A chest the hero opens by standing idle inside its trigger. OnTriggerStay2D starts Opening, and
 * Update fills the progress bar over progressTime seconds. When the bar is full, Update grants and
 * shows the prop named by PropId and saves the chest's name in the room's openedChestList. Moving
 * or leaving the trigger resets progress to zero. On Start, a chest already in that list goes
 * straight to its open animation without granting anything.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Chest : MonoBehaviour
{
    [HideInInspector]
    public string PropId;
    [HideInInspector]
    public string PropName;
    ChestState state;
    ProgressBar bar;
    Hero hero;
    float progressTime = 2;
    [Header("地图碎片包含的房间列表，其他道具可不填")]
    public List<int> mapRooms = new List<int>();

    private RoomInfo parentRoomInfo;

    void Start()
    {
        hero = FindObjectOfType<Hero>();
        bar = transform.Find("progressBar").GetComponent<ProgressBar>();
        bar.gameObject.SetActive(false);
        parentRoomInfo = this.gameObject.GetComponentInParent<Room>().m_info;
        // The game object's name is the saved key, so chest names must be unique within a room.
        bool isOpened = parentRoomInfo.openedChestList.Contains(this.gameObject.name);
        if (isOpened)
        {
            Open();
        }
        if (parentRoomInfo.roomId > 1000)
        {
            // A zero-duration tween sets the bar's x scale to -1 at once in rooms whose id exceeds
            // 1000.
            bar.gameObject.transform.DOScaleX(-1f, 0f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (state == ChestState.Opening)
        {
            if (bar.getProgress() < 1)
            {
                // Each frame adds deltaTime / progressTime. At 60 fps with progressTime 2, a frame
                // adds about 0.0083, so the bar fills in about two seconds.
                bar.setProgress(bar.getProgress() + Time.deltaTime * 1.0f / progressTime);
            }
            else
            {
                // Setting Opened first keeps this branch from running again on the next frame.
                state = ChestState.Opened;
                // The two skill unlocks get a popup; every other prop gets a tip with count 1.
                if (PropId == "Props.DoubleJump" || PropId == "Props.Teleport")
                {
                    PopupGetSkill.Show(PropId);
                }
                else
                {
                    TipsGetProp.Show(PropId, 1);
                }
                GetThingsInChest();

                Open();
                // Adding the name and saving the room info is what stops the reward from being
                // granted again on the next Start.
                parentRoomInfo.openedChestList.Add(this.gameObject.name);
                UserInfo.getIns().UpdateRoomInfo(parentRoomInfo);
                AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemChest, AudioVar.Ins.itemChestVol);
            }
        }
    }

    //箱子取得道具
    void GetThingsInChest()
    {
        switch (PropId)
        {
            case "Props.Torch":
                UserInfo.getIns().TorchNumChange(1);
                break;
            case "Props.Key":
                UserInfo.getIns().KeyNumChange(1);
                break;
            case "Props.Blood":
                UserInfo.getIns().HPChange(UserInfo.getIns().GetHPMax());
                hero.PlayHPAdd();
                break;
            case "Props.Life":
                UserInfo.getIns().LifeNumChange(1);
                break;
            case "Props.Map":
                UserInfo.getIns().MapNumAdd();
                // A map also adds the rooms listed in mapRooms, which is why only map chests need
                // that list.
                UserInfo.getIns().RoomsInMapAdd(mapRooms);
                break;
            case "Props.Reel":
                UserInfo.getIns().ReelNumChange(1);
                break;
            case "Props.DoubleJump":
                UserInfo.getIns().UnLockDoubleJump();
                Umeng.Analytics.Event("Hero_UnlockDoubleJump");
                break;
            case "Props.Teleport":
                UserInfo.getIns().UnLockTeleport();
                Umeng.Analytics.Event("Hero_UnlockTeleport");
                break;
            case "Props.Crystal":
                UserInfo.getIns().CrystalNumAdd();
                break;
            default:
                break;
        }
    }


    public void Open()
    {
        bar.gameObject.SetActive(false);
        Animator anim = transform.Find("chest_body").GetComponent<Animator>();
        state = ChestState.Opened;
        anim.SetTrigger("open");
    }

    public ChestState getState()
    {
        return state;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // Opening starts only from Closed with an idle hero. A hero that stops being idle
            // during Opening cancels it back to Closed.
            if (hero.getState() == HeroState.Idle && state == ChestState.Closed)
            {
                state = ChestState.Opening;
                bar.gameObject.SetActive(true);
                bar.setProgress(0);
            }
            //打开箱子的时候，不能行动，如果行动会自动终止打开箱子的动作
            else if (hero.getState() != HeroState.Idle && state == ChestState.Opening)
            {
                state = ChestState.Closed;
                bar.gameObject.SetActive(false);
                bar.setProgress(0);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Only an opening in progress is cancelled; an opened chest stays opened.
        if (other.tag == "Player" && state == ChestState.Opening)
        {
            state = ChestState.Closed;
            bar.gameObject.SetActive(false);
            bar.setProgress(0);
        }
    }

    /// <summary>
    /// Logs PropId, the string YUtil.GetStringByKey returns for it, and, for map chests, mapRooms
    /// as JSON.
    /// </summary>
    public void PrintInfo()
    {
        string roomInfo = string.Empty;
        if (PropId == "Props.Map")
        {
            RoomsInMap ria = new RoomsInMap();
            ria.mapRooms = mapRooms;
            roomInfo = " " + JsonUtility.ToJson(ria);
        }
        Debug.Log(PropId + ": " + YUtil.GetStringByKey(PropId) + roomInfo);
    }


}
