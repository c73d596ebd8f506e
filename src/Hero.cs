/*
 * Drives a 2D platformer hero. Input calls Move and Jump, which only record a direction and a
 * state. FixedUpdate reads them each physics step to set Rigidbody2D velocity, run the held-jump
 * rise, detect falling and cap vertical speed. Collision callbacks decide when a landing counts
 * and record a safe respawn point, while trigger and particle contacts go through HurtAction.
 * Damage lowers HP in the UserInfo singleton and then starts either a blink with temporary
 * invincibility or the death flow, whose relive popup restores the hero or reloads the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// support/note OnTriggerStay2D recognize ceiling hurt gameobject
/// </summary>
public class Hero : MonoBehaviour
{
    // 二段跳无限制开关
    [HideInInspector]
    public bool isJumpNolimit = false;

    /// <summary>
    /// calcJumpVariable raises this by 20% when it runs, so with the default the walking speed used
    /// by FixedUpdate is 1.8 * 1.2 = 2.16; each further call raises it again.
    /// </summary>
    public float moveSpeed = 1.8f;     // 默认行走速度
    /// <summary>
    /// calcJumpVariable overwrites this with jumpHoldSpeed, and FixedUpdate clamps the vertical
    /// speed to it both rising and falling.
    /// </summary>
    [HideInInspector]
    public float maxSpeed = 8f;        // 允许坠落的最大速度

    private Rigidbody2D rb;
    private Animator anim;

    // ====== 角色当前状态 ====== 
    private HeroState state;
    private BuffState buffState;
    private MoveDirection moveDirection;

    // ====== 角色跳跃相关变量 ======
    private float jumpHoldSpeed;
    /// <summary>
    /// Upward speed set when the hold phase ends; it is just enough to climb the remaining
    /// jumpMaxHeight - controlHeight under the derived gravity, while jumpHoldSpeed is the constant
    /// speed forced during the hold.
    /// </summary>
    private float jumpSpeed;
    private float throwSpeedX;
    private float throwSpeedY;
    public float jumpMaxHeight = 1.6f; // 最大跳跃高度
    public float secondJumpHeight = 1f; //二段跳最大高度
    public float controlHeight = 1.4f; // 空中可控的高度
    public float controlTime = 0.3f; // 空中可控的时间
    public float jumpDistance = 2f; // 跳跃跨越的距离
    public float throwDistance = 0.8f; // 减速块弹开距离
    public float throwHeitht = 0.5f; // 减速块弹开高度
    public float blinkTime = 2f;
    /// <summary>
    /// True from JumpUp until controlHeight is reached, the jump button is released or a Wall is
    /// hit; while true FixedUpdate keeps forcing vy to jumpHoldSpeed.
    /// </summary>
    private bool jumpHold; // 长按跳跃标记
    private float jumpStartY; // 起跳的 Y 坐标
    private Transform groundCheck;
    /// <summary>
    /// Both flags are refreshed every FixedUpdate by overlap boxes at groundCheck, not by collision
    /// callbacks.
    /// </summary>
    private bool onGround;
    private bool onMovePlatform;
    /// <summary>
    /// Velocity of a horizontally moving platform under the hero, added to the hero's velocity each
    /// FixedUpdate and cleared on leaving the platform.
    /// </summary>
    private Vector2 movePlatformV = Vector2.zero;
    /// <summary>
    /// Alpha of the first room_black renderer read in Start; setRoomLight(false) fades back to it.
    /// </summary>
    private float roomBlackOrignOpacity;

    /// <summary>
    /// Incremented on each DieAction and reset to 0 in ReadArchive before the scene reloads.
    /// </summary>
    private int reliveTimes;
    /// <summary>
    /// Last standing spot accepted by LandOnGround; a relive teleports here and restores
    /// reliveFaceDirection.
    /// </summary>
    private Vector3 safePosition;
    private int reliveFaceDirection;

    /// <summary>
    /// Jumps since the last landing; Jump allows another only while this is below 1, or 2 with
    /// double jump, and landing or relive resets it to 0.
    /// </summary>
    private int jumpTimes;
    /// <summary>
    /// Set when a landing is registered and cleared when neither ground box overlaps; while false
    /// OnCollisionStay2D retries the landing each step.
    /// </summary>
    private bool isLandOnGround;

    private Transform bloodAdd;

    private void Start()
    {
        // rb must be assigned before calcJumpVariable below, because that method writes
        // rb.gravityScale.
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        state = HeroState.Idle;
        buffState = BuffState.NoneBuff;
        moveDirection = MoveDirection.None;
        calcJumpVariable();

        groundCheck = transform.Find("groundCheck");
        // room_black is forced active so its renderer's alpha can be read as the dark level to
        // restore later.
        GameObject room_black = transform.Find("room_black").gameObject;
        room_black.SetActive(true);
        roomBlackOrignOpacity = room_black.GetComponentInChildren<SpriteRenderer>().color.a;

        bloodAdd = transform.Find("hero_blood");
        // Hidden until PlayHPAdd shows it for two seconds.
        bloodAdd.gameObject.SetActive(false);
    }

    /// <summary>
    /// Splits the flight into a held rise at constant speed and a ballistic arc. With the defaults,
    /// speed becomes 2.16 and controlTime 0.25, leaving 2/2.16 - 0.25 ≈ 0.676 s. The extra 0.2
    /// height rise and the full 1.6 fall share that time in ratio a = sqrt(0.2/1.6) ≈ 0.354, so the
    /// rise takes t2 ≈ 0.177 s and gravity ≈ -12.8. That gives jumpSpeed ≈ 2.27, jumpHoldSpeed =
    /// 1.4/0.25 = 5.6, throwSpeedX ≈ 1.43 and throwSpeedY ≈ 3.58.
    /// </summary>
    public void calcJumpVariable()
    {
        float s = moveSpeed;
        float t = controlTime;
        moveSpeed = moveSpeed + s * 0.2f;
        // controlTime shrinks by the same factor the speed grew (0.3 becomes 0.25), so the held
        // phase still covers the same horizontal distance.
        controlTime = t / (moveSpeed / s);
        
        // 起跳到下落这段跳跃距离
        float jumpDistanceHalf = jumpDistance / moveSpeed - controlTime;
        // 最大跳跃高度减去可操作高度
        float jumpHeightHalf = jumpMaxHeight - controlHeight;
        float jumpHeight = jumpMaxHeight;
        float a = Mathf.Sqrt(jumpHeightHalf / jumpHeight);
        float t2 = (jumpDistanceHalf * a) / (1 + a);
        float gravity = (-2f * jumpHeightHalf) / (t2 * t2);
        // Dividing by the global gravity makes the effective acceleration equal the derived value
        // whatever Physics2D.gravity is set to; with the default -9.81 the scale is about 1.31.
        rb.gravityScale = gravity / Physics2D.gravity.y;
        jumpSpeed = Mathf.Sqrt(2f * Mathf.Abs(Physics2D.gravity.y * rb.gravityScale) * jumpHeightHalf);
        jumpHoldSpeed = controlHeight / controlTime;
        // Capping at the hold speed means falls are also limited to 5.6 with the defaults.
        maxSpeed = jumpHoldSpeed;

        // 减速块弹开
        float t3 = Mathf.Sqrt((2 * throwHeitht) / Mathf.Abs(gravity));
        // t3 is the time to rise throwHeitht, so throwDistance is covered over the whole
        // up-and-down time of 2 * t3.
        throwSpeedX = throwDistance / (2 * t3);
        throwSpeedY = Mathf.Abs(gravity * t3);
    }

    public MoveDirection getDirection()
    {
        return moveDirection;
    }

    public HeroState getState()
    {
        return state;
    }

    public void changeBuffState(bool isInvincible)
    {
        buffState = isInvincible ? BuffState.Invincible : BuffState.NoneBuff;
    }

    public BuffState getBuffState()
    {
        return buffState;
    }

    /// <summary>
    /// Fades every overlay renderer to transparent over one second, whereas setRoomLight below
    /// snaps with a zero duration.
    /// </summary>
    public void openRoomLight()
    {
        SpriteRenderer[] rooms = transform.Find("room_black").GetComponentsInChildren<SpriteRenderer>();
        for(int i=0; i<rooms.Length; i++)
        {
            rooms[i].DOFade(0f, 1f).SetEase(Ease.Linear);
        }
    }

    public void setRoomLight(bool isLight)
    {
        float to = isLight ? 0f : roomBlackOrignOpacity;
        SpriteRenderer[] rooms = transform.Find("room_black").GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < rooms.Length; i++)
        {
            rooms[i].DOFade(to, 0f);
        }
    }

    /// <summary>
    /// While dead only a release to None is stored, so a held key cannot set a direction during or
    /// after death.
    /// </summary>
    public void Move(MoveDirection direction)
    {
        if(state == HeroState.Die)
        {
            if (direction == MoveDirection.None)
            {
                moveDirection = direction;
            }
            return;
        }

        moveDirection = direction;

        // 摁左右键切换状态
        if(getFaceDirection() * (int)moveDirection < 0)
        {
            // getFaceDirection is the sign of localScale.x, so a negative product means the
            // pressed direction opposes the facing; None multiplies to zero and never flips.
            Flip();
        }

        // Only the ground states switch between Idle and Walk here; in the air the state stays,
        // but FixedUpdate still applies the direction to the horizontal velocity.
        if (state == HeroState.Idle && moveDirection != MoveDirection.None)
        {
            Walk();
        }
        else if (state == HeroState.Walk && moveDirection == MoveDirection.None)
        {
            Idle();
        }
    }

    // 识别跳跃操作模式
    public void Jump(bool touchDown)
    {        
        // A press is ignored while hurt or dead; isJumpNolimit skips the jumpTimes check entirely.
        if(touchDown && state != HeroState.Hurt && state != HeroState.Die)
        {
            int doubleJumpCount = UserInfo.getIns().IsDoubleJump() ? 2 : 1;
            if (isJumpNolimit)
            {
                JumpUp();
            }else if(jumpTimes < doubleJumpCount)
            {
                JumpUp();
            }
            Debug.Log("jumpTimes: " + jumpTimes);
        }
        else if(!touchDown && state == HeroState.JumpUp && jumpHold)
        {
            // Releasing during the hold ends it early and switches to the ballistic speed, so a
            // short tap gives a low jump.
            jumpHold = false;
            rb.velocity = new Vector2(rb.velocity.x, jumpSpeed);
        }
    }

    public void DoMovePosition(Vector2 endPosition, float duration)
    {
        // The x position is tweened linearly and the hero goes Idle when the tween ends; like the
        // other sequences here it is tagged with this GameObject as its id.
        Sequence sequence = DOTween.Sequence().SetId(this.gameObject);
        sequence.Append(rb.DOMoveX(endPosition.x, duration).SetEase(Ease.Linear)).AppendCallback(() =>
        {
            Idle();
        });
    }

    public int getFaceDirection()
    {
        // Relies on localScale.x being ±1; the int cast truncates, so a scale such as 0.5 would
        // read as 0.
        return (int)transform.localScale.x;
    }

    public void Flip()
    {
        Vector3 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }

    public void Idle()
    {
        anim.Play("Idle");
        state = HeroState.Idle;
        AudioCtrl.Ins.StopHeroAudio();
    }

    public void Walk()
    {
        anim.Play("Walk");
        state = HeroState.Walk;
        AudioCtrl.Ins.PlayHeroAudio(AudioVar.Ins.heroWalk, AudioVar.Ins.heroWalkVol, true);
    }

    private void JumpUp()
    {
        // A second jump while already rising keeps the animation playing but restarts the hold
        // from the current height.
        if (state != HeroState.JumpUp)
        {
            anim.Play("JumpUp");
            state = HeroState.JumpUp;
        }
        jumpHold = true;
        jumpTimes++;
        jumpStartY = transform.position.y;
        AudioCtrl.Ins.PlayHeroAudio(AudioVar.Ins.heroJumpUp, AudioVar.Ins.heroJumpUpVol, false);
    }

    private void JumpDown()
    {
        // Reached from FixedUpdate once vy turns negative during JumpUp.
        anim.Play("JumpDown");
        state = HeroState.JumpDown;
        AudioCtrl.Ins.StopHeroAudio();
    }

    private void FallDown()
    {
        // Used when walking off an edge; it ends in the same state as JumpDown.
        anim.Play("JumpDown");
        state = HeroState.JumpDown;
        AudioCtrl.Ins.StopHeroAudio();
    }

    // 英雄受伤
    private void Hurt()
    {
        // HP drops by exactly 1. At 0 the death flow starts; above 0 the hero blinks and is
        // invincible; a negative value runs neither branch.
        UserInfo.getIns().HPChange(-1);
        ChangeRedCornerState(-1);
        state = HeroState.Hurt;
        anim.Play("Hurt");
        if (UserInfo.getIns().GetHP() == 0)
        {
            DieAction();
        }
        else if(UserInfo.getIns().GetHP() > 0)
        {
            AudioCtrl.Ins.PlayEffect(AudioVar.Ins.heroHurt, AudioVar.Ins.heroHurtVol, false);
            BlinkAndInvincible();
        }
    }

    // 直接动画死亡，避免出发主角死亡相关的其他方法
    private void Die()
    {
        // Sets only the state, animation and audio, with no analytics or relive popup, so callers
        // that already ran DieAction do not start a second flow.
        state = HeroState.Die;
        anim.Play("Dead");
        AudioCtrl.Ins.StopHeroAudio();
    }

    private void DieAction()
    {
        // Analytics events record the room id and lighted room count before the delayed popup; its
        // answer is passed to ReliveCallback.
        state = HeroState.Die;

        Dictionary<string, string> eventDict = new Dictionary<string, string>();
        eventDict["roomId"] = "room" + UserInfo.getIns().GetCurrentRoomId();
        eventDict["lightedRoomNum"] = UserInfo.getIns().GetLightedRoomNum().ToString();
        Umeng.Analytics.Event("Hero_Die", eventDict);

        AudioCtrl.Ins.StopHeroAudio();
        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.heroHurt, AudioVar.Ins.heroHurtVol, false);

        reliveTimes++;

        Dictionary<string, string> eventDict2 = new Dictionary<string, string>();
        eventDict2["roomId"] = "room" + UserInfo.getIns().GetCurrentRoomId();
        Umeng.Analytics.Event("Hero_Game_Over", eventDict2);

        Sequence sequence = DG.Tweening.DOTween.Sequence();
        // The relive popup waits two seconds so the death animation and sound can play first.
        sequence.AppendInterval(2f).AppendCallback(() =>
        {
            PopupRelive.Show(ReliveCallback);
        });
    }

    private void ChangeRedCornerState(int delta)
    {
        // Only damage (negative delta) shows the camera's red corner; the string Invoke hides it
        // again after two seconds.
        if(delta < 0)
        {
            FindObjectOfType<CameraFollow>().setRedCornerActive(true);
            Invoke("SetRedCornerUnActive", 2f);
        }
    }

    private void SetRedCornerUnActive()
    {
        FindObjectOfType<CameraFollow>().setRedCornerActive(false);
    }

    private void ReliveCallback(bool isRelive)
    {
        // Accepting restores the torch, input and HP (GetHPMax is added to the current HP). It
        // then teleports to safePosition, restores the facing, clears the jump count and grants
        // the post-hit invincibility; declining shows the game-over popup, which leads to
        // ReadArchive.
        if(isRelive)
        {
            TorchActive(true);
            YUtil.isHeroCanResponse = true;

            UserInfo.getIns().HPChange(UserInfo.getIns().GetHPMax());
            transform.position = safePosition;
            if (getFaceDirection() != reliveFaceDirection)
            {
                Flip();
            }
            Idle();
            jumpTimes = 0;
            BlinkAndInvincible();

            Dictionary<string, string> eventDict = new Dictionary<string, string>();
            eventDict["roomId"] = "room" + UserInfo.getIns().GetCurrentRoomId();
            Umeng.Analytics.Event("Hero_Relive", eventDict);
        }
        else
        {
            PopupGameOver.Show(ReadArchive);
        }
    }

    private void ReadArchive(bool nouse)
    {
        // Statics such as isHeroCanResponse and startSource survive LoadScene, so they are set
        // before the reload rather than in the new scene.
        YUtil.isHeroCanResponse = true;

        reliveTimes = 0;
        Game.startSource = StartSource.Relive;
        SceneManager.LoadScene("GameScene");
    }

    private void BlinkAndInvincible()
    {
        // Timeline: alpha toggles every 0.1 s, blinking stops at blinkTime (2 s) and invincibility
        // ends half a second later at 2.5 s, so the hero is visible but still immune briefly.
        buffState = BuffState.Invincible;
        InvokeRepeating("ReverseOpacity", 0.1f, 0.1f);
        Invoke("CancelBlink", blinkTime);
        Invoke("CancelBuff", blinkTime + 0.5f);

        // 动画延迟半秒播放
        Sequence sequence = DG.Tweening.DOTween.Sequence();
        // FixedUpdate does not set velocity while Hurt, so the knockback from ThrowOut runs freely
        // for this half second before Idle returns control.
        sequence.AppendInterval(0.5f).AppendCallback(() =>
        {
            if (state == HeroState.Hurt)
            {
                Idle();
            }
        });

    }

    private void CancelBlink()
    {
        // Forces full opacity so the blink cannot stop on an invisible frame.
        CancelInvoke("ReverseOpacity");
        SetOpacity(1f);
    }

    private void CancelBuff()
    {
        buffState = BuffState.NoneBuff;
        // hard code 让rb 再次有效
        transform.GetComponent<Rigidbody2D>().WakeUp();
    }

    private void SetOpacity(float a)
    {
        // Hero and torch renderers both get white with the given alpha, so any tint on them is
        // replaced.
        SpriteRenderer sr = transform.GetComponent<SpriteRenderer>();
        SpriteRenderer torchSr = transform.Find("js_huoba").GetComponent<SpriteRenderer>();
        Color color = new Color(1, 1, 1, a);
        sr.color = color;
        torchSr.color = color;
    }

    private float GetOpacity()
    {
        SpriteRenderer sr = transform.GetComponent<SpriteRenderer>();
        return sr.color.a;
    }

    private void ReverseOpacity()
    {
        // Alpha 0 becomes 1 and any other value becomes 0, so starting from full opacity the
        // renderers alternate each tick.
        int op = GetOpacity() == 0 ? 1 : 0;
        SetOpacity(op);
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        // The capsule width sizes the ground boxes when present; otherwise 0.2 is used.
        float groundCheckDelta = 0.2f;
        CapsuleCollider2D capsule = gameObject.GetComponent<CapsuleCollider2D>();
        if(capsule != null)
        {
            groundCheckDelta = capsule.size.x;
        }

        // The box for Ground is width/3 wide and the one for PlatformMove is width/2, both width
        // tall; each mask is built from the layer name.
        onGround = Physics2D.OverlapBox(groundCheck.position, new Vector2(groundCheckDelta / 3, groundCheckDelta), 0, 1 << LayerMask.NameToLayer("Ground"));
        onMovePlatform = Physics2D.OverlapBox(groundCheck.position, new Vector2(groundCheckDelta / 2, groundCheckDelta), 0, 1 << LayerMask.NameToLayer("PlatformMove"));
        if (!onGround && !onMovePlatform)
        {
            isLandOnGround = false;
        }

        // Leaving the ground while moving downward from Idle or Walk turns into a fall.
        if (!onMovePlatform && !onGround)
        {
            if(rb.velocity.y < 0)
            {
                if (state == HeroState.Walk || state == HeroState.Idle)
                {
                    FallDown();
                }
            }
        }

        // Horizontal speed is rewritten every step from the direction, except while Hurt or Dead
        // so knockback is kept; both platform velocity components are added.
        if(state != HeroState.Hurt && state != HeroState.Die)
        {
            float vX = (int)moveDirection * moveSpeed;
            rb.velocity = new Vector2(vX, rb.velocity.y) + movePlatformV;
        }
        
        // While held, vy is pinned to jumpHoldSpeed. Jumps after the first lower the control
        // height by jumpMaxHeight - secondJumpHeight, which is 1.4 - 0.6 = 0.8 with the defaults.
        if(state == HeroState.JumpUp)
        {
            float vY = jumpHoldSpeed;
            if (jumpHold)
            {
                float controlHeight = this.controlHeight;
                if(jumpTimes > 1)
                {
                    controlHeight = this.controlHeight - (jumpMaxHeight - secondJumpHeight);
                }
                
                // 最大可控高度
                if (transform.position.y - jumpStartY >= controlHeight)
                {
                    jumpHold = false;
                    vY = jumpSpeed;
                }
                rb.velocity = new Vector2(rb.velocity.x, vY);
            }
        }

        // 上升过程结合  Global Gravity Scale 处理重力异常
        if (state == HeroState.JumpUp)
        {
            if (rb.velocity.y < 0)
            {
                JumpDown();
            }
        }
        
        // The cap keeps the sign and clamps only the magnitude.
        if(Mathf.Abs(rb.velocity.y) > Mathf.Abs(maxSpeed))
        {
            // 易直接浮点数处理可能出现精度问题
            rb.velocity = new Vector2(rb.velocity.x, Mathf.Sign(rb.velocity.y) * Mathf.Abs(maxSpeed));
        }
    }

    public bool isOnGround()
    {
        return onGround;
    }

    /// <summary>
    /// A landing counts when falling or still (vy ≤ 0.01) over Ground, or on a moving platform when
    /// the relative vertical speed is ≤ 0.01; a platform rising at 1 with the hero at 1 gives 0 and
    /// lands. With HP above 0 it plays a sound (except on tag "start") and resets the jumps;
    /// otherwise it plays only the death animation.
    /// </summary>
    private void LandOnGround(Collision2D collision)
    {
        bool needDoLand = false;
        if (rb.velocity.y <= 0.01f && onGround)
        {
            needDoLand = true;
        }
        else if(onMovePlatform && collision.gameObject.tag == "PlatformMove")
        {
            Rigidbody2D rb2D = collision.gameObject.GetComponent<Rigidbody2D>();
            float plts_vy = rb.velocity.y - rb2D.velocity.y;
            if (plts_vy <= 0.01f)
            {
                needDoLand = true;
            }
            Debug.Log("move platform vy:" + plts_vy);
        }

        if (needDoLand)
        {
            isLandOnGround = true;
            if (UserInfo.getIns().GetHP() > 0)
            {
                if (collision.gameObject.tag != "start")
                {
                    AudioCtrl.Ins.PlayEffect(AudioVar.Ins.heroLand, AudioVar.Ins.heroLandVol, false);
                }

                if (moveDirection == MoveDirection.None)
                {
                    Idle();
                    jumpTimes = 0;
                }
                else
                {
                    Walk();
                    jumpTimes = 0;
                }
            }
            else
            {
                Die();
            }
        }

        // A safe position is taken only on Ground-layer, non-slope colliders while Idle or Walk,
        // without a buff, and not on rotating or flex platforms. Its x is clamped inside the
        // collider bounds inset by half the hero's width: bounds 0 to 5 with width 0.4 give 0.2 to
        // 4.8; the fallback width is 20.
        RotateOneSidePlatform roPlatform = collision.gameObject.GetComponent<RotateOneSidePlatform>();
        FlexPlatform fPlatform = collision.gameObject.GetComponent<FlexPlatform>();
        RotatePlatform parentRotatePlt = collision.gameObject.gameObject.GetComponentInParent<RotatePlatform>();

        // 非地面部件排除
        if(collision.gameObject.layer == LayerMask.NameToLayer("Ground") 
            && collision.gameObject.tag != "slope")
        {
            // 角色处于非跳跃状态
            if (state == HeroState.Idle || state == HeroState.Walk)
            {
                // 实时记录角色最近安全位置
                if (buffState == BuffState.NoneBuff && onGround 
                    && roPlatform == null && fPlatform == null && parentRotatePlt == null)
                {
                    safePosition = transform.position;
                    reliveFaceDirection = getFaceDirection();

                    // 记录站立碰撞体的左右边界防止超出边界
                    Collider2D col = collision.collider;
                    float minX = col.bounds.min.x;
                    float maxX = col.bounds.max.x;
                    float herowidth = 20f;
                    CapsuleCollider2D colliderBox2D = gameObject.GetComponent<CapsuleCollider2D>();
                    if (colliderBox2D != null)
                    {
                        herowidth = colliderBox2D.size.x;
                    }
                    minX += herowidth / 2;
                    maxX -= herowidth / 2;
                    if (safePosition.x < minX)
                    {
                        safePosition.x = minX;
                    }
                    else
                    {
                        if (safePosition.x > maxX)
                        {
                            safePosition.x = maxX;
                        }
                    }

                    Debug.Log("LandOnGround safePosition:" + safePosition.ToString());
                }
            }

        }
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Wall")
        {
            // Hitting a Wall ends the hold, so the hero is not forced upward along it.
            jumpHold = false;
        }
        if(collision.gameObject.tag == "Trap" && state != HeroState.Die)
        {
            // 修改角色当前血量
            UserInfo.getIns().HPChange(-1 * UserInfo.getIns().GetHPMax());
            // A Trap subtracts the full HP max, starts the death flow, stops blinking and hides
            // the torch; the landing check below still runs and with HP at or below 0 ends in Die.
            ChangeRedCornerState(-1 * UserInfo.getIns().GetHPMax());
            DieAction();
            CancelBlink();
            TorchActive(false);
            Die();
        }

        // 主角落在地面上
        LandOnGround(collision);

        Debug.Log("OnCollisionEnter2D, hero state: " + state.ToString() + ", vy:" + rb.velocity.y);
    }
    // 进入碰撞状态
    private void OnCollisionStay2D(Collision2D collision)
    {
        // 在允许移动的平台
        if (collision.gameObject.tag == "PlatformMove")
        {
            // Only platforms whose MoveObject.isY is false pass on their velocity; once the hero
            // is off the platform box it resets to zero.
            if(onMovePlatform)
            {
                Rigidbody2D rb2D = collision.gameObject.GetComponent<Rigidbody2D>();
                if(!collision.gameObject.GetComponent<MoveObject>().isY)
                {
                    movePlatformV = rb2D.velocity;
                }
            }
            else
            {
                movePlatformV = Vector2.zero;
            }
        }
        // Retries the landing every step until isLandOnGround is set, which covers contacts whose
        // first check failed.
        if(!isLandOnGround)
        {
            LandOnGround(collision);
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "PlatformMove")
        {
            // Clears carried velocity so the hero stops drifting after leaving a platform.
            movePlatformV = Vector2.zero;
        }
    }

    // 进入触发器
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "hide_door")
        {
            SpriteRenderer sr = other.gameObject.GetComponent<SpriteRenderer>();
            // A hide_door turns translucent (alpha 0.4) while the hero is inside and returns to
            // opaque on exit.
            sr.color = new Color(1f, 1f, 1f, 0.4f);
        }
    }

    // 进入触发器保持
    private void OnTriggerStay2D(Collider2D other)
    {
        // Damage is checked every step inside a trigger, so staying in a hazard hurts again once
        // invincibility ends.
        HurtAction(other.gameObject);
    }

    // 退出触发器
    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.tag == "hide_door")
        {
            SpriteRenderer sr = other.gameObject.GetComponent<SpriteRenderer>();
            sr.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    // 进入粒子碰撞
    private void OnParticleCollision(GameObject other)
    {
        // Particle hits use the same rules as trigger hazards.
        HurtAction(other.gameObject);
        Debug.Log("OnParticleCollision name:" + other.name);
    }

    // 受伤处理
    private void HurtAction(GameObject hurtObj)
    {
        // 红色碰撞部
        if (hurtObj.layer == LayerMask.NameToLayer("Hurt") 
            && state != HeroState.Hurt && state != HeroState.Die 
            && buffState != BuffState.Invincible)
        {
            // Knockback goes opposite to the current horizontal velocity, or opposite to the
            // facing when standing still; the upward part is skipped if already rising. It runs
            // even when Hurt has just started the death flow.
            Hurt();

            bool isUp = true; // 默认可以被弹起
            if(rb.velocity.y > 0) //已处于上升期间，不能叠加弹起高度
            {
                isUp = false;
            }

            if (rb.velocity.x > 0)
            {
                ThrowOut(-1, isUp);
            }else if(rb.velocity.x < 0)
            {
                ThrowOut(1, isUp);
            }else if(rb.velocity.x == 0)
            {
                ThrowOut(getFaceDirection() * (-1), isUp);
            }
        }
    }

    // 弹开
    private void ThrowOut(int direction, bool isUp)
    {
        // Any other direction value is ignored; 0 gives a purely vertical bounce.
        if (direction == -1 || direction == 1 || direction == 0)
        {
            rb.velocity = new Vector2(direction * throwSpeedX, isUp ? throwSpeedY : 0);
        }
    }

    public void PlayHPAdd()
    {
        // Shows the HP-gain effect for two seconds.
        Sequence sequence = DOTween.Sequence().SetId(this.gameObject);
        sequence.AppendCallback(() =>
        {
            bloodAdd.gameObject.SetActive(true);
        }).AppendInterval(2f).AppendCallback(() =>
        {
            bloodAdd.gameObject.SetActive(false);
        });
    }

    // 火把光隐藏
    public void TorchActive(bool isActive)
    {
        // Hides or shows the fire, light and torch children together.
        transform.Find("hero_fire").gameObject.SetActive(isActive);
        transform.Find("hero_light").gameObject.SetActive(isActive);
        transform.Find("js_huoba").gameObject.SetActive(isActive);
    }

    public void FadeIn(float duration)
    {
        // The alpha snaps to 0 first, so the fade always starts from invisible whatever the
        // current alpha.
        SpriteRenderer heroSR = transform.GetComponent<SpriteRenderer>();
        Tweener t1 = heroSR.DOFade(0f, 0f);
        Tweener t2 = heroSR.DOFade(1f, duration).SetEase(Ease.Linear);

        Sequence sequence = DOTween.Sequence().SetId(this.gameObject);
        sequence.Append(t1).Append(t2);
    }

    public void SetAlphaZero()
    {
        SpriteRenderer heroSR = transform.GetComponent<SpriteRenderer>();
        Color color = heroSR.color;
        color.a = 0f;
        heroSR.color = color;
    }

    public void OutControl()
    {
        // Releasing every on-screen button first leaves no held input active while control is off.
        HeroControl hereControl = FindObjectOfType<HeroControl>();
        if (hereControl != null)
        {
            hereControl.ResetBtnState();
            hereControl.LeftBtnUp();
            hereControl.RightBtnUp();
            hereControl.JumpBtnUp();
        }
        Idle();
        YUtil.isHeroCanResponse = false;

        DebugBtn debugBtn = FindObjectOfType<DebugBtn>();
        debugBtn.SetCtrlBtnActive(false);
    }

    public void InControl()
    {
        YUtil.isHeroCanResponse = true;
        DebugBtn debugBtn = FindObjectOfType<DebugBtn>();
        debugBtn.SetCtrlBtnActive(true);
    }

    /// <summary>
    /// Scripted walk: Idle now; after the delay it walks, turns toward delta and tweens x at a
    /// fixed 1.8 units/s, not moveSpeed. For example, delta -3.6 takes 2 s and flips the hero if
    /// facing right; DoMovePosition ends it in Idle.
    /// </summary>
    public void ControlMove(float delta, float delay = 0)
    {
        Idle();// 处于硬直期间不能移动

        Sequence sequence = DOTween.Sequence().SetId(this.gameObject);
        sequence.AppendInterval(delay).AppendCallback(() =>
        {
            Walk();
            int dir = getFaceDirection();
            if (delta * dir < 0)
            {
                Flip();
            }

            float speed = 1.8f;
            Vector2 endPosition = new Vector2(this.transform.position.x + delta, this.transform.position.y);
            DoMovePosition(endPosition, Mathf.Abs(delta) / speed);
        });

    }
}
