using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [Serializable]
    public struct ColorCorrection
    {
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

        public int getID(Texture2D lut, Texture2D mask)
        {
            int num = this.hasLookUp(lut);
            int num2 = this.hasValues();
            int num3 = 0;
            if (!this.Active || (num2 == 0 && num == 0))
            {
                return num3;
            }
            if (num2 == 0)
            {
                return 1010 + this.hasMask(mask);
            }
            if (num == 0)
            {
                return 1020 + this.hasMask(mask);
            }
            return 2020 + this.hasMask(mask);
        }

        public int hasValues()
        {
            if (this.Active && (double)this.Hue == 0.0 && ((double)this.Saturation == 0.0 && (double)this.Value == 0.0) && ((double)this.Lightness == 0.0 && (double)this.Brightness == 0.0 && ((double)this.Opacity == 1.0 || (double)this.ValuesAmount == 0.0)) && ((double)this.Contrast == 0.0 || (double)this.ValuesAmount == 0.0) && ((double)this.Red == 0.0 && (double)this.Green == 0.0) && (double)this.Blue == 0.0 && (double)this.LookUpAmount == 1.0)
                return 0;
            return 1;
        }

        public int hasLookUp(Texture2D t)
        {
            return (!this.Active || !((UnityEngine.Object)t != (UnityEngine.Object)null))
                ? 0
                : 1;
        }

        public int hasMask(Texture2D t)
        {
            return (!this.Active || !((UnityEngine.Object)t != (UnityEngine.Object)null))
                ? 0
                : 1;
        }

        public void ApplyValuesTo(MaterialPropertyBlock propBlock, bool checkActive = true)
        {
            if (checkActive && !this.Active)
            {
                ColorCorrection.Unmodified.ApplyValuesTo(propBlock, false);
            }
            else
            {
                propBlock.SetVector(ColorCorrection.prop_ColorCorrection1, new Vector4((float)((double)this.Hue / 360.0 + 0.5), (float)((double)this.Saturation / 100.0 + 0.5), (float)((double)this.Value / 100.0 + 0.5), (float)((double)this.Lightness / 100.0 + 0.5)));
                propBlock.SetVector(ColorCorrection.prop_ColorCorrection2, new Vector4((float)((double)this.Brightness / 100.0 + 0.5), this.Opacity, this.Contrast + 1f, this.ValuesAmount));
                propBlock.SetVector(ColorCorrection.prop_ColorCorrection3, new Vector4(this.Red / 255f, this.Green / 255f, this.Blue / 255f, 1f - this.LookUpAmount));
            }
        }

        public void ApplyValuesTo(Material material, bool checkActive = true)
        {
            if (checkActive && !this.Active)
            {
                ColorCorrection.Unmodified.ApplyValuesTo(material, false);
            }
            else
            {
                material.SetVector(ColorCorrection.prop_ColorCorrection1, new Vector4((float)((double)this.Hue / 360.0 + 0.5), (float)((double)this.Saturation / 100.0 + 0.5), (float)((double)this.Value / 100.0 + 0.5), (float)((double)this.Lightness / 100.0 + 0.5)));
                material.SetVector(ColorCorrection.prop_ColorCorrection2, new Vector4((float)((double)this.Brightness / 100.0 + 0.5), this.Opacity, this.Contrast + 1f, this.ValuesAmount));
                material.SetVector(ColorCorrection.prop_ColorCorrection3, new Vector4(this.Red / 255f, this.Green / 255f, this.Blue / 255f, 1f - this.LookUpAmount));
            }
        }

        public bool PrepareMaterial(Material mat, Texture2D lut, Texture2D mask, out string nameKey)
        {
            int num = this.getID(lut, mask);
            int num2 = num % 100;
            nameKey = "cc" + (object)(num / 100) + (num2 >= 10 ? (object)("." + (num2 - 10).ToString()) : (num2 != 0 ? (object)"" : (object)(string)null));
            if ((uint)Mathf.Max(num - 1010, 0) % 100U > 0U)
                mat.DisableKeyword("CC_ACTIVE_2");
            if (this.hasLookUp(lut) == 1)
            {
                mat.EnableKeyword("CC_ACTIVE_2");
                mat.SetTexture(ColorCorrection.prop_ColorCorrection4, (Texture)lut);
            }
            if (num >= 1010)
            {
                mat.EnableKeyword("CC_ACTIVE");
                if ((UnityEngine.Object)mask != (UnityEngine.Object)null)
                {
                    mat.EnableKeyword("CC_MASK_ON");
                    mat.SetTexture(ColorCorrection.prop_ColorCorrectionMask, (Texture)mask);
                }
            }
            return num > 0;
        }

        public ColorCorrection GetReseted()
        {
            bool active = this.Active;
            ColorCorrection colorCorrection = ColorCorrection.Unmodified;
            colorCorrection.Active = active;
            return colorCorrection;
        }
    }
}
