using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to configure the texture overlay effect: a second texture drawn over the sprite.
    /// </summary>
    [Serializable]
    public struct TextureOverlay
    {
        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
        public bool Active;
        /// <summary>
        /// tints the overlay texture.
        /// </summary>
        [ColorUsage(true, true)]
        public Color Color;
        [Range(0f, 1f)]
        public float Contribution;
        public Vector2 Offset;
        public Vector2 Tiling;
        [Range(0f, 360f)]
        public float Rotation;
        /// <summary>
        /// the scroll and spin speeds of the overlay texture.
        /// </summary>
        public TextureAnimation Animation;
        public MappingFrame MappingFrame;

        /// <summary>
        /// an empty TextureOverlay with nothing active or modified.
        /// </summary>
        public static readonly TextureOverlay Unmodified = new TextureOverlay
        {
            Active = false,
            Color = Color.white,
            Contribution = 1f,
            Offset = Vector2.zero,
            Tiling = Vector2.one,
            Rotation = 0f,
            Animation = new TextureAnimation(1f, 0f),
            MappingFrame = MappingFrame.Texture,
        };

        #region Material Adjustments

        static int prop_TextureOverlayTex = Shader.PropertyToID("_TextureOverlayTex");
        static int prop_TextureOverlay_ST = Shader.PropertyToID("_TextureOverlay_ST");
        static int prop_TextureOverlayAnim = Shader.PropertyToID("_TextureOverlayAnim");
        static int prop_TextureOverlaySpriteRect = Shader.PropertyToID("_TextureOverlaySpriteRect");
        static int prop_TextureOverlayColor = Shader.PropertyToID("_TextureOverlayColor");
        static int prop_TextureOverlayContribution = Shader.PropertyToID("_TextureOverlayContribution");
        static int prop_TextureOverlayMaskTex = Shader.PropertyToID("_TextureOverlayMaskTex");

        /// <summary>
        /// This is used in the MaterialSet for data referencing and persistance of materials.
        /// </summary>
        public static string[] MaterialNameKeys = { "t", "tm" };
        static string[] ShaderKeywords = { "TEXTURE_OVERLAY", "TEXTURE_OVERLAY_MASKED" };

        #endregion

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            Contribution = Mathf.Clamp01(Contribution);
        }

        /// <summary>
        /// gets the property groups material id based on its current state.
        /// </summary>
        /// <param name="mask">The overlay's mask, a masked overlay is another material.</param>
        /// <returns></returns>
        public int getID(Texture2D mask) {
            if (!Active)
                return 0;

            return mask == null ? 1 : 2;
        }

        /// <summary>
        /// Applies these values to a MaterialPropertyBlock.
        /// </summary>
        /// <param name="propBlock">The MaterialPropertyBlock to set the values.</param>
        /// <param name="texture">The overlay texture, an empty one is used when there is none.</param>
        /// <param name="mask">The mask of the overlay, if any.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered to calculate texture positions.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock, Texture2D texture, Texture2D mask, Rect spriteArea) {
            propBlock.SetTexture(prop_TextureOverlayTex, texture == null ? MaterialSet.Instance.emptyTexture : texture);
            if (MappingFrame == MappingFrame.Texture)
                spriteArea = new Rect(0f, 0f, 1f, 1f);
            propBlock.SetVector(prop_TextureOverlaySpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
            propBlock.SetVector(prop_TextureOverlay_ST, new Vector4(Tiling.x, Tiling.y, Offset.x, Offset.y));
            propBlock.SetVector(prop_TextureOverlayAnim, new Vector4(Rotation * Mathf.Deg2Rad, Animation.Rotation.get(), Animation.OffsetX.get(), Animation.OffsetY.get()));
            propBlock.SetColor(prop_TextureOverlayColor, Color);
            propBlock.SetFloat(prop_TextureOverlayContribution, Contribution);
            if (mask != null)
                propBlock.SetTexture(prop_TextureOverlayMaskTex, mask);
        }

        /// <summary>
        /// Applies these values to a Material.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        /// <param name="texture">The overlay texture, an empty one is used when there is none.</param>
        /// <param name="mask">The mask of the overlay, if any.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered to calculate texture positions.</param>
        public void ApplyValuesTo(Material material, Texture2D texture, Texture2D mask, Rect spriteArea) {
            material.SetTexture(prop_TextureOverlayTex, texture == null ? MaterialSet.Instance.emptyTexture : texture);
            if (MappingFrame == MappingFrame.Texture)
                spriteArea = new Rect(0f, 0f, 1f, 1f);
            material.SetVector(prop_TextureOverlaySpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
            material.SetVector(prop_TextureOverlay_ST, new Vector4(Tiling.x, Tiling.y, Offset.x, Offset.y));
            material.SetVector(prop_TextureOverlayAnim, new Vector4(Rotation * Mathf.Deg2Rad, Animation.Rotation.get(), Animation.OffsetX.get(), Animation.OffsetY.get()));
            material.SetColor(prop_TextureOverlayColor, Color);
            material.SetFloat(prop_TextureOverlayContribution, Contribution);
            if (mask != null)
                material.SetTexture(prop_TextureOverlayMaskTex, mask);
        }

        /// <summary>
        /// Prepares the material by eneabling appropriate Keywords.
        /// </summary>
        /// <param name="mat">The Material to configure.</param>
        /// <param name="mask">The overlay's mask used by this property group.</param>
        /// <param name="nameKey">Outputs the property groups material "Id".</param>
        /// <returns>Returns if the property group is active.</returns>
        public bool PrepareMaterial(Material mat, Texture2D mask, out string nameKey) {
            var index = Math.Max(0, getID(mask) - 1);//getId can be 0 wich shouldn't be a real case; but we need to be safe
            nameKey = MaterialNameKeys[index];
            if (Active) mat.EnableKeyword(ShaderKeywords[index]);
            return this.Active;
        }

        /// <summary>
        /// gets an empty struct based on the state of this struct. For easier resetting while keeping active state.
        /// </summary>
        /// <returns></returns>
        public TextureOverlay GetReseted() {
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
