/*
 * Moves the camera each frame to follow the Hero, kept within the current room's bounds. It also
 * toggles overlay children found by path under the camera. focusRoom must run to set the bounds
 * and axis locks; until then every limit is 0, so a free X axis is held at 0. Start finds the Hero
 * and the overlays and hides the overlays, and StartLogoShow and StartTransferAni show them later.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{

    private Transform trackingTarget;

    private float xOffset = 0;
    private float yOffset = 0;

    /// <summary>
    /// Y starts locked and X free, so before the first focusRoom only X moves, and it is clamped to
    /// 0.
    /// </summary>
    private bool isYLocked = true;
    private bool isXLocked = false;

    private float minX = 0;
    private float maxX = 0;

    private float minY = 0;
    private float maxY = 0;

    private Transform redCorner;
    private Transform logo_cn;
    private Transform logo_en;
    private Transform particle_logo;
    private Transform transferAni;

    // Use this for initialization
    void Start()
    {
        // Start needs a Hero in the scene and a child at each of these paths. A missing child
        // throws when SetActive is called on it.
        trackingTarget = FindObjectOfType<Hero>().transform;
        redCorner = transform.Find("red_corner_top");
        redCorner.gameObject.SetActive(false);

        particle_logo = transform.Find("start_logo/particle_logo");
        particle_logo.gameObject.SetActive(false);
        logo_cn = transform.Find("start_logo/logo_cn");
        logo_cn.gameObject.SetActive(false);
        logo_en = transform.Find("start_logo/logo_en");
        logo_en.gameObject.SetActive(false);

        transferAni = transform.Find("transfer");
        transferAni.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        float x = transform.position.x;
        float y = transform.position.y;

        // A locked axis keeps the camera's current coordinate. A free axis follows the target plus
        // its offset and is clamped; for example, a hero at x 20 with maxX 17.04 gives 17.04.
        if (!isXLocked)
        {
            x = trackingTarget.position.x + xOffset;
            if (x < minX)
            {
                x = minX;
            }
            if (x > maxX)
            {
                x = maxX;
            }
        }

        if (!isYLocked)
        {
            y = trackingTarget.position.y + yOffset;
            if (y < minY)
            {
                y = minY;
            }
            if (y > maxY)
            {
                y = maxY;
            }
        }

        transform.position = new Vector3(x, y, transform.position.z);
    }

    public void setRedCornerActive(bool isActive)
    {
        if (redCorner != null)
        {
            redCorner.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Shows the Chinese logo only when YUtil.Language is exactly "Chinese", otherwise the English
    /// one. The logo is destroyed after the animator's current state length, and the particles 2 s
    /// later. After that, those fields refer to destroyed objects.
    /// </summary>
    public void StartLogoShow()
    {
        Transform currentLogo;
        if (YUtil.Language == "Chinese")
        {
            currentLogo = logo_cn;
        }
        else
        {
            currentLogo = logo_en;
        }
        currentLogo.gameObject.SetActive(true);
        particle_logo.gameObject.SetActive(true);

        var animator = currentLogo.gameObject.GetComponent<Animator>();
        float timeLength = animator.GetCurrentAnimatorStateInfo(0).length;
        Destroy(currentLogo.gameObject, timeLength);
        Destroy(particle_logo.gameObject, timeLength + 2f);
    }

    public void StartTransferAni()
    {
        transferAni.gameObject.SetActive(true);
    }

    /// <summary>
    /// The margins 5.68 and 3.2 are half of 11.36 and 6.4, keeping the camera centre that far from
    /// each room edge. Example: a room from 0 to 22.72 in X gives minX 5.68 and maxX 17.04. An axis
    /// is locked when the room's width or height is 1, and a locked axis snaps straight to its min.
    /// </summary>
    public void focusRoom(Room room)
    {
        minX = room.roomMinX + 5.68f;
        maxX = room.roomMaxX - 5.68f;
        minY = room.roomMinY + 3.2f;
        maxY = room.roomMaxY - 3.2f;

        isXLocked = room.width == 1;
        isYLocked = room.height == 1;

        float x = transform.position.x;
        float y = transform.position.y;

        if (isXLocked)
        {
            x = minX;
        }
        if (isYLocked)
        {
            y = minY;
        }
        transform.position = new Vector3(x, y, transform.position.z);

        var gameUI = FindObjectOfType<GameUI>();
        if (gameUI != null)
        {
            gameUI.FadeIn();
        }
    }
}
