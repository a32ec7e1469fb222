using UnityEngine;
using UnityEngine.UI;

namespace TORRIREX.SpriteToolkit
{
    /// <summary>
    /// story the status of a image in a non pingpong fashion.
    /// </summary>
    public struct ImageRendererStatus {
        /// <summary>
        /// is this actually a image and not a empty ImageRendererStatus?
        /// </summary>
        public bool isImage;
        /// <summary>
        /// is canvasRenderer.cullTransparentMesh enabled?
        /// </summary>
        public bool cullTransparent;
        /// <summary>
        /// is this image set as maskable?
        /// </summary>
        public bool maskable;

        /// <summary>
        /// a empty ImageRendererStatus
        /// </summary>
        public static ImageRendererStatus Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageRendererStatus"/> struct.
        /// </summary>
        /// <param name="image">The image to store the status of.</param>
        public ImageRendererStatus(Image image) {
            // Only this constructor sets isImage. A default value, Empty included, has all three
            // flags false.
            isImage = true;
            // image is dereferenced at once, so it must not be null.
            cullTransparent = image.canvasRenderer.cullTransparentMesh;
            maskable = image.maskable;
        }
    }
}
