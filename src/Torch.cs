/*
 * Runs a room torch that the hero lights by standing idle in its trigger until a progress bar
 * fills over progressTime seconds. The state moves from LightOff to Lighting while the hero is
 * idle, back to LightOff if the hero moves or leaves, and to LightingEnd when the bar is full.
 * Update then spends a torch item, lights the room, records this in the room info and saves the
 * game, or shows a buy message when no torches are left. Room 1 instead turns on the hero's torch
 * and hides this object, and room 2 also moves the start room into play. A lit torch saves the
 * game once per visit.
 */
using UnityEngine;
using DG.Tweening;

public class Torch : MonoBehaviour
{
    // 火把状态
    private TorchState state;
    // 倒计时器,引燃时进度条
    private ProgressBar bar;
    // 引燃进度时间
    private float progressTime = 2f;

    // 人物模块
    private Hero hero;

    // 房间基础数据
    private RoomInfo parentRoomInfo;


    // 有保存标志位,是否获取到结晶块
    private bool hasSaveData;


    void Start()
    {
        hero = FindObjectOfType<Hero>();

        // 通过XX来寻找Go； GetComponent<Progress>()获取组件
        bar = transform.Find("progressBar").GetComponent<ProgressBar>();
        bar.gameObject.SetActive(false);
        parentRoomInfo = gameObject.GetComponentInParent<Room>().m_info;
        // The saved torchLighted flag picks the starting state: LightOn with the fire shown, or
        // LightOff.
        TurnON(parentRoomInfo.torchLighted);


        // 在右边房间，朝向需要相反
        if (parentRoomInfo.roomId > 1000)
        {
            // A zero-duration tween mirrors the bar at once.
            bar.gameObject.transform.DOScaleX(-1, 0);
        }
    }

    /**
      * 更新进度条 
      **/
    void Update()
    {

        if (state == TorchState.Lighting)
        {
            if (bar.getProgress() < 1)
            {
                // The bar gains deltaTime / progressTime each frame, so with progressTime 2 it
                // fills in about 2 seconds.
                bar.setProgress(bar.getProgress() + Time.deltaTime * 1f / progressTime);
            }
            else
            {
                // 火把状态为引燃结束
                state = TorchState.LightingEnd;
                // 火把数量小于1，弹窗后再购买
                if (UserInfo.getIns().GetTorchNum() == 0)
                {
                    // The state stays LightingEnd, so no new lighting starts until the hero leaves
                    // the trigger, which resets it to LightOff.
                    Toast.ShowMsgByKey("BuyTorch.Props.Torch", 0);
                    Toast.ShowMsgByKey("Msg.TorchLightFail", 2.5f);
                    bar.gameObject.SetActive(false);
                }
                else if (UserInfo.getIns().GetTorchNum() > 0)
                {
                    // 通用点燃处理
                    if (parentRoomInfo.roomId == 1)
                    {
                        // Room 1 still needs at least one torch to reach this point, but does not
                        // spend it.
                        HeroGetTorch();
                    }
                    else
                    {
                       

                        if (parentRoomInfo.roomId == 2)
                        {
                            StartRoom startRoom = FindObjectOfType<StartRoom>();
                            startRoom.state = StartRoomState.GamePlay;
                            startRoom.SaveRoomState();
                            var guide = FindObjectOfType<StartGuide>();
                            guide.HeroGetTorch();

                        }

                        // Only this path spends a torch; BuyPropCallback lights the torch without
                        // changing the count. The score reported below is the map percentage times
                        // ten, truncated by the cast, so 42.57 gives 425.
                        UserInfo.getIns().TorchNumChange(-1);
                        TurnONAction();
                        Toast.ShowMsgByKey("Msg.GameSave", 0);

                        // 点燃火把评分
                        SDK.ReportScore((long)(PopupMap.MapPercentage() * 10));
                    }
                }

            }
        }
    }

    /**
         * 获取火把后, 关闭对象
         * */
    private void HeroGetTorch()
    {
        state = TorchState.LightOn;

        hasSaveData = true;

        // Deactivating the object also stops Update and the trigger callbacks for this torch.
        gameObject.SetActive(false);
        // 开启火把精灵
        hero.TorchActive(true);
        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemTorch, AudioVar.Ins.itemTorchVol);


