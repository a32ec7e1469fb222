/*
 * Two independently scaled values, one per axis, each with its own value and scale.
 */
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [System.Serializable]
    public struct ScaledVector2
    {
        public ScaledValue x;
        public ScaledValue y;
        public ScaledVector2(ScaledValue x, ScaledValue y)
        { this.x = x; this.y = y; }
    }
}
