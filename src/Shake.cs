/*
 * Jitters a transform around its rest position: shake records the rest spot and sets the time and
 * strength, Update offsets the position randomly each frame until the time runs out, then puts it
 * back.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{

    public Transform m_transform;

    private float shakeDuration = 0.0f;
    private Vector3 beginPos;
    private bool isShaking = false;

    private float shakeAmount = 0.1f;
    private float decreaseFactor = 1.0f;

    void Awake()
    {
        if (m_transform == null)
        {
            m_transform = (Transform)GetComponent(typeof(Transform));
        }
    }

    void OnEnable()
    {
        beginPos = m_transform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0 && isShaking)
        {
            // insideUnitSphere has length at most 1, so shakeAmount 0.1 keeps each offset within
            // 0.1 units of the rest spot.
            m_transform.localPosition = beginPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else if(shakeDuration <= 0 && isShaking)
        {
            isShaking = false;
            shakeDuration = 0;

            m_transform.localPosition = beginPos;
        }
    }

    public void shake(float time, float shakeAmount)
    {
        // A shake still running keeps its rest position, not the displaced one.
        if (!isShaking)
        {
            beginPos = m_transform.localPosition;
        }
        isShaking = true;
        // A new call replaces the remaining time instead of adding to it.
        shakeDuration = time;
        this.shakeAmount = shakeAmount;
    }
}
