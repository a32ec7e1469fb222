/*
 * Holds one sprite's color correction settings and turns them into shader data: hue, saturation,
 * value, lightness, brightness, opacity, contrast, per-channel RGB shifts and a look-up texture
 * blend. getID sorts the settings by whether a look-up texture, non-neutral values and a mask are
 * in play. When a material is built, PrepareMaterial turns that class into a name key, shader
 * keywords and textures. ApplyValuesTo pushes the numeric values onto a material or property
 * block. GetReseted restores the defaults but keeps the Active flag.
 */
using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [Serializable]
    public struct ColorCorrection
    {
        /// <summary>
        /// Neutral settings: if Active were set, hasValues would return 0 for these, and
        /// ApplyValuesTo sends them in place of any inactive settings.
        /// </summary>
        public static readonly ColorCorrection Unmodified = new ColorCorrection { Active = false, Hue = 0, Saturation = 0, Value = 0, Lightness = 0, Brightness = 0, Opacity = 1.0f, Contrast = 0, Red = 0, Green = 0, Blue = 0, LookUpAmount = 1f, ValuesAmount = 1f };

        public bool Active;
        [Range(-180f, 180f)]
        public float Hue;
        [Range(-100f, 100f)]
        public float Saturation;
        [Range(-100f, 100f)]
        public float Value;
        [Range(-100f, 100f)]
        public float Lightness;
        [Range(-100f, 100f)]
        public float Brightness;
        [Range(0.0f, 1f)]
        public float Opacity;
        [Range(-1f, 1f)]
        public float Contrast;
        [Range(-255f, 255f)]
        public float Red;
        [Range(-255f, 255f)]
        public float Green;
        [Range(-255f, 255f)]
        public float Blue;
        [Range(0f, 1f)]
        public float LookUpAmount;
        [Range(0f, 1f)]
        public float ValuesAmount;
        private static int prop_ColorCorrection1 = Shader.PropertyToID("_ColorCorrection1");
        private static int prop_ColorCorrection2 = Shader.PropertyToID("_ColorCorrection2");
        private static int prop_ColorCorrection3 = Shader.PropertyToID("_ColorCorrection3");
        private static int prop_ColorCorrection4 = Shader.PropertyToID("_ColorCorrection4");
        private static int prop_ColorCorrectionMask = Shader.PropertyToID("_ColorCorrectionMask");
        public const int IDDigits = 10;

        /// <summary>
        /// Clamps Opacity, Contrast, the three RGB shifts and both amounts to their Range bounds;
        /// Hue, Saturation, Value, Lightness and Brightness are stored as they are.
        /// </summary>
        public void Validate()
        {
            this.Opacity = Mathf.Clamp01(this.Opacity);
            this.Contrast = Mathf.Clamp(this.Contrast, -1f, 1f);
            this.Red = Mathf.Clamp(this.Red, -255f, 255f);
            this.Green = Mathf.Clamp(this.Green, -255f, 255f);
            this.Blue = Mathf.Clamp(this.Blue, -255f, 255f);
            this.LookUpAmount = Mathf.Clamp01(this.LookUpAmount);
            this.ValuesAmount = Mathf.Clamp01(this.ValuesAmount);
        }

        /// <summary>
        /// Returns 0 when inactive, or when there is neither a look-up texture nor a non-neutral
        /// value. Otherwise it returns 1010 for look-up only, 1020 for values only and 2020 for
        /// both, plus 1 when a mask is given. Example: Active, Hue 30, no lut and a mask gives 1020
        /// + 1 = 1021.
        /// </summary>
        public int getID(Texture2D lut, Texture2D mask)
        {
            int lookUp = this.hasLookUp(lut);
            int values = this.hasValues();
            if (!this.Active || (values == 0 && lookUp == 0))
            {
                return 0;
            }
            if (values == 0)
            {
                return 1010 + this.hasMask(mask);
            }
            if (lookUp == 0)
            {
                return 1020 + this.hasMask(mask);
            }
            return 2020 + this.hasMask(mask);
        }

        /// <summary>
        /// Returns 0 only when Active and every value is neutral. Once ValuesAmount is 0, any
        /// Opacity and Contrast count as neutral, but LookUpAmount must be exactly 1. An inactive
        /// struct returns 1, so getID checks Active first.
        /// </summary>
        public int hasValues()
        {
            if (this.Active && this.Hue == 0f && this.Saturation == 0f && this.Value == 0f && this.Lightness == 0f && this.Brightness == 0f && (this.Opacity == 1f || this.ValuesAmount == 0f) && (this.Contrast == 0f || this.ValuesAmount == 0f) && this.Red == 0f && this.Green == 0f && this.Blue == 0f && this.LookUpAmount == 1f)
                return 0;
            return 1;
        }

        /// <summary>
        /// hasLookUp and hasMask share one rule: they return 1 only when Active and the texture
        /// argument is not null.
        /// </summary>
        public int hasLookUp(Texture2D t)
        {
            return (!this.Active || t == null)
                ? 0
                : 1;
        }

        public int hasMask(Texture2D t)
        {
            return (!this.Active || t == null)
                ? 0
                : 1;
        }

        /// <summary>
        /// When checkActive is set and the struct is inactive, the neutral values are sent instead;
        /// passing false on that call ends the recursion, because Unmodified is itself inactive.
        /// </summary>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock, bool checkActive = true)
        {
            if (checkActive && !this.Active)
            {
                ColorCorrection.Unmodified.ApplyValuesTo(propBlock, false);
            }
            else
            {
                // Hue in -180..180 maps to 0..1 (Hue 90 gives 0.75); the ±100 fields map to
                // -0.5..1.5 (Saturation 50 gives 1.0).
                propBlock.SetVector(ColorCorrection.prop_ColorCorrection1, new Vector4((float)(this.Hue / 360.0 + 0.5), (float)(this.Saturation / 100.0 + 0.5), (float)(this.Value / 100.0 + 0.5), (float)(this.Lightness / 100.0 + 0.5)));
                // Contrast in -1..1 is shifted to 0..2; Opacity and ValuesAmount pass through
                // unchanged.
                propBlock.SetVector(ColorCorrection.prop_ColorCorrection2, new Vector4((float)(this.Brightness / 100.0 + 0.5), this.Opacity, this.Contrast + 1f, this.ValuesAmount));
                // The RGB shifts become fractions in -1..1 (Red 51 gives 0.2), and w carries 1 -
                // LookUpAmount, so the default amount of 1 sends 0.
                propBlock.SetVector(ColorCorrection.prop_ColorCorrection3, new Vector4(this.Red / 255f, this.Green / 255f, this.Blue / 255f, 1f - this.LookUpAmount));
            }
        }

        /// <summary>
        /// Same encoding as the property block overload, written onto the material itself.
        /// </summary>
        public void ApplyValuesTo(Material material, bool checkActive = true)
        {
            if (checkActive && !this.Active)
            {
                ColorCorrection.Unmodified.ApplyValuesTo(material, false);
            }
            else
            {
                material.SetVector(ColorCorrection.prop_ColorCorrection1, new Vector4((float)(this.Hue / 360.0 + 0.5), (float)(this.Saturation / 100.0 + 0.5), (float)(this.Value / 100.0 + 0.5), (float)(this.Lightness / 100.0 + 0.5)));
                material.SetVector(ColorCorrection.prop_ColorCorrection2, new Vector4((float)(this.Brightness / 100.0 + 0.5), this.Opacity, this.Contrast + 1f, this.ValuesAmount));
                material.SetVector(ColorCorrection.prop_ColorCorrection3, new Vector4(this.Red / 255f, this.Green / 255f, this.Blue / 255f, 1f - this.LookUpAmount));
            }
        }

        /// <summary>
        /// The name key is "cc" plus id / 100, then, when id % 100 is 10 or more, a dot and id %
        /// 100 minus 10. Example: 1021 has variant 21 and gives "cc10.11"; 0 gives "cc0". Returns
        /// true only for a non-zero id, and only then does the caller append the key.
        /// </summary>
        public bool PrepareMaterial(Material mat, Texture2D lut, Texture2D mask, out string nameKey)
        {
            int id = this.getID(lut, mask);
            int variant = id % 100;
            nameKey = "cc" + id / 100 + (variant >= 10 ? "." + (variant - 10) : "");
            // Max(id - 1010, 0) % 100 is 0 only for ids 0 and 1010 (2020 gives 1010 % 100 = 10),
            // so every other id switches CC_ACTIVE_2 off before the look-up check below can switch
            // it back on.
            if (Mathf.Max(id - 1010, 0) % 100 > 0)
                mat.DisableKeyword("CC_ACTIVE_2");
            if (this.hasLookUp(lut) == 1)
            {
                mat.EnableKeyword("CC_ACTIVE_2");
                mat.SetTexture(ColorCorrection.prop_ColorCorrection4, lut);
            }
            // Every non-zero id is at least 1010, so this covers each active case; the mask
            // keyword and texture then depend only on whether the mask argument is null.
            if (id >= 1010)
            {
                mat.EnableKeyword("CC_ACTIVE");
                if (mask != null)
                {
                    mat.EnableKeyword("CC_MASK_ON");
                    mat.SetTexture(ColorCorrection.prop_ColorCorrectionMask, mask);
                }
            }
            return id > 0;
        }

        /// <summary>
        /// Returns the neutral settings with this struct's Active flag kept, so a reset does not
        /// switch the effect on or off.
        /// </summary>
        public ColorCorrection GetReseted()
        {
            bool active = this.Active;
            ColorCorrection colorCorrection = ColorCorrection.Unmodified;
            colorCorrection.Active = active;
            return colorCorrection;
        }
    }
}
