/*
 * Tests pin down how profile property groups turn into material ids, name keys, keywords and
 * render states, through MaterialSet and each group's getID, PrepareMaterial and ApplyValuesTo.
 * Each fact builds its own profiles with ScriptableObject.CreateInstance; the expected numbers
 * follow from the groups' index tables, such as DrawOrder's 1 + interaction * 2 + ZWrite.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TORRIREX.SpriteToolkit.Tests
{
    public class MaterialRules
    {
        /// <summary>
        /// Only whether a mask is null matters to the mask-based ids, so one small shared texture
        /// serves every masked group.
        /// </summary>
        static readonly Texture2D mask = new Texture2D(4, 4);

        /// <summary>
        /// Turns every group on, adding a mask wherever a group has a masked variant.
        /// OffsetAndTiling gets id 1 + 1 + 2 = 4 (key "osm"), DrawOrder VisibleOutsideMask with
        /// ZWrite gets 1 + 2 * 2 + 1 = 6 (key "moz"), and Blend Screen gets 4 (key "bs").
        /// </summary>
        static SpriteToolkitProfile EveryGroupOn()
        {
            var profile = ScriptableObject.CreateInstance<SpriteToolkitProfile>();
            profile.mainTexture = new MainTexture { Active = true };
            profile.offsetAndTiling = new OffsetAndTiling { Active = true, SetMargins = true, MeshSize = 2f };
            profile.deformation = new Deformation { Active = true };
            profile.deformationMask = mask;
            profile.blur = new Blur { Active = true, Quality = Blur.BlurQuality.High, Type = Blur.BlurType.Motion };
            profile.colorReplacement = new ColorReplacement { Active = true, Method = ColorReplacement.SelectionMethod.Mask };
            // An object initializer leaves unset fields at zero, so the ranges, gamma and contrast
            // are given here.
            profile.colorCorrection = new ColorCorrection { Active = true, Input = new MinMax(0f, 255f), Output = new MinMax(0f, 255f), Gamma = 1f, Contrast = 1f };
            profile.correctionMask = mask;
            profile.colorOverlay = new ColorOverlay { Active = true };
            profile.outline = new Outline { Active = true, Position = Outline.OutlinePosition.Inside, Quality = Outline.OutlineQuality.High };
            profile.textureOverlay = new TextureOverlay { Active = true };
            profile.textureOverlayMaskTexture = mask;
            profile.mask = new DrawOrder { Active = true, Interaction = DrawOrder.MaskInteraction.VisibleOutsideMask, ZWrite = true };
            profile.blend = new Blend { Active = true, Mode = Blend.BlendMode.Screen };
            return profile;
        }

        [Fact]
        public void MaterialRefGivesEachGroupItsDigitAndTheNameFitsWithEveryGroupOn()
        {
            MaterialSet set = MaterialSet.Instance;
            SpriteToolkitProfile profile = ScriptableObject.CreateInstance<SpriteToolkitProfile>();
            // An empty profile yields different refs for the Unlit and Lit types.
            Assert.Equal(new MaterialRef(0, -1), set.getMaterialRef(profile, MaterialType.Unlit, ImageRendererStatus.Empty));
            Assert.Equal(new MaterialRef(0, -2), set.getMaterialRef(profile, MaterialType.Lit, ImageRendererStatus.Empty));

            profile = EveryGroupOn();
            MaterialRef unlit = set.getMaterialRef(profile, MaterialType.Unlit, ImageRendererStatus.Empty);
            Assert.Equal(new MaterialRef(26072624, 641), unlit);
            Assert.Equal(642, set.getMaterialRef(profile, MaterialType.Lit, ImageRendererStatus.Empty).paramsRef);

            Material material = set.BuildMaterial(profile, MaterialType.Unlit, ImageRendererStatus.Empty, unlit);
            // The name holds the masked overlay's "tm", DrawOrder's "moz" and Blend's "bs".
            // Deformation with a mask takes index 1, so DEFORMATION_MASKED is enabled.
            Assert.Equal("26072624:641 Sprite-Unlit (cosmdmb6cmcm2o6tmmozbs)", material.name);
            Assert.True(material.IsKeywordEnabled("COLOR_CORRECTION_MASKED_GRD"));
            Assert.True(material.IsKeywordEnabled("DEFORMATION_MASKED"));
        }

        [Fact]
        public void ColorCorrectionIdFollowsLookUpLevelsGradeAndMask()
        {
            var lookUp = new Texture2D(256, 16);
            ColorCorrection correction = ColorCorrection.Unmodified;
            // An inactive group gives 0 even when a look-up texture and a mask are supplied.
            Assert.Equal(0, correction.getID(lookUp, mask));

            correction.Active = true;
            Assert.Equal(2, correction.getID(null, null));
            correction.LookUpContribution = 1f;
            Assert.Equal(1, correction.getID(lookUp, null));
            Assert.Equal(2, correction.getID(null, null));
            correction.LookUpContribution = 0f;
            correction.Gamma = 2f;
            Assert.Equal(3, correction.getID(lookUp, null));
            correction.HueShift = 30f;
            Assert.Equal(4, correction.getID(lookUp, null));
            // Adding a mask moves the id from 4 to 9 with the same settings.
            Assert.Equal(9, correction.getID(lookUp, mask));
            correction.LookUpContribution = 1f;
            Assert.Equal(5, correction.getID(lookUp, null));
        }

        /// <summary>
        /// Applies a replacement to a fresh material over the unit rect and reads back the hue
        /// window and its flip flag.
        /// </summary>
        static Vector4 HueRangeOf(float targetHue, MinMax hueRange, out float flip)
        {
            var replacement = ColorReplacement.Unmodified;
            replacement.TargetColor = Color.HSVToRGB(targetHue, 1f, 1f);
            replacement.HueRange = hueRange;
            var material = new Material(Shader.Find("Sprites/Sprite-Unlit-Adjusted"));
            replacement.ApplyValuesTo(material, null, new Rect(0f, 0f, 1f, 1f));
            flip = material.GetVector(Shader.PropertyToID("_ReplacementParams3")).x;
            return material.GetVector(Shader.PropertyToID("_ReplacementParams1"));
        }

        /// <summary>
        /// The expected values fit target hue plus range, widened by 0.001 on each side and wrapped
        /// into 0..1. A window that crosses zero has a low bound above its high bound and sets the
        /// flip flag to 1.
        /// </summary>
        [Fact]
        public void ColorReplacementHueRangeWrapsPastZeroAndOne()
        {
            Vector4 range = HueRangeOf(0f, new MinMax(-0.1f, 0.1f), out float flip);
            Assert.Equal(0.899f, range.x, 3);
            Assert.Equal(0.101f, range.y, 3);
            Assert.Equal(1f, flip);

            // Target 0.9 with range 0..0.2 gives 0.899..1.101, and wrapping yields the same window
            // as the first case.
            range = HueRangeOf(0.9f, new MinMax(0f, 0.2f), out flip);
            Assert.Equal(0.899f, range.x, 3);
            Assert.Equal(0.101f, range.y, 3);
            Assert.Equal(1f, flip);

            // Target 0.95 with range 0.1..0.2 gives 1.049..1.151. Both bounds wrap, so they stay
            // ordered and flip is 0.
            range = HueRangeOf(0.95f, new MinMax(0.1f, 0.2f), out flip);
            Assert.Equal(0.049f, range.x, 3);
            Assert.Equal(0.151f, range.y, 3);
            Assert.Equal(0f, flip);

            // A full -1..1 range is not wrapped, keeping -0.001..1.001.
            range = HueRangeOf(0.5f, new MinMax(-1f, 1f), out flip);
            Assert.Equal(-0.001f, range.x, 3);
            Assert.Equal(1.001f, range.y, 3);
        }

        [Fact]
        public void NewGroupsIdsAndRenderStates()
        {
            var offset = OffsetAndTiling.Unmodified;
            offset.Active = true;
            Assert.Equal(1, offset.getID());
            offset.SetMargins = true;
            Assert.Equal(2, offset.getID());

            // A maskable Image makes DrawOrder treat the interaction as None, giving 1 + 0 + 0 = 1
            // instead of 3.
            var image = new GameObject("rules").AddComponent<Image>();
            var drawOrder = new DrawOrder { Active = true, Interaction = DrawOrder.MaskInteraction.VisibleInsideMask };
            Assert.Equal(3, drawOrder.getID(ImageRendererStatus.Empty));
            Assert.Equal(1, drawOrder.getID(new ImageRendererStatus(image)));
            image.maskable = false;
            Assert.Equal(3, drawOrder.getID(new ImageRendererStatus(image)));

            var profile = ScriptableObject.CreateInstance<SpriteToolkitProfile>();
            profile.mask = drawOrder;
            profile.blend = new Blend { Active = true, Mode = Blend.BlendMode.Additive };
            // DrawOrder index 2 selects StencilComparisons[1] = 4. Additive selects destination
            // factor 1. The source factor is 5 for Lit and 1 for Unlit.
            Material lit = MaterialSet.Instance.BuildMaterial(profile, MaterialType.Lit, ImageRendererStatus.Empty, default);
            Material unlit = MaterialSet.Instance.BuildMaterial(profile, MaterialType.Unlit, ImageRendererStatus.Empty, default);
            Assert.Equal(4f, lit.GetFloat(Shader.PropertyToID("_StencilComp")));
            Assert.Equal(1f, lit.GetFloat(Shader.PropertyToID("_DstBlend")));
            Assert.Equal(5f, lit.GetFloat(Shader.PropertyToID("_SrcBlend")));
            Assert.Equal(1f, unlit.GetFloat(Shader.PropertyToID("_SrcBlend")));
        }
    }
}
