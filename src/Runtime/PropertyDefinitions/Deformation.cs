using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to configure the deformation effect: a displacement map moves the sprite's pixels.
    /// </summary>
    [Serializable]
    public struct Deformation
    {
        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
        public bool Active;
        /// <summary>
        /// how far the map moves the pixels on each axis.
        /// </summary>
        public Vector2 Strength;
        public Vector2 MapOffset;
        public Vector2 MapTiling;
        [Range(0f, 360f)]
        public float MapRotation;
        /// <summary>
        /// the scroll and spin speeds of the map.
        /// </summary>
        public TextureAnimation MapAnimation;
        public MappingFrame MappingFrame;

        /// <summary>
        /// an empty Deformation with nothing active or modified.
        /// </summary>
        public static readonly Deformation Unmodified = new Deformation
        {
            Active = false,
            Strength = Vector2.zero,
            MapOffset = Vector2.zero,
            MapTiling = Vector2.one,
            MapRotation = 0f,
            MapAnimation = new TextureAnimation(1f, 0f),
            MappingFrame = MappingFrame.Texture,
        };

        #region Material Adjustments

        static int prop_DeformationTex = Shader.PropertyToID("_DeformationTex");
        static int prop_Deformation_ST = Shader.PropertyToID("_Deformation_ST");
        static int prop_DeformationAnim = Shader.PropertyToID("_DeformationAnim");
        static int prop_DeformationSpriteRect = Shader.PropertyToID("_DeformationSpriteRect");
        static int prop_DeformationStrength = Shader.PropertyToID("_DeformationStrength");
        static int prop_DeformationMaskTex = Shader.PropertyToID("_DeformationMaskTex");

        /// <summary>
        /// This is used in the MaterialSet for data referencing and persistance of materials.
        /// </summary>
        public static string[] MaterialNameKeys = { "d", "dm" };
        static string[] ShaderKeywords = { "DEFORMATION", "DEFORMATION_MASKED" };

        #endregion

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            Strength.x = Mathf.Clamp(Strength.x, -1f, 1f);
            Strength.y = Mathf.Clamp(Strength.y, -1f, 1f);
        }

        /// <summary>
        /// gets the property groups material id based on its current state.
        /// </summary>
        /// <param name="mask">The DeformationMask, masked deformation is another material.</param>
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
        /// <param name="map">The displacement map, an empty one is used when there is none.</param>
        /// <param name="mask">The mask of the deformation, if any.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered to calculate map positions.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock, Texture2D map, Texture2D mask, Rect spriteArea) {
            propBlock.SetTexture(prop_DeformationTex, map == null ? MaterialSet.Instance.emptyDeformationMap : map);
            if (MappingFrame == MappingFrame.Texture)
                spriteArea = new Rect(0f, 0f, 1f, 1f);
            propBlock.SetVector(prop_DeformationSpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
            propBlock.SetVector(prop_Deformation_ST, new Vector4(MapTiling.x, MapTiling.y, MapOffset.x, MapOffset.y));
            propBlock.SetVector(prop_DeformationAnim, new Vector4(MapRotation * Mathf.Deg2Rad, MapAnimation.Rotation.get(), MapAnimation.OffsetX.get(), MapAnimation.OffsetY.get()));
            propBlock.SetVector(prop_DeformationStrength, new Vector4(Strength.x, Strength.y, 0f, 0f));
            if (mask != null)
                propBlock.SetTexture(prop_DeformationMaskTex, mask);
        }

        /// <summary>
        /// Applies these values to a Material.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        /// <param name="map">The displacement map, an empty one is used when there is none.</param>
        /// <param name="mask">The mask of the deformation, if any.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered to calculate map positions.</param>
        public void ApplyValuesTo(Material material, Texture2D map, Texture2D mask, Rect spriteArea) {
            material.SetTexture(prop_DeformationTex, map == null ? MaterialSet.Instance.emptyDeformationMap : map);
            if (MappingFrame == MappingFrame.Texture)
                spriteArea = new Rect(0f, 0f, 1f, 1f);
            material.SetVector(prop_DeformationSpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
            material.SetVector(prop_Deformation_ST, new Vector4(MapTiling.x, MapTiling.y, MapOffset.x, MapOffset.y));
            material.SetVector(prop_DeformationAnim, new Vector4(MapRotation * Mathf.Deg2Rad, MapAnimation.Rotation.get(), MapAnimation.OffsetX.get(), MapAnimation.OffsetY.get()));
            material.SetVector(prop_DeformationStrength, new Vector4(Strength.x, Strength.y, 0f, 0f));
            if (mask != null)
                material.SetTexture(prop_DeformationMaskTex, mask);
        }

        /// <summary>
        /// Prepares the material by eneabling appropriate Keywords.
        /// </summary>
        /// <param name="mat">The Material to configure.</param>
        /// <param name="mask">The DeformationMask used by this property group.</param>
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
        public Deformation GetReseted() {
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
