// Stand-in for the Unity engine (not Unity's code): the UI Image, which holds what the toolkit sets on it.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Material material { get; set; }
        public bool maskable { get; set; } = true;
        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();
    }
}