        // Searched from the parent: a search from this object, inactive now, finds nothing.
        StartRoom startRoom = transform.parent.GetComponentInParent<StartRoom>();
        startRoom.HeroGetTorch();
    }

    void TurnONAction()
    {
        state = TorchState.LightOn;
        TurnON(true);
        // hasSaveData stops OnTriggerStay from saving again while the hero is still inside the
        // trigger.
        hasSaveData = true;
        hero.openRoomLight();


        parentRoomInfo.torchLighted = true;
        UserInfo.getIns().UpdateRoomInfo(parentRoomInfo);
        UserInfo.getIns().ArchiveRoomIdChange(parentRoomInfo.roomId);

        SaveData();
        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemTorch, AudioVar.Ins.itemTorchVol);

        var enableToast = true;
        int roomId = parentRoomInfo.roomId;       
        // Rooms listed in PopupMap.pictureRoomId show the share popup instead of the progress
        // toast.
        int index = System.Array.IndexOf(PopupMap.pictureRoomId, roomId);
        if (index != -1)
        {
            enableToast = false;
            // 点亮死亡画面后,弹出继续游戏画面
            PopupPictureShare.Show();
        }

        // 最后房间特殊处理
        if (parentRoomInfo.roomId == 81)
        {
            enableToast = false;
            EndPicturesCtrl endPictures = FindObjectOfType<EndPicturesCtrl>();
            if(endPictures != null)
            {
                endPictures.SetParticlesInfo();
            }
        }

        // The percentage toast appears only for rooms below 1000, excluding room 2, room 81 and
        // the picture rooms.
        if (enableToast && parentRoomInfo.roomId != 2)
        {
            if (parentRoomInfo.roomId < 1000)
            {
                string ret = YUtil.GetStringByKey("Map.Des2", string.Empty);
                var formateString = string.Format(ret, PopupMap.MapPercentage());   
                Toast.ShowMsg(formateString,3);
            }
        }
    }

    void SaveData()
    {
        UserInfo.getIns().SaveData();
    }

    /// <summary>
    /// 购买火把方法回调
    /// </summary>
    /// <param name="buySuccess">If set to <c>true</c> buy success.</param>
    public void BuyPropCallback(bool buySuccess)
    {
        // 激活
        YUtil.isHeroCanResponse = true;
        // Hero input is re-enabled whatever the purchase result.
        if (buySuccess)
        {
            TurnONAction();
        }
        else
        {
            Toast.ShowMsgByKey("Msg.TorchLightFail", 0);
            bar.gameObject.SetActive(false);
        }
    }

    public void TurnON(bool isON, bool isChangeState = true)
    {
        var lighting = transform.Find("torch_fire");
        var light = transform.Find("torch_light");

        // The bar is hidden in both branches, so lighting or putting out the torch ends any
        // progress display.
        bar.gameObject.SetActive(false);

        if (isON)
        {
            // With isChangeState false, the visuals and room flag are lit but the current state is
            // kept; turning the torch off always sets LightOff.
            if (isChangeState)
            {
                state = TorchState.LightOn;
            }

            lighting.gameObject.SetActive(true);
            light.gameObject.SetActive(true);

            // 打开的状态写到父节点中
            Room room = transform.parent.GetComponent<Room>();
            // The flag is written to the Room on the direct parent, so the torch needs a Room
            // component there.
            room.m_info.torchLighted = true;

        }
        else
        {
            state = TorchState.LightOff;
            lighting.gameObject.SetActive(false);
            light.gameObject.SetActive(false);
        }
    }

    public TorchState getState()
    {
        return state;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {

        if (other.tag == "Player")
        {
            // 如果火把是熄灭状态且主角静止时
            if (hero.getState() == HeroState.Idle && state == TorchState.LightOff)
            {
                // 火把发出提示，引燃功能
                state = TorchState.Lighting;

                // 弹出引燃进度条
                bar.gameObject.SetActive(true);
                bar.setProgress(0);
            }
            else if (hero.getState() != HeroState.Idle && state == TorchState.Lighting)
            {
                // Moving during lighting cancels it and zeroes the bar, so the hero must stay
                // still for the full progressTime.
                state = TorchState.LightOff;
                bar.gameObject.SetActive(false);
                bar.setProgress(0);
            }

            // 发光时，就会弹出对话框，影响体验
            if (!hasSaveData && state == TorchState.LightOn &&  UserInfo.getIns().GetHP() > 0)
            {
                // hasSaveData limits this to one save per stay, and only while HP is above zero.
                // OnTriggerExit clears the flag, so each new visit to a lit torch saves again.
                if (hero.getState() == HeroState.Idle || hero.getState() == HeroState.Walk)
                {
                    // 静态坐标保存时,所处房间变化但共用火把,所以不能每次都执行保存
                    hasSaveData = true;

                    UserInfo.getIns().ArchiveRoomIdChange(parentRoomInfo.roomId);
                    SaveData();
                    Toast.ShowMsgByKey("Msg.GameSave", 0.1f);
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            // bar打开时退出不关闭时,但状态定时器还会跑,有一定时间后打开,并且会提示不可以开启
            if (state == TorchState.Lighting)
            {
                state = TorchState.LightOff;
                bar.gameObject.SetActive(false);
                bar.setProgress(0);
            }

            // Clearing the flag lets the next visit save again. Returning LightingEnd to LightOff
            // lets lighting be retried.
            hasSaveData = false;
            if (state == TorchState.LightingEnd)
            {
                state = TorchState.LightOff;
            }
        }
    }
}
