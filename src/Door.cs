/*
 * A locked door that costs one key. When the walking hero pushes against its collider, ShowTips
 * does one of two things. With a key, it opens the door, spends the key, saves the door's name to
 * openedDoorList and walks the hero through. Without one, it shows a cannot-open message.
 * hasShowTips blocks further prompts until a 5 second sequence clears it.
 */
using UnityEngine;
using DG.Tweening;

public class Door : MonoBehaviour
{
    DoorState state;
    Hero hero;
    private RoomInfo parentRoomInfo;
    private bool hasShowTips = false;

    void Start()
    {
        state = DoorState.Closed;
        hero = FindObjectOfType<Hero>();
        parentRoomInfo = this.gameObject.GetComponentInParent<Room>().m_info;
        bool isOpened = parentRoomInfo.openedDoorList.Contains(this.gameObject.name);
        if (isOpened)
        {
            Open();
        }
    }

    public void Open()
    {
        Animator anim = transform.GetComponent<Animator>();
        state = DoorState.Opened;
        anim.SetTrigger("open");
        BoxCollider2D col = transform.GetComponent<BoxCollider2D>();
        // Making the collider a trigger lets the hero walk through while the door object stays in
        // place.
        col.isTrigger = true;
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" && hero.getState() == HeroState.Walk && !hasShowTips)
        {
            ShowTips();
        }
    }

    void ShowTips()
    {
        hasShowTips = true;
        if (UserInfo.getIns().GetKeyNum() > 0)
        {
            // Only a Closed door spends a key. With a key but no closed door, only the 5 second
            // cooldown runs.
            if (state == DoorState.Closed)
            {
                Open();
                ControlHero();
                UserInfo.getIns().KeyNumChange(-1);
                parentRoomInfo.openedDoorList.Add(this.gameObject.name);
                UserInfo.getIns().UpdateRoomInfo(parentRoomInfo);
                Toast.ShowMsgByKey("Msg.DoorOpen", 0);
                AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemTimberDoor, AudioVar.Ins.itemTimberDoorVol);
            }
        }
        else
        {
            Toast.ShowMsgByKey("Msg.DoorCanotOpen");
        }
        Sequence s = DOTween.Sequence();
        s.id = this.gameObject;
        s.AppendInterval(5).AppendCallback(() =>
        {
            hasShowTips = false;
        });
    }

    /// <summary>
    /// Releases the left, right and jump buttons and blocks input through YUtil.isHeroCanResponse.
    /// After 1.5 s, it walks the hero 0.8 units along its facing direction over 0.7 s, then
    /// restores input.
    /// </summary>
    void ControlHero()
    {
        HeroControl heroCtrl = FindObjectOfType<HeroControl>();
        if (heroCtrl != null)
        {
            heroCtrl.LeftBtnUp();
            heroCtrl.RightBtnUp();
            heroCtrl.JumpBtnUp();    
        }
        YUtil.isHeroCanResponse = false;
        Sequence s = DOTween.Sequence();
        s.id = this.gameObject;
        s.AppendInterval(1.5f).AppendCallback(() =>
            {
                hero.Walk();
                int direction = hero.getFaceDirection();
                Vector2 moveTo = new Vector2(hero.transform.position.x + 0.8f * direction, hero.transform.position.y);
                hero.DoMovePosition(moveTo, 0.7f);
            }).AppendInterval(0.7f).AppendCallback(() =>
            {
                YUtil.isHeroCanResponse = true;
            });
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
