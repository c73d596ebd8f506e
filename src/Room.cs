/*
 * Places rooms on a grid of fixed-size screens and switches the current room when the hero moves
 * inside another room's bounds. setRoomInfo assigns an id and positions the room. Ids above 1000
 * get a mirrored x position, link ids shifted by 1000, and a -1 x scale. Each frame, Update
 * recomputes the bounds from realPosX/realPosY and the room's size in screens. ChangeRoom then
 * updates UserInfo, refocuses the camera, loads linked rooms, sets lighting and starts background
 * music.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

//房间类，用于切换房间，处理与摄像头相关的逻辑
[Serializable]
public class RoomInfo
{
    /// <summary>
    /// Start swaps in the instance that UserInfo returns for this id, if there is one.
    /// </summary>
    public int roomId;
    public bool torchLighted;
    public List<string> openedChestList = new List<string>();
    public List<string> openedDoorList = new List<string>();
}

public class Room : MonoBehaviour
{
    //基础地图大小
    public const float SCENE_WIDTH = 11.36f;
    public const float SCENE_HEIGHT = 6.4f;
    Hero hero;
    //房间坐标，以1为单位
    [Header("房间位置")]
    public int posX;
    public int posY;

    [Header("链接房间编号：")]
    public int linkRoom1;
    public int linkRoom2;
    public int linkRoom3;
    public int linkRoom4;
    public int linkRoom5;
    public int linkRoom6;
    public int linkRoom7;
    public int linkRoom8;

    [HideInInspector]
    public int realPosX;
    [HideInInspector]
    public int realPosY;

    [HideInInspector]
    public float roomMinX;
    [HideInInspector]
    public float roomMaxX;
    [HideInInspector]
    public float roomMinY;
    [HideInInspector]
    public float roomMaxY;
    //以1为单位宽高
    [HideInInspector]
    public int width = 1;
    [HideInInspector]
    public int height = 1;
    [HideInInspector]
    public RoomInfo m_info = new RoomInfo();

    void Start ()
    {
        Transform bg_img = transform.Find("bg_img");
        float bg_width = bg_img.GetComponent<SpriteRenderer>().bounds.size.x;
        float bg_height = bg_img.GetComponent<SpriteRenderer>().bounds.size.y;
        // Size in whole screens; for example, a background 22.72 wide gives width 2.
        width = Mathf.RoundToInt(bg_width / SCENE_WIDTH);
        height = Mathf.RoundToInt(bg_height / SCENE_HEIGHT);

        hero = FindObjectOfType<Hero>();

        // The lookup uses m_info.roomId, so the id must be set, for example through setRoomInfo,
        // before Start runs.
        RoomInfo roomInfo = UserInfo.getIns().GetRoomInfo(m_info.roomId);
        if(roomInfo != null) {
            m_info = roomInfo;
        }
    }

    public void setRoomInfo(int roomId)
    {
        m_info.roomId = roomId;
        setRoomInMapPos();
    }

    public void setRoomInMapPos()
    {
        transform.gameObject.SetActive(true);   //隐藏的才有必要显式化
        realPosX = posX;
        realPosY = posY;
        if (m_info.roomId > 1000) {
            // Example: posX 2 becomes -2 - 6 = -8.
            realPosX = realPosX * -1 + -6;
            //连接定义处理
            CalcRoomID(ref linkRoom1);
            CalcRoomID(ref linkRoom2);
            CalcRoomID(ref linkRoom3);
            CalcRoomID(ref linkRoom4);
            CalcRoomID(ref linkRoom5);
            CalcRoomID(ref linkRoom6);
            CalcRoomID(ref linkRoom7);
            CalcRoomID(ref linkRoom8);
            transform.DOScaleX(-1, 0);
        }
        // The world position is the grid position times the screen size, with z kept.
        transform.position = new Vector3(SCENE_WIDTH * realPosX, SCENE_HEIGHT * realPosY, transform.position.z);
    }

    void CalcRoomID(ref int roomID)
    {
        // Links 0 and 1 are left unchanged; any other id is shifted, for example 5 becomes 1005.
        if(roomID > 1) roomID = roomID + 1000;
    }

    void Update()
    {
        if (hero) {
            float heroX = hero.transform.position.x;
            float heroY = hero.transform.position.y;
            // Example: realPosX 2 with width 1 gives x from 17.04 to 28.4. Rooms with an id above
            // 1000 extend width - 1 screens to the left of realPosX instead.
            roomMinX = (realPosX - 0.5f) * SCENE_WIDTH;
            roomMaxX = (realPosX + width - 0.5f) * SCENE_WIDTH;
            roomMinY = (realPosY - 0.5f) * SCENE_HEIGHT;
            roomMaxY = (realPosY + height - 0.5f) * SCENE_HEIGHT;
            if(m_info.roomId > 1000) {
                roomMinX = (realPosX - (width - 0.5f)) * SCENE_WIDTH;
                roomMaxX = (realPosX + 0.5f) * SCENE_WIDTH;
            }
            // The hero must be more than 0.5 above the lower edge and more than 0.1 below the
            // upper edge to count as inside.
            if (roomMinX < heroX && heroX < roomMaxX && roomMinY + 0.5f < heroY && heroY < roomMaxY - 0.1f) {
                //hero在room范围内
                ChangeRoom();
            }
        }
    }
    

    //改变room后切换摄像对应对焦
    void ChangeRoom()
    {
        Room currRoom = UserInfo.getIns().currentRoom;
        // Update calls this on every frame while the hero is inside, so the id comparison limits
        // the switch to the first frame. A hero with no HP does not switch rooms.
        if (currRoom == null || currRoom.m_info.roomId != this.m_info.roomId) {  //判断是否已经切换中(判断是否瞬间杀死)
            if (UserInfo.getIns().GetHP() > 0) {  //只有在有生命时才能换房间(判断死亡过程中途碰一房间)
                UserInfo.getIns().currentRoom = this;
                currRoom = this;    //room对应已经切换完成
                CameraFollow camera = FindObjectOfType<CameraFollow>();
                //focus 对应的room才加载
                camera.focusRoom(currRoom);
                if(Game.GetGame() != null) {
                    Game game = Game.GetGame();
                    if(!game.isLoadAll) {
                        game.loadLinkRooms(UserInfo.getIns().currentRoom);
                    }
                }
                setRoomBlackState();
                PlayBgAudio();
                if(m_info.roomId == 1)
                {
                    UserInfo.getIns().ArchiveRoomIdChange(m_info.roomId, true);
                }
            }
        }
    }

    public void setRoomBlackState()
    {
        if (m_info.torchLighted) {
            hero.setRoomLight(true);
        } else {
            hero.setRoomLight(false);
        }
        if (m_info.roomId == 1) {
            StartRoom sr = transform.GetComponent<StartRoom>();
            sr.RoomEnter();
        }
    }

    //播放房间背景音乐
    void PlayBgAudio()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.SetId(gameObject);
        sequence.AppendInterval(0.2f).AppendCallback(() => {
            // Taking % 1000 maps a mirrored id back to its base id, for example 1005 to 5. Rooms
            // listed in PopupMap.pictureRoomId get the second track, other ids from 3 up get the
            // first, and ids below 3 change nothing.
            int realRommId = m_info.roomId % 1000;
            int isPectureRoom = Array.IndexOf(PopupMap.pictureRoomId, realRommId);
            if (isPectureRoom != -1) {
                AudioCtrl.Ins.PlayRoomBg(AudioVar.Ins.roomBg2, AudioVar.Ins.roomBg2Vol);
            } else if (realRommId >= 3) {
                AudioCtrl.Ins.PlayRoomBg(AudioVar.Ins.roomBg1, AudioVar.Ins.roomBg1Vol);
            }
        });
    }

    //调试地图数据时启用
    public void PrintChestsInfo()
    {
        Debug.Log("RoomId:" + m_info.roomId);
        Chest[] chests = transform.GetComponentsInChildren<Chest>();
        foreach (Chest chest in chests) {
            chest.PrintInfo();
        }
        Debug.Log("\n");
    }

    void OnDestroy()
    {
        DOTween.Kill(gameObject);
    }
}
