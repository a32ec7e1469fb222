/*
 * Scaled offsets and rotation for texture animation; the constructor starts all three with the
 * same value and scale.
 */
namespace TORRIREX.SpriteToolkit
{
    [System.Serializable]
    public struct TextureAnimation
    {
        public ScaledValue OffsetX;
        public ScaledValue OffsetY;
        public ScaledValue Rotation;
        public TextureAnimation(float value, float scale) {
            OffsetX = new ScaledValue(value, scale); OffsetY = OffsetX; Rotation = OffsetX;
        }
    }
}
