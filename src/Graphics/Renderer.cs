using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using SteelAssaultCs.Graphics.DrawCalls;
using XnaRectangle = Microsoft.Xna.Framework.Rectangle;

namespace SteelAssaultCs.Graphics
{
    /// <summary>
    /// Draws a frame's calls, in the list's order (deepest first), onto the current render target
    /// with Game.SpriteBatch. Consecutive calls of the same blend mode and shader share one
    /// Begin/End. Sampling is point-wise and wraps, so areas reaching past a texture tile it.
    /// Blend modes (textures hold straight alpha, as ImageManager makes them): ALPHA is
    /// non-premultiplied alpha blending; ADD adds the source times its alpha; MULTIPLY multiplies
    /// what is under it by the source (transparent pixels leave it as it is); PSUEDO_OVERLAY is
    /// source times destination twice over (grey 128 leaves it as it is, lighter brightens,
    /// darker darkens; fully transparent pixels darken to black, as no BlendState can skip them).
    /// </summary>
    static class Renderer
    {
        private static readonly BlendState Multiply = new BlendState
        {
            ColorSourceBlend = Blend.DestinationColor, ColorDestinationBlend = Blend.InverseSourceAlpha,
            AlphaSourceBlend = Blend.Zero, AlphaDestinationBlend = Blend.One,
        };
        private static readonly BlendState PseudoOverlay = new BlendState
        {
            ColorSourceBlend = Blend.DestinationColor, ColorDestinationBlend = Blend.SourceColor,
            AlphaSourceBlend = Blend.Zero, AlphaDestinationBlend = Blend.One,
        };
        /// <summary>
        /// Inside a screen mask: every drawn pixel clears the mask by its alpha.
        /// </summary>
        private static readonly BlendState MaskCut = new BlendState
        {
            ColorSourceBlend = Blend.Zero, ColorDestinationBlend = Blend.InverseSourceAlpha,
            AlphaSourceBlend = Blend.Zero, AlphaDestinationBlend = Blend.InverseSourceAlpha,
        };

        private static Texture2D pixel;
        private static RenderTarget2D maskTarget;
        private static readonly Dictionary<(Texture2D, RgbColor), Texture2D> keyedCopies = new Dictionary<(Texture2D, RgbColor), Texture2D>();

        private static bool began;
        private static BlendState currBlend;
        private static Effect currEffect;
        private static bool inMask;

        private static SpriteBatch Batch => Game.SpriteBatch;

        /// <summary>
        /// Makes the 1x1 white texture for rectangles and plain lines, and the screen mask's
        /// target. Needs the graphics device.
        /// </summary>
        public static void Init()
        {
            GraphicsDevice device = Game.Graphics.GraphicsDevice;
            pixel = new Texture2D(device, 1, 1);
            pixel.SetData(new[] { Color.White });
            maskTarget = new RenderTarget2D(device, Consts.BUFFER_WIDTH, Consts.BUFFER_HEIGHT);
        }

        public static void Execute(DepthSortedList calls)
        {
            began = false;
            foreach (DrawCall call in calls)
            {
                Draw(call);
            }
            Flush();
        }

        private static BlendState GetBlendState(GfxBlendMode mode)
        {
            switch (mode)
            {
                case GfxBlendMode.ADD: return BlendState.Additive;
                case GfxBlendMode.MULTIPLY: return Multiply;
                case GfxBlendMode.PSUEDO_OVERLAY: return PseudoOverlay;
                default: return BlendState.NonPremultiplied;
            }
        }

        private static void Use(GfxBlendMode mode, GameShader shader)
        {
            BlendState blend = inMask ? MaskCut : GetBlendState(mode);
            Effect effect = inMask ? null : shader?.backing;
            if (began && blend == currBlend && effect == currEffect)
            {
                return;
            }
            Flush();
            Batch.Begin(SpriteSortMode.Deferred, blend, SamplerState.PointWrap, null, null, effect);
            began = true;
            currBlend = blend;
            currEffect = effect;
        }

        private static void Flush()
        {
            if (began)
            {
                Batch.End();
                began = false;
            }
        }

        private static void Draw(DrawCall call)
        {
            switch (call)
            {
                case TexturedDrawCall t: DrawTextured(t); break;
                case RectangleDrawCall r: DrawRectangle(r); break;
                case LineDrawCall l: DrawLine(l); break;
                case ScreenMaskDrawCall m: DrawMask(m); break;
            }
        }

        private static Color ToColor(RgbColor c)
        {
            return new Color(c.r, c.g, c.b, c.a);
        }

        /// <summary>
        /// area (the whole texture when it has no size) drawn with its top-left at pos + offset,
        /// floored to whole pixels; rotation (degrees, clockwise) and scale turn about origin, a
        /// point of the area; flips mirror the image inside its rectangle.
        /// </summary>
        private static void DrawTextured(TexturedDrawCall t)
        {
            Use(t.blendMode, t.shader);
            XnaRectangle src = t.area.width == 0 && t.area.height == 0
                ? t.texture.Bounds
                : new XnaRectangle((int)Math.Floor(t.area.x), (int)Math.Floor(t.area.y), t.area.width, t.area.height);
            Vector2 origin = t.origin == null ? Vector2.Zero : new Vector2((float)t.origin.x, (float)t.origin.y);
            Vector2 pos = new Vector2((float)Math.Floor(t.pos.x + t.offset.x), (float)Math.Floor(t.pos.y + t.offset.y)) + origin;
            SpriteEffects effects = (t.flipX ? SpriteEffects.FlipHorizontally : SpriteEffects.None)
                | (t.flipY ? SpriteEffects.FlipVertically : SpriteEffects.None);
            Batch.Draw(t.texture, pos, src, ToColor(t.color), (float)(t.rotation * Math.PI / 180), origin,
                new Vector2((float)t.scaleX, (float)t.scaleY), effects, 0);
        }

