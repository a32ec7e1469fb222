using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to move, tile and rotate the sprite's content.
    /// </summary>
    [Serializable]
    public struct OffsetAndTiling
    {
        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
        public bool Active;
        public Vector2 Offset;
        public Vector2 Tiling;
        [Range(0f, 360f)]
        public float Rotation;
        /// <summary>
        /// the scroll and spin speeds of the content.
        /// </summary>
        public TextureAnimation Animation;
        /// <summary>
        /// enlarges the mesh so moved content is not cut at the sprite's edge.
        /// </summary>
        [Range(1f, 10f)]
        public float MeshSize;
        /// <summary>
        /// the point the mesh grows from.
        /// </summary>
        public Pivot MeshSizeAnchor;
        public bool SetMargins;
        /// <summary>
        /// the part of the sprite that is kept.
        /// </summary>
        public Clipping Margins;

        /// <summary>
        /// an empty OffsetAndTiling with nothing active or modified.
        /// </summary>
        public static readonly OffsetAndTiling Unmodified = new OffsetAndTiling
        {
            Active = false,
            Offset = Vector2.zero,
            Tiling = Vector2.one,
            Rotation = 0f,
            Animation = new TextureAnimation(1f, 0f),
            MeshSize = 1f,
            MeshSizeAnchor = Pivot.Inherit,
            SetMargins = false,
            Margins = new Clipping(new MinMax(0f, 1f), new MinMax(0f, 1f)),
        };

        #region Material Adjustments

        static int prop_OffsetTiling_ST = Shader.PropertyToID("_OffsetTiling_ST");
        static int prop_OffsetTilingAnim = Shader.PropertyToID("_OffsetTilingAnim");
        static int prop_OffsetTilingMesh = Shader.PropertyToID("_OffsetTilingMesh");
        static int prop_OffsetTilingSpriteRect = Shader.PropertyToID("_OffsetTilingSpriteRect");
        static int prop_OffsetTilingMargins = Shader.PropertyToID("_OffsetTilingMargins");

        /// <summary>
        /// This is used in the MaterialSet for data referencing and persistance of materials.
        /// </summary>
        public static string[] MaterialNameKeys = { "ot", "otm", "ots", "osm" };
        static string[] ShaderKeywords = { "OFFSET_TILING", "OFFSET_TILING_MARGINS", "OFFSET_TILING_MESH", "OFFSET_TILING_MESH_MARGINS" };

        #endregion

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            MeshSize = Mathf.Clamp(MeshSize, 1f, 10f);
            Margins.Horizontal.Validate(0f, 1f);
            Margins.Vertical.Validate(0f, 1f);
        }

        /// <summary>
        /// gets the property groups material id based on its current state.
        /// </summary>
        /// <returns></returns>
        public int getID() {
            if (!Active)
                return 0;

            return 1 + (SetMargins ? 1 : 0) + (MeshSize > 1f ? 2 : 0);
        }

        /// <summary>
        /// Applies these values to a MaterialPropertyBlock.
        /// </summary>
        /// <param name="propBlock">The MaterialPropertyBlock to set the values.</param>
        /// <param name="pivot">the point the mesh grows from, relative to the texture's centre.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock, Vector2 pivot, Rect spriteArea) {
            propBlock.SetVector(prop_OffsetTiling_ST, new Vector4(Tiling.x, Tiling.y, Offset.x, Offset.y));
            propBlock.SetVector(prop_OffsetTilingAnim, new Vector4(Rotation * Mathf.Deg2Rad, Animation.Rotation.get(), Animation.OffsetX.get(), Animation.OffsetY.get()));
            propBlock.SetVector(prop_OffsetTilingMesh, new Vector4(MeshSize, pivot.x, pivot.y, 0f));
            propBlock.SetVector(prop_OffsetTilingSpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
            if (SetMargins)
                propBlock.SetVector(prop_OffsetTilingMargins, new Vector4(Margins.Horizontal.Min, Margins.Horizontal.Max, Margins.Vertical.Min, Margins.Vertical.Max));
        }

        /// <summary>
        /// Applies these values to a Material.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        /// <param name="pivot">the point the mesh grows from, relative to the texture's centre.</param>
        /// <param name="spriteArea">the bounds of the sprite being rendered.</param>
        public void ApplyValuesTo(Material material, Vector2 pivot, Rect spriteArea) {
            material.SetVector(prop_OffsetTiling_ST, new Vector4(Tiling.x, Tiling.y, Offset.x, Offset.y));
            material.SetVector(prop_OffsetTilingAnim, new Vector4(Rotation * Mathf.Deg2Rad, Animation.Rotation.get(), Animation.OffsetX.get(), Animation.OffsetY.get()));
            material.SetVector(prop_OffsetTilingMesh, new Vector4(MeshSize, pivot.x, pivot.y, 0f));
            material.SetVector(prop_OffsetTilingSpriteRect, new Vector4(spriteArea.x, spriteArea.y, 1f / spriteArea.width, 1f / spriteArea.height));
            if (SetMargins)
                material.SetVector(prop_OffsetTilingMargins, new Vector4(Margins.Horizontal.Min, Margins.Horizontal.Max, Margins.Vertical.Min, Margins.Vertical.Max));
        }

        /// <summary>
        /// Prepares the material by eneabling appropriate Keywords.
        /// </summary>
        /// <param name="mat">The Material to configure.</param>
        /// <param name="nameKey">Outputs the property groups material "Id".</param>
        /// <returns>Returns if the property group is active.</returns>
        public bool PrepareMaterial(Material mat, out string nameKey) {
            var index = Math.Max(0, getID() - 1);//getId can be 0 wich shouldn't be a real case; but we need to be safe
            nameKey = MaterialNameKeys[index];
            if (Active) mat.EnableKeyword(ShaderKeywords[index]);
            return this.Active;
        }

        /// <summary>
        /// gets an empty struct based on the state of this struct. For easier resetting while keeping active state.
        /// </summary>
        /// <returns></returns>
        public OffsetAndTiling GetReseted() {
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
