using System.Collections.Generic;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// Puts a dark strip on the top of the first solid with hasShadow straight below a Shadow
    /// object's collision box: as wide as the box on the ground, narrowing to nothing at
    /// MAX_HEIGHT pixels above it. Drawn at Consts.SHADOW_DEPTH (SHADOW_DEPTH_B on plane B), in
    /// front of the foreground tiles and behind objects.
    /// </summary>
    static class ShadowSystem
    {
        public const int MAX_HEIGHT = 96;
        public const int SHADOW_HEIGHT = 3;

        public static void update()
        {
            List<Collideable> casters = null;
            ObjectFactory.Objs.Each<Shadow>((obj, shadow) =>
            {
                shadow.rect = null;
                BoundingBox box = ObjectUtil.GetCollisionBox(obj);
                if (box == null || (obj.tryGet<Renderable>(out var r) && !r.visible))
                {
                    return;
                }
                casters ??= GameManager.GetCollideables().FindAll(c => c.hasShadow);

                Rectangle rect = box + obj.pos;
                var ray = new Ray(new Position(rect.center.x, rect.bottom - 1), MathUtil.DegToRad(90));
                var hit = Raycast.execute(ray, casters, false);
                if (hit == null)
                {
                    return;
                }
                double height = hit.dist - 1;
                if (height >= MAX_HEIGHT)
                {
                    return;
                }
                int width = (int)(rect.width * (1 - height / MAX_HEIGHT));
                if (width < 1)
                {
                    return;
                }
                shadow.rect = new Rectangle(rect.center.x - width / 2.0, hit.pos.y - SHADOW_HEIGHT + 1, width, SHADOW_HEIGHT);
            });
        }

        public static void render(ICollection<DrawCall> drawCalls)
        {
            ObjectFactory.Objs.Each<Shadow>((obj, shadow) =>
            {
                if (shadow.rect == null)
                {
                    return;
                }
                drawCalls.Add(new RectangleDrawCall
                {
                    rect = shadow.rect - GameManager.Camera.view.pos,
                    color = new RgbColor(0, 0, 0, 96),
                    filled = true,
                    depth = obj.has<PlaneBMarker>() ? Consts.SHADOW_DEPTH_B : Consts.SHADOW_DEPTH,
                });
            });
        }
    }
}
