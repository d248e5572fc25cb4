using System;
using System.Collections.Generic;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// The player's zipline. fire() shoots a hook from the player's hands; it flies FIRE_SPD a
    /// frame until the raycast along it meets a solid (the line holds: ActiveZipline) or it has
    /// flown MAX_LENGTH (a miss: no state). The held line runs from start to hook. Angles are
    /// degrees counter-clockwise with 0 to the right and 90 up.
    /// </summary>
    class Zipline : GameObject
    {
        public class FiringZipline : State<Zipline> { }
        public class ActiveZipline : State<Zipline> { }

        public const double FIRE_SPD = 16;
        public const double MAX_LENGTH = 192;
        /// <summary>Frames before the zipline may fire again once a shot or ride is over.</summary>
        public const int COOLDOWN = 20;
        /// <summary>Where the player's hands hold the line, from the player's pos.</summary>
        public static readonly Position HANG_PT = new Position(32, 16);

        public State<Zipline> state = null;
        public int origAngle = 0;
        public Position start = new Position();
        public Position hook = new Position();
        private double length = 0;

        public override void init()
        {
            add(new Renderable() { depth = Consts.ZIPLINE_DEPTH });
            add(new RenderPipeline(new CustomRenderNode(draw)));
        }

        /// <summary>
        /// Int32.MaxValue aims by the held directions (facing when none is held, as the whip
        /// does); any other value is the angle itself.
        /// </summary>
        public void fire(int angle)
        {
            Player p = ObjectUtil.GetPlayer();
            if (angle == Int32.MaxValue)
            {
                int x = 0;
                int y = 0;
                if (Input.IsDown[Controller.LEFT]) x = -1;
                if (Input.IsDown[Controller.RIGHT]) x = 1;
                if (Input.IsDown[Controller.UP]) y = 1;
                if (Input.IsDown[Controller.DOWN]) y = -1;
                if (x == 0 && y == 0)
                {
                    x = p.dir == Direction.LEFT ? -1 : 1;
                }
                angle = (int)MathUtil.ClampAngleDeg(Math.Round(MathUtil.RadToDeg(Math.Atan2(y, x))));
            }
            origAngle = angle;
            start = p.pos + HANG_PT;
            hook = new Position(start);
            length = 0;
            state = new FiringZipline();
            AudioManager.PlaySound(SoundID.ZiplineFire, true);
            AudioManager.PlaySound(SoundID.TaroZipline, true);
        }

        /// <summary>
        /// Lets go of the line and starts the cooldown.
        /// </summary>
        public void release()
        {
            state = null;
            ObjectUtil.GetPlayer().ziplineTimer = COOLDOWN;
        }

        /// <summary>Unit vector from start to hook, in screen coordinates (y down).</summary>
        public Position direction()
        {
            return Position.fromAngleDeg(-origAngle);
        }

        public double lineLength()
        {
            return start.distanceTo(hook);
        }

        public override void update()
        {
            if (!(state is FiringZipline))
            {
                return;
            }

            length += FIRE_SPD;
            var ray = new Ray(new Position(start), MathUtil.DegToRad(-origAngle));
            Raycast.Result hit = Raycast.execute(ray, GameManager.GetCollideables());
            if (hit != null && hit.dist <= Math.Min(length, MAX_LENGTH))
            {
                hook = hit.pos;
                state = new ActiveZipline();
                AudioManager.PlaySound(SoundID.ZiplineLock, true);
            }
            else if (length >= MAX_LENGTH)
            {
                release();
            }
            else
            {
                hook = start + direction() * length;
            }
        }

        private void draw(ICollection<DrawCall> ret)
        {
            if (state == null)
            {
                return;
            }
            Position view = GameManager.Camera.view.pos;
            ret.Add(new LineDrawCall
            {
                depth = Consts.ZIPLINE_DEPTH,
                line = new Line(start, hook) - view,
                thickness = 2,
                texture = ImageManager.GetImage("Media/Sprites/zipPart.png"),
            });
            ret.Add(new TexturedDrawCall
            {
                depth = Consts.ZIPLINE_DEPTH,
                texture = ImageManager.GetImage("Media/Sprites/zipline_hook.png", RgbColor.GREEN),
                area = new Rectangle(0, 0, 11, 13),
                pos = hook - view - new Position(6, 6),
                origin = new Position(6, 6),
                rotation = -origAngle,
            });
        }
    }
}