        /// <summary>
        /// Filled, or a one-pixel outline inside the rectangle.
        /// </summary>
        private static void DrawRectangle(RectangleDrawCall r)
        {
            Use(r.blendMode, null);
            int x = (int)Math.Floor(r.rect.x), y = (int)Math.Floor(r.rect.y), w = r.rect.width, h = r.rect.height;
            Color color = ToColor(r.color);
            if (r.filled || w <= 2 || h <= 2)
            {
                Batch.Draw(pixel, new XnaRectangle(x, y, w, h), color);
                return;
            }
            Batch.Draw(pixel, new XnaRectangle(x, y, w, 1), color);
            Batch.Draw(pixel, new XnaRectangle(x, y + h - 1, w, 1), color);
            Batch.Draw(pixel, new XnaRectangle(x, y + 1, 1, h - 2), color);
            Batch.Draw(pixel, new XnaRectangle(x + w - 1, y + 1, 1, h - 2), color);
        }

        private static void DrawLine(LineDrawCall l)
        {
            Use(l.blendMode, null);
            Color color = ToColor(l.color);
            // Through pixel centres, so a line on whole coordinates lights those pixels.
            Vector2 begin = new Vector2((float)l.line.begin.x + 0.5f, (float)l.line.begin.y + 0.5f);
            Vector2 end = new Vector2((float)l.line.end.x + 0.5f, (float)l.line.end.y + 0.5f);
            float angle = (float)Math.Atan2(end.Y - begin.Y, end.X - begin.X);
            float length = Vector2.Distance(begin, end);

            if (l.texture == null)
            {
                Batch.Draw(pixel, begin, null, color, angle, new Vector2(0, 0.5f), new Vector2(length, l.thickness), SpriteEffects.None, 0);
            }
            else
            {
                Texture2D tex = Keyed(l.texture, l.transparent);
                var src = new XnaRectangle(0, l.texVertOffset, tex.Width, l.thickness);
                Batch.Draw(tex, begin, src, color, angle, new Vector2(0, l.thickness / 2f),
                    new Vector2(length / tex.Width, 1), SpriteEffects.None, 0);
            }

            DrawHead(l.beginHead, begin, angle + (float)Math.PI, color);
            DrawHead(l.endHead, end, angle, color);
        }

        private static void DrawHead(LineDrawCall.Head head, Vector2 at, float angle, Color color)
        {
            if (head == null)
            {
                return;
            }
            Texture2D tex = Keyed(head.texture, head.transparent);
            var src = new XnaRectangle((int)head.texRect.x, (int)head.texRect.y, head.texRect.width, head.texRect.height);
            Batch.Draw(tex, at, src, color, angle, new Vector2(src.Width / 2f, src.Height / 2f - head.verticalOffset),
                Vector2.One, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Fills the screen with maskColor except where the nested calls draw: there what is under
        /// the mask shows through, by their alpha.
        /// </summary>
        private static void DrawMask(ScreenMaskDrawCall m)
        {
            Flush();
            GraphicsDevice device = Game.Graphics.GraphicsDevice;
            RenderTargetBinding[] previous = device.GetRenderTargets();
            device.SetRenderTarget(maskTarget);
            device.Clear(Color.FromNonPremultiplied(m.maskColor.r, m.maskColor.g, m.maskColor.b, m.maskColor.a));
            inMask = true;
            foreach (DrawCall call in m.calls)
            {
                Draw(call);
            }
            Flush();
            inMask = false;
            device.SetRenderTargets(previous);
            Batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null);
            Batch.Draw(maskTarget, Vector2.Zero, Color.White);
            Batch.End();
        }

        /// <summary>
        /// The texture with pixels of the key colour made transparent, as ImageManager does when
        /// loading; copies are kept per texture and key.
        /// </summary>
        private static Texture2D Keyed(Texture2D tex, RgbColor key)
        {
            if (key == null)
            {
                return tex;
            }
            var id = (tex, new RgbColor(key.r, key.g, key.b));
            if (keyedCopies.TryGetValue(id, out var copy))
            {
                return copy;
            }
            foreach (var stale in keyedCopies.Keys.Where(k => k.Item1.IsDisposed).ToList())
            {
                keyedCopies[stale].Dispose();
                keyedCopies.Remove(stale);
            }
            var data = new Color[tex.Width * tex.Height];
            tex.GetData(data);
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].R == key.r && data[i].G == key.g && data[i].B == key.b)
                {
                    data[i] = Color.Transparent;
                }
            }
            copy = new Texture2D(tex.GraphicsDevice, tex.Width, tex.Height);
            copy.SetData(data);
            keyedCopies[id] = copy;
            return copy;
        }
    }
}
