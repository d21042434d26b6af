// Stand-in for Unity's Standard Assets image effects (rendering, not rebuilt): nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class GlobalFog : MonoBehaviour
    {
    }

    public class BloomOptimized : MonoBehaviour
    {
        // The flashes asked for, as (intensity, fade in, fade out).
        public readonly System.Collections.Generic.List<Vector3> flashes = new System.Collections.Generic.List<Vector3>();

        public void Flash(float intensity, float fadeIn, float fadeOut) { flashes.Add(new Vector3(intensity, fadeIn, fadeOut)); }
    }
}
