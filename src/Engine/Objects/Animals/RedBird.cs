/*
 * A red bird that flies right at a fixed hspeed of 2 while its vspeed follows a sine wave. It adds
 * a DeleteFlag once x passes the level width. Each bird draws its own period and phase in init, so
 * birds in a group don't bob in unison.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using System;

namespace SteelAssaultCs.Engine.Objects.Animals
{
    class RedBird : GameObject
    {
        public static readonly Position ORIGIN_PT = new Position(12, 20);
        public const int PIGEON_DEPTH = 310;

        [Component]
        public readonly Animation anim = new Animation("Animations/redBird.json");
        [Component]
        public readonly Velocity vel = new Velocity();
        [Component]
        public Direction dir = Direction.LEFT;

        /// <summary>
        /// These hold the sine period in counter ticks and a phase fraction in [0, 1), both fixed
        /// in init.
        /// </summary>
        private double period, offset;

        public override void init()
        {
            // Depth drops by a quarter of the pre-shift y, so a bird spawned at y = 80 gets 310 -
            // 20 = 290.
            this.add<Renderable>(new Renderable()
            {
                depth = PIGEON_DEPTH - (int)pos.y / 4
            });

            this.add<Sprite>(new Sprite()
            {
                spritesheets =
                {
                    new Sprite.Sheet()
                    {
                        path = ImageManager.GetImage("Media/Sprites/Animals/red_bird.png", RgbColor.GREEN),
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

            pos.Copy(pos - ORIGIN_PT);

            // This gives an integer from 6 to 11, stored as a double so that the division in
            // update is fractional.
            period = Game.RNG.Next(6, 12);
            offset = Game.RNG.NextDouble();

            anim.change("fly");
        }

        public override void update()
        {
            // If Level is null, x is compared against a null int?, which evaluates false, so the
            // bird is never flagged.
            if (x > GameManager.Level?.width())
            {
                this.add<DeleteFlag>();
            }

            // vspeed ranges over -1 to 1, and one full cycle takes 2π × period ticks, about 37.7
            // for a period of 6. The offset shifts the phase by up to one full turn.
            vel.vspeed = Math.Sin((GameManager.UniversalCounter / period) + (offset * 2 * Math.PI));
            vel.hspeed = 2;
        }
    }
}
