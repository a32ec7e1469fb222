/*
 * Asset that stores one full set of sprite toolkit settings, the textures they use, and the
 * callbacks to notify on change. It always ends a source chain: it reports itself final, has no
 * next source and returns itself as its properties. Each change path (a property setter, a reset,
 * a set-values call or an inspector edit through OnValidate) ends in InvokeSubscribers with the
 * flag false. Dependants then re-apply without rebuilding their chains. Destroying the asset
 * instead sends null with the flag true, which makes referencing components drop it and rebuild.
 */
using UnityEngine;

namespace TORRIREX.SpriteToolkit
{

    [CreateAssetMenu(fileName = "New Toolkit Profile", menuName = "Toolkit Profile")]
    [System.Serializable]
    public class SpriteToolkitProfile : ScriptableObject, IToolkitProperties
    {
        
        #region Member Fields
        /// <summary>
        /// Each settings group starts from its Unmodified value; isSomeAdjustmentActive reads the
        /// Active flag of each of the eleven groups.
        /// </summary>
        [SerializeField] private ColorCorrection m_ColorCorrection = ColorCorrection.Unmodified;

        [SerializeField] private ColorReplacement m_ColorReplacement = ColorReplacement.Unmodified;

        [SerializeField] private Blur m_Blur = Blur.Unmodified;

        [SerializeField] private Blend m_Blend = Blend.Unmodified;

        [SerializeField] private DrawOrder m_DrawOrder = DrawOrder.Unmodified;

        [SerializeField] private Deformation m_Deformation = Deformation.Unmodified;

        [SerializeField] private TextureOverlay m_TextureOverlay = TextureOverlay.Unmodified;

        [SerializeField] private MainTexture m_MainTexture = MainTexture.Unmodified;

        [SerializeField] private OffsetAndTiling m_OffsetAndTiling = OffsetAndTiling.Unmodified;

        [SerializeField] private Outline m_Outline = Outline.Unmodified;

        [SerializeField] private ColorOverlay m_ColorOverlay = ColorOverlay.Unmodified;

        /// <summary>
        /// Textures sit beside the settings groups, and the matching reset methods set them back to
        /// null.
        /// </summary>
        [SerializeField] private Texture2D m_ReplacementMask = null;

        [SerializeField] private Texture2D m_TextureOverlayTexture = null;
        [SerializeField] private Texture2D m_TextureOverlayMaskTexture = null;

        [SerializeField] private Sprite m_MainTextureSprite = null;
        [SerializeField] private Texture2D m_DeformationMap = null;
        [SerializeField] private Texture2D m_LookUp = null;
        [SerializeField] private Texture2D m_CorrectionMask = null;
        [SerializeField] private Texture2D m_DeformationMask = null;
        #endregion

        #region Properties
        /// <summary>
        /// The get methods serve IToolkitProperties and return the stored value as is; the
        /// lower-case properties are the public editing path.
        /// </summary>
        public ColorCorrection getColorCorrection()
        {
            return m_ColorCorrection;
        }
        public ColorCorrection colorCorrection
        {
            get { return m_ColorCorrection; }
            // Validate runs on the incoming value before it is stored; then each subscriber is
            // notified with the rebuild flag false.
            set { value.Validate(); m_ColorCorrection = value; updateDependants(); }
        }

        public ColorReplacement getColorReplacement()
        {
            return m_ColorReplacement;
        }
        public ColorReplacement colorReplacement
        {
            get { return m_ColorReplacement; }
            set { value.Validate(); m_ColorReplacement = value; updateDependants(); }
        }
        
        public Texture2D getReplacementMaskTexture2D()
        {
            return m_ReplacementMask;
        }
        public Texture2D replacementMask
        {
            get { return m_ReplacementMask; }
            // Texture setters store the reference as given, null included, with no checks, and
            // notify subscribers.
            set { m_ReplacementMask = value; updateDependants(); }
        }

        public Blur getBlur()
        {
            return m_Blur;
        }
        public Blur blur
        {
            get { return m_Blur; }
            set { value.Validate(); m_Blur = value; updateDependants(); }
        }

