using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// Show a combined slider for two values (MinMax).
    /// </summary>
    public class MinMaxSliderAttribute : PropertyAttribute
    {
        public readonly float Min;
        public readonly float Max;
        public readonly float Decimals;

        public MinMaxSliderAttribute(float min, float max, int decimals)
        {
            Min = min;
            Max = max;
            // Negative decimal counts become 0. The count is stored as a float.
            Decimals = Math.Max(0, decimals);
        }
    }
}
