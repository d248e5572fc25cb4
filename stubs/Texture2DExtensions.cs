// Stands in for Texture2D.TextureDataFromStreamEXT, a call of the XNA-compatible framework the
// game was written for that MonoGame lacks: decodes an image stream to RGBA bytes with StbImageSharp.
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using StbImageSharp;

namespace SteelAssaultCs.Graphics {
    static class Texture2DExtensions {
        extension(Texture2D) {
            public static void TextureDataFromStreamEXT(Stream stream, out int width, out int height, out byte[] data) {
                ImageResult image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                data = image.Data;
            }
        }
    }
}
