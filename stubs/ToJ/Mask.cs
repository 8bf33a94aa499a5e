// Stand-in for the world-space masking kit's Mask (ToJ): a component keeping its mapping axis, flags and mask texture as set.
using UnityEngine;

namespace ToJ
{
    public class Mask : MonoBehaviour
    {
        public enum MappingAxis
        {
            X,
            Y,
            Z
        }

        public MappingAxis maskMappingWorldAxis = MappingAxis.Z;
        public bool useMaskAlphaChannel;
        public bool isMaskingEnabled = true;

        private Texture maskTexture;

        public Texture MaskTexture
        {
            get { return maskTexture; }
        }

        public void ChangeMaskTexture(Texture _texture)
        {
            maskTexture = _texture;
        }
    }
}
