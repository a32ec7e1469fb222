using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to configure the Color Replacement effect.
    /// </summary>
    [Serializable]
    public struct ColorReplacement
    {
        /// <param name="SelectionMethod">How do we want to chose witch pixles to modify?</param>
        public enum SelectionMethod { ColorRanges = 0, Mask = 1 };

        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
	    public bool Active;
        /// <summary>
        /// The enum value drives getID and the arrays: ColorRanges gives "cr" with RANGE, and Mask
        /// gives "cm" with MASK.
        /// </summary>
        public SelectionMethod Method;

        public Color TargetColor;

        /// <summary>
        /// These ranges are offsets around TargetColor's HSV components, not absolute values.
        /// </summary>
        [MinMaxSlider(-1f, 1f, 2)]
        public MinMax HueRange;
        [MinMaxSlider(-1f, 1f, 2)]
        public MinMax SaturationRange;
        [MinMaxSlider(-1f, 1f, 2)]
        public MinMax ValueRange;

        public Vector2 MaskOffset;
        public Vector2 MaskTiling;
        [Range(0f, 360f)]
        public float MaskRotation;
        public ScaledVector2 MaskOffsetSpeed;
        public ScaledValue MaskRotationSpeed;
        public MappingFrame MappingFrame;
        public bool InvertSelection;

        [ColorUsage(true, true)]
        public Color Replacement;

        public bool ReplaceHue;
        public bool ReplaceSaturation;
        public bool ReplaceValue;
        public bool ReplaceAlpha;

        [Range(0f, 1f)]
        public float Contribution;

        public const int IDDigits = 10;

        /// <summary>
        /// an empty ColorReplacement with nothing active or modified.
        /// </summary>
        public static readonly ColorReplacement Unmodified = new ColorReplacement
        {
            Active = false,
            Method = SelectionMethod.ColorRanges,

            TargetColor = Color.magenta,

            HueRange = new MinMax(-0.1f, .1f),
            SaturationRange = new MinMax(-0.15f, .15f),
            ValueRange = new MinMax(-0.2f, .2f),

            MaskTiling = Vector2.one,
            MaskOffset = Vector2.zero,
            MaskOffsetSpeed = new ScaledVector2(new ScaledValue(1f, 0f), new ScaledValue(1f, 0f)),
            MaskRotation = 0,
            MaskRotationSpeed = new ScaledValue(1f, 0f),
            MappingFrame = MappingFrame.Texture,
            InvertSelection = false,

            Replacement = Color.HSVToRGB(0.5f, 1f, 1f),

            ReplaceHue = true,
            ReplaceSaturation = true,
            ReplaceValue = true,
            ReplaceAlpha = true,

            Contribution = 1f,
        };

        #region Material Adjustments

        static int prop_Params1 = Shader.PropertyToID("_ReplacementParams1");
        static int prop_Params2 = Shader.PropertyToID("_ReplacementParams2");
        static int prop_Params3 = Shader.PropertyToID("_ReplacementParams3");
        static int prop_ReplacementColor = Shader.PropertyToID("_ReplacementColor");

        static int prop_ReplacementMaskTex = Shader.PropertyToID("_ReplacementMaskTex");
        static int prop_ReplacementMask_ST = Shader.PropertyToID("_ReplacementMask_ST");
        static int prop_ReplacementMaskAnim = Shader.PropertyToID("_ReplacementMaskAnim");
        static int prop_ReplacementSpriteRect = Shader.PropertyToID("_ReplacementSpriteRect");

        /// <summary>
        /// This is used in the MaterialSet for data referencing and persistance of materials.
        /// </summary>
        public static string[] MaterialNameKeys = { "cr", "cm" };
        static string[] ShaderKeywords = { "COLOR_REPLACEMENT_RANGE", "COLOR_REPLACEMENT_MASK" };

        #endregion

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            // Keeps every range inside -1..1 so an offset window can overshoot 0..1 by at most 1.
            HueRange.Validate(-1f, 1f);
            SaturationRange.Validate(-1f, 1f);
            ValueRange.Validate(-1f, 1f);
            Contribution = Mathf.Clamp01(Contribution);
        }


        /// <summary>
        /// gets the property groups material id based on its current state.
        /// </summary>
        /// <returns></returns>
        public int getID() {
            if (!Active)
                return 0;

            // Returns 1 for ColorRanges and 2 for Mask.
            return (int)Method + 1;
        }

        /// <summary>
        /// Applies these values to a MaterialPropertyBlock.
        /// </summary>
        /// <param name="propBlock">The MaterialPropertyBlock to set the values.</param>
        /// <param name="ReplacementMask">The mask texture used to determine the pixel indices to replace.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered to calculate mask positions.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock, Texture2D ReplacementMask, Rect spriteArea) {
            float h, s, v;
            // Converts TargetColor into absolute HSV selection windows.
            Color.RGBToHSV(this.TargetColor, out h, out s, out v);
            var flipHue = false;
            Vector2 hueMultMinMax = getHueMinMax(h, this.HueRange, out flipHue);
            Vector2 saturationMultMinMax = getPingPongMinMax(s, this.SaturationRange);
            Vector2 valueMultMinMax = getPingPongMinMax(v, this.ValueRange);
            // Replace flags are packed as bits: hue 1, saturation 2, value 4, alpha 8. Hue with
            // alpha gives 9.
            var val = 0f;
            if (this.ReplaceHue) val += 1f;
            if (this.ReplaceSaturation) val += 2f;
            if (this.ReplaceValue) val += 4f;
            if (this.ReplaceAlpha) val += 8f;
            // h, s and v are reused here and now hold the replacement colour, not the target.
            Color.RGBToHSV(Replacement, out h, out s, out v);
            float widtherror = 0.001f;//we need some very small margin for a larger than target selection otherwise we get missing pixels
            // Params1 holds the hue min/max then saturation min/max. Params2 holds the value
            // min/max, the flag bits and the invert flag.
            propBlock.SetVector(prop_Params1, new Vector4(hueMultMinMax.x - widtherror, hueMultMinMax.y + widtherror, saturationMultMinMax.x - widtherror, saturationMultMinMax.y + widtherror));
            propBlock.SetVector(prop_Params2, new Vector4(valueMultMinMax.x - widtherror, valueMultMinMax.y + widtherror, val, this.InvertSelection ? 1 : 0));
            // flipHue tells the shader that the hue window wraps past 1 back to 0.
            propBlock.SetVector(prop_Params3, new Vector4(flipHue ? 1 : 0, Contribution, 0, 0));
            propBlock.SetVector(prop_ReplacementColor, new Vector4(h, s, v, this.Replacement.a));
            // Mask data is only written in Mask mode when a texture is given.
            if (this.Method == SelectionMethod.Mask && ReplacementMask != null) {
                propBlock.SetTexture(prop_ReplacementMaskTex, ReplacementMask);
                // Outside Sprite mapping, the mask spans the unit rect.
                if (MappingFrame != MappingFrame.Sprite)
                    spriteArea = new Rect(0f, 0f, 1f, 1f);
                propBlock.SetVector(prop_ReplacementSpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
                propBlock.SetVector(prop_ReplacementMask_ST, new Vector4(MaskTiling.x, MaskTiling.y, MaskOffset.x, MaskOffset.y));
                propBlock.SetVector(prop_ReplacementMaskAnim, new Vector4(MaskRotation * Mathf.Deg2Rad, MaskRotationSpeed.get(), MaskOffsetSpeed.x.get(), MaskOffsetSpeed.y.get()));
            }
        }

        /// <summary>
        /// Applies these values to a Material.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        /// <param name="ReplacementMask">The mask texture used to determine the pixel indices to replace.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered to calculate mask positions.</param>
        public void ApplyValuesTo(Material material, Texture2D ReplacementMask, Rect spriteArea) {
            // This must produce the same packed values as the property block overload.
            float h, s, v;
            Color.RGBToHSV(this.TargetColor, out h, out s, out v);
            var flipHue = false;
            Vector2 hueMultMinMax = getHueMinMax(h, this.HueRange, out flipHue);
            Vector2 saturationMultMinMax = getPingPongMinMax(s, this.SaturationRange);
            Vector2 valueMultMinMax = getPingPongMinMax(v, this.ValueRange);
            var val = 0f;
            if (this.ReplaceHue) val += 1f;
            if (this.ReplaceSaturation) val += 2f;
            if (this.ReplaceValue) val += 4f;
            if (this.ReplaceAlpha) val += 8f;
            Color.RGBToHSV(Replacement, out h, out s, out v);
            float widtherror = 0.001f;//we need some very small margin for a larger than target selection otherwise we get missing pixels
            material.SetVector(prop_Params1, new Vector4(hueMultMinMax.x - widtherror, hueMultMinMax.y + widtherror, saturationMultMinMax.x - widtherror, saturationMultMinMax.y + widtherror));
            material.SetVector(prop_Params2, new Vector4(valueMultMinMax.x - widtherror, valueMultMinMax.y + widtherror, val, this.InvertSelection ? 1 : 0));
            material.SetVector(prop_Params3, new Vector4(flipHue ? 1 : 0, Contribution, 0, 0));
            material.SetVector(prop_ReplacementColor, new Vector4(h, s, v, this.Replacement.a));
            if (this.Method == SelectionMethod.Mask && ReplacementMask != null) {
                material.SetTexture(prop_ReplacementMaskTex, ReplacementMask);
                // With Texture mapping, the mask spans the unit rect.
                if (MappingFrame == MappingFrame.Texture)
                    spriteArea = new Rect(0f, 0f, 1f, 1f);
                material.SetVector(prop_ReplacementSpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
                material.SetVector(prop_ReplacementMask_ST, new Vector4(MaskTiling.x, MaskTiling.y, MaskOffset.x, MaskOffset.y));
                material.SetVector(prop_ReplacementMaskAnim, new Vector4(MaskRotation * Mathf.Deg2Rad, MaskRotationSpeed.get(), MaskOffsetSpeed.x.get(), MaskOffsetSpeed.y.get()));
            }
        }

        /// <summary>
        /// Prepares the material by eneabling appropriate Keywords and uploads values to the passed material.
        /// </summary>
        /// <param name="mat">The Material to configure.</param>
        /// <param name="nameKey">Outputs the property groups material "Id".</param>
        /// <returns>Returns if the property group is active.</returns>
        public bool PrepareMaterial(Material mat, out string nameKey) {
            // When inactive, nameKey is still "cr" and no keyword is enabled.
            var index = Mathf.Max(0, getID() - 1);//getId can be 0 wich shouldn't be a real case; but we need to be safe
            nameKey = MaterialNameKeys[index];
            if (Active) mat.EnableKeyword(ShaderKeywords[index]);
            return Active;
        }

        /// <summary>
        /// Hue is circular, so the shifted window wraps into 0..1 instead of being clamped. flip
        /// marks a window whose x is greater than y.
        /// </summary>
        private Vector2 getHueMinMax(float baseVal, MinMax minmax, out bool flip) {
            flip = false;
            // Any span of 1 or more, such as -0.5..0.5, counts as the full circle.
            if (Math.Abs(minmax.Min - minmax.Max) >= 1f)//checks if values create a full range (-1f to 1f)
                return new Vector2(0f, 1f);

            float max = baseVal + minmax.Max;
            float min = baseVal + minmax.Min;
            var cmax = max > 1f;
            var mInRange = max >= 0f && max <= 1f;
            var nmax = max < 0f;
            var rmax = min > 1f;
            var rmin = min >= 0f && min <= 1f;
            var nmin = min < 0f;

            var minMax = new Vector2(min, max);

            // Example: base 0.95 with range 0.1..0.2 gives 1.05..1.15, which becomes 0.05..0.15.
            if (rmax) {//both over 1
                minMax.x = min - 1f;
                minMax.y = max - 1f;

            } else if (nmax) {//both under 0
                minMax.x = 1f + min;
                minMax.y = 1f + max;

            } else if (cmax && rmin) {//over 1 and inside
                minMax.x = min;
                minMax.y = max - 1f;
                flip = true;//!!!

            } else if (nmin && mInRange) {//under 0 and inside
                minMax.x = 1f + min;
                minMax.y = max;
                flip = true;//!!!
            }

            // A window already inside 0..1 is returned unchanged.
            return minMax;
        }

        /// <summary>
        /// Saturation and value are not circular. Bounds outside 0..1 are reflected back with
        /// PingPong. Unlike hue, only exactly -1..1 counts as full range.
        /// </summary>
        private Vector2 getPingPongMinMax(float baseVal, MinMax minmax) {
            if (minmax.Min == -1f && minmax.Max == 1f)//checks if values create a full range (-1f to 1f)
                return new Vector2(0f, 1f);

            float max = baseVal + minmax.Max;
            float min = baseVal + minmax.Min;
            var cmax = max > 1f;
            var mInRange = max >= 0f && max <= 1f;
            var nmax = max < 0f;
            var rmax = min > 1f;
            var rmin = min >= 0f && min <= 1f;
            var nmin = min < 0f;

            var minMax = new Vector2(min, max);

            // Reflection reverses the order, so max feeds x. Example: base 0.9 with range 0.2..0.3
            // gives 1.1..1.2, which becomes (0.8, 0.9).
            if (rmax || nmax) {//both over 1 or both under 0
                minMax.x = Mathf.PingPong(max, 1f);
                minMax.y = Mathf.PingPong(min, 1f);

            } else if (cmax && rmin) {//over 1 and inside
                minMax.x = Math.Min(Mathf.PingPong(max, 1f), min);
                minMax.y = 1f;

            } else if (nmin && mInRange) {//under 0 and inside
                minMax.x = 0f;
                minMax.y = Math.Max(Mathf.PingPong(min, 1f), max);
            }
            return minMax;
        }

        /// <summary>
        /// gets an empty struct based on the state of this struct. For easier resetting while keeping active state.
        /// </summary>
        /// <returns></returns>
        public ColorReplacement GetReseted() {
            // Only Active survives; every other field comes from Unmodified.
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
