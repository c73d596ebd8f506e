/*
 * Holds the shared sound settings: a 0 to 1 volume slider and a fixed name for each game sound.
 * The first instance becomes Ins and persists across scenes, and later copies destroy themselves,
 * so callers all read one set of values through Ins. AudioCtrl uses the names as Resources paths
 * and object names, and the volumes as AudioSource volumes.
 */
using UnityEngine;

public class AudioVar : MonoBehaviour {

    public static AudioVar Ins = null;

    /// <summary>
    /// Each volume is set in the Inspector and clamped by Range to 0..1, where 1 plays the clip at
    /// full level. AudioCtrl.PlayBtnClick and PlayBtnWrong pass btnClickVol and btnWrongVol as the
    /// volume argument of PlayEffect.
    /// </summary>
    [Header("背景风声音量")]
    [Range(0, 1)]
    public float bgWindVol = 1.0f;
    [Header("锯齿音量")]
    [Range(0, 1)]
    public float barrierSawVol = 1.0f;
    [Header("石头准备音量")]
    [Range(0, 1)]
    public float barrierStoneVol = 1.0f;
    [Header("石头落地音量")]
    [Range(0, 1)]
    public float barrierStoneLandVol = 1.0f;
    [Header("射箭音量")]
    [Range(0, 1)]
    public float barrierArrowVol = 1.0f;
    [Header("人物走动音量")]
    [Range(0, 1)]
    public float heroWalkVol = 1.0f;
    [Header("人物起跳音量")]
    [Range(0, 1)]
    public float heroJumpUpVol = 1.0f;
    [Header("人物落地音量")]
    [Range(0, 1)]
    public float heroLandVol = 1.0f;
    [Header("人物受伤音量")]
    [Range(0, 1)]
    public float heroHurtVol = 1.0f;
    [Header("开箱子音量")]
    [Range(0, 1)]
    public float itemChestVol = 1.0f;
    [Header("火炬点燃音量")]
    [Range(0, 1)]
    public float itemTorchVol = 1.0f;
    [Header("木门打开音量")]
    [Range(0, 1)]
    public float itemTimberDoorVol = 1.0f;
    [Header("机关门打开音量")]
    [Range(0, 1)]
    public float itemControlDoorVol = 1.0f;
    [Header("逆城门打开音量")]
    [Range(0, 1)]
    public float itemStoneDoorVol = 1.0f;
    [Header("游戏结束壁画动画音量")]
    [Range(0, 1)]
    public float gameEndPictureVol = 1.0f;
    [Header("按键音量")]
    [Range(0, 1)]
    public float btnClickVol = 1.0f;
    [Header("错误操作音量")]
    [Range(0, 1)]
    public float btnWrongVol = 1.0f;
    [Header("喷火音量")]
    [Range(0, 1)]
    public float barrierFireVol = 1.0f;
    [Header("伸缩踏板音量")]
    [Range(0, 1)]
    public float barrierFlexPlatformVol = 1.0f;
    [Header("伸缩带刺墙音量")]
    [Range(0, 1)]
    public float barrierFlexThornVol = 1.0f;
    [Header("伸缩柱子音量")]
    [Range(0, 1)]
    public float barrierPillarVol = 1.0f;
    [Header("机关门机关音量")]
    [Range(0, 1)]
    public float itemControlSwitchVol = 1.0f;
    [Header("短旋转音量")]
    [Range(0, 1)]
    public float barrierRotatePlatformVol = 1.0f;
    [Header("长旋转音量")]
    [Range(0, 1)]
    public float barrierRotatePlatformLoopVol = 1.0f;
    [Header("房间背景声1音量")]
    [Range(0, 1)]
    public float roomBg1Vol = 1.0f;
    [Header("房间背景声2音量")]
    [Range(0, 1)]
    public float roomBg2Vol = 1.0f;

    /// <summary>
    /// The name fields are hidden from the Inspector but still serialized by Unity. AudioCtrl loads
    /// each value as Audio/&lt;value&gt; from Resources and gives that name to the child object
    /// that plays it. Each value must therefore match a clip file name.
    /// </summary>
    [HideInInspector]
    public string bgWind = "bgWind";
    [HideInInspector]
    public string barrierSaw = "barrierSaw";
    [HideInInspector]
    public string barrierStone = "barrierStone";
    [HideInInspector]
    public string barrierStoneLand = "barrierStoneLand";
    [HideInInspector]
    public string barrierArrow = "barrierArrow";
    [HideInInspector]
    public string barrierFire = "barrierFire";
    [HideInInspector]
    public string barrierFlexPlatform = "barrierFlexPlatform";
    [HideInInspector]
    public string barrierFlexThorn = "barrierFlexThorn";
    [HideInInspector]
    public string barrierPillar = "barrierPillar";
    [HideInInspector]
    public string itemControlSwitch = "itemControlSwitch";
    [HideInInspector]
    public string barrierRotatePlatform = "barrierRotatePlatform";
    [HideInInspector]
    public string barrierRotatePlatformLoop = "barrierRotatePlatformLoop";

    [HideInInspector]
    public string heroWalk = "heroWalk";
    [HideInInspector]
    public string heroJumpUp = "heroJumpUp";
    [HideInInspector]
    public string heroLand = "heroLand";
    [HideInInspector]
    public string heroHurt = "heroHurt";

    [HideInInspector]
    public string itemChest = "itemChest";
    [HideInInspector]
    public string itemTorch = "itemTorch";
    [HideInInspector]
    public string itemTimberDoor = "itemTimberDoor";
    [HideInInspector]
    public string itemControlDoor = "itemControlDoor";
    [HideInInspector]
    public string itemStoneDoor = "itemStoneDoor";
    [HideInInspector]
    public string gameEndPicture = "gameEndPicture";

    /// <summary>
    /// The click name is also compared with object names in PauseAllAudio and ResumeAllAudio, which
    /// skip objects with that name.
    /// </summary>
    [HideInInspector]
    public string btnClick = "btnClick";
    [HideInInspector]
    public string btnWrong = "btnWrong";

    /// <summary>
    /// These two must equal the literals that PlayRoomBg checks. That method takes its clips from
    /// JalranoPoint, not from Resources.
    /// </summary>
    [HideInInspector]
    public string roomBg1 = "roomBg1";
    [HideInInspector]
    public string roomBg2 = "roomBg2";

    /// <summary>
    /// Same singleton pattern as AudioCtrl: the first instance stays for the game's life, and a
    /// duplicate destroys its GameObject.
    /// </summary>
    void Awake () {
		if (Ins == null)
        {
            Ins = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Ins != this)
        {
            Destroy(transform.gameObject);
        }
	}
	
	void Start () {
		
	}

    void Update()
    {
        
    }
}
