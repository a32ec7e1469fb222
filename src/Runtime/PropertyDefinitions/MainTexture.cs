using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// A property group to configure the main texture to use other overlapping effects.
    /// </summary>
    [Serializable]
    public struct MainTexture
    {
        /// <summary>
        /// use this to enable/disable the Effect without loosing settings.
        /// </summary>
        public bool Active;

        /// <summary>
        /// An inactiv MainTexture which will apply for example the Sprite texture.
        /// </summary>
        public static readonly MainTexture Unmodified = new MainTexture
        {
            Active = false
        };

        static int prop_MainTex = Shader.PropertyToID("_MainTex");

        /// <summary>
        /// clamps all values of the Property Group to their limits.
        /// </summary>
        public void Validate() {
            //nothing to do here
        }

        /// <summary>
        /// Applies these values to a MaterialPropertyBlock.
        /// </summary>
        /// <param name="propBlock">The MaterialPropertyBlock to set the values.</param>
        /// <param name="sprite">The sprite to apply to the texture referenc to slot 0.</param>
        /// <param name="SetTexture">Should the texture be set at all.</param>
        /// <param name="checkActive">Should the MainTexture only be set if the property group is active or always when called.</param>
        public void ApplyValuesTo(MaterialPropertyBlock propBlock, Sprite sprite, bool SetTexture, bool checkActive = true) {
            // The delegated call passes SetTexture false, so an inactive group writes nothing.
            // Passing checkActive false stops Unmodified, itself inactive, from calling back into
            // this branch forever.
            if (checkActive && !Active) {
                Unmodified.ApplyValuesTo(propBlock, sprite, false, false);
                return;
            }
            // A null sprite falls back to MaterialSet.Instance.emptyTexture, so that instance must
            // exist when SetTexture is true.
            if (SetTexture)
                propBlock.SetTexture(prop_MainTex, sprite == null ? MaterialSet.Instance.emptyTexture : sprite.texture);
        }
        /// <summary>
        /// Applies these values to a Material.
        /// </summary>
        /// <param name="material">The Material to apply the values to.</param>
        /// <param name="sprite">The sprite to apply to the texture referenc to slot 0.</param>
        /// <param name="SetTexture">Should the texture be set at all.</param>
        /// <param name="checkActive">Should the MainTexture only be set if the property group is active or always when called.</param>
        public void ApplyValuesTo(Material material, Sprite sprite, bool SetTexture, bool checkActive = true) {
            // Same rule as the property block overload: an inactive group writes nothing, and
            // checkActive false prevents endless delegation.
            if (checkActive && !Active) {
                Unmodified.ApplyValuesTo(material, sprite, false, false);
                return;
            }
            if (SetTexture)
                material.SetTexture(prop_MainTex, sprite == null ? MaterialSet.Instance.emptyTexture : sprite.texture);
        }
        /// <summary>
        /// gets an empty struct based on the state of this struct. For easier resetting while keeping active state.
        /// </summary>
        public MainTexture GetReseted() {
            // Unmodified holds only Active, so this returns a copy equal to the current value.
            var active = Active;
            var val = Unmodified;
            val.Active = active;
            return val;
        }
    }
}
