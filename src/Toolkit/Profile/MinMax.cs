/*
 * Serializable float range with inclusive membership tests, random sampling, exact equality and
 * clamping helpers.
 */
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [System.Serializable]
    public struct MinMax
    {
        [SerializeField] private float min;
        [SerializeField] private float max;
        public float Min { get => min; set => min = value; }
        public float Max { get => max; set => max = value; }
        public float RandomValue { get => Random.Range(min, max); }

        public MinMax(float min, float max)
        {
            this.min = min;
            this.max = max;
        }

        public bool InRange(float v)
        {
            return v >= min && v <= max;
        }

        // MinMax Equality
        public override bool Equals(object obj)
        {
            return obj is MinMax && this == (MinMax)obj;
        }

        public static bool operator ==(MinMax x, MinMax y)
        {
            return x.min == y.min && x.max == y.max;
        }


        public static bool operator !=(MinMax x, MinMax y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            unchecked 
            {
                // Fractions are truncated before hashing, so 0.2 to 0.8 hashes as (391 + 0) * 23 +
                // 0 = 8993. Equal ranges still hash alike.
                return (17 * 23 + (int)min) * 23 + (int)max;
            }
        }
        /// <summary>
        /// Min is clamped into start..end first, then max into min..end, so max never ends below
        /// min. With min 0.8, max 0.3 and range 0..1, both become 0.8.
        /// </summary>
        public void Validate(float start, float end)
        {
            min = Mathf.Clamp(min, start, end);
            max = Mathf.Clamp(max, min, end);
        }
        public float Clamp(float value)
        {
            return Mathf.Clamp(value, min, max);
        }
    }
}
