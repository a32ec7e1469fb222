/*
 * Declares the contracts and option types shared by the sprite toolkit. IToolkitSource describes
 * one link in a chain of parameter sources. Each link reports whether it ends the chain, hands out
 * the next link, and lets dependants subscribe to change notices. IToolkitProperties extends it
 * with getters, resetters and setters for each adjustment group and its textures, so the link at
 * the end of a chain can supply the settings to apply. The enums and constants name material
 * slots, lighting modes, renderer kinds, mapping frames, pivots and the two kinds of source a
 * reference can use.
 */
using System;
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// Implemented by SpriteToolkitProfile, which returns itself from getProperties; each of its
    /// reset and set methods ends by notifying subscribers.
    /// </summary>
    public interface IToolkitProperties : IToolkitSource
    {
        #region Getting Datas
        ColorCorrection getColorCorrection();
        Blur getBlur();
        Deformation getDeformation();
        ColorReplacement getColorReplacement();
        MainTexture getMainTexture();
        OffsetAndTiling getOffsetAndTiling();
        Sprite getMainTextureSprite();
        Texture2D getDeformationMapTexture2D();
        Texture2D getDeformationMaskTexture2D();
        Texture2D getReplacementMaskTexture2D();
        Texture2D getLookUpTexture2D();
        Texture2D getCorrectionMaskTexture2D();
        Texture2D getTextureOverlayTexture2D();
        Texture2D getTextureOverlayMaskTexture2D();
        Outline getOutline();
        ColorOverlay getColorOverlay();
        TextureOverlay getTextureOverlay();
        DrawOrder getDrawOrder();
        Blend getBlend();
        #endregion

        #region Reseting
        void resetDeformation();
        void resetColorCorrection();
        void resetColorReplacement();
        void resetBlur();
        void resetMainTexture();
        void resetOffsetAndTiling();
        void resetOutline();
        void resetColorOverlay();
        void resetTextureOverlay();
        void resetDrawOrder();
        void resetBlend();
        #endregion

        #region Setting Datas
        void setColorCorrectionValues(ColorCorrection values);
        void setDeformationValues(Deformation values);
        void setColorReplacementValues(ColorReplacement values);
        void setBlurValues(Blur values);
        void setMainTextureValues(MainTexture values);
        void setOffsetAndTilingValues(OffsetAndTiling values);
        void setOutlineValues(Outline values);
        void setColorOverlayValues(ColorOverlay values);
        void setTextureOverlayValues(TextureOverlay values);
        void setDrawOrderValues(DrawOrder values);
        void setBlendValues(Blend values);
        #endregion
        bool isSomeAdjustmentActive();
    }
    
    public interface IToolkitSource
    {
        /// <summary>
        /// Callbacks receive either the source that changed or null when a profile is being
        /// destroyed. They also get a flag telling the receiver whether to rebuild its dependency
        /// chain.
        /// </summary>
        void Subscribe(Action<IToolkitSource, bool> ev);
        void UnSubscribe(Action<IToolkitSource, bool> ev);
        UnityEngine.Object GetObject();
        bool isEnabled();
        void OnValidate();
        IToolkitProperties getProperties();
        void SourcePropertiesChanged(IToolkitSource props, bool updateDependencyChain);
        /// <summary>
        /// A chain walk stops at the first link that returns true here. getNextSource is only
        /// consulted while this is false.
        /// </summary>
        bool isFinalSource();
        IToolkitSource getNextSource();
    }

    public enum MaterialSlot
    {
        Main,
        Secondary,
        Both
    }
    
    public enum MaterialType
    {
        Unlit,
        Lit
    }

    /// <summary>
    /// String names for renderer kinds; each matches a RendererType member name, with no entries
    /// for None or Other.
    /// </summary>
    public static class RendererNames
    {
        public const string SpriteShapeRenderer  = "SpriteShapeRenderer";
        public const string SpriteRenderer = "SpriteRenderer";
        public const string TilemapRenderer = "TilemapRenderer";
        public const string BillboardRenderer = "BillboardRenderer";
        public const string Image = "Image";
    }

    public enum RendererType
    {
        None = 0,
        SpriteRenderer = 1,
        SpriteShapeRenderer = 2,
        TilemapRenderer = 3,
        BillboardRenderer = 4,
        Image = 5,
        /// <summary>
        /// Explicit values keep each kind's integer fixed if members are reordered; Other sits at
        /// 1000, apart from the consecutive 0 to 5.
        /// </summary>
        Other = 1000
    }

    public enum MappingFrame { Texture, Sprite }

    public enum Pivot { Inherit, Center }

    public enum ToolkitSource { ToolkitComponent, ProfileAsset }
}
