/*
 * Sets the camera's viewport once at start. It compares the screen's height-to-width ratio with
 * the 6.4/11.36 design ratio, about 0.5634; a 1920x1080 screen gives 0.5625 and takes the second
 * branch. Each of the three branches assigns the full viewport: x and y 0, width and height 1.
 */
using UnityEngine;

public class CameraAdapt : MonoBehaviour
{
    private float devWidth = 11.36f;
    private float devHeight = 6.4f;

    // Use this for initialization
    void Start () {
        AdjustCamera();
    }

    void AdjustCamera()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        Rect rect = new Rect();

        float scale = devHeight / devWidth;

        if ((screenHeight / screenWidth) > scale)
        {
            rect.width = 1.0f;
            rect.height = 1.0f;
            rect.x = 0.0f;
            rect.y = 0.0f;
        }
        else if ((screenHeight / screenWidth) < scale)
        {
            rect.width = 1.0f;
            rect.height = 1.0f;
            rect.x = 0.0f;
            rect.y = 0.0f;
        }
        else
        {
            rect.width = 1.0f;
            rect.height = 1.0f;
            rect.x = 0.0f;
            rect.y = 0.0f;
        }

        GetComponent<Camera>().rect = rect;
    }

    // Update is called once per frame
    void Update () {
		
	}
}
