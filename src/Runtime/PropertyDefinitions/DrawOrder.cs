using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to configure how the sprite sorts against sprite masks and depth.
    /// </summary>
    [Serializable]
    public struct DrawOrder
    {
        /// <param name="MaskInteraction">How do sprite masks cut the sprite?</param>
        public enum MaskInteraction { None, VisibleInsideMask, VisibleOutsideMask };

        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
        public bool Active;
        public MaskInteraction Interaction;
        /// <summary>
        /// should the sprite write to the depth buffer?
        /// </summary>
        public bool ZWrite;
        [Range(-1f, 1f)]
        public float DepthOffset;

        /// <summary>
        /// an empty DrawOrder with nothing active or modified.
        /// </summary>
        public static readonly DrawOrder Unmodified = new DrawOrder
        {
            Active = false,
            Interaction = MaskInteraction.None,
            ZWrite = false,
            DepthOffset = 0f,
        };

        #region Material Adjustments

        static int prop_StencilComp = Shader.PropertyToID("_StencilComp");
        static int prop_ZWrite = Shader.PropertyToID("_ZWrite");
        static int prop_DepthOffset = Shader.PropertyToID("_DepthOffset");

        /// <summary>
        /// This is used in the MaterialSet for data referencing and persistance of materials.
        /// </summary>
        public static string[] MaterialNameKeys = { "m", "mz", "mi", "miz", "mo", "moz" };
        static string[] ShaderKeywords = { "DRAW_ORDER", "DRAW_ORDER_ZWRITE" };
        /// <summary>
        /// Unity's stencil comparisons (Always, LessEqual, Greater) against the sprite masks' reference 1, by MaskInteraction.
        /// </summary>
        static float[] StencilComparisons = { 8f, 4f, 5f };

        #endregion

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            DepthOffset = Mathf.Clamp(DepthOffset, -1f, 1f);
        }

        /// <summary>
        /// a maskable UI Image counts as not interacting: the UI's own masks set its stencil.
        /// </summary>
        MaskInteraction getInteraction(ImageRendererStatus imageStatus) {
            return imageStatus.isImage && imageStatus.maskable ? MaskInteraction.None : Interaction;
        }

        /// <summary>
        /// gets the property groups material id based on its current state.
        /// </summary>
        /// <param name="imageStatus">The status of the Image being rendered, if any.</param>
        /// <returns></returns>
        public int getID(ImageRendererStatus imageStatus) {
            if (!Active)
                return 0;

            return 1 + (int)getInteraction(imageStatus) * 2 + (ZWrite ? 1 : 0);
        }

        /// <summary>
        /// Applies these values to a MaterialPropertyBlock, the unmodified ones when not active.
        /// </summary>
        /// <param name="propBlock">The MaterialPropertyBlock to set the values.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock) {
            propBlock.SetFloat(prop_DepthOffset, Active ? DepthOffset : Unmodified.DepthOffset);
        }

        /// <summary>
        /// Applies these values to a Material, the unmodified ones when not active.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        /// <param name="imageStatus">The status of the Image being rendered; its masks are the UI's own.</param>
        public void ApplyValuesTo(Material material, ImageRendererStatus imageStatus) {
            material.SetFloat(prop_DepthOffset, Active ? DepthOffset : Unmodified.DepthOffset);
        }

        /// <summary>
        /// Prepares the material by eneabling appropriate Keywords and setting the render states, which a MaterialPropertyBlock cannot carry.
        /// </summary>
        /// <param name="mat">The Material to configure.</param>
        /// <param name="imageStatus">The status of the Image being rendered, if any.</param>
        /// <param name="nameKey">Outputs the property groups material "Id".</param>
        /// <returns>Returns if the property group is active.</returns>
        public bool PrepareMaterial(Material mat, ImageRendererStatus imageStatus, out string nameKey) {
            var index = Math.Max(0, getID(imageStatus) - 1);//getId can be 0 wich shouldn't be a real case; but we need to be safe
            nameKey = MaterialNameKeys[index];
            mat.SetFloat(prop_StencilComp, StencilComparisons[index / 2]);
            mat.SetFloat(prop_ZWrite, index % 2);
            if (Active) mat.EnableKeyword(ShaderKeywords[index % 2]);
            return this.Active;
        }

        /// <summary>
        /// gets an empty struct based on the state of this struct. For easier resetting while keeping active state.
        /// </summary>
        /// <returns></returns>
        public DrawOrder GetReseted() {
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
