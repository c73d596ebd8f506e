/*
 * Boots the level scene: it loads saved data, starts background audio, then picks a starting room
 * and keeps only that room and its linked neighbours instantiated from Resources prefabs. Rooms
 * live in a SortedList keyed by room id, which loadNoRepeatRoom checks so a room is never
 * instantiated twice, while loadLinkRooms prunes everything outside the current neighbourhood.
 * startGame tries several room sources in turn, places the hero near the room's torch and reports
 * the start to analytics. Hero and camera are looked up lazily, and a static reference exposes the
 * instance once Start has run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Game : MonoBehaviour
{
    [Header("是否加载全部地图（用于调试）：")]
    public bool isLoadAll;
    [Header("出生房间（用于调试，优先级高于存档房间）")]
    public int firstRoom;

    public static List<int> mapRooms = new List<int>(new int[] { 1, 2, 3, 4, 5, 6, 7, 8 });

    private CameraFollow cameraFollow;
    private Hero hero;
    /// <summary>
    /// Keys are int room ids and values Room components; being sorted, index order is ascending id.
    /// </summary>
    private SortedList m_rooms = new SortedList();//加载过的房间
    /// <summary>
    /// Set in Start, so GetGame returns null for callers running earlier.
    /// </summary>
    private static Game game = null;
    /// <summary>
    /// Reported as startSource in the start analytics event.
    /// </summary>
    public static StartSource startSource = StartSource.MainScene;

    void Start()
    {
        game = this;
        UserInfo.getIns().LoadData();
        AudioCtrl.Ins.PlayBGM(AudioVar.Ins.bgWind, AudioVar.Ins.bgWindVol);
        if (isLoadAll)
        {
            loadAllRooms(); //调试用
        }
        else
        {
            startGame();
        }
    }

    /// <summary>
    /// Diagnostic: times loading every prefab under Prefabs/Rooms and logs the milliseconds; the
    /// loaded objects are not kept.
    /// </summary>
    void loadAllRes()
    {
        var watch = new Stopwatch();
        watch.Start();
        object[] objects = Resources.LoadAll("Prefabs/Rooms");
        watch.Stop();
        string message = string.Format("total time: {0} ms", watch.ElapsedMilliseconds);
        UnityEngine.Debug.Log(message);
    }

    //从第一个房间开始加载所有房间(一定要从第一个加载)
    private void loadAllRooms()
    {
        startGame();
        // Ids with no prefab make loadRoom return null and are skipped, so the fixed ranges 1-100
        // and 1002-1100 just cover whatever exists.
        for (int roomId = 1; roomId <= 100; roomId++)
        {
            loadNoRepeatRoom(roomId);
        }
        for (int roomId = 1002; roomId <= 1100; roomId++)
        {
            loadNoRepeatRoom(roomId);
        }
        foreach (var room in m_rooms.Values)
        {
            (room as Room).PrintChestsInfo();
        }
    }

    //开始游戏，读取并设置初始房间
    private void startGame()
    {
        // loadNoRepeatRoom rejects zero, so test mode skips the debug room step.
        if (YUtil.isGameTest)
        {
            firstRoom = 0;
        }
        // A pending teleport target comes first and is cleared after one use, whether or not it
        // loaded.
        int roomId = YUtil.teleportRoomId;
        var room = loadNoRepeatRoom(roomId);
        YUtil.teleportRoomId = 0;
        // loadNoRepeatRoom returns null for ids of 0 or below, ids already loaded and missing
        // prefabs, so each fallback runs only when the previous source gave nothing: teleport,
        // firstRoom, archive room, then room 1.
        if (room == null)
        {
            roomId = firstRoom;
            room = loadNoRepeatRoom(roomId);
        }
        if (room == null)
        {
            roomId = UserInfo.getIns().GetArchiveRoomId();
            room = loadNoRepeatRoom(roomId);
        }
        if (room == null)//序章也没有化魂，直接房间1
        {
            roomId = 1;
            room = loadNoRepeatRoom(roomId);
        }
        if (room != null)
        {
            loadLinkRooms(room);
            var torch = room.transform.Find("torch");
            // Without a torch the hero keeps its scene position and no start event is sent.
            if (torch != null)
            {
                // The default spot is 0.6 units under the torch; room 1 overrides it with
                // startPoint, or with endPoint plus a flip once the game has ended.
                Vector3 heroPos = torch.position - new Vector3(0, 0.6f, 0);
                if (roomId == 1)
                {
                    if (StartRoom.GetState() == StartRoomState.GameEnd)
                    {
                        heroPos = room.transform.Find("endPoint").position;
                        getHero().Flip();
                    }
                    else
                    {
                        heroPos = room.transform.Find("startPoint").position;
                    }
                }
                getHero().transform.position = heroPos;
                // Ids above 1000 come from the RoomsX set and turn the hero the other way.
                if (roomId > 1000)//序章关卡面向右面
                {
                    getHero().Flip();
                }

                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict["startSource"] = startSource.ToString();
                dict["startRoom"] = "room" + roomId;
                dict["hp"] = UserInfo.getIns().GetHP().ToString();
                Umeng.Analytics.Event("Hero_Start_Game", dict);
            }
        }
    }

    //以当前房间为中心，生成周围0-8个新房间，并删除以前生成的房间
    public void loadLinkRooms(Room baseRoom)
    {
        if (baseRoom == null)
        {
            UnityEngine.Debug.LogError("Game.loadLinkRooms baseRoom is null !!!");
            return;
        }
        // Ids of 0 or below and rooms already present are ignored, so empty link slots are
        // harmless.
        loadNoRepeatRoom(baseRoom.linkRoom1);
        loadNoRepeatRoom(baseRoom.linkRoom2);
        loadNoRepeatRoom(baseRoom.linkRoom3);
        loadNoRepeatRoom(baseRoom.linkRoom4);
        loadNoRepeatRoom(baseRoom.linkRoom5);
        loadNoRepeatRoom(baseRoom.linkRoom6);
        loadNoRepeatRoom(baseRoom.linkRoom7);
        loadNoRepeatRoom(baseRoom.linkRoom8);

        // Walking from the end keeps indices valid while RemoveAt shifts later entries.
        for (int i = m_rooms.Count - 1; i >= 0; i--)
        {
            Room room = m_rooms.GetByIndex(i) as Room;
            int roomId = room.m_info.roomId;
            // Any room that is neither the base nor one of its eight links is destroyed and
            // dropped from the list, so a later call may instantiate it again.
            if (roomId != baseRoom.m_info.roomId &&
                roomId != baseRoom.linkRoom1 && 
                roomId != baseRoom.linkRoom2 && 
                roomId != baseRoom.linkRoom3 && 
                roomId != baseRoom.linkRoom4 &&  
                roomId != baseRoom.linkRoom5 && 
                roomId != baseRoom.linkRoom6 && 
                roomId != baseRoom.linkRoom7 && 
                roomId != baseRoom.linkRoom8)
            {
                UnityEngine.Object.Destroy(room.gameObject);
                m_rooms.RemoveAt(i);
            }
        }
    }

    //只加载没加载过的房间（房间里的一些对象切换场景不会destroy,如宝箱、机关、商店装饰）
    private Room loadNoRepeatRoom(int roomId)
    {
        Room room = null;
        // Only successful loads are recorded, so a missing prefab is tried again on a later call.
        if (roomId > 0 && m_rooms.Contains(roomId) == false)
        {
            room = loadRoom(roomId);
            if (room != null)
            {
                m_rooms.Add(roomId, room);
            }
        }
        return room;
    }

    private Room loadRoom(int roomId)
    {
        // Ids above 1000 use a second folder: 1005 loads Prefabs/RoomsX/room1005, while 12 loads
        // Prefabs/Rooms/room12.
        string roomPrefabPath = "Prefabs/Rooms/room";
        if (roomId > 1000)//序章的场景在 Prefabs/RoomsX/
        {
            roomPrefabPath = "Prefabs/RoomsX/room";
        }
        GameObject roomPrefab = Resources.Load(roomPrefabPath + roomId) as GameObject;
        Room room = null;
        // A missing prefab yields null rather than an error.
        if (roomPrefab != null)
        {
            GameObject roomGo = UnityEngine.Object.Instantiate(roomPrefab);
            room = roomGo.GetComponent<Room>();
            room.setRoomInfo(roomId);
        }
        return room;
    }

    public static Game GetGame()
    {
        return game;
    }

    void Awake()
    {
        // Caps rendering at 60 frames per second for the whole application.
        Application.targetFrameRate = 60;
    }

    void Update()
    {
    }

    public CameraFollow getCameraFollow()
    {
        // Unity's bool test treats a destroyed object as missing too, so the search runs again
        // after the cached camera is gone.
        if (!cameraFollow)
        {
            cameraFollow = FindObjectOfType<CameraFollow>();
        }
        return cameraFollow;
    }

    public Hero getHero()
    {
        // Same lazy lookup as the camera: a destroyed hero triggers a new search.
        if (!hero)
        {
            hero = FindObjectOfType<Hero>();
        }
        return hero;
    }
}
