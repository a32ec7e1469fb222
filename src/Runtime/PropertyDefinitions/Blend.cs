using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to configure how the sprite blends with what is behind it.
    /// </summary>
    [Serializable]
    public struct Blend
    {
        /// <param name="BlendMode">How is the sprite's color combined with the one behind it?</param>
        public enum BlendMode { Normal, Additive, Multiply, Screen };

        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
        public bool Active;
        public BlendMode Mode;
        [Range(0f, 1f)]
        public float Opacity;

        /// <summary>
        /// an empty Blend with nothing active or modified.
        /// </summary>
        public static readonly Blend Unmodified = new Blend
        {
            Active = false,
            Mode = BlendMode.Normal,
            Opacity = 1f,
        };

        #region Material Adjustments

        static int prop_SrcBlend = Shader.PropertyToID("_SrcBlend");
        static int prop_DstBlend = Shader.PropertyToID("_DstBlend");
        static int prop_BlendOpacity = Shader.PropertyToID("_BlendOpacity");

        /// <summary>
        /// This is used in the MaterialSet for data referencing and persistance of materials.
        /// </summary>
        public static string[] MaterialNameKeys = { "bn", "ba", "bm", "bs" };
        static string[] ShaderKeywords = { "BLEND_NORMAL", "BLEND_ADDITIVE", "BLEND_MULTIPLY", "BLEND_SCREEN" };
        /// <summary>
        /// Unity's blend factors for the destination by BlendMode: OneMinusSrcAlpha, One, Zero, OneMinusSrcColor.
        /// </summary>
        static float[] DestinationFactors = { 10f, 1f, 0f, 6f };

        #endregion

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            Opacity = Mathf.Clamp01(Opacity);
        }

        /// <summary>
        /// gets the property groups material id based on its current state.
        /// </summary>
        /// <returns></returns>
        public int getID() {
            if (!Active)
                return 0;

            return (int)Mode + 1;
        }

        /// <summary>
        /// Applies these values to a MaterialPropertyBlock.
        /// </summary>
        /// <param name="propBlock">The MaterialPropertyBlock to set the values.</param>
        /// <param name="checkActive">Should the unmodified values be set when the property group is not active.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock, bool checkActive = true) {
            if (checkActive && !Active) {
                Unmodified.ApplyValuesTo(propBlock, false);
                return;
            }
            propBlock.SetFloat(prop_BlendOpacity, Opacity);
        }

        /// <summary>
        /// Applies these values to a Material.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        /// <param name="checkActive">Should the unmodified values be set when the property group is not active.</param>
        public void ApplyValuesTo(Material material, bool checkActive = true) {
            if (checkActive && !Active) {
                Unmodified.ApplyValuesTo(material, false);
                return;
            }
            material.SetFloat(prop_BlendOpacity, Opacity);
        }

        /// <summary>
        /// Prepares the material by eneabling appropriate Keywords and setting the blend factors, which a MaterialPropertyBlock cannot carry.
        /// </summary>
        /// <param name="mat">The Material to configure.</param>
        /// <param name="mType">Unlit materials blend premultiplied colors (source factor One), Lit ones straight alpha (SrcAlpha).</param>
        /// <param name="nameKey">Outputs the property groups material "Id".</param>
        /// <returns>Returns if the property group is active.</returns>
        public bool PrepareMaterial(Material mat, MaterialType mType, out string nameKey) {
            var index = Math.Max(0, getID() - 1);//getId can be 0 wich shouldn't be a real case; but we need to be safe
            nameKey = MaterialNameKeys[index];
            // multiply takes the color behind it (DstColor); its shader fades the color to white by alpha.
            mat.SetFloat(prop_SrcBlend, index == (int)BlendMode.Multiply ? 2f : mType == MaterialType.Lit ? 5f : 1f);
            mat.SetFloat(prop_DstBlend, DestinationFactors[index]);
            if (Active) mat.EnableKeyword(ShaderKeywords[index]);
            return this.Active;
        }

        /// <summary>
        /// gets an empty struct based on the state of this struct. For easier resetting while keeping active state.
        /// </summary>
        /// <returns></returns>
        public Blend GetReseted() {
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
