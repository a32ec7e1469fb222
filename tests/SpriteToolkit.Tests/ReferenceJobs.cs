/*
 * Xunit tests checking that SpriteToolkitReference components copy adjustments onto their own
 * sprite renderers, either from a shared profile asset or from a chain of components. Each test
 * uses the renderer helpers from ToolkitJobs, brought in by the static using. It sets fields and
 * asserts right away on materials and property blocks, so the tests expect every change to apply
 * as soon as it is assigned. When the source is destroyed or disabled, the tests expect the
 * default unlit material to come back.
 */
using UnityEngine;
using Xunit;
using static TORRIREX.SpriteToolkit.Tests.ToolkitJobs;

namespace TORRIREX.SpriteToolkit.Tests
{
    public class ReferenceJobs
    {
        /// <summary>
        /// Builds a sprite renderer through the shared helper and attaches a reference to it; the
        /// renderer comes back through the out parameter so the test can inspect its material and
        /// property block.
        /// </summary>
        static SpriteToolkitReference NewReference(string name, out SpriteRenderer renderer)
        {
            renderer = NewSpriteRenderer(name);
            return renderer.gameObject.AddComponent<SpriteToolkitReference>();
        }

        [Fact]
        public void J4_ProfileReachesEveryReferenceAndItsDestructionResetsThem()
        {
            var profile = ScriptableObject.CreateInstance<SpriteToolkitProfile>();
            var first = NewReference("J4 first", out SpriteRenderer firstRenderer);
            var second = NewReference("J4 second", out SpriteRenderer secondRenderer);
            // Both references point at the same profile, so a single assignment on the profile has
            // to reach both renderers.
            foreach (var reference in new[] { first, second })
            {
                reference.Source = ToolkitSource.ProfileAsset;
                reference.ToolkitProfile = profile;
            }

            // The keyword is checked on the first renderer and the size on the second renderer's
            // property block, covering both outputs of one change.
            profile.blur = new Blur { Active = true, Size = 6f };
            Assert.True(firstRenderer.sharedMaterial.IsKeywordEnabled("BLUR_LOW"));
            Assert.Equal(6f, BlockOf(secondRenderer).GetVector(BlurID).x);

            // DestroyImmediate makes the destruction take effect before the asserts that follow.
            Object.DestroyImmediate(profile);
            Assert.Null(first.ToolkitProfile);
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, firstRenderer.sharedMaterial);
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, secondRenderer.sharedMaterial);
        }

        [Fact]
        public void J5_ChainFollowsTheToolkitUndoesCyclesAndFallsBackWhenDisabled()
        {
            var toolkit = NewSpriteRenderer("J5 toolkit").gameObject.AddComponent<SpriteToolkit>();
            var middle = NewReference("J5 middle", out _);
            var last = NewReference("J5 last", out SpriteRenderer lastRenderer);
            // This builds the chain last → middle → toolkit, so the toolkit's blur must travel two
            // hops to reach the last renderer.
            middle.Component = toolkit;
            last.Component = middle;

            toolkit.blur = new Blur { Active = true, Size = 5f };
            Assert.Equal(5f, BlockOf(lastRenderer).GetVector(BlurID).x);

            // Disabling the middle link breaks the chain, so the last renderer falls back;
            // re-enabling it must restore the adjusted material.
            middle.enabled = false;
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, lastRenderer.sharedMaterial);
            middle.enabled = true;
            Assert.True(lastRenderer.sharedMaterial.IsKeywordEnabled("BLUR_LOW"));
            toolkit.enabled = false;
            Assert.Same(MaterialSet.Instance.defaultUnlitMaterial, lastRenderer.sharedMaterial);

            // Last already follows middle, so this would close a loop; the assignment is expected
            // to be refused and leave middle with no component.
            middle.Component = last;
            Assert.Null(middle.Component);
        }
    }
}
