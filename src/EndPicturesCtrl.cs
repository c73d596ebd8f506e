/*
 * The ending door, which opens once every picture room has its torch lit. DoActive shows the end
 * pieces and brightens one picture per lit room in PopupMap.pictureRoomId. If this room's torch is
 * lit, DoActive also turns on the matching particles and counts them in lightedPictureNum. When
 * the hero reaches ctrlPoint's x or less with all pictures counted, Update takes control and
 * starts the animation after 3 s. 15 s after the trigger, it walks the hero to movePoint and sets
 * StartRoom to GameEnding.
 */
using UnityEngine;
using DG.Tweening;

public class EndPicturesCtrl : AutoDevice
{
    private Transform endPieces;
    private Transform endPiecesAni;
    private Transform ctrlPoint;
    private Transform movePoint;
    private Hero hero;
    private int lightedPictureNum;
    private EndDoorState state;

    public EndPicturesCtrl()
    {
    }

    public override void Start()
    {
        base.Start();
        state = EndDoorState.Closed;
        endPieces = transform.Find("end_pieces");
        endPiecesAni = transform.Find("end_pieces_ani");
        endPieces.gameObject.SetActive(false);
        endPiecesAni.gameObject.SetActive(false);
        hero = FindObjectOfType<Hero>();
        ctrlPoint = transform.Find("ctrlPoint");
        movePoint = transform.Find("movePoint");
        // Index i + 1 ties pictureRoomId[i] to the children "pieces/pieces{i+1}" and "lizi_{i+1}".
        // Every piece starts dimmed and every particle starts off.
        for (int i = 0; i < PopupMap.pictureRoomId.Length; i++)
        {
            SetItemActive(i + 1, false);
            SetParticleActive(i + 1, false);
        }
        bool isOpened = bindRoomInfo.openedDoorList.Contains(this.gameObject.name);
        if (isOpened)
        {
            // A door already opened keeps both piece groups hidden, and DoActive skips its setup.
            state = EndDoorState.Opened;
            endPieces.gameObject.SetActive(false);
            endPiecesAni.gameObject.SetActive(false);
        }
    }

    public override void Update()
    {
        base.Update();
        if (isActive)
        {
            if (hero.transform.position.x <= ctrlPoint.position.x)
            {
                // lightedPictureNum is filled only by SetParticlesInfo, which runs only when this
                // room's torch is lit. OpenDoor sets Opened at once, so this block runs a single
                // time.
                if (bindRoomInfo.torchLighted && lightedPictureNum == PopupMap.pictureRoomId.Length && state == EndDoorState.Closed)
                {
                    hero.OutControl();
                    float preCarttonTime = 3f;
                    OpenDoor(preCarttonTime);
                    Sequence s = DOTween.Sequence();
                    s.id = this.gameObject;
                    // 12 + 3 = 15 seconds after the trigger, the animated pieces are hidden and
                    // the hero is moved by the x gap to movePoint.
                    s.AppendInterval(12 + preCarttonTime).AppendCallback(() =>
                    {
                        endPiecesAni.gameObject.SetActive(false);
                        var toMove = movePoint.position.x - hero.transform.position.x;
                        hero.ControlMove(toMove, 0);
                        StartRoom sr = FindObjectOfType<StartRoom>();
                        sr.state = StartRoomState.GameEnding;
                    });
                    bindRoomInfo.openedDoorList.Add(this.gameObject.name);
                    UserInfo.getIns().UpdateRoomInfo(bindRoomInfo);
                }
            }
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();
    }

    void OpenDoor(float delay = 0)
    {
        state = EndDoorState.Opened;
        Sequence s = DOTween.Sequence();
        s.AppendInterval(delay).AppendCallback(() =>
        {
            endPieces.gameObject.SetActive(false);
            endPiecesAni.gameObject.SetActive(true);
            AudioCtrl.Ins.PlayEffect(AudioVar.Ins.gameEndPicture , AudioVar.Ins.gameEndPictureVol);
        });
    }


    public override void DoActive()
    {
        base.DoActive();

        if (state == EndDoorState.Closed)
        {
            endPieces.gameObject.SetActive(true);
            SetPicturesInfo();
            if (bindRoomInfo.torchLighted)
                SetParticlesInfo();
        }
    }

    public override void DoInActive()
    {
        base.DoInActive();
    }

    void SetPicturesInfo()
    {
        for (int i = 0; i < PopupMap.pictureRoomId.Length; i++)
        {
            RoomInfo roomInfo = UserInfo.getIns().GetRoomInfo(PopupMap.pictureRoomId[i]);
            if (roomInfo != null && roomInfo.torchLighted)
            {
                SetItemActive(i + 1, true);
            }
        }
    }

    void SetItemActive(int index, bool active)
    {
        Transform item = endPieces.Find("pieces/pieces" + index);
        SpriteRenderer renderer = item.GetComponent<SpriteRenderer>();
        if (active)
        {
            renderer.color = new Color(1, 1, 1, 1);
        }
        else
        {
            // Unlit pieces are dark grey (0.2). Piece 2 is a projection, so it gets the lighter
            // 0.6.
            if (index == 2)//图2是投影，颜色浅一点
                renderer.color = new Color(0.6f, 0.6f, 0.6f, 1);
            else
                renderer.color = new Color(0.2f, 0.2f, 0.2f, 1);
        }
    }

    public void SetParticlesInfo()
    {
        // The count is reset first so that repeated activations do not add up.
        lightedPictureNum = 0;
        for (int i = 0; i < PopupMap.pictureRoomId.Length; i++)
        {
            RoomInfo roomInfo = UserInfo.getIns().GetRoomInfo(PopupMap.pictureRoomId[i]);
            if (roomInfo != null && roomInfo.torchLighted)
            {
                SetParticleActive(i + 1, true);
                lightedPictureNum++;
            }
        }
    }
    /// <summary>
    /// 设置结局图粒子开关
    /// </summary>
    /// <param name="index">【必须在1-10范围】</param>
    /// <param name="active"></param>
    void SetParticleActive(int index, bool active)
    {
        // Indices outside 1 to 10 are ignored, so at most ten particle children are ever touched.
        if (index >= 1 && index <= 10)
        {
            var particleStr = string.Format("lizi_{0}", index);
            Transform particleTr = endPieces.Find(particleStr);
            particleTr.gameObject.SetActive(active);
        }
    }
}
