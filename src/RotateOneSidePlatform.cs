/*
 * Makes a platform that, once the grounded hero lands on it, waits delayTime, shrinks its
 * collision box to zero, spins its "img" child one full turn and then restores the box. The state
 * field blocks new triggers until the sequence completes. The sequence is tagged with this
 * GameObject so that OnDestroy can kill it.
 */
using UnityEngine;
using DG.Tweening;

#region special*单面旋转平面 RotateOneSidePlatform
public class RotateOneSidePlatform : MonoBehaviour
{
    [Header("转动方向，勾选则顺时针")]
    public bool isClockwise;
    RotateOneSidePlatformState state;
    Hero hero;
    Vector2 colliderSize;

    [Header("人踩上去后，静止时间")]
    public float delayTime = 1f;
    [Header("转速（圈每秒）")]
    public float circlePreSecond = 1f;

    void Start()
    {
        state = RotateOneSidePlatformState.Idle;
        hero = FindObjectOfType<Hero>();

        BoxCollider2D boxCollider2D = transform.GetComponent<BoxCollider2D>();
        // Original collider size, restored after each turn.
        colliderSize = boxCollider2D.size;
    }
    void Update()
    {
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player") {
            if (state == RotateOneSidePlatformState.Idle) {
                //判断rb是否在地面上
                if (hero.isOnGround()) {
                    state = RotateOneSidePlatformState.Rotate;
                    Transform img = transform.Find("img");
                    int rotateSign = isClockwise ? -1 : 1;
                    // Each half turn takes 180/(circlePreSecond*360) seconds; at 1 turn per second
                    // that is 0.5 s each, or 1 s in total. The turn is split into two tweens to
                    // 180 and 360, because an end angle of 360 alone is the same orientation as
                    // the starting 0.
                    var tweener1 = img.DOLocalRotate(new Vector3(0, 0, 180 * rotateSign), Mathf.Abs(180 / (circlePreSecond * 360))).SetEase(Ease.Linear);
                    var tweener2 = img.DOLocalRotate(new Vector3(0, 0, 360 * rotateSign), Mathf.Abs(180 / (circlePreSecond * 360))).SetEase(Ease.Linear);
                    Sequence sequence = DOTween.Sequence();
                    sequence.SetId(gameObject);
                    sequence.AppendInterval(delayTime).AppendCallback(() => {
                        BoxCollider2D boxCollider2D = transform.GetComponent<BoxCollider2D>();
                        // A zero-size box lets the hero drop through while the platform turns.
                        boxCollider2D.size = Vector2.zero;
                        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierRotatePlatform, AudioVar.Ins.barrierRotatePlatformVol);
                    }).Append(tweener1).Append(tweener2).OnComplete(() => {
                        state = RotateOneSidePlatformState.Idle;
                        BoxCollider2D boxCollider2D = transform.GetComponent<BoxCollider2D>();
                        boxCollider2D.size = colliderSize;
                    });
                }
            }
        }
    }

    void OnDestroy()
    {
        DOTween.Kill(gameObject);
    }
}
#endregion
