using TORRIREX.SpriteToolkit;
using UnityEngine;
using Xunit;

// The toolkit keeps static caches (materials, the MaterialSet), as it does in Unity's single main thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORRIREX.SpriteToolkit.Tests
{
    public class ToolkitJobs
    {
        internal static readonly int BlurID = Shader.PropertyToID("_Blur");

        internal static SpriteRenderer NewSpriteRenderer(string name)
        {
            return new GameObject(name).AddComponent<SpriteRenderer>();
        }

        internal static MaterialPropertyBlock BlockOf(Renderer renderer, int index = -1)
        {
            var block = new MaterialPropertyBlock();
            if (index < 0) renderer.GetPropertyBlock(block);
            else renderer.GetPropertyBlock(block, index);
            return block;
        }

        [Fact]
        public void J1_SpriteRendererGetsTheAdjustedMaterialAndTheDefaultBack()
        {
            SpriteRenderer renderer = NewSpriteRenderer("J1");
            var toolkit = renderer.gameObject.AddComponent<SpriteToolkit>();

            toolkit.blur = new Blur { Active = true, Size = 3f };

            Material adjusted = renderer.sharedMaterial;
            Assert.Equal("Sprites/Sprite-Unlit-Adjusted", adjusted.shader.name);
            Assert.True(adjusted.IsKeywordEnabled("BLUR_LOW"));
            Assert.Contains("b1", adjusted.name);
            Assert.Equal(3f, BlockOf(renderer).GetVector(BlurID).x);

            toolkit.blur = new Blur { Active = true, Size = 5f };
            Assert.Same(adjusted, renderer.sharedMaterial);

            toolkit.blur = new Blur { Active = false };
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, renderer.sharedMaterial);
        }

        [Fact]
        public void J7_ChangingTheDestinationRendererGivesTheOldOneTheDefaultBack()
        {
            SpriteRenderer renderer = NewSpriteRenderer("J7");
            var toolkit = renderer.gameObject.AddComponent<SpriteToolkit>();
            toolkit.blur = new Blur { Active = true, Size = 2f };
            var image = new GameObject("J7 image").AddComponent<UnityEngine.UI.Image>();

            toolkit.DestinationRenderer = image;

            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, renderer.sharedMaterial);
            Assert.True(image.material.IsKeywordEnabled("BLUR_LOW"));
            Assert.Equal(2f, image.material.GetVector(BlurID).x);
        }
    }
}
