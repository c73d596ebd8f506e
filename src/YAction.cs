/*
 * Static DOTween helpers that fade an Image, SpriteRenderer or Text in or out, or make Text blink.
 * Each call first kills tweens tied to the target, then builds a sequence whose id is the target,
 * so a later call on the same target cancels the earlier one instead of fighting it; the three
 * overloads of each fade share one body.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class YAction {

    public static void FadeTo1(Image target, float duration, TweenCallback callback = null)
    {
        // Kills tweens whose target or id is this component, which includes sequences started by
        // any helper here.
        DOTween.Kill(target);
        target.gameObject.SetActive(true);
        // Forcing alpha to 0 first makes the fade always run the full 0 to 1 range, whatever the
        // current alpha; RGB is kept.
        target.color = new Color(target.color.r, target.color.g, target.color.b, 0f);

        Tweener inTween = target.DOFade(1, duration);

        Sequence seq = DOTween.Sequence();
        seq.id = target;
        seq.Append(inTween);

        // The callback runs only after the fade ends, and never if the target is killed first.
        if (callback != null) seq.AppendCallback(callback);
    }

    public static void FadeTo1(SpriteRenderer target, float duration, TweenCallback callback = null)
    {
        DOTween.Kill(target);
        target.gameObject.SetActive(true);
        target.color = new Color(target.color.r, target.color.g, target.color.b, 0f);

        Tweener inTween = target.DOFade(1, duration);

        Sequence seq = DOTween.Sequence();
        seq.id = target;
        seq.Append(inTween);

        if (callback != null) seq.AppendCallback(callback);
    }

    public static void FadeTo1(Text target, float duration, TweenCallback callback = null)
    {
        DOTween.Kill(target);
        target.gameObject.SetActive(true);
        target.color = new Color(target.color.r, target.color.g, target.color.b, 0f);

        Tweener inTween = target.DOFade(1, duration);

        Sequence seq = DOTween.Sequence();
        seq.id = target;
        seq.Append(inTween);
        
        if (callback != null) seq.AppendCallback(callback);
    }

    public static void FadeTo0(Image target, float duration, TweenCallback callback = null)
    {
        DOTween.Kill(target);
        target.gameObject.SetActive(true);
        // Starts from full opacity; the object is left active at alpha 0 when done.
        target.color = new Color(target.color.r, target.color.g, target.color.b, 1f);

        Tweener outTween = target.DOFade(0, duration);

        Sequence seq = DOTween.Sequence();
        seq.id = target;
        seq.Append(outTween);

        if (callback != null) seq.AppendCallback(callback);
    }

    public static void FadeTo0(SpriteRenderer target, float duration, TweenCallback callback = null)
    {
        DOTween.Kill(target);
        target.gameObject.SetActive(true);
        target.color = new Color(target.color.r, target.color.g, target.color.b, 1f);

        Tweener outTween = target.DOFade(0, duration);

        Sequence seq = DOTween.Sequence();
        seq.id = target;
        seq.Append(outTween);
        
        if (callback != null) seq.AppendCallback(callback);
    }

    public static void FadeTo0(Text target, float duration, TweenCallback callback = null)
    {
        DOTween.Kill(target);
        target.gameObject.SetActive(true);
        target.color = new Color(target.color.r, target.color.g, target.color.b, 1f);

        Tweener outTween = target.DOFade(0, duration);

        Sequence seq = DOTween.Sequence();
        seq.id = target;
        seq.Append(outTween);

        if (callback != null) seq.AppendCallback(callback);
    }

    public static void Blink(Text target, float duration, int blinkTimesPreSecond)
    {
        DOTween.Kill(target);
        target.gameObject.SetActive(true);

        // One blink cycle: 2 blinks per second gives 0.5 s, split into 0.25 s hidden and 0.25 s
        // shown; the rate must be above 0.
        float blinkTimeSeconds = 1f / blinkTimesPreSecond;

        target.color = new Color(target.color.r, target.color.g, target.color.b, 0f);
        // Both fades take one fixed time step, so each cycle runs a little longer than
        // blinkTimeSeconds.
        Tweener tweenOut = target.DOFade(0, Time.fixedDeltaTime);
        Tweener tweenIn = target.DOFade(1, Time.fixedDeltaTime);

        Sequence seq = DOTween.Sequence();
        seq.id = target;
        seq.Append(tweenOut).AppendInterval(blinkTimeSeconds * 0.5f).Append(tweenIn).AppendInterval(blinkTimeSeconds * 0.5f);

        if (duration == -1) // -1说明无限循环
        {
            seq.SetLoops(-1);
        }
        else if(duration > 0) // >0说明设定了具体时间
        {
            // Loops round up: duration 1.2 at 2 per second gives 3 cycles, and OnComplete then
            // leaves the text fully visible. A duration of 0, or a negative other than -1, plays
            // one cycle.
            seq.SetLoops(Mathf.CeilToInt(duration * blinkTimesPreSecond)).OnComplete(() =>
            {
                target.color = new Color(target.color.r, target.color.g, target.color.b, 1f);
            });
        }
    }
}