        public Blend getBlend()
        {
           return m_Blend;
        }
        public Blend blend
        {
            get { return m_Blend; }
            set { value.Validate(); m_Blend = value; updateDependants(); }
        }

        public DrawOrder getDrawOrder()
        {
            return m_DrawOrder;
        }
        /// <summary>
        /// Named mask, but reads and writes the DrawOrder settings that getDrawOrder returns.
        /// </summary>
        public DrawOrder mask
        {
            get { return m_DrawOrder; }
            set { value.Validate(); m_DrawOrder = value; updateDependants(); }
        }

        public Deformation getDeformation()
        {
            return m_Deformation;
        }
        public Deformation deformation
        {
            get { return m_Deformation; }
            set { value.Validate(); m_Deformation = value; updateDependants(); }
        }
        
        public TextureOverlay getTextureOverlay()
        {
            return m_TextureOverlay;
        }
        public TextureOverlay textureOverlay
        {
            get { return m_TextureOverlay; }
            set { value.Validate(); m_TextureOverlay = value; updateDependants(); }
        }
        public Texture2D getTextureOverlayTexture2D()
        {
            return m_TextureOverlayTexture;
        }
        public Texture2D textureOverlayTexture
        {
            get { return m_TextureOverlayTexture; }
            set { m_TextureOverlayTexture = value; updateDependants(); }
        }
        public Texture2D getTextureOverlayMaskTexture2D()
        {
            return m_TextureOverlayMaskTexture;
        }
        public Texture2D textureOverlayMaskTexture
        {
            get { return m_TextureOverlayMaskTexture; }
            set { m_TextureOverlayMaskTexture = value; updateDependants(); }
        }

        public Sprite getMainTextureSprite()
        {
            return m_MainTextureSprite;
        }
        public Sprite mainTextureSprite
        {
            get { return m_MainTextureSprite; }
            set { m_MainTextureSprite = value; updateDependants(); }
        }

        public MainTexture getMainTexture()
        {
            return m_MainTexture;
        }
        public MainTexture mainTexture
        {
            get { return m_MainTexture; }
            set { value.Validate(); m_MainTexture = value; updateDependants(); }
        }

        public Texture2D getDeformationMapTexture2D()
        {
            return m_DeformationMap;
        }

        public Texture2D deformationMap
        {
            get { return m_DeformationMap; }
            set { m_DeformationMap = value; updateDependants(); }
        }

        public Texture2D getLookUpTexture2D()
        {
            return m_LookUp;
        }
        public Texture2D lookUp
        {
            get { return m_LookUp; }
            set { m_LookUp = value; updateDependants(); }
        }

        public Texture2D getCorrectionMaskTexture2D()
        {
            return m_CorrectionMask;
        }

        public Texture2D correctionMask
        {
            get { return m_CorrectionMask; }
            set { m_CorrectionMask = value; updateDependants(); }
        }

        public Texture2D getDeformationMaskTexture2D()
        {
            return m_DeformationMask;
        }

        public Texture2D deformationMask
        {
            get { return m_DeformationMask; }
            set { m_DeformationMask = value; updateDependants(); }
        }

        public OffsetAndTiling getOffsetAndTiling()
        {
            return m_OffsetAndTiling;
        }
        public OffsetAndTiling offsetAndTiling
        {
            get { return m_OffsetAndTiling; }
            set { value.Validate(); m_OffsetAndTiling = value; updateDependants(); }
        }

        public Outline getOutline()
        {
            return m_Outline;
        }
        public Outline outline
        {
            get { return m_Outline; }
            set { value.Validate(); m_Outline = value; updateDependants(); }
        }

        public ColorOverlay getColorOverlay()
        {
            return m_ColorOverlay;
        }
        public ColorOverlay colorOverlay
        {
            get { return m_ColorOverlay; }
            set { value.Validate(); m_ColorOverlay = value; updateDependants(); }
        }
        #endregion
        /// <summary>
        /// Unity calls this after inspector edits. The reset and set methods call it too, so each
        /// change path ends in one notification.
        /// </summary>
        public void OnValidate()
        {
        	updateDependants();
        }

