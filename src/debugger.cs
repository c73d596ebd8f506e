/*
 * Holds two text overlays that sample frame rate over a fixed time window. ShowFPS_OnText writes
 * only the rate. ShowLog_OnText writes a multi-line readout each frame: rate, hero state, position
 * and velocity, current room id, size and eight linked rooms, camera position, and zoom relative
 * to the size DebugBtn recorded.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowFPS_OnText : MonoBehaviour
{
    /// <summary>
    /// Length of the sampling window in seconds; the display refreshes only after more time than
    /// this has passed.
    /// </summary>
    public float fpsMeasuringDelta = 0.5f;

    private float timePassed;
    private int m_FrameCount = 0;
    private float m_FPS = 0.0f;
    private Text m_Text;

    // Use this for initialization
    void Start()
    {
        timePassed = 0.0f;
        m_Text = GetComponent<Text>();
        m_Text.text = string.Empty;
    }

    void Update()
    {
        m_FrameCount = m_FrameCount + 1;
        timePassed = timePassed + Time.deltaTime;

        if (timePassed > fpsMeasuringDelta)
        {
            // Example: 31 frames in 0.52 s gives 59.62, shown as "FPS: 59.62". The int count
            // divided by the float time yields a float.
            m_FPS = m_FrameCount / timePassed;
            timePassed = 0.0f;
            m_FrameCount = 0;
            m_Text.text = string.Format("FPS: {0:N2}",m_FPS);
        }
    }
}


[RequireComponent(typeof(Text))]
public class ShowLog_OnText : MonoBehaviour
{
    /// <summary>
    /// Same window as ShowFPS_OnText, but here the rate is recomputed in FpsCount while the text is
    /// rebuilt every frame.
    /// </summary>
    public float fpsMeasuringDelta = 0.5f;

    private float timePassed;
    private int m_FrameCount = 0;
    private float m_FPS = 0.0f;
    private Text m_Text;

    //hero
    private Hero hero;
    private Rigidbody2D rb;

    //Camera
    private Camera m_camera;

    //DebugBtn
    private DebugBtn debugBtn;


    // Use this for initialization
    void Start()
    {
        timePassed = 0.0f;
        m_Text = GetComponent<Text>();
        m_Text.text = string.Empty;

        // Start expects a Hero with a Rigidbody2D, a CameraFollow with a Camera, and a DebugBtn in
        // the scene. If any is missing, the accesses below throw.
        hero = FindObjectOfType<Hero>();
        rb = hero.GetComponent<Rigidbody2D>();
        m_camera = FindObjectOfType<CameraFollow>().GetComponent<Camera>();
        debugBtn = FindObjectOfType<DebugBtn>();
    }

    void Update()
    {
        FpsCount();
        //Display log;
        string msg = string.Empty;

        //FPS
        msg += string.Format("FPS: {0:N2}", m_FPS);

        //hero状态
        msg += string.Format(", {0}", hero.getState().ToString());
        
        //hero位置
        var heroPos = hero.transform.position;
        msg += string.Format(", x:{0:N2}, y:{1:N2}", heroPos.x, heroPos.y);

        //hero垂直速度
        Vector2 vel = rb.velocity;
        msg += string.Format(", Vx:{0:N2}, Vy:{1:N2}", vel.x, vel.y);
        msg += "\n";

        //currentRoomId,width,height,linkRoom
        Room nowRoom = UserInfo.getIns().currentRoom;
        // Reads UserInfo.getIns().currentRoom every frame, so the line follows room changes
        // immediately.
        msg += string.Format("RoomId: {0}, width: {1}, height: {2}, LinkRoom: {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}",
            nowRoom.m_info.roomId, nowRoom.width, nowRoom.height, nowRoom.linkRoom1, nowRoom.linkRoom2, nowRoom.linkRoom3, nowRoom.linkRoom4, nowRoom.linkRoom5, nowRoom.linkRoom6, nowRoom.linkRoom7, nowRoom.linkRoom8);
        msg += "\n";

        //CameraX,PosY
        var cameraPos = m_camera.transform.position;
        msg += string.Format("CameraX:{0:N2}, CameraY:{1:N2}", cameraPos.x, cameraPos.y);

        //缩放比例
        float scale = debugBtn.getCameraNormalSize() / m_camera.orthographicSize * 100;
        msg += string.Format(", CameraSize:{0:N2}, @{1:N1}%", m_camera.orthographicSize, scale);


        //展示msg
        m_Text.text = msg;
    }

    private void FpsCount()
    {
        //fps
        m_FrameCount = m_FrameCount + 1;
        timePassed = timePassed + Time.deltaTime;

        if (timePassed > fpsMeasuringDelta)
        {
            m_FPS = m_FrameCount / timePassed;
            timePassed = 0.0f;
            m_FrameCount = 0;
        }
    }
}
