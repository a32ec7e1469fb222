/*
 * Lazily loads a single MaterialSet asset from Resources and uses it to give sprites materials.
 * getMaterialRef encodes the effects and parameters a toolkit uses into a MaterialRef. When
 * nothing is adjusted, BuildMaterial returns one of the two shared default materials. Otherwise it
 * creates a new material on the adjusted shader, and each effect's PrepareMaterial sets keywords
 * and textures and adds to the material's name.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;

namespace TORRIREX.SpriteToolkit
{
    public class MaterialSet : ScriptableObject
    {
        private static MaterialSet _instance;
        private static bool _instantiated;
        private const string Renderer2DName = "2DRenderer";
        public Material defaultUnlitMaterial;
        public Material defaultLitMaterial;
        public Texture2D emptyTexture;
        public Texture2D emptyDeformationMap;
        public Texture2D emptyMask;
        public Texture2D neutralLookUp;
        /// <summary>
        /// The three arrays are indexed by the integer value of MaterialType, so entries at the
        /// same position belong together: base shader, adjusted shader and name prefix.
        /// </summary>
        private static string[] baseShaders = new string[]
        {
            "Sprites/Default",
            "Universal Render Pipeline/2D/Sprite-Lit-Default"
        };
        private static string[] adjustedShaders = new string[]
        {
            "Sprites/Sprite-Unlit-Adjusted",
            "Universal2D/Sprite-Lit-Adjusted"
        };
        private static string[] builtShaderNames = new string[]
        {
            "Sprite-Unlit",
            "Sprite-Lit"
        };
        /// <summary>
        /// Shared by every BuildMaterial call and cleared at its start; with a maximum capacity of
        /// 50, an Append that would pass 50 characters throws.
        /// </summary>
        private static StringBuilder sb = new StringBuilder(50, 50);
        private const string material_name_separator = " (c";
        private const string material_name_suffix = ")";

        /// <summary>
        /// Loads the asset named after the type from a Resources folder on first use.
        /// _instantiated, not a null check, records that a load was tried, so a missing asset is
        /// logged once and null is returned from then on.
        /// </summary>
        public static MaterialSet Instance
        {
            get
            {
                if (MaterialSet._instantiated)
                    return MaterialSet._instance;
                string name = typeof(MaterialSet).Name;
                MaterialSet instance = Resources.Load<MaterialSet>(name);
                if (instance == null)
                {
                    Debug.LogError("Could not find a Scriptable Object with the name: " + name + " on the Resources folder.");
                    MaterialSet._instance = null;
                }
                else
                {
                    MaterialSet._instance = instance;
                }
                MaterialSet._instantiated = true;
                return MaterialSet._instance;
            }
        }

        /// <summary>
        /// Forces the first load, so any missing-asset error shows now and not on the first
        /// material request.
        /// </summary>
        public static void BuildInstance()
        {
           _ = MaterialSet.Instance;
        }

        /// <summary>
        /// Clears the cache so the next Instance access loads the asset again.
        /// </summary>
        private void OnDestroy()
        {
            MaterialSet._instantiated = false;
            MaterialSet._instance = null;
        }

        private static bool is2DRendererActive()
        {
            Debug.Log(GraphicsSettings.renderPipelineAsset.GetType().Name);
            return GraphicsSettings.renderPipelineAsset.GetType().Name.Contains(MaterialSet.Renderer2DName);
        }

        /// <summary>
        /// With no adjustment active, effectsRef stays 0 and paramsRef is -1 for Unlit or -2
        /// otherwise, so every unadjusted renderer of a type shares one key. Otherwise each
        /// effect's id is scaled by a running place value (1, 10, 100, then multiplied by each
        /// IDDigits) and summed. Example: offset id 1 and deformation id 2 give 1 + 20 = 21.
        /// </summary>
        public MaterialRef getMaterialRef(
          IToolkitProperties props,
          MaterialType mType,
          ImageRendererStatus imageStatus)
        {
            MaterialRef materialRef = new MaterialRef(0, 0);
            if (props.isSomeAdjustmentActive())
            {
                int place = 1;
                materialRef.effectsRef += props.getOffsetAndTiling().getID() * place;
                place *= 10;
                materialRef.effectsRef += props.getDeformation().getID(props.getDeformationMaskTexture2D()) * place;
                place *= 10;
                materialRef.effectsRef += props.getBlur().getID() * place;
                place *= Blur.IDDigits;
                materialRef.effectsRef += props.getColorReplacement().getID() * place;
                place *= ColorReplacement.IDDigits;
                materialRef.effectsRef += props.getColorCorrection().getID(props.getLookUpTexture2D(), props.getCorrectionMaskTexture2D()) * place;
                place *= ColorCorrection.IDDigits;
                materialRef.effectsRef += props.getOutline().getID() * place;
                place *= Outline.IDDigits;
                materialRef.effectsRef += props.getTextureOverlay().getID(props.getTextureOverlayMaskTexture2D()) * place;
                // paramsRef holds the material type in its units (1 for Unlit, 2 otherwise), plus
                // blend id times 10 and draw-order id times 100. Example: a Lit material with
                // blend id 3 and draw-order id 1 gives 2 + 30 + 100 = 132.
                materialRef.paramsRef = mType != MaterialType.Unlit ? 2 : 1;
                place = 10;
                materialRef.paramsRef += props.getBlend().getID() * place;
                place *= 10;
                materialRef.paramsRef += props.getDrawOrder().getID(imageStatus) * place;
            }
            else
            {
                materialRef.paramsRef = mType != MaterialType.Unlit ? -2 : -1;
            }
            return materialRef;
        }

        /// <summary>
        /// When nothing is adjusted, returns the asset's own default material, so a change made to
        /// that result reaches every renderer using it. Otherwise it creates a new Material on each
        /// call. matRef only feeds the name prefix and is not checked against props.
        /// </summary>
        public Material BuildMaterial(
          IToolkitProperties props,
          MaterialType mType,
          ImageRendererStatus imageStatus,
          MaterialRef matRef)
        {
            if (!props.isSomeAdjustmentActive())
            {
                switch (mType)
                {
                    case MaterialType.Unlit:
                        return this.defaultUnlitMaterial;
                    case MaterialType.Lit:
                        return this.defaultLitMaterial;
                    default:
                        return this.defaultUnlitMaterial;
                }
            }
            else
            {
                int index = (int)mType;
                Material material = new Material(Shader.Find(MaterialSet.baseShaders[index]));
                material.shader = Shader.Find(MaterialSet.adjustedShaders[index]);
                MaterialSet.sb.Clear();
                MaterialSet.sb.Append(MaterialSet.builtShaderNames[index]);
                MaterialSet.sb.Append(MaterialSet.material_name_separator);
                string nameKey;
                // Each effect's PrepareMaterial sets its keywords and textures on the new
                // material. Its key is appended only when it returns true, in this fixed order, so
                // equal settings give equal names.
                if (props.getOffsetAndTiling().PrepareMaterial(material, out nameKey))
                    MaterialSet.sb.Append(nameKey);
                if (props.getDeformation().PrepareMaterial(material, props.getDeformationMaskTexture2D(), out nameKey))
                    MaterialSet.sb.Append(nameKey);
                if (props.getBlur().PrepareMaterial(material, out nameKey))
                    MaterialSet.sb.Append(nameKey);
                if (props.getColorReplacement().PrepareMaterial(material, out nameKey))
                    MaterialSet.sb.Append(nameKey);
                if (props.getColorCorrection().PrepareMaterial(material, props.getLookUpTexture2D(), props.getCorrectionMaskTexture2D(), out nameKey))
                    MaterialSet.sb.Append(nameKey);
                if (props.getOutline().PrepareMaterial(material, out nameKey))
                    MaterialSet.sb.Append(nameKey);
                if (props.getTextureOverlay().PrepareMaterial(material, props.getTextureOverlayMaskTexture2D(), out nameKey))
                    MaterialSet.sb.Append(nameKey);
                if (props.getDrawOrder().PrepareMaterial(material, imageStatus, out nameKey))
                    MaterialSet.sb.Append(nameKey);
                if (props.getBlend().PrepareMaterial(material, mType, out nameKey))
                    MaterialSet.sb.Append(nameKey);
                MaterialSet.sb.Append(MaterialSet.material_name_suffix);
                // Example: for Unlit, if only a look-up color correction with no mask returns
                // true, the name is "Sprite-Unlit (ccc10.0)"; the next line then puts the matRef
                // text and a space in front.
                material.name = MaterialSet.sb.ToString();
                material.name = matRef.ToString() + " " + material.name;
                return material;
            }
        }
    }
}
