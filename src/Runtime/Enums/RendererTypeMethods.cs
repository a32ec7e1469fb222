using UnityEngine;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// Helper extension methods for the RendererType enum.
    /// </summary>
    public static class RendererTypeMethods
    {
        /// <summary>
        /// deturmines if this type is part of the group of RenderTypes which shouldn't use a main texture material.
        /// </summary>
        /// <param name="rType">The RendererType to check.</param>
        /// <returns>true if this rtype shouldn't use a main texture material..</returns>
        public static bool isSkipMainTextureMaterialRenderer(this RendererType rType) {
            // SpriteRenderer, TilemapRenderer, SpriteShapeRenderer and Image return true. Any
            // other value, including ones this switch does not list, returns false.
            switch (rType) {
                case RendererType.SpriteRenderer:
                case RendererType.TilemapRenderer:
                case RendererType.SpriteShapeRenderer:
                case RendererType.Image:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Deturmines the group of RendererType which cannot have more than one material applied at a time.
        /// </summary>
        /// <param name="rType">The RendererType to check.</param>
        /// <returns></returns>
        public static bool isSingleMaterialRenderer(this RendererType rType) {
            // This group differs from the main texture skip list: BillboardRenderer is included
            // and SpriteShapeRenderer is not. Do not merge the two lists.
            switch (rType) {
                case RendererType.SpriteRenderer:
                case RendererType.BillboardRenderer:
                case RendererType.TilemapRenderer:
                case RendererType.Image:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Deturmines if a movement of the origin is dependant on the Material.
        /// </summary>
        /// <param name="rType">The RendererType to check.</param>
        /// <returns></returns>
        public static bool isMPBDependant(this RendererType rType) {
            // Only SpriteRenderer returns true.
            switch (rType) {
                case RendererType.SpriteRenderer:
                    return true;
                default:
                    return false;
            }
        }
    }
}
