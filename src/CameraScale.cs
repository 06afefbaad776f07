/*
 * Sizes a Cinemachine orthographic lens so the view spans 540 reference pixels across at 100
 * pixels per unit. It then stores the world y range just inside the view's top and bottom. The
 * component also runs in edit mode, and setting calculate recomputes the bounds every frame as the
 * camera moves.
 */
using UnityEngine;
using Cinemachine;

[ExecuteInEditMode]
public class CameraScale : MonoBehaviour
{

    CinemachineVirtualCamera cmCam;


    int targetWidth = 540;
    float pixelToUnits = 100f;
    public Vector2 yBounds;
    public float buffer = 0.1f;
    public bool calculate;

    void Awake()
    {
        cmCam = GetComponent<CinemachineVirtualCamera>();
        // Height in reference pixels for this screen's aspect. A 1080×1920 screen gives 540 / 1080
        // × 1920 = 960, so the orthographic size is 960 / 100 / 2 = 4.8.
        int height = Mathf.RoundToInt((float)targetWidth / Screen.width * Screen.height);
        cmCam.m_Lens.OrthographicSize = height / pixelToUnits / 2f;
        CalculateBounds();
    }

    void CalculateBounds()
    {
        // x holds the upper limit and y the lower one, each pulled in by buffer. At camera y 0
        // with size 4.8 and buffer 0.1, they are 4.7 and -4.7.
        yBounds.x = transform.position.y + (cmCam.m_Lens.OrthographicSize - buffer);
        yBounds.y = transform.position.y - (cmCam.m_Lens.OrthographicSize - buffer);
    }

    // Update is called once per frame
    void Update()
    {
        if (calculate)
            CalculateBounds();
    }
}
