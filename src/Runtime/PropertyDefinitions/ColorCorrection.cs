using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to configuere the color correction.
    /// </summary>
    [Serializable]
    public struct ColorCorrection
    {
        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
        public bool Active;
        /// <summary>
        /// Validate clamps to the same bounds as these Range attributes, so change both together.
        /// </summary>
        [Range(0f, 1f)]
        public float LookUpContribution;
        [Range(-180f, 180f)]
        public float HueShift;
        [Range(-100f, 100f)]
        public float Saturation;
        [Range(-10f, 10f)]
        public float Intensity;
        [Range(-100f, 100f)]
        public float Lightness;
        [Range(0f, 1f)]
        public float Contrast;
        /// <summary>
        /// This can be used to restrict the input range of color values
        /// </summary>
        [MinMaxSlider(0f, 255f, 1)]
        public MinMax Input;
        [Range(0.001f, 9.999f)]
        public float Gamma;
        /// <summary>
        /// This can be used to map the color values to a new range.
        /// </summary>
        [MinMaxSlider(0f, 255f, 1)]
        public MinMax Output;
        public Vector2 MaskOffset;
        public Vector2 MaskTiling;
        [Range(0f, 360f)]
        public float MaskRotation;
        public ScaledVector2 MaskOffsetSpeed;
        public ScaledValue MaskRotationSpeed;
        public MappingFrame MappingFrame;
        public bool InvertColors;
        [Range(0f, 1f)]
        public float Contribution;

        public const int IDDigits = 100;

        /// <summary>
        /// an empty ColorCorrection with nothing active or modified.
        /// </summary>
        public static readonly ColorCorrection Unmodified = new ColorCorrection
        {
            Active = false,

            InvertColors = false,
            HueShift = 0f,
            Saturation = 0f,
            Lightness = 0f,
            Contrast = 1f,

            Intensity = 0f,

            LookUpContribution = 0f,
            Contribution = 1f,

            Input = new MinMax(0f, 255f),
            Gamma = 1f,
            Output = new MinMax(0f, 255f),

            MaskTiling = Vector2.one,
            MaskOffset = Vector2.zero,
            MaskOffsetSpeed = new ScaledVector2(new ScaledValue(1f, 0f), new ScaledValue(1f, 0f)),
            MaskRotation = 0f,
            MaskRotationSpeed = new ScaledValue(1f, 0f),
            MappingFrame = MappingFrame.Texture,
        };

        #region Material Adjustments

        static int prop_HSVC = Shader.PropertyToID("_HSVC");

        static int prop_InvertColors = Shader.PropertyToID("_InvertColors");
        static int prop_CorrectionParams = Shader.PropertyToID("_CorrectionParams");
        static int prop_CorrectionParams2 = Shader.PropertyToID("_CorrectionParams2");
        static int prop_LevelsOut = Shader.PropertyToID("_LevelsOut");

        static int prop_LookUpTex = Shader.PropertyToID("_LookUpTex");
        static int prop_LookUpParams = Shader.PropertyToID("_LookUpParams");

        static int prop_CorrectionMaskTex = Shader.PropertyToID("_CorrectionMaskTex");
        static int prop_CorrectionMask_ST = Shader.PropertyToID("_CorrectionMask_ST");
        static int prop_CorrectionMaskAnim = Shader.PropertyToID("_CorrectionMaskAnim");
        static int prop_CorrectionSpriteRect = Shader.PropertyToID("_CorrectionSpriteRect");

        /// <summary>
        /// This is used in the MaterialSet for data referencing and persistance of materials.
        /// </summary>
        public static string[] MaterialNameKeys = { "c1", "c2", "c3", "c4", "c5", "cm1", "cm2", "cm3", "cm4", "cm5" };
        /// <summary>
        /// Indexed by getID - 1, so each entry must sit at the same position as its
        /// MaterialNameKeys entry.
        /// </summary>
        static string[] ShaderKeywords = {
            // unmasked ones, correspond with kind of with first 5 MaterialNameKeys
            "COLOR_CORRECTION_LUT", "COLOR_CORRECTION_GRD", "COLOR_CORRECTION_LVL", "COLOR_CORRECTION_GRD_LVL", "COLOR_CORRECTION_GRD_LVL_LUT",
            // masked ones, correspond with last 5 MaterialNameKeys
            "COLOR_CORRECTION_MASKED_LUT", "COLOR_CORRECTION_MASKED_GRD", "COLOR_CORRECTION_MASKED_LVL", "COLOR_CORRECTION_MASKED_GRD_LVL", "COLOR_CORRECTION_MASKED_GRD_LVL_LUT" };

        #endregion

        /// <summary>
        /// Assumes 16 colours per channel in the lookup texture. The shader receives 16 and (16 -
        /// 1) / 16 = 0.9375.
        /// </summary>
        const float lut_colors = 16f;

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            // Input and Output are bounded to 0..255 and Gamma is kept above zero.
            HueShift = Mathf.Clamp(HueShift, -180f, 180f);
            Saturation = Mathf.Clamp(Saturation, -100f, 100f);
            Lightness = Mathf.Clamp(Lightness, -100f, 100f);
            Intensity = Mathf.Clamp(Intensity, -10f, 10f);
            Contrast = Mathf.Clamp01(Contrast);
            Input.Validate(0f, 255f);
            Gamma = Mathf.Clamp(Gamma, 0.001f, 9.999f);
            Output.Validate(0f, 255f);
            LookUpContribution = Mathf.Clamp01(LookUpContribution);
            Contribution = Mathf.Clamp01(Contribution);
        }

        /// <summary>
        /// gets the property groups material id based on its current state.
        /// </summary>
        /// <param name="LookUp">The LookUpTexture used to determine if this property group is considerd active.</param>
        /// <param name="mask">The CorrectionMask used to determine if this property group is considerd active.</param>
        /// <returns></returns>
        public int getID(Texture2D LookUp, Texture2D mask) {
            // Flags are lookup = 1, levels = 2, grade = 4. A mask adds 5 to the result, moving it
            // into the "cm" half.
            var index = 0;
            if (Active) {
                // The lookup only counts when it has contribution and a texture.
                bool useLookUp = LookUpContribution > 0f && LookUp != null;
                // Exact comparisons against the defaults, so any change, however small, selects
                // the levels variant.
                bool useLevels = Input != Unmodified.Input || Gamma != Unmodified.Gamma || Output != Unmodified.Output;
                bool useGradeMap = HueShift != Unmodified.HueShift || Saturation != Unmodified.Saturation || Lightness != Unmodified.Lightness || Contrast != Unmodified.Contrast || Intensity != Unmodified.Intensity;
                var maskOffset = mask == null ? 0 : 5;
                if (useLookUp)
                    index++;
                if (useLevels)
                    index += 2;
                if (useGradeMap)
                    index += 4;

                // Grade only and nothing changed both map to the grade variant, so an active group
                // always gets a keyword.
                if (index == 0 || index == 4)
                    return 2 + maskOffset;
                if (index == 1)
                    return 1 + maskOffset;
                if (index == 2)
                    return 3 + maskOffset;
                if (index == 6)
                    return 4 + maskOffset;
                // Every remaining mix contains the lookup plus something else (3, 5, 7). Example:
                // levels and lookup with a mask give 5 + 5 = 10, which is "cm5".
                return 5 + maskOffset;
            }
            // Inactive returns 0 whatever the textures are.
            return index;
        }

        /// <summary>
        /// Applies these values to a MaterialPropertyBlock.
        /// </summary>
        /// <param name="propBlock">The MaterialPropertyBlock to set the values.</param>
        /// <param name="LookUp">The LookUp texture used by this property group.</param>
        /// <param name="correctionMask">the CorrectionMask texture used by this property group.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered to calculate mask positions.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock, Texture2D LookUp, Texture2D CorrectionMask, Rect spriteArea) {
            // Hue goes to radians, while saturation and lightness go from percent to -1..1.
            // Example: HueShift 90 gives about 1.571, and Saturation 50 gives 0.5.
            propBlock.SetVector(prop_HSVC, new Vector4(HueShift * Mathf.Deg2Rad, Saturation / 100f, Lightness / 100f, Contrast));

            // Levels input is scaled from 0..255 to 0..1; Min 51 becomes 0.2.
            propBlock.SetVector(prop_CorrectionParams, new Vector4(InvertColors ? 1 : 0, Input.Min / 255f, Input.Max / 255f, Gamma));
            propBlock.SetVector(prop_CorrectionParams2, new Vector4(Intensity, 0, 0, 0));
            propBlock.SetVector(prop_LevelsOut, new Vector4(Output.Min / 255f, Output.Max / 255f, LookUpContribution, Contribution));

            // The lookup texture and its params are only written when getID would count the
            // lookup.
            if (LookUpContribution > 0 && LookUp != null) {
                propBlock.SetTexture(prop_LookUpTex, LookUp);
                // These are half-texel offsets. A 256x16 texture gives 0.5/256, about 0.00195, and
                // 0.5/16 = 0.03125.
                propBlock.SetVector(prop_LookUpParams, new Vector4(0.5f / LookUp.width, 0.5f / LookUp.height, lut_colors, (lut_colors - 1) / lut_colors));
            }
            if (CorrectionMask != null) {
                propBlock.SetTexture(prop_CorrectionMaskTex, CorrectionMask);
                // Texture mapping stretches the mask over the whole texture via the unit rect.
                // Other frames use the supplied sprite rect.
                if (MappingFrame == MappingFrame.Texture)
                    spriteArea = new Rect(0f, 0f, 1f, 1f);
                // Reciprocals are sent, so spriteArea needs a non-zero width and height.
                propBlock.SetVector(prop_CorrectionSpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
                propBlock.SetVector(prop_CorrectionMask_ST, new Vector4(MaskTiling.x, MaskTiling.y, MaskOffset.x, MaskOffset.y));
                propBlock.SetVector(prop_CorrectionMaskAnim, new Vector4(MaskRotation * Mathf.Deg2Rad, MaskRotationSpeed.get(), MaskOffsetSpeed.x.get(), MaskOffsetSpeed.y.get()));
            }
        }

        /// <summary>
        /// Applies these values to a Material.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        /// <param name="LookUp">The LookUp texture used by this property group.</param>
        /// <param name="correctionMask">the CorrectionMask texture used by this property group.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered to calculate mask positions.</param>
        public void ApplyValuesTo(Material material, Texture2D LookUp, Texture2D CorrectionMask, Rect spriteArea) {
            // This mirrors the property block overload; keep the two in step.
            material.SetVector(prop_HSVC, new Vector4(HueShift * Mathf.Deg2Rad, Saturation / 100f, Lightness / 100f, Contrast));

            material.SetVector(prop_CorrectionParams, new Vector4(InvertColors ? 1 : 0, Input.Min / 255f, Input.Max / 255f, Gamma));
            material.SetVector(prop_CorrectionParams2, new Vector4(Intensity, 0, 0, 0));
            material.SetVector(prop_LevelsOut, new Vector4(Output.Min / 255f, Output.Max / 255f, LookUpContribution, Contribution));

            if (LookUpContribution > 0 && LookUp != null) {
                material.SetTexture(prop_LookUpTex, LookUp);
                material.SetVector(prop_LookUpParams, new Vector4(0.5f / LookUp.width, 0.5f / LookUp.height, lut_colors, (lut_colors - 1) / lut_colors));
            }
            if (CorrectionMask != null) {
                material.SetTexture(prop_CorrectionMaskTex, CorrectionMask);
                if (MappingFrame == MappingFrame.Texture)
                    spriteArea = new Rect(0f, 0f, 1f, 1f);
                material.SetVector(prop_CorrectionSpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
                material.SetVector(prop_CorrectionMask_ST, new Vector4(MaskTiling.x, MaskTiling.y, MaskOffset.x, MaskOffset.y));
                material.SetVector(prop_CorrectionMaskAnim, new Vector4(MaskRotation * Mathf.Deg2Rad, MaskRotationSpeed.get(), MaskOffsetSpeed.x.get(), MaskOffsetSpeed.y.get()));
            }
        }

        /// <summary>
        /// Prepares the material by eneabling appropriate Keywords and uploads values to the passed material.
        /// </summary>
        /// <param name="mat">The Material to configure.</param>
        /// <param name="LookUp">The LookUpTexture used by this property group.</param>
        /// <param name="mask">The CorrectionMask used by this property group.</param>
        /// <param name="nameKey">Outputs the property groups material "Id".</param>
        /// <returns>Returns if the property group is active.</returns>
        public bool PrepareMaterial(Material mat, Texture2D LookUp, Texture2D mask, out string nameKey) {
            // When inactive, nameKey is still "c1" and no keyword is enabled.
            var index = Math.Max(0, getID(LookUp, mask) - 1);//getId can be 0 wich shouldn't be a real case; but we need to be safe
            nameKey = MaterialNameKeys[index];
            if (Active) mat.EnableKeyword(ShaderKeywords[index]);
            return this.Active;
        }

        /// <summary>
        /// gets an empty struct based on the state of this struct. For easier resetting while keeping active state.
        /// </summary>
        /// <returns></returns>
        public ColorCorrection GetReseted() {
            // Only Active survives; every other field comes from Unmodified.
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
