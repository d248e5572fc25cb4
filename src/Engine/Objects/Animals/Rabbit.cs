/*
 * A rabbit that starts with a leftward hspeed and the idle animation. The first time the camera
 * has it onscreen within a 32 margin, it rerolls hspeed, switches to the fly animation at a random
 * frame counter and marks itself activated. After that, leaving the margin adds a DeleteFlag.
 */
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.Objects.Animals
{
    class Rabbit : GameObject
    {
        public static readonly Position ORIGIN_PT = new Position(18, 21);

        [Component]
        public readonly Animation anim = new Animation("Animations/redBird.json");
        [Component]
        public readonly Velocity vel = new Velocity();
        [Component]
        public Direction dir = Direction.LEFT;

        public bool activated = false;

        public override void init()
        {
            this.add<Renderable>(new Renderable()
            {
                depth = 270
            });

            this.add<Sprite>(new Sprite()
            {
                spritesheets =
                {
                    new Sprite.Sheet()
                    {
                        path = ImageManager.GetImage("Media/Sprites/Animals/rabbit.png", RgbColor.GREEN),
                        columns = 6,
                        numFrames = 6,
                        width = 28,
                        height = 28
                    }
                },
                originPt = ORIGIN_PT
            });

            this.add<RenderPipeline>(new RenderPipeline(
                new SpriteRenderNode()
            ));

            // This moves pos back by (18, 21), so the spawn point lines up with ORIGIN_PT.
            pos.Copy(pos - ORIGIN_PT);

            // NextDouble is in [0, 1), so hspeed falls in [-5, -3).
            vel.hspeed = -4 + (Game.RNG.NextDouble() * 2 - 1);

            anim.change("idle");
        }

        public override void update()
        {
            // There are two phases: before activation the rabbit waits to be seen, and after
            // activation it waits to leave view.
            if (!activated)
            {
                if (GameManager.Camera.onscreen(this, 32))
                {
                    // After the reroll, hspeed is in [-3, -1), slower than the starting range.
                    vel.hspeed = -2 + (Game.RNG.NextDouble() * 2 - 1);
                    activated = true;
                    anim.change("fly");
                    // The starting counter is 0 to 3, so several rabbits activating on the same
                    // update don't animate in step.
                    anim.animCounter = Game.RNG.Next(0, 4);
                }
            } else
            {
                // Deletion is checked only after activation, so a rabbit that starts offscreen
                // isn't removed before it has ever been seen.
                if (!GameManager.Camera.onscreen(this, 32))
                {
                    this.add<DeleteFlag>();
                }
            }
        }
    }
}
