// Engine stand-in: the Standard Assets image effects the camera carries (their settings only, no drawing).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 3.0f;
    }

    public class NoiseAndScratches : MonoBehaviour
    {
    }

    public class ScreenOverlay : MonoBehaviour
    {
        public float intensity = 1.0f;
    }
}
