/*
 * Describes a sprite outline (side, quality, thickness, color, offset and fill settings) and maps
 * it onto shader data. getID packs side and quality into 1..6. When a material is built,
 * PrepareMaterial uses that number to pick a name key and a shader keyword. ApplyValuesTo writes
 * the numeric settings.
 */
using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [Serializable]
    public struct Outline
    {
        public static readonly Outline Unmodified = new Outline { Active = false, Quality = Outline.OutlineQuality.Low, Position = Outline.OutlinePosition.Outside, Thickness = 5f, LightInfluence = 1f, ContentFill = 1f, AlphaCutoff = 0f, Color = Color.white, Offset = Vector2.zero };

        public bool Active;
        public Outline.OutlineQuality Quality;
        public Outline.OutlinePosition Position;
        [Range(0f, 100f)]
        public float Thickness;
        [Range(0f, 1f)]
        public float LightInfluence;
        [Range(0f, 1f)]
        public float ContentFill;
        [Range(0f, 1f)]
        public float AlphaCutoff;
        [ColorUsage(true, true)]
        public Color Color;
        public Vector2 Offset;
        public const int IDDigits = 10;
        private static int prop_OutlineColor = Shader.PropertyToID("_OutlineColor");
        private static int prop_OutlineParams1 = Shader.PropertyToID("_OutlineParams1");
        private static int prop_OutlineParams2 = Shader.PropertyToID("_OutlineParams2");
        /// <summary>
        /// Both arrays are indexed by getID() - 1, so their order must stay Outside Low, Mid, High,
        /// then Inside Low, Mid, High, to match Position * 3 + Quality.
        /// </summary>
        public static string[] MaterialNameKeys = new string[] { "o1", "o2", "o3", "o4", "o5", "o6" };
        private static string[] ShaderKeywords = new string[]
        {
                "OUTLINE_OUT_LOW",
                "OUTLINE_OUT_MID",
                "OUTLINE_OUT_HIGH",
                "OUTLINE_IN_LOW",
                "OUTLINE_IN_MID",
                "OUTLINE_IN_HIGH"
        };

        /// <summary>
        /// Only Thickness is floored at 0 and LightInfluence clamped; ContentFill, AlphaCutoff and
        /// the rest keep their values.
        /// </summary>
        public void Validate()
        {
            this.Thickness = Mathf.Max(0f, this.Thickness);
            this.LightInfluence = Mathf.Clamp01(this.LightInfluence);
        }

        /// <summary>
        /// Example: Inside (1) with High (2) gives 1 * 3 + 2 + 1 = 6. Inactive gives 0, which
        /// leaves ids 1..6 for active outlines.
        /// </summary>
        public int getID()
        {
            if (!this.Active)
                return 0;
            return (int)this.Position * 3 + (int)this.Quality + 1;
        }

        /// <summary>
        /// Runs without checking Active. Params1 holds thickness, 1 - ContentFill, AlphaCutoff and
        /// 1 - LightInfluence, so the defaults of 1 for fill and influence send 0; Params2 holds
        /// the offset in xy.
        /// </summary>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock)
        {
            propBlock.SetVector(Outline.prop_OutlineColor, this.Color);
            propBlock.SetVector(Outline.prop_OutlineParams1, new Vector4(this.Thickness, 1f - this.ContentFill, this.AlphaCutoff, 1f - this.LightInfluence));
            propBlock.SetVector(Outline.prop_OutlineParams2, new Vector4(this.Offset.x, this.Offset.y, 0f, 0f));
        }

        public void ApplyValuesTo(Material material)
        {
            material.SetVector(Outline.prop_OutlineColor, this.Color);
            material.SetVector(Outline.prop_OutlineParams1, new Vector4(this.Thickness, 1f - this.ContentFill, this.AlphaCutoff, 1f - this.LightInfluence));
            material.SetVector(Outline.prop_OutlineParams2, new Vector4(this.Offset.x, this.Offset.y, 0f, 0f));
        }

        public bool PrepareMaterial(Material mat, out string nameKey)
        {
            // An inactive outline has id 0, clamped to index 0, so nameKey is still "o1". The
            // false return tells the caller to skip it, and no keyword is enabled.
            int index = Math.Max(0, this.getID() - 1);
            nameKey = MaterialNameKeys[index];
            if (this.Active)
                mat.EnableKeyword(Outline.ShaderKeywords[index]);
            return this.Active;
        }

        public Outline GetReseted()
        {
            bool active = this.Active;
            Outline outline = Outline.Unmodified;
            outline.Active = active;
            return outline;
        }

        public enum OutlinePosition
        {
            Outside,
            Inside,
        }

        public enum OutlineQuality
        {
            Low,
            Medium,
            High,
        }
    }
}
