/*
 * Pushes toolkit property values onto a target SpriteRenderer-style Renderer or a UI Image. For
 * renderers it takes a material from a static cache keyed by MaterialRef, then writes per-object
 * values through a MaterialPropertyBlock. For Images it builds a fresh material and writes values
 * straight into it. Subclasses implement updateState, which Unity lifecycle hooks and the property
 * setters call. Before the target changes or the component is destroyed, the old target is reset
 * with DefaultToolkit.Default. Registered callbacks are told about changes through
 * InvokeSubscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TORRIREX.SpriteToolkit
{

    /// <summary>
    /// MonoBehaviour counterpart used to manage Toolkit scripts used for making properties animatable and to process toolkit to the inspector
    /// </summary>
    public abstract class SpriteToolkitBehaviour : MonoBehaviour, IToolkitSource
    {
        /// <summary>
        /// Target of the toolkit. getValidComponent normalizes it to a Renderer, a
        /// ParticleSystemRenderer, an Image, or null.
        /// </summary>
        [SerializeField]
        // ================= MATERIALS CONFIGURATION ================  
        protected Component m_DestinationRenderer = null;
        /// <summary>
        /// The last validated target, kept so OnValidate can reset the previous renderer to
        /// defaults when the inspector field is changed to something else.
        /// </summary>
        private Component m_lastDestinationRenderer; //OnValidate helper
        [SerializeField]
        private MaterialType m_MainMaterialType;
        [SerializeField]
        private MaterialType m_SecondaryMaterialType;
        [SerializeField]
        protected MaterialSlot m_MaterialSlot;

        /// <summary>
        /// Index 0 holds the MaterialRef used for the main slot and index 1 the one for the
        /// secondary slot. ApplyToRenderer overwrites both entries at the end of each call and
        /// ApplyToImage overwrites entry 0. ApplyToImage reads paramsRef to decide whether the
        /// Image's material must be destroyed.
        /// </summary>
        [SerializeField] //for [ExecuteAlways]  behaviour (Editor)
        private MaterialRef[] m_LastMaterialSet = new MaterialRef[2];
        /// <summary>
        /// Created lazily in Apply and cleared at the start of every Apply call, so each call
        /// starts from an empty block.
        /// </summary>
        private MaterialPropertyBlock mpb;
        /// <summary>
        /// True only for the duration of the synchronous OnEnable call inside ResetMaterial.
        /// </summary>
        private bool forceRecreateMaterial = false;
        

        /// <summary>
        /// Callbacks from Subscribe. Null entries and duplicates are rejected, and
        /// InvokeSubscribers calls them last-added first.
        /// </summary>
        private List<Action<IToolkitSource, bool>> toolkitDependants = new List<Action<IToolkitSource, bool>>();

        /// <summary>
        /// Written only by updateRendererDescription. It goes stale between a target change and the
        /// next call to that method.
        /// </summary>
        public RendererType currentRendererType { get; private set; }

        /// <summary>
        /// The target can be changed at runtime; the setter resets the old target before storing
        /// the new one.
        /// </summary>
        public Component DestinationRenderer
        {
            get { return m_DestinationRenderer; }
            // The order matters. The old renderer is reset while currentRendererType and
            // m_MaterialSlot still describe it, because after the field is replaced the old
            // reference is gone. Only then is the new value validated, recorded as last,
            // reclassified and applied. The comparison uses the raw value, so assigning a
            // ParticleSystem whose renderer is already the target still resets and reapplies.
            set
            {
                if (value != m_DestinationRenderer)
                {
                    Apply(DefaultToolkit.Default, m_DestinationRenderer, currentRendererType, m_MaterialSlot);
                    m_DestinationRenderer = getValidComponent(value);
                    m_lastDestinationRenderer = m_DestinationRenderer;
                    updateRendererDescription();
                    updateState(false);
                }
            }
        }

        /// <summary>
        /// Classifies the target for the Apply path. A null target gives None and returns early,
        /// leaving m_MaterialSlot untouched.
        /// </summary>
        private void updateRendererDescription()
        {
            if (m_DestinationRenderer==null)
            {
                currentRendererType = RendererType.None;
                return;
            }

            // Matching is on the simple runtime type name, so a subclass of one of these types
            // falls to Other.
            switch (m_DestinationRenderer.GetType().Name)
            {
                case RendererNames.SpriteRenderer:
                    currentRendererType = RendererType.SpriteRenderer;
                    break;
                case RendererNames.SpriteShapeRenderer:
                    currentRendererType = RendererType.SpriteShapeRenderer;
                    break;
                case RendererNames.TilemapRenderer:
                    currentRendererType = RendererType.TilemapRenderer;
                    break;
                case RendererNames.BillboardRenderer:
                    currentRendererType = RendererType.BillboardRenderer;
                    break;

                case RendererNames.Image:
                    currentRendererType = RendererType.Image;
                    break;
                default:
                    currentRendererType = RendererType.Other;
                    break;

            }
            //fix material slot in single material renderers
            if (currentRendererType.isSingleMaterialRenderer())
            {
                // Forcing Main keeps the serialized slot consistent with a renderer that can only
                // hold one material.
                m_MaterialSlot = MaterialSlot.Main;
            }
        }


        /// <summary>
        /// The Sprite Toolkit Material type for the main material
        /// </summary>
        public MaterialType MainMaterialType
        {
            // The main type only affects output when the slot is Main or Both, so a Secondary slot
            // skips the update.
            get => m_MainMaterialType;
            set
            {
                m_MainMaterialType = value;
                if (m_MaterialSlot != MaterialSlot.Secondary)
                {
                    updateState(false);
                }
            }
        }

        /// <summary>
        /// The Sprite Toolkit Material type for the secondary material (in multiple material renderers)
        /// </summary>
        public MaterialType SecondaryMaterialType
        {
            // The secondary type only affects output when the slot is Secondary or Both.
            get => m_SecondaryMaterialType;
            set
            {
                m_SecondaryMaterialType = value;
                if (m_MaterialSlot != MaterialSlot.Main)
                {
                    updateState(false);
                }
            }
        }

        /// <summary>
        /// The Sprite Toolkit Material slot. In single material renderers this property get discarded and the Main material vill be used for any operation.
        /// In multi material renderers this property allow you to set which material/s are going to be processed by the Toolkit.
        /// </summary>
        public MaterialSlot MaterialSlot
        {
            get => m_MaterialSlot;
            set
            {
                // Single-material renderers override any requested slot with Main. updateState
                // runs even when the value did not change.
                m_MaterialSlot = value;
                if (currentRendererType.isSingleMaterialRenderer())
                {
                    m_MaterialSlot = MaterialSlot.Main;
                }
                updateState(false);
            }
        }

        /// <summary>
        /// Delegate used by the editor system to update property values.
        /// </summary>
        /// <param name="value">Event for when the behaviour updates</param>
        public void Subscribe(Action<IToolkitSource, bool> value)
        {
            // Null callbacks are ignored. Delegate equality compares target and method, so the
            // same method on the same instance is added only once.
            if (value != null && !toolkitDependants.Contains(value))
            {
                toolkitDependants.Add(value);
            }
        }

        /// <summary>
        /// Sets the flag, reruns OnEnable so the renderer is reclassified and updateState(true)
        /// runs, then clears the flag again.
        /// </summary>
        [ContextMenu("Reset Material")]
        public void ResetMaterial()
        {
            forceRecreateMaterial = true;
            OnEnable();
            forceRecreateMaterial = false;
        }

        /// <summary>
        /// Delegate used by the editor system to update property values.
        /// </summary>
        /// <param name="value">Event to stop notifying</param>
        public void UnSubscribe(Action<IToolkitSource, bool> value)
        {
            // Removing a callback that was never added is a no-op.
            toolkitDependants.Remove(value);
        }

        /// <summary>
        /// Unity calls this when the component is added or reset. It takes the first Renderer on
        /// the object, falls back to an Image, and then applies with the dependency chain updated.
        /// </summary>
        protected virtual void Reset()
        {
            m_DestinationRenderer = GetComponent(typeof(Renderer));
            if (m_DestinationRenderer == null)
            {
                m_DestinationRenderer = GetComponent(typeof(Image));
            }
            updateRendererDescription();
            updateState(true);
        }

        /// <summary>
        /// Receives true from the lifecycle hooks and Reset, and false from the property setters.
        /// </summary>
        protected abstract void updateState(bool updateDependencyChain);
        public abstract IToolkitProperties getProperties();
        public abstract void SourcePropertiesChanged(IToolkitSource props, bool updateDependencyChain);
        public abstract bool isFinalSource();
        public abstract IToolkitSource getNextSource();

        /// <summary>
        /// Clears every callback. OnDestroy calls this after the final notification.
        /// </summary>
        protected void UnSubscribeAll()
        {
            toolkitDependants.Clear();
        }

        /// <summary>
        /// Maps a candidate target to one the Apply path handles. Null stays null, a Renderer or
        /// Image is kept, and a ParticleSystem becomes the ParticleSystemRenderer on the same
        /// GameObject. Any other component becomes the first Renderer on its GameObject, which may
        /// be null; for example, dropping a Transform selects that object's SpriteRenderer if it
        /// has one.
        /// </summary>
        private Component getValidComponent(Component c)
        {
            if (c == null)
            {
                return c;
            }
            if (c is Renderer)
            {
                return c;
            }
            if (c is ParticleSystem)
            {
                return (c.gameObject.GetComponent(typeof(ParticleSystemRenderer)));
            }
            if (c is Image)
            {
                return c;
            }
            
            return c.gameObject.GetComponent(typeof(Renderer));
        }

        /// <summary>
        /// When the validated target differs from the last known one, the old target is reset with
        /// defaults while currentRendererType still describes it. The field is then replaced, and
        /// OnEnable reclassifies and reapplies.
        /// </summary>
        public virtual void OnValidate()
        {
            Component newComponent = getValidComponent(m_DestinationRenderer);
            if (newComponent != m_lastDestinationRenderer && m_lastDestinationRenderer != null)
            {
                Apply(DefaultToolkit.Default, m_lastDestinationRenderer, currentRendererType, m_MaterialSlot);
            }

            m_DestinationRenderer = newComponent;
            m_lastDestinationRenderer = newComponent;
            OnEnable();
        }

        /// <summary>
        /// Reclassifies before updating, so updateState always sees a currentRendererType matching
        /// the current target.
        /// </summary>
        protected virtual void OnEnable()
        {
            updateRendererDescription();
            updateState(true);
        }
        /// <summary>
        /// Runs updateState with the dependency chain so the disabled state reaches dependants.
        /// </summary>
        private void OnDisable()
        {
            updateState(true);
        }

        /// <summary>
        /// Marks the component disabled first, then notifies subscribers with a null source.
        /// Subscriber removal comes after that notification, so the notification still reaches
        /// them. Finally the renderer is restored to default toolkit values.
        /// </summary>
        protected virtual void OnDestroy()
        {
            enabled = false;
            InvokeSubscribers(null, true);
            UnSubscribeAll();
            Apply(DefaultToolkit.Default, m_DestinationRenderer, currentRendererType, m_MaterialSlot);
        }

        /// <summary>
        /// Computes the texture-space pivot and the sprite's normalized area. Defaults are a zero
        /// pivot and the full texture (0,0,1,1). A sprite is looked up only when an effect maps in
        /// the Sprite frame, margins are set, or MeshSize exceeds 1. The sprite comes from a
        /// SpriteRenderer or Image, or from the toolkit's main-texture sprite for renderers that do
        /// not skip the main texture. Any other case keeps the defaults.
        /// </summary>
        void getTexturePivotAndSpriteArea(IToolkitProperties props, RendererType rendererType, Component component, out Vector2 pivot, out Rect spriteArea)
        {
            pivot = Vector2.zero;
            spriteArea = new Rect(0, 0, 1, 1);
            OffsetAndTiling offsettiling = props.getOffsetAndTiling();
            Deformation deformation = props.getDeformation();
            TextureOverlay textureOverlay = props.getTextureOverlay();
            ColorReplacement colorReplacement = props.getColorReplacement();
            ColorCorrection colorCorrection = props.getColorCorrection();
            if (offsettiling.Active || colorCorrection.Active || deformation.Active || textureOverlay.Active || colorReplacement.Active)
            {
                Sprite s = null;
                bool replacementOperation = colorReplacement.Active && colorReplacement.Method == ColorReplacement.SelectionMethod.Mask && colorReplacement.MappingFrame == MappingFrame.Sprite;
                // This flag depends on the correction mask texture being present rather than on
                // the effect's Active flag.
                bool correctionOperation = props.getCorrectionMaskTexture2D() != null && colorCorrection.MappingFrame == MappingFrame.Sprite;
                bool deformationOperation = deformation.Active && deformation.MappingFrame == MappingFrame.Sprite;
                bool textureOverlayOperation = textureOverlay.Active && textureOverlay.MappingFrame == MappingFrame.Sprite;
                bool offsetTilingSetMargins = offsettiling.Active && offsettiling.SetMargins;
                bool offsetTilingMeshSize = offsettiling.Active && offsettiling.MeshSize > 1f;
                if (replacementOperation || deformationOperation || correctionOperation || textureOverlayOperation || offsetTilingSetMargins || offsetTilingMeshSize)
                {
                    if (rendererType == RendererType.SpriteRenderer)
                    {
                        s = (component as SpriteRenderer).sprite;
                    }
                    else if (rendererType == RendererType.Image)
                    {
                        s = (component as Image).sprite;
                    }
                    else if (!rendererType.isSkipMainTextureMaterialRenderer() && props.getMainTexture().Active)
                    {
                        s = props.getMainTextureSprite();
                    }
                    if (s != null)
                    {
                        if (offsetTilingMeshSize)
                        {
                            // Gives the pivot as an offset from the texture centre in UV units.
                            // For a 32x32 rect at (64,0) in a 256x128 texture with a non-Inherit
                            // anchor, the pivot is (16,16). That yields x=(64+16)/256-0.5=-0.1875
                            // and y=(0+16)/128-0.5=-0.375.
                            pivot = offsettiling.MeshSizeAnchor == Pivot.Inherit ? s.pivot : new Vector2(s.rect.width / 2, s.rect.height / 2);
                            pivot.x = (s.rect.x + pivot.x) / (s.texture.width) - 0.5f;
                            pivot.y = (s.rect.y + pivot.y) / (s.texture.height) - 0.5f;
                        }
                        if (replacementOperation || deformationOperation || correctionOperation || textureOverlayOperation || offsetTilingSetMargins)
                        {
                            // Gives the sprite rect in normalized texture UV. With the same 32x32
                            // rect at (64,0) in 256x128, the area is (0.25, 0, 0.125, 0.25).
                            spriteArea = new Rect(s.rect.x / s.texture.width, s.rect.y / s.texture.height, s.rect.width / s.texture.width, s.rect.height / s.texture.height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for writing props to a target. It returns early when this behaviour has been
        /// destroyed (Unity null) or the component is missing. It then clears the shared block,
        /// derives pivot and area, and sends Images to the material path and everything else to the
        /// property-block path.
        /// </summary>
        protected void Apply(IToolkitProperties props, Component component, RendererType rendererType, MaterialSlot materialSlot)
        {
            //Check if "this" is null so coroutines don't throw a MissingReferenceError (MaterialCurrentPropToMaterialProp);
            //Check if component? so coroutines don't throw a MissingComponentError (MaterialCurrentPropToMaterialProp)
            if (this == null || component == null) 
            {
                return;
            }
            if (mpb == null)
            {
                mpb = new MaterialPropertyBlock();
            }
            mpb.Clear();

            Vector2 pivot;
            Rect spriteArea;

            getTexturePivotAndSpriteArea(props, rendererType, component, out pivot, out spriteArea);

            if (rendererType != RendererType.Image)
            {
                ApplyToRenderer(props, component as Renderer, rendererType, materialSlot, spriteArea, pivot);
            }
            else
            {
                ApplyToImage(props, component as Image, spriteArea, pivot);
            }
        }
        /// <summary>
        /// Static scratch buffers and cached shader property IDs shared by every instance. Their
        /// contents are only meaningful within a single ApplyToRenderer call.
        /// </summary>
        private static Material[] materialSlotsArray = new Material[2];
        private static List<Material> materialSlotsList = new List<Material>(2);
        private static int SpriteRendererMainTex = Shader.PropertyToID("_MainTex");
        private static int SpriteRendererMainTexTS = Shader.PropertyToID("_MainTex_TexelSize");
        /// <summary>
        /// Reads the renderer's shared materials, swaps in toolkit materials for the chosen slot,
        /// and writes the property block to the matching material index. It records the used
        /// MaterialRefs at the end. The single-material and MPB-dependant checks use
        /// currentRendererType rather than the rendererType argument.
        /// </summary>
        private void ApplyToRenderer(IToolkitProperties props, Renderer renderer, RendererType rendererType, MaterialSlot materialSlot, Rect spriteArea, Vector2 pivot)
        {
            MaterialRef mainMaterialRef = default(MaterialRef);
            MaterialRef secondaryMaterialRef = default(MaterialRef);

            materialSlotsList.Clear();
            renderer.GetSharedMaterials(materialSlotsList);

            switch (materialSlot)
            {
                case MaterialSlot.Main:
                    // A renderer with at most one material takes the whole-renderer path. In that
                    // path, SetPropertyBlock without an index targets every material on it.
                    if (currentRendererType.isSingleMaterialRenderer() || materialSlotsList.Count <= 1)
                    {
                        renderer.sharedMaterial = getPropertyMaterial(props, m_MainMaterialType, materialSlotsList.Count > 0 ? materialSlotsList[0] : null, m_LastMaterialSet[0], ImageRendererStatus.Empty, out mainMaterialRef);

                        if (currentRendererType.isMPBDependant())
                        {
                            // SetPropertyBlock replaces the renderer's whole block, so the main
                            // texture the renderer supplied is copied in first to keep it from
                            // being lost.
                            fillWithDependantMPBs(renderer, mpb);
                        }

                        ApplyValuesFromPropsToMPB(props, pivot, spriteArea, rendererType, mpb);
                        renderer.SetPropertyBlock(mpb);
                    }
                    else
                    {
                        // Only element 0 is replaced; any further materials stay in the array that
                        // is written back.
                        materialSlotsList[0] = getPropertyMaterial(props, m_MainMaterialType, materialSlotsList[0], m_LastMaterialSet[0], ImageRendererStatus.Empty, out mainMaterialRef);
                        renderer.sharedMaterials = materialSlotsList.ToArray();

                        if (currentRendererType.isMPBDependant())
                        {
                            fillWithDependantMPBs(renderer, mpb);
                        }

                        ApplyValuesFromPropsToMPB(props, pivot, spriteArea, rendererType, mpb);
                        renderer.SetPropertyBlock(mpb, 0);
                    }
                    break;
                case MaterialSlot.Secondary:
                    // The two-element array always leaves the renderer with exactly two materials:
                    // its current first material and the toolkit secondary. mainMaterialRef stays
                    // default here, so the recorded main ref is cleared.
                    materialSlotsArray[0] = renderer.sharedMaterial;
                    materialSlotsArray[1] = getPropertyMaterial(props, m_SecondaryMaterialType,
                        materialSlotsList.Count > 1 ? materialSlotsList[1] : null, m_LastMaterialSet[1], ImageRendererStatus.Empty, out secondaryMaterialRef);
                    renderer.sharedMaterials = materialSlotsArray;

                    ApplyValuesFromPropsToMPB(props, pivot, spriteArea, rendererType, mpb);
                    renderer.SetPropertyBlock(mpb, 1);
                    break;
                case MaterialSlot.Both:
                    // The secondary ref starts as a copy of the main ref. When both types match,
                    // one material fills both slots and that ref stands for both.
                    Material m = getPropertyMaterial(props, m_MainMaterialType, materialSlotsList.Count > 0 ? materialSlotsList[0] : null, m_LastMaterialSet[0], ImageRendererStatus.Empty, out mainMaterialRef);
                    secondaryMaterialRef = mainMaterialRef;
                    materialSlotsArray[0] = m;

                    if (m_MainMaterialType == m_SecondaryMaterialType)
                    {
                        materialSlotsArray[1] = m;
                    }
                    else
                    {
                        materialSlotsArray[1] = getPropertyMaterial(props, m_SecondaryMaterialType,
                            materialSlotsList.Count > 1 ? materialSlotsList[1] : null, m_LastMaterialSet[1], ImageRendererStatus.Empty, out secondaryMaterialRef);
                    }
                    renderer.sharedMaterials = materialSlotsArray;

                    ApplyValuesFromPropsToMPB(props, pivot, spriteArea, rendererType, mpb);
                    // The same block goes to both material indices, so both slots receive
                    // identical values.
                    renderer.SetPropertyBlock(mpb, 0);
                    renderer.SetPropertyBlock(mpb, 1);

                    break;
            }
            // Any ref left at default records that the slot was not built by this call.
            m_LastMaterialSet[0] = mainMaterialRef;
            m_LastMaterialSet[1] = secondaryMaterialRef;
        }

        /// <summary>
        /// getPropertyMaterial never caches Image materials, so each update builds a new one. The
        /// material built for the previous update is destroyed first when the recorded ref shows
        /// one was built. With no adjustment active the material is set to null, which leaves the
        /// Image on its default material.
        /// </summary>
        void ApplyToImage(IToolkitProperties props, Image image, Rect spriteArea, Vector2 pivot)
        {
            MaterialRef mainMaterialRef = default(MaterialRef);

            //Image materials aren't cached: destroy the one built for the last update before it is replaced or cleared
            if (m_LastMaterialSet[0].paramsRef > 0 && image.material != null)
            {
                DestroyImmediate(image.material);
            }

            if (props.isSomeAdjustmentActive())
            {
                ImageRendererStatus imageStatus = new ImageRendererStatus(image);
                Material m = getPropertyMaterial(props, m_MainMaterialType, image.material, m_LastMaterialSet[0], imageStatus, out mainMaterialRef);


                ApplyValuesFromPropsToMaterial(props, pivot, spriteArea, m, imageStatus);

                image.material = m;

                // Toggling off and on runs the Image's own disable and enable path with the new
                // material assigned. The toggle only happens when the Image was already enabled,
                // so a disabled Image stays disabled.
                if (image.enabled)
                {
                    image.enabled = false;
                    image.enabled = true;
                }
            }
            else
            {
                image.material = null;
            }

            // Stays default when no adjustment is active, so the next call does not try to destroy
            // a material.
            m_LastMaterialSet[0] = mainMaterialRef;
        }

        /// <summary>
        /// Static scratch block for reading a renderer's existing values, shared by all instances.
        /// </summary>
        private static MaterialPropertyBlock temp_mpb = null;
        /// <summary>
        /// Reads the renderer's current block; if it holds a _MainTex, copies that texture and its
        /// texel size into the block about to be applied.
        /// </summary>
        void fillWithDependantMPBs(Renderer r, MaterialPropertyBlock materialpropblock)
        {
            if (temp_mpb == null)
            {
                temp_mpb = new MaterialPropertyBlock();
            }
            temp_mpb.Clear();
            r.GetPropertyBlock(temp_mpb);

            Texture originalMainTex = temp_mpb.GetTexture(SpriteRendererMainTex);
            if (originalMainTex != null)
            {
                materialpropblock.SetTexture(SpriteRendererMainTex, originalMainTex);
                materialpropblock.SetVector(SpriteRendererMainTexTS, temp_mpb.GetVector(SpriteRendererMainTexTS));
            }
        }

        /// <summary>
        /// Main texture, color overlay, draw order and blend are always written; every other effect
        /// is written only when Active. Apply cleared the block beforehand, so inactive effects
        /// leave no values and the material's own values show through.
        /// </summary>
        void ApplyValuesFromPropsToMPB(IToolkitProperties props, Vector2 pivot, Rect spriteArea, RendererType rendererType, MaterialPropertyBlock propBlock)
        {
            // Whether the main texture is written depends on the renderer type not skipping
            // main-texture materials.
            props.getMainTexture().ApplyValuesTo(propBlock, props.getMainTextureSprite(), !rendererType.isSkipMainTextureMaterialRenderer(), true);

            Deformation deformation = props.getDeformation();
            if (deformation.Active)
            {
                deformation.ApplyValuesTo(propBlock, props.getDeformationMapTexture2D(), props.getDeformationMaskTexture2D(),
                    spriteArea);
            }

            OffsetAndTiling offsetAndTiling = props.getOffsetAndTiling();
            if (offsetAndTiling.Active)
            {
                offsetAndTiling.ApplyValuesTo(propBlock, pivot, spriteArea);
            }

            ColorReplacement repl = props.getColorReplacement();
            if (repl.Active)
            {
                repl.ApplyValuesTo(propBlock, props.getReplacementMaskTexture2D(), spriteArea);
            }


            Blur blur = props.getBlur();
            if (blur.Active)
            {
                blur.ApplyValuesTo(propBlock);
            }

            ColorCorrection colorCorrection = props.getColorCorrection();
            if (colorCorrection.Active)
            {
                colorCorrection.ApplyValuesTo(propBlock, props.getLookUpTexture2D(), props.getCorrectionMaskTexture2D(),
                    spriteArea);
            }


            props.getColorOverlay().ApplyValuesTo(propBlock, true);

            Outline outline = props.getOutline();
            if (outline.Active)
            {
                outline.ApplyValuesTo(propBlock);
            }

            TextureOverlay textureOverlay = props.getTextureOverlay();
            if (textureOverlay.Active)
            {
                textureOverlay.ApplyValuesTo(propBlock, props.getTextureOverlayTexture2D(),
                props.getTextureOverlayMaskTexture2D(), spriteArea);
            }

            props.getDrawOrder().ApplyValuesTo(propBlock);

            props.getBlend().ApplyValuesTo(propBlock, true);
        }

        /// <summary>
        /// Mirrors the block version, but writes into the Image's own material instance and passes
        /// the Image state to the draw-order step. Values for inactive effects are left as the
        /// freshly built material has them.
        /// </summary>
        void ApplyValuesFromPropsToMaterial(IToolkitProperties props, Vector2 pivot, Rect spriteArea, Material material, ImageRendererStatus imageStatus)
        {
            props.getMainTexture().ApplyValuesTo(material, props.getMainTextureSprite(), !RendererType.Image.isSkipMainTextureMaterialRenderer(), true);

            Deformation deformation = props.getDeformation();
            if (deformation.Active)
            {
                deformation.ApplyValuesTo(material, props.getDeformationMapTexture2D(), props.getDeformationMaskTexture2D(),
                    spriteArea);
            }

            OffsetAndTiling offsetAndTiling = props.getOffsetAndTiling();
            if (offsetAndTiling.Active)
            {
                offsetAndTiling.ApplyValuesTo(material, pivot, spriteArea);
            }

            ColorReplacement repl = props.getColorReplacement();
            if (repl.Active)
            {
                repl.ApplyValuesTo(material, props.getReplacementMaskTexture2D(), spriteArea);
            }

            Blur blur = props.getBlur();
            if (blur.Active)
            {
                blur.ApplyValuesTo(material);
            }

            ColorCorrection colorCorrection = props.getColorCorrection();
            if (colorCorrection.Active)
            {
                colorCorrection.ApplyValuesTo(material, props.getLookUpTexture2D(), props.getCorrectionMaskTexture2D(),
                    spriteArea);
            }

            props.getColorOverlay().ApplyValuesTo(material, true);

            Outline outline = props.getOutline();
            if (outline.Active)
            {
                outline.ApplyValuesTo(material);
            }

            TextureOverlay textureOverlay = props.getTextureOverlay();
            if (textureOverlay.Active)
            {
                textureOverlay.ApplyValuesTo(material, props.getTextureOverlayTexture2D(),
                props.getTextureOverlayMaskTexture2D(), spriteArea);
            }

            props.getDrawOrder().ApplyValuesTo(material, imageStatus);

            props.getBlend().ApplyValuesTo(material, true);
        }


        /// <summary>
        /// Static cache shared by every instance and created on first use. No code here removes
        /// entries; an entry whose material was destroyed is rebuilt on its next lookup.
        /// </summary>
        static Dictionary<MaterialRef, Material> MaterialCache = null;

        /// <summary>
        /// Returns a new or cached material resulted of getting props values and switches from a MaterialType
        /// </summary>
        /// <param name="props">Toolkit properties to generate material</param>
        /// <param name="mType">Material type</param>
        /// <param name="assigned">Current Material (if any)</param>
        /// <param name="assignedRef">Current MaterialRef (if any)</param>
        /// <param name="imageStatus">Stores current Image state</param>
        /// <param name="matRef">Returns MaterialRef</param>
        Material getPropertyMaterial(IToolkitProperties props, MaterialType mType, Material assigned, MaterialRef assignedRef, ImageRendererStatus imageStatus, out MaterialRef matRef)
        {
            // Images are not cached because ApplyToImage writes values directly into the material.
            // A shared instance would carry one Image's values into every other Image with the
            // same MaterialRef.
            bool cacheMaterial = !imageStatus.isImage;
            bool reuseMaterial = true && !forceRecreateMaterial;
            reuseMaterial = false;
            // MaterialSet derives the key from the props, the material type and the Image state;
            // equal keys share one cached material.
            matRef = MaterialSet.Instance.getMaterialRef(props, mType, imageStatus);
            if (MaterialCache == null)
            {
                MaterialCache = new Dictionary<MaterialRef, Material>();
            }
            Material cachedmat;
            bool exists = MaterialCache.TryGetValue(matRef, out cachedmat);

            if (!cacheMaterial)
                exists = false;

            // The null check catches cached materials that Unity has already destroyed, so they
            // are rebuilt instead of returned.
            if (!exists || cachedmat == null) //if the material was cached but there is no material reference
            {
                if (reuseMaterial && matRef == assignedRef && assigned != null)
                {
                    cachedmat = assigned;
                }
                else
                {
                    cachedmat = MaterialSet.Instance.BuildMaterial(props, mType, imageStatus, matRef);
                }
                if (cacheMaterial)
                {
                    MaterialCache[matRef] = cachedmat;
                }
            }

            return cachedmat;
        }

        /// <summary>
        /// Builds a text dump of the cache, one "key -&gt; material" line per entry, or a marker
        /// when the cache is missing or empty.
        /// </summary>
        private string getShaderCache()
        {
            string s = "Cache Data:\n";

            if (MaterialCache == null)
                return s + "No Cache Initialized!!";
            bool hasAny = false;

            foreach (MaterialRef mr in MaterialCache.Keys)
            {
                hasAny = true;
                s += mr + " -> " + MaterialCache[mr] + "\n";
            }
            if (!hasAny)
                s += "Empty Cache!!!";

            return s;
        }

        /// <summary>
        /// Iterates from the end so a callback that removes itself during the call does not shift
        /// the entries still to be visited. A null properties argument is what OnDestroy sends.
        /// </summary>
        protected void InvokeSubscribers(IToolkitSource properties, bool update)
        {
            for (var i = toolkitDependants.Count - 1; i >= 0; i--)
            {
                if (toolkitDependants[i] != null)
                    toolkitDependants[i](properties, update);
            }
        }

        /// <summary>
        /// Returns the associated UnityEngine (dependency) object to include this component in the dependency chain
        /// </summary>
        /// <returns></returns>
        public UnityEngine.Object GetObject()
        {
            // Returns the component itself as the dependency object.
            return this;
        }

        /// <summary>
        /// Returns if the dependency object is enabled
        /// </summary>
        /// <returns></returns>
        public bool isEnabled()
        {
            // Reports the component's enabled flag, not whether its GameObject is active.
            return enabled;
        }

    }

}
