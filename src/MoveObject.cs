/*
 * Moves a Rigidbody2D back and forth along one local axis, between min and max, at constant speed.
 * Start places the object at start and sets the velocity; in rooms whose id is above 1000, the x
 * velocity is flipped. FixedUpdate clamps the position at each bound and reverses the velocity.
 */
using UnityEngine;
using DG.Tweening;

public class MoveObject : MonoBehaviour
{
    [Header("最小值（相对房间原点，摄像机）")]
    public float min;
    [Header("最大值")]
    public float max;
    [Header("初始值")]
    public float start;

    [Header("移动速度")]
    public float speed;

    [Header("是否y方向移动，勾选则y方向移动")]
    public bool isY;

    Rigidbody2D rb;
    int sign = 1;

    private RoomInfo parentRoomInfo;
    // Use this for initialization
    void Start ()
    {
        // A Room component must exist on this object or on a parent.
        parentRoomInfo = gameObject.GetComponentInParent<Room>().m_info;
        Vector3 pos = transform.localPosition;
        if (isY) {
            pos.y = start;
        } else {
            pos.x = start;
        }
        transform.localPosition = pos;

        
        if (speed > 0) {
            sign = 1;
        } else {
            sign = -1;
        }
        rb = GetComponent<Rigidbody2D>();

        if(isY)
        {
            rb.velocity = new Vector2(0, speed);
        }
        else
        {
            rb.velocity = new Vector2(speed, 0);
            // For rooms with an id above 1000, the x velocity is negated; Room also gives those
            // rooms a -1 x scale.
            if (parentRoomInfo.roomId > 1000)
            {
                rb.velocity = new Vector2(speed * -1, 0);
            }
        }
    }
	
    void FixedUpdate()
    {
        float dis = isY ? transform.localPosition.y : transform.localPosition.x;
        Vector3 pos = transform.localPosition;
        // Example: max 3, sign 1, and x reaches 3.05. Then x snaps to 3, sign becomes -1 and the
        // velocity reverses. The sign check stops the same bound from reversing it again on the
        // next step.
        if (dis > max && sign == 1)
        {
            if (isY)
            {
                pos.y = max;
            }
            else
            {
                pos.x = max;
            }
            transform.localPosition = pos;
            sign = -1;
            rb.velocity = rb.velocity * -1;
        }
        

        if (dis < min && sign == -1)
        {
            if (isY)
            {
                pos.y = min;
            }
            else
            {
                pos.x = min;
            }
            transform.localPosition = pos;
            sign = 1;
            rb.velocity = rb.velocity * -1;
        }
    }
}
