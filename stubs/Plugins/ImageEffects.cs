// Stand-in for Unity Standard Assets' image effects (UnityStandardAssets.ImageEffects): Grayscale as a component that can be found and switched on or off; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Base of the Standard Assets image effects. Here it only keeps the shader reference a scene may set.</summary>
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
    }

    /// <summary>
    /// The grey-scale camera effect. The game (GrayscaleControl) finds these and toggles <c>enabled</c> by <c>tag</c>,
    /// both inherited from the engine stand-in; there is no rendering, so enabling it changes nothing on screen.
    /// </summary>
    public class Grayscale : ImageEffectBase
    {
        public Texture textureRamp;
        [Range(-1.0f, 1.0f)]
        public float rampOffset;
    }
}
