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
        private static StringBuilder sb = new StringBuilder(50, 50);
        private const string material_name_separator = " (c";
        private const string material_name_suffix = ")";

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

        public static void BuildInstance()
        {
           _ = MaterialSet.Instance;
        }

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

        public MaterialRef getMaterialRef(
          IToolkitProperties props,
          MaterialType mType,
          ImageRendererStatus imageStatus)
        {
            MaterialRef materialRef = new MaterialRef(0, 0);
            if (props.isSomeAdjustmentActive())
            {
                int num1 = 1;
                materialRef.effectsRef += props.getOffsetAndTiling().getID() * num1;
                int num2 = num1 * 10;
                materialRef.effectsRef += props.getDeformation().getID(props.getDeformationMaskTexture2D()) * num2;
                int num3 = num2 * 10;
                materialRef.effectsRef += props.getBlur().getID() * num3;
                int num4 = num3 * 10;
                materialRef.effectsRef += props.getColorReplacement().getID() * num4;
                int num5 = num4 * 10;
                materialRef.effectsRef += props.getColorCorrection().getID(props.getLookUpTexture2D(), props.getCorrectionMaskTexture2D()) * num5;
                int num6 = num5 * 100;
                materialRef.effectsRef += props.getOutline().getID() * num6;
                int num7 = num6 * 10;
                materialRef.effectsRef += props.getTextureOverlay().getID(props.getTextureOverlayMaskTexture2D()) * num7;
                materialRef.paramsRef = mType != MaterialType.Unlit ? 2 : 1;
                int num9 = 10;
                materialRef.paramsRef += props.getBlend().getID() * num9;
                int num10 = num9 * 10;
                materialRef.paramsRef += props.getDrawOrder().getID(imageStatus) * num10;
            }
            else
            {
                materialRef.paramsRef = mType != MaterialType.Unlit ? -2 : -1;
            }
            return materialRef;
        }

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
                material.name = MaterialSet.sb.ToString();
                material.name = matRef.ToString() + " " + material.name;
                return material;
            }
        }
    }
}
