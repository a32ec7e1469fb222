/*
 * Pair of ranges limiting horizontal and vertical extent, each edited as a 0-to-1 slider with two
 * decimals.
 */
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [System.Serializable]
    public struct Clipping
    {
        [MinMaxSlider(0, 1, 2)]
        public MinMax Horizontal;
        [MinMaxSlider(0, 1, 2)]
        public MinMax Vertical;

        public Clipping(MinMax H, MinMax V) { Horizontal = H; Vertical = V; }
    }
}
