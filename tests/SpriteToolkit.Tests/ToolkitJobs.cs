/*
 * Xunit tests for the SpriteToolkit component, plus helpers that ReferenceJobs also uses. Each
 * test creates a renderer or a UI Image in code, attaches the toolkit, assigns effect structs such
 * as Blur, and asserts at once on shader, keywords, material identity and values. For
 * SpriteRenderer and ParticleSystemRenderer, values are read from a MaterialPropertyBlock. For an
 * Image, they are read from its material, which the tests expect to be a per-image instance
 * replaced on each change. Turning effects off, or disabling, destroying or redirecting the
 * toolkit, is expected to restore MaterialSet's default unlit material, or null for an Image.
 */
using TORRIREX.SpriteToolkit;
using UnityEngine;
using Xunit;

// The toolkit keeps static caches (materials, the MaterialSet), as it does in Unity's single main thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORRIREX.SpriteToolkit.Tests
{
    public class ToolkitJobs
    {
        /// <summary>
        /// Property id for "_Blur"; the tests read its x component as the blur size.
        /// </summary>
        internal static readonly int BlurID = Shader.PropertyToID("_Blur");

        internal static SpriteRenderer NewSpriteRenderer(string name)
        {
            return new GameObject(name).AddComponent<SpriteRenderer>();
        }

        /// <summary>
        /// An index of -1 reads the block set for the whole renderer. A non-negative index reads
        /// the block for that material slot, as J3 does for slots 0 and 1.
        /// </summary>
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

            // Changing only the size must keep the same shared material, because the new value
            // goes to the property block rather than into a new material.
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

            // Redirecting the output hands the sprite renderer back its default. The image gets
            // its own material, with size 2 written into the material itself.
            toolkit.DestinationRenderer = image;

            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, renderer.sharedMaterial);
            Assert.True(image.material.IsKeywordEnabled("BLUR_LOW"));
            Assert.Equal(2f, image.material.GetVector(BlurID).x);
        }

        [Fact]
        public void J2_ImageGetsItsOwnAdjustedMaterialAndNullWhenNothingIsActive()
        {
            var image = new GameObject("J2").AddComponent<UnityEngine.UI.Image>();
            var toolkit = image.gameObject.AddComponent<SpriteToolkit>();

            toolkit.blur = new Blur { Active = true, Size = 3f };
            Material first = image.material;
            Assert.Equal("Sprites/Sprite-Unlit-Adjusted", first.shader.name);
            Assert.Equal(3f, first.GetVector(BlurID).x);

            // Every change on an Image creates a new material and destroys the old one; Unity's
            // overloaded == treats a destroyed object as null, which the check on first relies on.
            toolkit.blur = new Blur { Active = true, Size = 4f };
            Assert.NotSame(first, image.material);
            Assert.True(first == null, "the replaced material is destroyed");
            Assert.Equal(4f, image.material.GetVector(BlurID).x);

            Material second = image.material;
            toolkit.blur = new Blur { Active = false };
            Assert.Null(image.material);
            Assert.True(second == null, "the material left behind is destroyed");
        }

        [Fact]
        public void J3_TwoSlotRendererTakesTheChosenSlotsAndMaterialTypes()
        {
            var particles = new GameObject("J3");
            particles.AddComponent<ParticleSystem>();
            var renderer = particles.AddComponent<ParticleSystemRenderer>();
            var toolkit = particles.AddComponent<SpriteToolkit>();
            // Secondary targets slot 1 only, so slot 0 must keep the default unlit material.
            toolkit.MaterialSlot = MaterialSlot.Secondary;

            toolkit.blur = new Blur { Active = true, Size = 2f };
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, renderer.sharedMaterials[0]);
            Assert.Equal("Sprites/Sprite-Unlit-Adjusted", renderer.sharedMaterials[1].shader.name);
            Assert.Equal(2f, BlockOf(renderer, 1).GetVector(BlurID).x);

            // With Both, slot 0 keeps the unlit adjusted shader and slot 1 switches to the lit
            // one; the size 2 set earlier must now also appear in slot 0's block.
            toolkit.SecondaryMaterialType = MaterialType.Lit;
            toolkit.MaterialSlot = MaterialSlot.Both;
            Assert.Equal("Sprites/Sprite-Unlit-Adjusted", renderer.sharedMaterials[0].shader.name);
            Assert.Equal("Universal2D/Sprite-Lit-Adjusted", renderer.sharedMaterials[1].shader.name);
            Assert.True(renderer.sharedMaterials[1].IsKeywordEnabled("BLUR_LOW"));
            Assert.Equal(2f, BlockOf(renderer, 0).GetVector(BlurID).x);
        }

        [Fact]
        public void J6_ResetAndSetKeepTheActiveStateAndSettersClamp()
        {
            var toolkit = NewSpriteRenderer("J6").gameObject.AddComponent<SpriteToolkit>();
            var profile = ScriptableObject.CreateInstance<SpriteToolkitProfile>();
            // The chained assignment gives the toolkit and the profile the same starting Blur with
            // size 3.
            toolkit.blur = profile.blur = new Blur { Active = true, Size = 3f };

            // Resetting restores Size to Blur.Unmodified while leaving Active true on both
            // objects.
            toolkit.resetBlur();
            profile.resetBlur();
            Assert.Equal(Blur.Unmodified.Size, toolkit.blur.Size);
            Assert.True(toolkit.blur.Active && profile.blur.Active);
            Assert.Equal(Blur.Unmodified.Size, profile.blur.Size);

            // The argument has Active false, yet both objects are expected to stay active and take
            // only the size 7.
            toolkit.setBlurValues(new Blur { Active = false, Size = 7f });
            profile.setBlurValues(new Blur { Active = false, Size = 7f });
            Assert.True(toolkit.blur.Active && profile.blur.Active);
            Assert.Equal(7f, toolkit.blur.Size);
            Assert.Equal(7f, profile.blur.Size);

            // The setters clamp: a strength of (5, -5) becomes (1, -1), and a hue shift of 400
            // becomes 180.
            toolkit.deformation = new Deformation { Active = true, Strength = new Vector2(5f, -5f) };
            profile.colorCorrection = new ColorCorrection { HueShift = 400f };
            Assert.Equal(1f, toolkit.deformation.Strength.x);
            Assert.Equal(-1f, toolkit.deformation.Strength.y);
            Assert.Equal(180f, profile.colorCorrection.HueShift);
        }

        [Fact]
        public void J8_DisablingOrDestroyingGivesTheDefaultBackAndResetMaterialAppliesAgain()
        {
            SpriteRenderer renderer = NewSpriteRenderer("J8");
            var toolkit = renderer.gameObject.AddComponent<SpriteToolkit>();
            toolkit.blur = new Blur { Active = true };
            Material adjusted = renderer.sharedMaterial;
            SpriteRenderer followerRenderer = NewSpriteRenderer("J8 follower");
            var follower = followerRenderer.gameObject.AddComponent<SpriteToolkitReference>();
            // The follower mirrors the toolkit, so ResetMaterial and the destruction below must
            // reach its renderer too.
            follower.Component = toolkit;

            toolkit.enabled = false;
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, renderer.sharedMaterial);
            toolkit.enabled = true;
            Assert.Same(adjusted, renderer.sharedMaterial);

            // Clearing the material from outside does not trigger a refresh; ResetMaterial
            // reapplies the same adjusted material to the renderer and to the follower.
            renderer.sharedMaterial = null;
            toolkit.ResetMaterial();
            Assert.Same(adjusted, renderer.sharedMaterial);
            Assert.Same(adjusted, followerRenderer.sharedMaterial);

            // Destroying the toolkit must reset both renderers and leave the follower pointing at
            // nothing.
            Object.DestroyImmediate(toolkit);
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, renderer.sharedMaterial);
            Assert.Null(follower.Component);
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, followerRenderer.sharedMaterial);
        }
    }
}
