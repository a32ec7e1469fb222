// Stand-in for the Unity engine (not Unity's code): shaders, materials, textures, sprites and renderers.
// No renderer or shader compiler is here: these only hold what the toolkit sets, so that it can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> propertyIDs = new Dictionary<string, int>();

        // Answers every name: the shaders themselves are GPU programs of Unity's renderer.
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!propertyIDs.TryGetValue(name, out int id))
                propertyIDs[name] = id = propertyIDs.Count + 1;
            return id;
        }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void Clear() => values.Clear();

        public void SetColor(int nameID, Color value) => values[nameID] = (Vector4)value;
        public void SetVector(int nameID, Vector4 value) => values[nameID] = value;
        public void SetTexture(int nameID, Texture value) => values[nameID] = value;
        public void SetFloat(int nameID, float value) => values[nameID] = value;

        public Vector4 GetVector(int nameID) => values.TryGetValue(nameID, out object v) && v is Vector4 vector ? vector : default;
        public Texture GetTexture(int nameID) => values.TryGetValue(nameID, out object v) ? v as Texture : null;
        public float GetFloat(int nameID) => values.TryGetValue(nameID, out object v) && v is float f ? f : 0f;

        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.values.Clear();
            foreach (KeyValuePair<int, object> pair in values) other.values[pair.Key] = pair.Value;
        }
    }

    public class Material : Object
    {
        readonly MaterialPropertyBlock properties = new MaterialPropertyBlock();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = shader.name; }

        public Shader shader { get; set; }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);

        public void SetColor(int nameID, Color value) => properties.SetColor(nameID, value);
        public void SetVector(int nameID, Vector4 value) => properties.SetVector(nameID, value);
        public void SetTexture(int nameID, Texture value) => properties.SetTexture(nameID, value);
        public void SetFloat(int nameID, float value) => properties.SetFloat(nameID, value);

        public Vector4 GetVector(int nameID) => properties.GetVector(nameID);
        public Texture GetTexture(int nameID) => properties.GetTexture(nameID);
        public float GetFloat(int nameID) => properties.GetFloat(nameID);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's corner.</summary>
        public Vector2 pivot { get; private set; }

        /// <param name="pivot">Normalized, (0.5, 0.5) is the centre.</param>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class Renderer : Component
    {
        protected Material[] materials = new Material[1];
        // the renderer's own block stands at -1, the per-material ones at their slot.
        readonly Dictionary<int, MaterialPropertyBlock> blocks = new Dictionary<int, MaterialPropertyBlock>();

        public Material sharedMaterial
        {
            get => materials.Length > 0 ? materials[0] : null;
            set => materials[0] = value;
        }

        public Material[] sharedMaterials
        {
            get => (Material[])materials.Clone();
            set => materials = (Material[])value.Clone();
        }

        /// <summary>
        /// The list is appended to here, whereas Unity clears it before filling it.
        /// </summary>
        public void GetSharedMaterials(List<Material> m) => m.AddRange(materials);

        public void SetPropertyBlock(MaterialPropertyBlock properties) => SetPropertyBlock(properties, -1);

        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            if (!blocks.TryGetValue(materialIndex, out MaterialPropertyBlock stored))
                blocks[materialIndex] = stored = new MaterialPropertyBlock();
            // A null block throws here, while Unity takes null to clear the stored one.
            properties.CopyTo(stored);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest) => GetPropertyBlock(dest, -1);

        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex)
        {
            if (blocks.TryGetValue(materialIndex, out MaterialPropertyBlock stored)) stored.CopyTo(dest);
            else dest.Clear();
        }
    }

    public class SpriteRenderer : Renderer
    {
        public SpriteRenderer() { materials[0] = new Material(Shader.Find("Sprites/Default")); }

        public Sprite sprite { get; set; }
    }

    public class ParticleSystem : Component { }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderer() { materials = new Material[2]; }
    }

    public class CanvasRenderer : Component
    {
        public bool cullTransparentMesh { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
        // No render pipeline asset is set here.
        public static ScriptableObject renderPipelineAsset => null;
    }
}
