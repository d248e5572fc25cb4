/*
 * A solid elevator platform drawn as two halves. The left half sits one depth below the level's
 * "foreground_elevator" layer and the right half one above it, so the layer falls between them. It
 * starts in GoingUp, accelerating upward to a speed cap. fall() switches it to FallingDown, which
 * accelerates it downward with no cap and throws sparks. Both halves are tinted by alpha through
 * GetFadeColor.
 */
using System.Collections.Generic;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.Objects.Background {
    class ConvergenceElevator : GameObject {

        [GameObject.Component]
        public readonly Velocity vel = new Velocity();

        [GameObject.Component]
        public readonly BoundingBox bbox = new BoundingBox(8, 106, 80, 16);

        public State<ConvergenceElevator> state = new GoingUp();

        public override void init() {
            add(new Renderable {
                depth = 29995,
            });

            add(new RenderPipeline(
                new CustomRenderNode(draw)
            ));

            add(new Solid());
            add(new NoFadeWithLevel());
        }

        public override void update() {
            state = FSM<ConvergenceElevator>.ExecuteStep(state, this);
        }

        public void fall() {
            // Switches to FallingDown whatever the current state is.
            state = FSM<ConvergenceElevator>.Switch<FallingDown>(state, this);
        }

        /// <summary>
        /// Turned into the tint by GetFadeColor on every draw; it defaults to 0 and nothing here
        /// changes it.
        /// </summary>
        public double alpha = 0;

        public void draw(ICollection<DrawCall> ret) {
            RgbColor drawColor = RgbColor.GetFadeColor(alpha);

            int colorChangeDepth = GameManager.Level.layerDepths["foreground_elevator"];
            TexturedDrawCall dc = new TexturedDrawCall {
                texture = ImageManager.GetImage("Scenes/ConvergenceElevator/elevator.png", new RgbColor(255, 255, 255)),
                pos = pos - GameManager.Camera.view.pos,
                area = new Rectangle(0, 0, 104, 128),
                color = drawColor,
                depth = colorChangeDepth - 1
            };
            ret.Add(dc);

            // The right half of the image is taken from x 104 to 208 and drawn at the same
            // position as the left half.
            TexturedDrawCall dc2 = new TexturedDrawCall {
                texture = ImageManager.GetImage("Scenes/ConvergenceElevator/elevator.png", new RgbColor(255, 255, 255)),
                pos = pos - GameManager.Camera.view.pos,
                area = new Rectangle(104, 0, 104, 128),
                color = drawColor,
                depth = colorChangeDepth + 1
            };
            ret.Add(dc2);
        }

        class GoingUp : State<ConvergenceElevator> {
            public override void enter(ConvergenceElevator obj) {
                obj.vel.hspeed = 0;
                obj.vel.vspeed = 0;
            }

            public override State<ConvergenceElevator> update(ConvergenceElevator obj) {
                // Speeds up by 0.25 per frame and hits the -5 cap after 20 frames.
                obj.vel.vspeed -= 0.25;
                if (obj.vel.vspeed < -5) obj.vel.vspeed = -5;

                return null;
            }
        }

        class FallingDown : State<ConvergenceElevator> {
            int ctr;

            public override void enter(ConvergenceElevator obj) {
                // vspeed is kept, so an elevator moving up at -5 takes 40 frames at +0.125 per
                // frame to stop before it falls.
                obj.vel.hspeed = 0;
            }

            public override State<ConvergenceElevator> update(ConvergenceElevator obj) {
                obj.vel.vspeed += 0.125;

                ctr++;
                // Every second update, two sparks spawn at the same point 52 px across and 32 px
                // down; the second is mirrored, and both are exempt from the level fade.
                if (ctr % 2 == 0) {
                    HitSpak spark1 = HitSpak.Create(obj.pos + new Position(104 / 2, 32), "spark");
                    HitSpak spark2 = HitSpak.Create(obj.pos + new Position(104 / 2, 32), "spark");
                    spark1.add<NoFadeWithLevel>();
                    spark2.add<NoFadeWithLevel>();
                    spark2.get<Sprite>().flipX = true;
                }

                return null;
            }
        }
    }
}