        /// <summary>
        /// Always true, since an asset has no enabled state of its own.
        /// </summary>
        public bool isEnabled()
        {
            return true;
        }

        public IToolkitProperties getProperties()
        {
            return this;
        }

        /// <summary>
        /// Sends null with the rebuild flag set before clearing the list. Referencing components
        /// treat null as a removed source, clear their field and rebuild, unsubscribing from this
        /// asset while the loop runs.
        /// </summary>
        private void OnDestroy()
        {
           InvokeSubscribers(null, true);
           UnSubscribeAll();
        }
        
        /// <summary>
        /// True as soon as any one group is active; with all eleven inactive it returns false.
        /// </summary>
        public bool isSomeAdjustmentActive()
        {
            return m_MainTexture.Active || 
                m_OffsetAndTiling.Active || 
                m_Deformation.Active || 
                m_Blur.Active || 
                m_ColorReplacement.Active || 
                m_ColorCorrection.Active || 
                m_ColorOverlay.Active || 
                m_Outline.Active || 
                m_TextureOverlay.Active || 
                m_DrawOrder.Active || 
                m_Blend.Active;
        }

        /// <summary>
        /// Private and not marked SerializeField, so Unity does not serialize it, and subscribers
        /// must register again whenever the asset is re-created in memory.
        /// </summary>
        private System.Collections.Generic.List<System.Action<IToolkitSource, bool>> toolkitDependants = new System.Collections.Generic.List<System.Action<IToolkitSource, bool>>();
        private void updateDependants()
        {
            InvokeSubscribers(this, false);
        }
        
        public Object GetObject()
        {
            return this;
        }

        /// <summary>
        /// A profile never subscribes to anything, so it has no upstream changes to react to.
        /// </summary>
        public void SourcePropertiesChanged(IToolkitSource props, bool updateDependencyChain)
        {
            //no-op
        }

        /// <summary>
        /// Null callbacks and ones already listed are ignored, so repeated subscription still
        /// yields one call per change. Delegates for the same method on the same target count as
        /// equal.
        /// </summary>
        public void Subscribe(System.Action<IToolkitSource, bool> value)
        {
            if (value != null && !toolkitDependants.Contains(value))
            {
                toolkitDependants.Add(value);
            }
        }

        /// <summary>
        /// Removing a callback that is not listed does nothing.
        /// </summary>
        public void UnSubscribe(System.Action<IToolkitSource, bool> value)
        {
            toolkitDependants.Remove(value);
        }

        private void UnSubscribeAll()
        {
          toolkitDependants.Clear();
        }
        
        /// <summary>
        /// Chain walks stop here, so the walk in fillSourcesPath never calls getNextSource on a
        /// profile.
        /// </summary>
        public bool isFinalSource()
        {
            return true;
        }

        public IToolkitSource getNextSource()
        {
            return null;
        }

