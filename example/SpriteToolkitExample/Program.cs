// Does the host's part that Unity would do (create the objects, add the components), then uses the toolkit as a script would.
using System;
using TORRIREX.SpriteToolkit;
using UnityEngine;
using UnityEngine.UI;

// Sets up a sprite renderer carrying the toolkit and a UI Image driven through a profile asset. It
// then edits effect groups on each and prints the resulting materials, keywords and values.
var texture = new Texture2D(64, 64);
Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
var hero = new GameObject("Hero");
var spriteRenderer = hero.AddComponent<SpriteRenderer>();
spriteRenderer.sprite = sprite;
var toolkit = hero.AddComponent<SpriteToolkit>();

// Each group is read into a local, edited, then assigned back as a whole; the outline below
// follows the same pattern.
ColorCorrection correction = toolkit.colorCorrection;
correction.Active = true;
correction.HueShift = 90f;
toolkit.colorCorrection = correction;
Outline outline = toolkit.outline;
outline.Active = true;
outline.Color = new Color(1f, 0.5f, 0f);
toolkit.outline = outline;

// Shader keywords are read from the shared material, while the per-renderer values come back
// through a filled property block.
Material material = spriteRenderer.sharedMaterial;
var block = new MaterialPropertyBlock();
spriteRenderer.GetPropertyBlock(block);
Console.WriteLine($"Sprite renderer: {material.name}");
Console.WriteLine($"  COLOR_CORRECTION_GRD on: {material.IsKeywordEnabled("COLOR_CORRECTION_GRD")}, OUTLINE_OUT_LOW on: {material.IsKeywordEnabled("OUTLINE_OUT_LOW")}");
Console.WriteLine($"  _HSVC {block.GetVector(Shader.PropertyToID("_HSVC"))}, _OutlineColor {block.GetVector(Shader.PropertyToID("_OutlineColor"))}");

var profile = ScriptableObject.CreateInstance<SpriteToolkitProfile>();
var badge = new GameObject("Badge");
var image = badge.AddComponent<Image>();
image.sprite = sprite;
var reference = badge.AddComponent<SpriteToolkitReference>();
reference.Source = ToolkitSource.ProfileAsset;
reference.ToolkitProfile = profile;
// The blur is edited on the profile, not on the badge, and the Image's material is read afterwards
// to show the outcome.
Blur blur = profile.blur;
blur.Active = true;
blur.Size = 4f;
profile.blur = blur;
Console.WriteLine($"Image: {image.material.name}, _Blur {image.material.GetVector(Shader.PropertyToID("_Blur"))}");

// Only Active is cleared, so the hue shift and outline color stay in the locals.
correction.Active = false;
toolkit.colorCorrection = correction;
outline.Active = false;
toolkit.outline = outline;
Console.WriteLine($"Sprite renderer with every group off: {spriteRenderer.sharedMaterial.name}");
