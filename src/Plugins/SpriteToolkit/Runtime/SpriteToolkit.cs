/*
 * Stores one sprite's effect settings and their textures, and re-applies them whenever they
 * change. Each public property setter runs the effect's Validate where it has one, stores the
 * value and calls updateState. updateState notifies subscribers and hands getProperties() to Apply
 * for the destination renderer. The get* methods are the IToolkitProperties read side that
 * MaterialSet calls. The reset and set*Values methods replace an effect's settings but keep its
 * Active flag.
 */
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    [AddComponentMenu("Rendering/Sprite Toolkit")]
    [ExecuteAlways]
    public class SpriteToolkit : SpriteToolkitBehaviour, IToolkitProperties, IToolkitSource
    {
        /// <summary>
        /// Effect fields start from each type's Unmodified preset, and texture fields start unset.
        /// </summary>
        [SerializeField]
        private ColorCorrection m_ColorCorrection = ColorCorrection.Unmodified;
        [SerializeField]
        private Texture2D m_ReplacementMask;
        [SerializeField]
        private ColorReplacement m_ColorReplacement = ColorReplacement.Unmodified;
        [SerializeField]
        private Deformation m_Deformation = Deformation.Unmodified;
        [SerializeField]
        private Blur m_Blur = Blur.Unmodified;
        [SerializeField]
        private Sprite m_MainTextureSprite;
        [SerializeField]
        private Texture2D m_LookUp;
        [SerializeField]
        private Texture2D m_CorrectionMask;
        [SerializeField]
        private Texture2D m_TextureOverlayTexture;
        [SerializeField]
        private Texture2D m_TextureOverlayMaskTexture;
        [SerializeField]
        private TextureOverlay m_TextureOverlay = TextureOverlay.Unmodified;
        [SerializeField]
        private Texture2D m_DeformationMap;
        [SerializeField]
        private Texture2D m_DeformationMask;
        [SerializeField]
        private MainTexture m_MainTexture = MainTexture.Unmodified;
        [SerializeField]
        private OffsetAndTiling m_OffsetAndTiling = OffsetAndTiling.Unmodified;
        [SerializeField]
        private Outline m_Outline = Outline.Unmodified;
        [SerializeField]
        private ColorOverlay m_ColorOverlay = ColorOverlay.Unmodified;
        [SerializeField]
        private Blend m_Blend = Blend.Unmodified;
        [SerializeField]
        private DrawOrder m_DrawOrder = DrawOrder.Unmodified;

        /// <summary>
        /// Returns a copy of the struct. Changing a field on that copy does nothing until it is
        /// assigned back through colorCorrection, which is what runs Validate and updateState.
        /// </summary>
        public ColorCorrection getColorCorrection() => this.m_ColorCorrection;

        public ColorCorrection colorCorrection
        {
            get => this.m_ColorCorrection;
            set
            {
                // Validate works on the incoming copy, so the clamped values are what gets stored;
                // updateState then re-applies the renderer with them.
                value.Validate();
                this.m_ColorCorrection = value;
                this.updateState(false);
            }
        }

        public ColorReplacement getColorReplacement() => this.m_ColorReplacement;

        public ColorReplacement colorReplacement
        {
            get => this.m_ColorReplacement;
            set
            {
                value.Validate();
                this.m_ColorReplacement = value;
                this.updateState(false);
            }
        }
        /// <summary>
        /// Texture setters store the reference without checks and re-apply at once; null is
        /// accepted.
        /// </summary>
        public Texture2D getReplacementMaskTexture2D() => this.m_ReplacementMask;
        public Texture2D replacementMask
        {
            get => this.m_ReplacementMask;
            set
            {
                this.m_ReplacementMask = value;
                this.updateState(false);
            }
        }
        public Deformation getDeformation() => this.m_Deformation;

        public Deformation deformation
        {
            get => this.m_Deformation;
            set
            {
                value.Validate();
                this.m_Deformation = value;
                this.updateState(false);
            }
        }

        public Blur getBlur() => this.m_Blur;

        public Blur blur
        {
            get => this.m_Blur;
            set
            {
                value.Validate();
                this.m_Blur = value;
                this.updateState(false);
            }
        }

        public Sprite getMainTextureSprite() => this.m_MainTextureSprite;
        public Sprite mainTextureSprite
        {
            get => this.m_MainTextureSprite;
            set
            {
                this.m_MainTextureSprite = value;
                this.updateState(false);
            }
        }
        /// <summary>
        /// The look-up texture counts only while the color correction is Active: with a texture
        /// set, ColorCorrection.getID moves from 0 or 1020 to 1010 or 2020.
        /// </summary>
        public Texture2D getLookUpTexture2D() => this.m_LookUp;
        public Texture2D lookUp
        {
            get => this.m_LookUp;
            set
            {
                this.m_LookUp = value;
                this.updateState(false);
            }
        }
        /// <summary>
        /// While the correction is Active, a correction mask adds 1 to the ColorCorrection id and
        /// enables CC_MASK_ON. A mask alone, with no look-up and neutral values, still gives id 0.
        /// </summary>
        public Texture2D getCorrectionMaskTexture2D() => this.m_CorrectionMask;
        public Texture2D correctionMask
        {
            get => this.m_CorrectionMask;
            set
            {
                this.m_CorrectionMask = value;
                this.updateState(false);
            }
        }

        public Texture2D getTextureOverlayTexture2D() => this.m_TextureOverlayTexture;

        public Texture2D textureOverlayTexture
        {
            get => this.m_TextureOverlayTexture;
            set
            {
                this.m_TextureOverlayTexture = value;
                this.updateState(false);
            }
        }

        /// <summary>
        /// This mask and the deformation mask are passed to their effect's getID and
        /// PrepareMaterial when MaterialSet builds the key and the material.
        /// </summary>
        public Texture2D getTextureOverlayMaskTexture2D() => this.m_TextureOverlayMaskTexture;

        public Texture2D textureOverlayMaskTexture
        {
            get => this.m_TextureOverlayMaskTexture;
            set
            {
                this.m_TextureOverlayMaskTexture = value;
                this.updateState(false);
            }
        }

        public TextureOverlay getTextureOverlay() => this.m_TextureOverlay;

        public TextureOverlay textureOverlay
        {
            get => this.m_TextureOverlay;
            set
            {
                value.Validate();
                this.m_TextureOverlay = value;
                this.updateState(false);
            }
        }

        public Texture2D getDeformationMapTexture2D() => this.m_DeformationMap;
        public Texture2D deformationMap
        {
            get => this.m_DeformationMap;
            set
            {
                this.m_DeformationMap = value;
                this.updateState(false);
            }
        }
        public Texture2D getDeformationMaskTexture2D() => this.m_DeformationMask;
        public Texture2D deformationMask
        {
            get => this.m_DeformationMask;
            set
            {
                this.m_DeformationMask = value;
                this.updateState(false);
            }
        }
        /// <summary>
        /// Like colorOverlay, mainTexture counts toward isSomeAdjustmentActive, but getMaterialRef
        /// and BuildMaterial do not read it.
        /// </summary>
        public MainTexture getMainTexture() => this.m_MainTexture;

        public MainTexture mainTexture
        {
            get => this.m_MainTexture;
            set
            {
                value.Validate();
                this.m_MainTexture = value;
                this.updateState(false);
            }
        }

        public OffsetAndTiling getOffsetAndTiling() => this.m_OffsetAndTiling;

        public OffsetAndTiling offsetAndTiling
        {
            get => this.m_OffsetAndTiling;
            set
            {
                value.Validate();
                this.m_OffsetAndTiling = value;
                this.updateState(false);
            }
        }

        public Outline getOutline() => this.m_Outline;

        /// <summary>
        /// Validate floors Thickness and clamps LightInfluence before storing; the outline's id
        /// then selects one of six shader keywords.
        /// </summary>
        public Outline outline
        {
            get => this.m_Outline;
            set
            {
                value.Validate();
                this.m_Outline = value;
                this.updateState(false);
            }
        }

        public ColorOverlay getColorOverlay() => this.m_ColorOverlay;

        /// <summary>
        /// The overlay counts toward isSomeAdjustmentActive but is not part of the MaterialRef that
        /// getMaterialRef builds.
        /// </summary>
        public ColorOverlay colorOverlay
        {
            get => this.m_ColorOverlay;
            set
            {
                value.Validate();
                this.m_ColorOverlay = value;
                this.updateState(false);
            }
        }

        public Blend getBlend() => this.m_Blend;

        /// <summary>
        /// Its id goes into paramsRef times 10, and BuildMaterial calls its PrepareMaterial with
        /// the material type.
        /// </summary>
        public Blend blend
        {
            get => this.m_Blend;
            set
            {
                value.Validate();
                this.m_Blend = value;
                this.updateState(false);
            }
        }

        public DrawOrder getDrawOrder() => this.m_DrawOrder;

        /// <summary>
        /// The mask property reads and writes the DrawOrder settings, the same struct getDrawOrder
        /// returns; getMaterialRef multiplies its id by 100 in paramsRef.
        /// </summary>
        public DrawOrder mask
        {
            get => this.m_DrawOrder;
            set
            {
                value.Validate();
                this.m_DrawOrder = value;
                this.updateState(false);
            }
        }

        /// <summary>
        /// Unity calls this after animation writes serialized fields directly, bypassing the
        /// setters, so the state is re-applied here; no Validate runs on animated values.
        /// </summary>
        private void OnDidApplyAnimationProperties()
        {
            this.updateState(false);
        }

        /// <summary>
        /// A disabled component reports DefaultToolkit.Default, so updateState on a disabled
        /// component applies the defaults and not these settings.
        /// </summary>
        public override IToolkitProperties getProperties()
        {
            return this.enabled ? this : DefaultToolkit.Default;
        }

        /// <summary>
        /// Left empty: this component is the final source and has no next source, so there are no
        /// upstream changes to take in.
        /// </summary>
        public override void SourcePropertiesChanged(
          IToolkitSource props,
          bool updateDependencyChain)
        {

        }

        /// <summary>
        /// updateDependencyChain is ignored and subscribers are always told false. Apply then runs
        /// with the current properties on the inherited renderer, renderer type and material slot.
        /// </summary>
        protected override void updateState(bool updateDependencyChain)
        {
            this.InvokeSubscribers(this, false);
            this.Apply(this.getProperties(), this.m_DestinationRenderer, this.currentRendererType, this.m_MaterialSlot);
        }

        public override bool isFinalSource()
        {
            return true;
        }

        public override IToolkitSource getNextSource()
        {
            return null;
        }

        /// <summary>
        /// True if any of the eleven effects has Active set, whatever its values or textures.
        /// Example: an Active color correction with neutral values and no look-up still counts, so
        /// MaterialSet builds an adjusted material even though ColorCorrection.getID is 0.
        /// </summary>
        public bool isSomeAdjustmentActive()
        {
            return this.m_MainTexture.Active || this.m_OffsetAndTiling.Active || this.m_Deformation.Active || this.m_Blur.Active || this.m_ColorReplacement.Active || this.m_ColorCorrection.Active || this.m_ColorOverlay.Active || this.m_Outline.Active || this.m_TextureOverlay.Active || this.m_DrawOrder.Active || this.m_Blend.Active;
        }

        /// <summary>
        /// Resets go through GetReseted, so the effect stays on or off. They also clear the
        /// textures tied to that effect; here those are the look-up and the correction mask.
        /// </summary>
        public void resetColorCorrection()
        {
            this.m_ColorCorrection = this.m_ColorCorrection.GetReseted();
            this.m_LookUp = null;
            this.m_CorrectionMask = null;
            this.updateState(false);
        }

        public void resetColorReplacement()
        {
            this.m_ColorReplacement = this.m_ColorReplacement.GetReseted();
            this.m_ReplacementMask = null;
            this.updateState(false);
        }

        public void resetMainTexture()
        {
            this.m_MainTexture = this.m_MainTexture.GetReseted();
            this.m_MainTextureSprite = null;
            this.updateState(false);
        }

        /// <summary>
        /// Offset and tiling, outline, color overlay, blur, blend and draw order have no textures
        /// of their own here, so only the struct is reset.
        /// </summary>
        public void resetOffsetAndTiling()
        {
            this.m_OffsetAndTiling = this.m_OffsetAndTiling.GetReseted();
            this.updateState(false);
        }

        public void resetOutline()
        {
            this.m_Outline = this.m_Outline.GetReseted();
            this.updateState(false);
        }

        public void resetColorOverlay()
        {
            this.m_ColorOverlay = this.m_ColorOverlay.GetReseted();
            this.updateState(false);
        }

        public void resetBlur()
        {
            this.m_Blur = this.m_Blur.GetReseted();
            this.updateState(false);
        }

        public void resetDeformation()
        {
            this.m_Deformation = this.m_Deformation.GetReseted();
            this.m_DeformationMap = null;
            this.m_DeformationMask = null;
            this.updateState(false);
        }

        public void resetTextureOverlay()
        {
            this.m_TextureOverlay = this.m_TextureOverlay.GetReseted();
            this.m_TextureOverlayTexture = null;
            this.m_TextureOverlayMaskTexture = null;
            this.updateState(false);
        }

        public void resetBlend()
        {
            this.m_Blend = this.m_Blend.GetReseted();
            this.updateState(false);
        }

        public void resetDrawOrder()
        {
            this.m_DrawOrder = this.m_DrawOrder.GetReseted();
            this.updateState(false);
        }

        /// <summary>
        /// Copies every setting from values but keeps the current Active flag, so applying a preset
        /// cannot toggle the effect. Unlike the property setter, this does not call Validate, and
        /// textures are left as they are.
        /// </summary>
        public void setColorCorrectionValues(ColorCorrection values)
        {
            bool active = this.m_ColorCorrection.Active;
            this.m_ColorCorrection = values;
            this.m_ColorCorrection.Active = active;
            this.updateState(false);
        }

        public void setColorReplacementValues(ColorReplacement values)
        {
            bool active = this.m_ColorReplacement.Active;
            this.m_ColorReplacement = values;
            this.m_ColorReplacement.Active = active;
            this.updateState(false);
        }

        public void setMainTextureValues(MainTexture values)
        {
            bool active = this.m_MainTexture.Active;
            this.m_MainTexture = values;
            this.m_MainTexture.Active = active;
            this.updateState(false);
        }

        public void setDeformationValues(Deformation values)
        {
            bool active = this.m_Deformation.Active;
            this.m_Deformation = values;
            this.m_Deformation.Active = active;
            this.updateState(false);
        }

        public void setOffsetAndTilingValues(OffsetAndTiling values)
        {
            bool active = this.m_OffsetAndTiling.Active;
            this.m_OffsetAndTiling = values;
            this.m_OffsetAndTiling.Active = active;
            this.updateState(false);
        }

        public void setOutlineValues(Outline values)
        {
            bool active = this.m_Outline.Active;
            this.m_Outline = values;
            this.m_Outline.Active = active;
            this.updateState(false);
        }

        public void setColorOverlayValues(ColorOverlay values)
        {
            bool active = this.m_ColorOverlay.Active;
            this.m_ColorOverlay = values;
            this.m_ColorOverlay.Active = active;
            this.updateState(false);
        }

        public void setTextureOverlayValues(TextureOverlay values)
        {
            bool active = this.m_TextureOverlay.Active;
            this.m_TextureOverlay = values;
            this.m_TextureOverlay.Active = active;
            this.updateState(false);
        }

        public void setBlurValues(Blur values)
        {
            bool active = this.m_Blur.Active;
            this.m_Blur = values;
            this.m_Blur.Active = active;
            this.updateState(false);
        }

        public void setBlendValues(Blend values)
        {
            bool active = this.m_Blend.Active;
            this.m_Blend = values;
            this.m_Blend.Active = active;
            this.updateState(false);
        }

        /// <summary>
        /// Draw order follows the same pattern: the copy keeps Active, and getMaterialRef reads the
        /// new id when it next builds a key.
        /// </summary>
        public void setDrawOrderValues(DrawOrder values)
        {
            bool active = this.m_DrawOrder.Active;
            this.m_DrawOrder = values;
            this.m_DrawOrder.Active = active;
            this.updateState(false);
        }
    }
}
