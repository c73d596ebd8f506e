/*
 * Base for devices that switch on and off with the player's room. Start caches the RoomInfo of the
 * enclosing Room. LateUpdate calls DoActive once the current room matches, and Update calls
 * DoInActive when it stops matching. isActive limits each transition to a single call, so
 * subclasses must call the base DoActive and DoInActive to keep the flag right.
 */
using UnityEngine;

public class AutoDevice : MonoBehaviour
{
    protected bool isActive = false;
    protected RoomInfo bindRoomInfo = null;

    public AutoDevice()
    {
    }

    public virtual void Start()
    {
        bindRoomInfo = this.gameObject.GetComponentInParent<Room>().m_info;
    }

    public virtual void Update()
    {
        CheckInActive();
    }

    public virtual void LateUpdate()
    {
        CheckActive();
    }

    /// <summary>
    /// isInLinkRoomActive 连接的房间进来会自动激活
    /// </summary>
    public void CheckActive(bool isInLinkRoomActive=false)
    {
        // The currentRoom null check comes before IsInRoom, which reads currentRoom.m_info
        // directly.
        if (!isActive && UserInfo.getIns().currentRoom != null && IsInRoom(isInLinkRoomActive))
            DoActive();
    }

    /// <summary>
    /// isInLinkRoomActive 连接的房间进来会自动激活
    /// </summary>
    public void CheckInActive(bool isInLinkRoomActive=false)
    {
        if (isActive && !IsInRoom(isInLinkRoomActive))
            DoInActive();
    }

    /// <summary>
    /// Compares the device's room id with the current room's id. With isInLinkRoomActive set, it
    /// also compares with linkRoom1 to linkRoom8. Update and LateUpdate pass the default false, so
    /// only an exact room match counts there.
    /// </summary>
    private bool IsInRoom(bool isInLinkRoomActive)
    {
        int deviceRoomId = bindRoomInfo.roomId;
        Room currentRoom = UserInfo.getIns().currentRoom;
        if (deviceRoomId != currentRoom.m_info.roomId)
        {
            if (isInLinkRoomActive)
            {
                if (deviceRoomId != currentRoom.linkRoom1 &&
                deviceRoomId != currentRoom.linkRoom2 &&
                deviceRoomId != currentRoom.linkRoom3 &&
                deviceRoomId != currentRoom.linkRoom4 &&
                deviceRoomId != currentRoom.linkRoom5 &&
                deviceRoomId != currentRoom.linkRoom6 &&
                deviceRoomId != currentRoom.linkRoom7 &&
                deviceRoomId != currentRoom.linkRoom8)
                    return false;
                else
                    return true;
            }
            return false;
        }
        return true;
    }

    public virtual void DoActive()
    {
        isActive = true;
    }

    public virtual void DoInActive()
    {
        isActive = false;
    }
}
