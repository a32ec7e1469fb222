using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to configure the blur effect.
    /// </summary>
    [Serializable]
    public struct Blur
    {
        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
        public bool Active;
        /// <summary>
        /// The size of the blur relativ to the spriteRect.
        /// </summary>
        public float Size;
        /// <summary>
        /// how are you going to balance performanc over quality?
        /// </summary>
        public BlurQuality Quality;
        /// <summary>
        /// is this really a general blur or motion blur?
        /// </summary>
        public BlurType Type;
        /// <summary>
        /// after all its still directional, 2d movement
        /// </summary>
        [Range(0f, 360f)]
        public float Angle;

        public const int IDDigits = 10;

        /// <summary>
        /// an empty Blur with nothing active or modified.
        /// </summary>
        public static readonly Blur Unmodified = new Blur
        {
            Active = false,
            Size = 1f,
            Quality = BlurQuality.Low,
            Type = BlurType.Box,
            Angle = 0f,
        };

        /// <param name="BlurQuality">The performance/quality tradeof.</param>
        /// <param name="BlurType">is it a normal/box blur or a motion blur?</param>
        public enum BlurQuality { Low, Medium, High };
        /// <param name="BlurQuality">The performance/quality tradeof.</param>
        /// <param name="BlurType">is it a normal/box blur or a motion blur?</param>
        public enum BlurType { Box, Motion };

        #region Material Adjustments

        /// <summary>
        /// Property IDs are looked up once, when the type is initialised.
        /// </summary>
        static int prop_Blur = Shader.PropertyToID("_Blur");

        /// <summary>
        /// This is used in the MaterialSet for data referencing and persistance of materials.
        /// </summary>
        public static string[] MaterialNameKeys = { "b1", "b2", "b3", "b4", "b5", "b6" };
        /// <summary>
        /// The order must match MaterialNameKeys and the getID layout. Entries come in Low, Mid,
        /// High pairs, with Box at even indices and Motion at odd ones.
        /// </summary>
        static string[] ShaderKeywords = { "BLUR_LOW", "BLUR_MOTION_LOW", "BLUR_MID", "BLUR_MOTION_MID", "BLUR_HIGH", "BLUR_MOTION_HIGH" };

        #endregion

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            //nothing to do here
        }

        /// <summary>
        /// gets the property groups material id based on its current state.
        /// </summary>
        /// <returns></returns>
        public int getID() {
            if(!Active)
                return 0;

            // The ID is 0 when inactive, otherwise 1..6. Example: Medium (1) with Motion (1) gives
            // 1*2 + 1 + 1 = 4, which selects "b4" and "BLUR_MOTION_MID".
            return ((int)Quality * 2) + (int)Type + 1;
        }

        /// <summary>
        /// Applies these values to a MaterialPropertyBlock.
        /// </summary>
        /// <param name="propBlock">The MaterialPropertyBlock to set the values.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock) {
            // Angle becomes a unit direction; 90 degrees gives about (0, 1). Size goes in x, and w
            // is always 0.
            var ang = new Vector2(Mathf.Cos(Angle * Mathf.Deg2Rad), Mathf.Sin(Angle * Mathf.Deg2Rad));
            propBlock.SetVector(prop_Blur, new Vector4(Size, ang.x, ang.y, 0));
        }

        /// <summary>
        /// Applies these values to a Material.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        public void ApplyValuesTo(Material material) {
            // This must pack the same vector layout as the MaterialPropertyBlock overload.
            Vector2 ang = new Vector2(Mathf.Cos(Angle * Mathf.Deg2Rad), Mathf.Sin(Angle * Mathf.Deg2Rad));
            material.SetVector(prop_Blur, new Vector4(Size, ang.x, ang.y, 0));
        }

        /// <summary>
        /// Prepares the material by eneabling appropriate Keywords and uploads values to the passed material.
        /// </summary>
        /// <param name="mat">The Material to configure.</param>
        /// <param name="nameKey">Outputs the property groups material "Id".</param>
        /// <returns>Returns if the property group is active.</returns>
        public bool PrepareMaterial(Material mat, out string nameKey) {
            // When inactive, nameKey is still "b1" but no keyword is enabled.
            var index = Math.Max(0, getID() - 1);//getId can be 0 wich shouldn't be a real case; but we need to be safe
            nameKey = MaterialNameKeys[index];
            if (Active) mat.EnableKeyword(ShaderKeywords[index]);
            return this.Active;
        }

        /// <summary>
        /// gets an empty struct based on the state of this struct. For easier resetting while keeping active state.
        /// </summary>
        /// <returns></returns>
        public Blur GetReseted() {
            // Only Active survives; every other field comes from Unmodified.
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
