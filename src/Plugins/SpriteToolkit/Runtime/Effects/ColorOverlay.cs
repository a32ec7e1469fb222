/*
 * Holds two HDR overlay colors and writes them to shader properties on a material or property
 * block. When the overlay is inactive it writes transparent white (alpha 0) instead. GetReseted
 * restores those defaults but keeps the Active flag.
 */
using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [Serializable]
    public struct ColorOverlay
    {
        public static readonly ColorOverlay Unmodified = new ColorOverlay { Active = false, First = new Color(1f, 1f, 1f, 0f), Second = new Color(1f, 1f, 1f, 0f) };

        public bool Active;
        [ColorUsage(true, true)]
        public Color First;
        [ColorUsage(true, true)]
        public Color Second;
        private static int prop_ColorOverlay1 = Shader.PropertyToID("_ColorOverlay1");
        private static int prop_ColorOverlay2 = Shader.PropertyToID("_ColorOverlay2");

        /// <summary>
        /// There is nothing to clamp: both colors are accepted as set, HDR values included.
        /// </summary>
        public void Validate()
        {
        }

        public void ApplyValuesTo(MaterialPropertyBlock propBlock, bool checkActive = true)
        {
            // An inactive overlay pushes Unmodified's transparent white with checkActive false;
            // that ends the recursion, because Unmodified is inactive too.
            if (checkActive && !this.Active)
            {
                ColorOverlay.Unmodified.ApplyValuesTo(propBlock, false);
            }
            else
            {
                propBlock.SetColor(ColorOverlay.prop_ColorOverlay1, this.First);
                propBlock.SetColor(ColorOverlay.prop_ColorOverlay2, this.Second);
            }
        }

        public void ApplyValuesTo(Material material, bool checkActive = true)
        {
            if (checkActive && !this.Active)
            {
                ColorOverlay.Unmodified.ApplyValuesTo(material, false);
            }
            else
            {
                material.SetColor(ColorOverlay.prop_ColorOverlay1, this.First);
                material.SetColor(ColorOverlay.prop_ColorOverlay2, this.Second);
            }
        }

        public ColorOverlay GetReseted()
        {
            bool active = this.Active;
            ColorOverlay overlay = ColorOverlay.Unmodified;
            overlay.Active = active;
            return overlay;
        }
    }
}
