/*
 * Serves as a fixed fallback that acts as both a toolkit source and its own property set, with no
 * fields and no state. Every property group getter returns that group's Unmodified value and every
 * texture or sprite getter returns null. Reset, set and subscription calls do nothing, so reads
 * always give the same defaults. It reports itself as a final source with no next source.
 */
using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    public class DefaultToolkit : IToolkitProperties, IToolkitSource
    {
        /// <summary>
        /// One shared instance is enough because the class holds no state.
        /// </summary>
        public static readonly DefaultToolkit Default = new DefaultToolkit();

        #region Source
        public ColorCorrection getColorCorrection() => ColorCorrection.Unmodified;
        public ColorReplacement getColorReplacement() => ColorReplacement.Unmodified;
        public MainTexture getMainTexture() => MainTexture.Unmodified;
        public OffsetAndTiling getOffsetAndTiling() => OffsetAndTiling.Unmodified;
        /// <summary>
        /// A null sprite is fine here: MainTexture.ApplyValuesTo swaps in
        /// MaterialSet.Instance.emptyTexture when the sprite is null.
        /// </summary>
        public Sprite getMainTextureSprite() => null;
        public Texture2D getDeformationMapTexture2D() => null;
        public Texture2D getDeformationMaskTexture2D() => null;
        public Texture2D getReplacementMaskTexture2D() => null;
        /// <summary>
        /// With a null look-up texture and null correction mask, ColorCorrection.getID skips the
        /// look-up path and uses the unmasked range of ids.
        /// </summary>
        public Texture2D getLookUpTexture2D() => null;
        public Texture2D getCorrectionMaskTexture2D() => null;
        public Texture2D getTextureOverlayTexture2D() => null;
        public Texture2D getTextureOverlayMaskTexture2D() => null;
        public Outline getOutline() => Outline.Unmodified;
        public ColorOverlay getColorOverlay() => ColorOverlay.Unmodified;
        public TextureOverlay getTextureOverlay() => TextureOverlay.Unmodified;
        public Blur getBlur() => Blur.Unmodified;
        public Deformation getDeformation() => Deformation.Unmodified;
        public Blend getBlend() => Blend.Unmodified;
        public DrawOrder getDrawOrder() => DrawOrder.Unmodified;
        /// <summary>
        /// Values never change, so there are no listeners to keep or notify.
        /// </summary>
        public void Subscribe(Action<IToolkitSource, bool> ev) { }
        public void UnSubscribe(Action<IToolkitSource, bool> ev) { }
        public void SourcePropertiesChanged(IToolkitSource props, bool updateDependencyChain) {}
        /// <summary>
        /// Returning true with a null next source ends any walk along a source chain here.
        /// </summary>
        public bool isFinalSource() { return true; }
        public IToolkitSource getNextSource() { return null; }
        public void OnValidate() { }
        public bool isEnabled() { return true; }
        public UnityEngine.Object GetObject() { return null; }
        /// <summary>
        /// It returns itself, since this class is also the properties object.
        /// </summary>
        public IToolkitProperties getProperties() { return this; }
        #endregion
        #region Toolkit
        /// <summary>
        /// False matches the getters, which all return Unmodified groups whose Active is false.
        /// </summary>
        public bool isSomeAdjustmentActive() => false;
        public void resetColorCorrection() { }
        public void resetColorReplacement() { }
        public void resetMainTexture() { }
        public void resetOffsetAndTiling() { }
        public void resetBlur() { }
        public void resetOutline() { }
        public void resetDeformation() { }
        public void resetColorOverlay() { }
        public void resetTextureOverlay() { }
        public void resetBlend() { }
        public void resetDrawOrder() { }
        /// <summary>
        /// Setters throw away their input, so later reads still give the Unmodified values.
        /// </summary>
        public void setColorCorrectionValues(ColorCorrection values) { }
        public void setDeformationValues(Deformation values) { }
        public void setColorReplacementValues(ColorReplacement values) { }
        public void setBlurValues(Blur values) { }
        public void setMainTextureValues(MainTexture values) { }
        public void setOffsetAndTilingValues(OffsetAndTiling values) { }
        public void setOutlineValues(Outline values) { }
        public void setColorOverlayValues(ColorOverlay values) { }
        public void setTextureOverlayValues(TextureOverlay values) { }
        public void setBlendValues(Blend values) { }
        public void setDrawOrderValues(DrawOrder values) { }
        #endregion
    }
}
