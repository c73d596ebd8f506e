/*
 * Blends a SpriteRenderer's color toward a target over a set time: ChangeColorTo sets the start
 * color and resets progress, then each Update steps progress by frame time over duration.
 */
using UnityEngine;

public class ColorTo : MonoBehaviour
{
    SpriteRenderer m_sprite;
    float duration;
    Color beginColor;
    Color endColor; // 目标颜色
    float progress; // 颜色变化进度[0,1]， 过程插值方向为beginColor到endColor

    // Use this for initialization
    void Start()
    {
        if (m_sprite == null)
        {
            m_sprite = (SpriteRenderer)GetComponent(typeof(SpriteRenderer));
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_sprite && m_sprite.color != endColor)
        {
            if (duration <= 0)
            {
                m_sprite.color = endColor;
            }
            else if (progress < 1f)
            {
                // With duration 2 and 0.02 s frames, progress gains 0.01 a frame and reaches 1
                // after 100 frames; Lerp clamps past 1, so the last step lands exactly on
                // endColor.
                progress += Time.deltaTime * 1 / duration;
                m_sprite.color = Color.Lerp(beginColor, endColor, progress);
            }
        }
    }

    public void ChangeColorTo(Color beginColor, Color endColor, float duration)
    {
        // Does nothing until Start has found the sprite, so calls made before that are dropped.
        if (!m_sprite) return;
        m_sprite.color = beginColor;
        this.beginColor = beginColor;
        this.endColor = endColor;
        this.progress = 0f;
        this.duration = duration;
    }
}
