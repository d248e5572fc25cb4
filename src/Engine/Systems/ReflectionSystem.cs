using System.Collections.Generic;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// Adds an upside-down, half-transparent copy of each HasReflection object's textured draw
    /// calls below its reflection line: the bottom of its collision box (of its sprite without
    /// one) plus yOffset. A point d pixels above the line shows d * distMultiplier pixels below
    /// it; with cullReflection, copies that land wholly below the view are dropped.
    /// </summary>
    static class ReflectionSystem
    {
        public static void render(ICollection<DrawCall> drawCalls)
        {
            foreach (var obj in ObjectFactory.Objs.With<HasReflection>())
            {
                var marker = obj.get<HasReflection>();
                if (!marker.active)
                {
                    continue;
                }
                BoundingBox box = ObjectUtil.GetCollisionBox(obj);
                double bottom = box != null ? box.rect.bottom : (obj.tryGet<Sprite>(out var s) ? s.height : 0);
                double line = obj.pos.y + bottom + marker.yOffset - GameManager.Camera.view.pos.y;

                var calls = new List<DrawCall>();
                obj.render(calls);
                foreach (var d in calls)
                {
                    if (d is TexturedDrawCall t)
                    {
                        var mirrored = mirror(t, line, marker.distMultiplier);
                        if (!marker.cullReflection || mirrored.y < Consts.VIEW_HEIGHT)
                        {
                            drawCalls.Add(mirrored);
                        }
                    }
                }
            }
        }

        private static TexturedDrawCall mirror(TexturedDrawCall t, double line, double distMultiplier)
        {
            // The frame is scaled about its origin, so it shows from top to top + height * scale.
            Position origin = t.origin ?? t.center;
            double top = t.y + origin.y * (1 - t.scaleY);
            double bottom = top + t.height * t.scaleY;
            double newTop = line + (line - bottom) * distMultiplier;

            var ret = new TexturedDrawCall(t);
            ret.flipY = !t.flipY;
            ret.rotation = -t.rotation;
            ret.origin = new Position(origin.x, t.height - origin.y);
            ret.y = newTop - ret.origin.y * (1 - t.scaleY);
            ret.color.a = (byte)(t.color.a / 2);
            ret.depth = t.depth + 1;
            return ret;
        }
    }
}
