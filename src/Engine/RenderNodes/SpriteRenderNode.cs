using System.Collections.Generic;

using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.RenderNodes
{
    /// <summary>
    /// Draws the object's Sprite at its position, minus the camera view unless absolute, at its
    /// Renderable's depth. The object's RgbColor, GfxBlendMode and GameShader components, when it
    /// has them, give the tint, blend mode and shader.
    /// </summary>
    class SpriteRenderNode : RenderNode
    {
        public bool absolute = false;

        public override void draw(ICollection<DrawCall> ret, GameObject obj)
        {
            if (!obj.tryGet<Renderable>(out var renderable) || !obj.tryGet<Sprite>(out var sprite))
            {
                return;
            }
            Look(obj, out var blendMode, out var color, out var shader);
            generateDrawCalls(ret, obj, renderable, sprite, blendMode, color, shader, renderable.depth, absolute);
        }

        /// <summary>
        /// The object's tint, blend mode and shader components, or white, ALPHA and none.
        /// </summary>
        public static void Look(GameObject obj, out GfxBlendMode blendMode, out RgbColor color, out GameShader shader)
        {
            if (!obj.tryGet(out blendMode))
            {
                blendMode = GfxBlendMode.ALPHA;
            }
            if (!obj.tryGet(out color))
            {
                color = new RgbColor();
            }
            obj.tryGet(out shader);
        }

        /// <summary>
        /// Adds one TexturedDrawCall for the sprite's current frame, none when the renderable is
        /// hidden. The frame's top-left sits at the object's position plus the sheet's renderOffset;
        /// flipX / flipY mirror the frame (offset included) about the sprite's origin, about which
        /// rotation and scale also turn; the sprite's own renderOffset then shifts it unmirrored.
        /// </summary>
        public static void generateDrawCalls(
            ICollection<DrawCall> ret, GameObject obj, Renderable renderable, Sprite sprite,
            GfxBlendMode blendMode, RgbColor color, GameShader shader, int depth, bool absolute)
        {
            if (!renderable.visible)
            {
                return;
            }
            Sprite.Sheet sheet = sprite.sheet(out _);

            Position origin = sprite.origin();
            Position topLeft = new Position(sheet.renderOffset);
            if (sprite.flipX)
            {
                topLeft.x = 2 * origin.x - topLeft.x - sheet.width;
            }
            if (sprite.flipY)
            {
                topLeft.y = 2 * origin.y - topLeft.y - sheet.height;
            }

            Position pos = obj.pos + topLeft;
            if (sprite.renderOffset != null)
            {
                pos += sprite.renderOffset;
            }
            if (!absolute)
            {
                pos -= GameManager.Camera.view.pos;
            }

            ret.Add(new TexturedDrawCall(sheet.path, sprite.sourceRect())
            {
                pos = pos,
                origin = origin - topLeft,
                rotation = sprite.rotation,
                scaleX = sprite.scale,
                scaleY = sprite.scale,
                flipX = sprite.flipX,
                flipY = sprite.flipY,
                color = new RgbColor(color),
                blendMode = blendMode,
                shader = shader,
                depth = depth,
            });
        }
    }
}
