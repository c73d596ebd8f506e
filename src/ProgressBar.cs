/*
 * Shows a 0 to 1 progress by stretching the x scale of a child named "progress", which both the
 * setter and the getter look up by name on each call.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        setProgress(0);
    }

    void Update()
    {

    }

    //获得组件时调用的方法
    void Awake()
    {
    }

    /// <summary>
    /// 设置当前进度
    /// </summary>
    /// <param name="progress">传入一个float类型的参数，范围是0到1.</param>
    public void setProgress(float progress)
    {
        // Out-of-range input is clamped: 1.5 shows a full bar and -0.2 an empty one.
        if (progress > 1)
        {
            progress = 1;
        }
        else if (progress < 0)
        {
            progress = 0;
        }

        Vector3 scale = transform.Find("progress").localScale;
        scale.x = progress;
        transform.Find("progress").localScale = scale;
    }

    /// <summary>
    /// 获取进度条当前进度
    /// </summary>
    /// <returns>当前进度</returns>
    public float getProgress()
    {
        return transform.Find("progress").localScale.x;
    }
}
