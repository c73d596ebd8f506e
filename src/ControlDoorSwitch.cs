/*
 * A switch that opens the door at its parent's "door/body". When the idle or walking hero touches
 * it, Open plays the switch animation, triggers the door animation 0.5 s later and hides the door
 * 2 s after that. The parent's name saved in openedDoorList makes Start reopen the door later
 * without sound, saving or toast.
 */
using UnityEngine;
using DG.Tweening;

public class ControlDoorSwitch : MonoBehaviour
{
    private Transform door;
    Hero hero;
    private RoomInfo parentRoomInfo;
    private SwitchState state;
    private string doorName;
    void Start()
    {
        state = SwitchState.Closed;
        door = transform.parent.Find("door/body");
        hero = FindObjectOfType<Hero>();
        parentRoomInfo = this.gameObject.GetComponentInParent<Room>().m_info;
        doorName = transform.parent.gameObject.name;
        // The key is the parent object's name, not the switch's own name, because the door belongs
        // to the parent.
        bool isOpened = parentRoomInfo.openedDoorList.Contains(doorName);
        if (isOpened)
        {
            Open();
        }
    }

    void Open()
    {
        state = SwitchState.Opened;
        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("open");
        Sequence s = DOTween.Sequence();
        s.id = this.gameObject;
        s.AppendInterval(0.5f).AppendCallback(() =>
        {
            Animator doorAnim = door.GetComponent<Animator>();
            doorAnim.SetTrigger("open");
        }).AppendInterval(2f).AppendCallback(() =>
        {
            door.gameObject.SetActive(false);
        });
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            if (hero.getState() == HeroState.Idle || hero.getState() == HeroState.Walk)
            {
                // Only a Closed switch reacts. Open sets Opened, so the sounds, the save and the
                // toast happen once.
                if (state == SwitchState.Closed)
                {
                    Open();

                    AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemControlSwitch, AudioVar.Ins.itemControlSwitchVol);
                    Sequence s = DOTween.Sequence();
                    s.id = this.gameObject;
                    // The second sound waits 0.5 s to line up with the door animation that Open
                    // triggers.
                    s.AppendInterval(0.5f).AppendCallback(() =>
                    {
                        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.itemControlDoor, AudioVar.Ins.itemControlDoorVol);
                    });

                    parentRoomInfo.openedDoorList.Add(doorName);
                    UserInfo.getIns().UpdateRoomInfo(parentRoomInfo);
                    Toast.ShowMsgByKey("Msg.DoorOpen", 1.7f);
                }
            }
        }
    }

    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
