/*
 * Holds a value and a scale factor limited to -1..1 in the inspector; get() returns their product,
 * so 4 and -0.5 give -2.
 */
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [System.Serializable]
    public struct ScaledValue
    {
        [SerializeField] private float value;
        [SerializeField] [Range(-1, 1)] private float scale;
        public float Value { get => value; set => this.value = value; }
        public float Scale { get => scale; set => scale = value; }
        public ScaledValue( float value, float scale) 
        { this.value = value; this.scale = scale; }
        public float get() { return value * scale; }
    }
}
