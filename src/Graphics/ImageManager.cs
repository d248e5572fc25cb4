/*
 * Caches textures by filename, loading each one on its first request from the title container and
 * making every pixel of a chosen key colour fully transparent. Each loaded texture is named after
 * its filename, so RemoveImage can map a texture back to its cache key, dispose it and drop the
 * entry. Dispose releases every cached texture.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;




namespace SteelAssaultCs.Graphics
{
    class ImageManager
    {
        public static readonly Dictionary<string, Texture2D> Images = new Dictionary<string, Texture2D>();

        public static Texture2D GetImage(string filename, RgbColor transparent)
        {
            Texture2D texture;
            if (Images.TryGetValue(filename, out texture))
            {
                return texture;
            }
            else
            {
                // A null colour falls back to RgbColor.TR_COL. The colour is used only on a cache
                // miss, so a later request with a different colour still gets the texture made the
                // first time.
                if (transparent == null)
                {
                    transparent = RgbColor.TR_COL;
                }
                texture = PerformImageIO(filename, transparent.r, transparent.g, transparent.b);
                Images.Add(filename, texture);
                return texture;
            }
        }
        public static Texture2D GetImage(string filename)
        {
            return GetImage(filename, null);
        }
        public static void RemoveImage(string filename)
        {
            lock (Images)
            {
                if (!Images.ContainsKey(filename))
                {
                    return;
                }
                Logger.DebugMessage("REMOVING image: " + filename);
                Images[filename].Dispose();
                Images.Remove(filename);
            }
        }
        public static void RemoveImage(Texture2D texture)
        {
            if (texture != null)
            {
                RemoveImage(texture.Name);
            }
        }
        public static void PreloadImage(string filename, RgbColor transparent = null)
        {
            GetImage(filename, transparent);
        }
        public static unsafe Texture2D PerformImageIO(
            string filename, byte transpR, byte transpG, byte transpB)
        {
            Texture2D texture;
            using (var stream = TitleContainer.OpenStream(filename))
            {
                int width, height;
                byte[] data;
                Texture2D.TextureDataFromStreamEXT(stream, out width, out height, out data);

                // The decoded bytes are read four at a time as Color values. Only R, G and B are
                // compared, so a pixel in the key colour becomes transparent whatever its alpha.
                fixed (byte * imgDataPtr = & data[0])
                {
                    Color * color = (Color *) imgDataPtr;
                    for (int i = 0; i < width * height; i ++)
                    {
                        if (color->R == transpR && color->G == transpG && color->B == transpB)
                        {
                            * color = Color.Transparent;
                        }
                        color ++;
                    }
                }

                texture = new Texture2D(Game.Graphics.GraphicsDevice, width, height);
                texture.SetData(data);
            }
            // RemoveImage(Texture2D) depends on this name being the cache key.
            texture.Name = filename;
            return texture;
        }

        /// <summary>
        /// This disposes the textures but leaves their entries in Images.
        /// </summary>
        public static void Dispose()
        {
            lock (Images)
            {
                foreach (var texture in Images.Values)
                {
                    texture.Dispose();
                }
            }
        }
    }
}
