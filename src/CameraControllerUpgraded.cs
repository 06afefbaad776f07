/*
 * Sizes the Cinemachine camera to show 540 pixels of width at 100 pixels per unit on any screen
 * aspect. It derives vertical bounds from that size and recomputes them each frame while rushing.
 */
using Cinemachine;
using UnityEngine;

public class CameraControllerUpgraded : MonoSingleton<CameraControllerUpgraded>
{
    CinemachineVirtualCamera cmCam;
    public MoveCamUpgraded moveCam;
    int targetWidth = 540;
    float pixelToUnits = 100f;
    public Vector2 yBounds;
    public float buffer = 0.1f;

    void Awake()
    {
        cmCam = GetComponent<CinemachineVirtualCamera>();
        // A 1080x1920 screen gives 540/1080*1920 = 960, so the orthographic size is 960/100/2 =
        // 4.8.
        int targetHeight = Mathf.RoundToInt((float)targetWidth / Screen.width * Screen.height);
        cmCam.m_Lens.OrthographicSize = targetHeight / pixelToUnits / 2;
        
        CalculateBounds();
    }

    void CalculateBounds()
    {
        //CAMERA Y BOUNDS
        yBounds.x = transform.position.y + (cmCam.m_Lens.OrthographicSize - buffer);
        yBounds.y = transform.position.y - (cmCam.m_Lens.OrthographicSize - buffer);
    }

    // Update is called once per frame
    void Update()
    {
        //CAMERA Y BOUNDS
        if (UIControllerUpgraded.Instance.isRushing)
        {
            CalculateBounds();
        }
    }
}
