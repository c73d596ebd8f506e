/*
 * Drops a stone after a warning. It starts weightless, plays its prepare animation and sound, and
 * one second later gets its gravity scale back so the Rigidbody2D falls. Touching a Trap-tagged
 * object destroys it. Its first contact with the Ground layer starts a looping landing sound,
 * which is removed along with the stone.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/**
        管理石头运动逻辑。受一段时间重力加速度运动？
        */
public class Stone : MonoBehaviour
{
    AudioSource stoneAudio;

    // Use this for initialization
    void Start()
    {

        GetComponent<Rigidbody2D>().gravityScale = 0;

        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(PlayPrepare).AppendInterval(1).AppendCallback(Fall);
        seq.id = gameObject;

    }

    // Update is called once per frame
    void Update()
    {


    }
    private void PlayPrepare()
    {
        var stone_img = transform.Find("stone_img");
        var animator = stone_img.GetComponent<Animator>();
        animator.SetTrigger("prepare");
        AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierStone, AudioVar.Ins.barrierStoneVol);
    }

    // Collider2D 碰撞2D物体， Collision2D碰撞物的接触详细信息
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Trap")
        {
            Destroy(gameObject);
        }
        if(collision.gameObject.layer == LayerMask.NameToLayer("Ground")){
            if(stoneAudio == null) {
            stoneAudio = AudioCtrl.Ins.PlayEffect(AudioVar.Ins.barrierStoneLand, AudioVar.Ins.barrierStoneLandVol,true);
        }
        }
    }

    /**
         * 坠落
         * */
    private void Fall()
    {
        // The fall uses the gravityScale field, 1 unless changed; Start had set the body's scale
        // to 0.
        GetComponent<Rigidbody2D>().gravityScale = gravityScale;
        
    }
    void OnDestroy()
    {
        // 去除DoTween动画；去掉Id相关的所有Tweener和Sequence动画
        DOTween.Kill(gameObject, false);
        // Destroying the sound's GameObject ends the looping landing clip together with the stone.
        if (stoneAudio != null)
        {
            var audioObj = stoneAudio.gameObject;
            if (audioObj != null)
            {
                Destroy(audioObj);
            } 
        }
    }

    private float gravityScale = 1;
}
