/*
 * Eases an overlay sprite toward a target color, each frame closing a share of the remaining gap
 * (4% per 0.02 s frame at fadeSpeed 2); SetOverlayColor jumps to a start color and sets the new
 * target.
 */
using UnityEngine;

public class Overlay : MonoBehaviour {

    [SerializeField] SpriteRenderer overlay;
    [SerializeField] float fadeSpeed = 2f;
    [SerializeField] Color targetColor = new Color(0, 0, 0, 0);

    void Update ()
    {
        if (overlay.color != targetColor)
        {
            overlay.color = Color.Lerp(overlay.color, targetColor, Time.deltaTime * fadeSpeed);
        }
    }

    public void SetOverlayColor(Color beginColor, Color endColor)
    {
        overlay.color = beginColor;
        targetColor = endColor;
    }
}
