// Stands in for Cinemachine's virtual camera (Cinemachine.CinemachineVirtualCamera) together with
// the brain's part that matters here: each frame a Camera on the same GameObject takes the
// lens's orthographic size.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        /// <summary>Half the visible height, in world units.</summary>
        public float OrthographicSize;

        public static LensSettings Default => new LensSettings { OrthographicSize = 10f };
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = LensSettings.Default;

        void Update()
        {
            var cam = GetComponent<Camera>();
            if (cam != null) cam.orthographicSize = m_Lens.OrthographicSize;
        }
    }
}
