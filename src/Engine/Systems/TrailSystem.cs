/*
 * Each update first ages and drifts the existing afterimages, flagging expired ones for deletion,
 * and only then snapshots the trailing objects, so an image made this frame is first aged on the
 * next update. Captured calls are moved from screen to world coordinates by adding the camera's
 * view position, and the afterimage's CustomRenderNode subtracts it again when drawing, so
 * afterimages stay put in the level while the camera scrolls.
 */
using System.Collections.Generic;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// Every MakeTrail.speed frames, copies the textured draw calls of each MakeTrail object into
    /// an afterimage object that stays where it was left, drifts by the trail's vel, fades out over
    /// timeToLive frames just behind the object, and then deletes itself.
    /// </summary>
    static class TrailSystem
    {
        public class Afterimage : GameObject
        {
            /// <summary>
            /// Draw calls with world positions, already coloured.
            /// </summary>
            public readonly List<TexturedDrawCall> calls = new List<TexturedDrawCall>();
            /// <summary>
            /// Accumulated offset from where the image was captured, added to every call at draw
            /// time instead of moving the stored calls.
            /// </summary>
            public readonly Position drift = new Position();
            public Velocity vel;
            public int timeToLive;
            public int age = 0;

            public override void init()
            {
                add(new RenderPipeline(new CustomRenderNode(draw)));
            }

            private void draw(ICollection<DrawCall> ret)
            {
                // Opacity falls linearly with age: with timeToLive 10, age 0 draws at full alpha,
                // age 5 at half, and age 10, the age at which update flags the image, at zero.
                double fade = (timeToLive - age) / (double)timeToLive;
                foreach (var c in calls)
                {
                    var call = new TexturedDrawCall(c);
                    // Stored positions are in world coordinates, so the camera's view position is
                    // subtracted to get back to screen coordinates.
                    call.pos.Copy(c.pos + drift - GameManager.Camera.view.pos);
                    call.color.a = (byte)(c.color.a * fade);
                    ret.Add(call);
                }
            }
        }

        public static void update()
        {
            foreach (var a in ObjectFactory.Objs.OfType<Afterimage>())
            {
                a.age++;
                a.drift.Copy(a.drift + a.vel.asPos());
                // The DeleteFlag is only acted on when DeleteSystem runs, which removes the image
                // and calls its onDelete.
                if (a.age >= a.timeToLive)
                {
                    a.add(new DeleteFlag());
                }
            }

            ObjectFactory.Objs.EachDynamic<MakeTrail>((obj, trail) =>
            {
                // With speed 3 an image is taken only on counter values 0, 3, 6 and so on.
                if (GameManager.UniversalCounter % trail.speed != 0)
                {
                    return;
                }
                var rendered = new List<DrawCall>();
                obj.render(rendered);
                // A new Velocity is built from the values, so later changes to trail.vel leave
                // existing images drifting as they were.
                var image = new Afterimage { vel = new Velocity(trail.vel.hspeed, trail.vel.vspeed), timeToLive = trail.timeToLive };
                foreach (var d in rendered)
                {
                    if (!(d is TexturedDrawCall t))
                    {
                        continue;
                    }
                    var call = new TexturedDrawCall(t);
                    // render returns screen coordinates; adding the view position stores a world
                    // position.
                    call.pos.Copy(t.pos + GameManager.Camera.view.pos);
                    // A larger depth is further back, so the copy sits just behind the object's
                    // own call.
                    call.depth = t.depth + 1;
                    if (trail.solidColor)
                    {
                        // solidColor replaces the sprite's colours with trail.color through the
                        // SolidColor shader; otherwise the original tint is multiplied by
                        // trail.color.
                        call.color = new RgbColor(trail.color);
                        call.shader = ShaderUtil.SolidColor;
                    }
                    else
                    {
                        call.color = t.color * trail.color;
                    }
                    if (trail.additive)
                    {
                        call.blendMode = GfxBlendMode.ADD;
                    }
                    image.calls.Add(call);
                }
                // An object whose render produced no textured calls spawns nothing.
                if (image.calls.Count > 0)
                {
                    ObjectFactory.Init(image);
                }
            });
        }
    }
}