        private void InvokeSubscribers(IToolkitSource properties, bool update)
        {
            // Iterates from the last entry down, so a callback may unsubscribe itself without
            // skipping the callbacks still to run. A referencing component does this when it
            // rebuilds.
            for (int i = toolkitDependants.Count - 1; i >= 0; i--)
            {
                toolkitDependants[i]?.Invoke(properties, update);
            }
        }
        #region Reseting
        /// <summary>
        /// Each reset replaces a group with its GetReseted value, clears the textures that group
        /// uses, if any, and notifies through OnValidate.
        /// </summary>
        public void resetColorCorrection()
        {
           // Color correction owns two textures, the look-up and the correction mask, and both are
           // dropped.
           m_ColorCorrection = m_ColorCorrection.GetReseted(); m_LookUp = null; m_CorrectionMask = null;
           OnValidate(); 
        }
        public void resetColorReplacement()
        {
            m_ColorReplacement = m_ColorReplacement.GetReseted(); m_ReplacementMask = null;
           OnValidate(); 
        }
        public void resetMainTexture()
        {
            m_MainTexture = m_MainTexture.GetReseted();  m_MainTextureSprite = null;
           OnValidate(); 
        }
        public void resetOffsetAndTiling()
        {
            m_OffsetAndTiling = m_OffsetAndTiling.GetReseted();
           OnValidate(); 
        }
        public void resetOutline()
        {
            m_Outline = m_Outline.GetReseted();
           OnValidate(); 
        }
        public void resetColorOverlay()
        {
            m_ColorOverlay = m_ColorOverlay.GetReseted();
           OnValidate(); 
        }
        public void resetBlur()
        {
            m_Blur = m_Blur.GetReseted();
           OnValidate(); 
        }
        public void resetDeformation()
        {
            // Deformation owns both the map and the mask texture, so both are cleared.
            m_Deformation = m_Deformation.GetReseted(); m_DeformationMap = null; m_DeformationMask = null;
           OnValidate(); 
        }
        public void resetTextureOverlay()
        {
            // Texture overlay clears its overlay texture and its mask together.
            m_TextureOverlay = m_TextureOverlay.GetReseted(); m_TextureOverlayTexture = null;  m_TextureOverlayMaskTexture = null;
           OnValidate(); 
        }
        public void resetBlend()
        {
            m_Blend = m_Blend.GetReseted();
           OnValidate(); 
        }
        public void resetDrawOrder()
        {
            m_DrawOrder = m_DrawOrder.GetReseted();
           OnValidate(); 
        }
        #endregion

        #region Setting Datas
        /// <summary>
        /// Each set method copies in new values but puts back the previous Active flag, so loading
        /// values never switches a group on or off. Unlike the properties, no Validate call is made
        /// before storing.
        /// </summary>
        public void setColorCorrectionValues(ColorCorrection values)
        {
            var activeState = m_ColorCorrection.Active;
            m_ColorCorrection = values;
            // Example: the group is inactive and the incoming values are active; after the call
            // the new values are stored and the group is still inactive.
            m_ColorCorrection.Active = activeState;
            OnValidate(); 
        }
        public void setColorReplacementValues(ColorReplacement values)
        {
            var activeState = m_ColorReplacement.Active;
            m_ColorReplacement = values;
            m_ColorReplacement.Active = activeState;
            OnValidate(); 
        }
        public void setMainTextureValues(MainTexture values)
        {
            var activeState = m_MainTexture.Active;
            m_MainTexture = values;
            m_MainTexture.Active = activeState;
            OnValidate(); 
        }
        public void setOffsetAndTilingValues(OffsetAndTiling values)
        {
            var activeState = m_OffsetAndTiling.Active;
            m_OffsetAndTiling = values;
            m_OffsetAndTiling.Active = activeState;
            OnValidate(); 
        }
        public void setOutlineValues(Outline values)
        {
            var activeState = m_Outline.Active;
            m_Outline = values;
            m_Outline.Active = activeState;
            OnValidate(); 
        }
        public void setColorOverlayValues(ColorOverlay values)
        {
            var activeState = m_ColorOverlay.Active;
            m_ColorOverlay = values;
            m_ColorOverlay.Active = activeState;
            OnValidate(); 
        }
        public void setBlurValues(Blur values)
        {
            var activeState = m_Blur.Active;
            m_Blur = values;
            m_Blur.Active = activeState;
            OnValidate(); 
        }
        public void setDeformationValues(Deformation values)
        {
            var activeState = m_Deformation.Active;
            m_Deformation = values;
            m_Deformation.Active = activeState;
            OnValidate(); 
        }
        public void setTextureOverlayValues(TextureOverlay values)
        {
            var activeState = m_TextureOverlay.Active;
            m_TextureOverlay = values;
            m_TextureOverlay.Active = activeState;
            OnValidate(); 
        }
        public void setBlendValues(Blend values)
        {
            var activeState = m_Blend.Active;
            m_Blend = values;
            m_Blend.Active = activeState;
            OnValidate(); 
        }
        public void setDrawOrderValues(DrawOrder values)
        {
            var activeState = m_DrawOrder.Active;
            m_DrawOrder = values;
            m_DrawOrder.Active = activeState;
            OnValidate(); 
        }
        #endregion
        
    }
}
