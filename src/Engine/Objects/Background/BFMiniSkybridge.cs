/*
 * Draws a small background craft whose motion is tracked in its own coordinates and turned into an
 * on-screen position every frame. init sets up the animation, five sprite sheets and a sprite
 * pipeline, then enters the Appear state by hand. Each update steps the state machine first, adds
 * absoluteVel to absolutePos, and then derives pos from absolutePos, the horizontal camera
 * position and the screenshake offset. Appear bobs the craft up and down for 100 updates and then
 * hands over to FlyAway. FlyAway accelerates it right and upward with no end state.
 */
using System;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine.Objects.Background {
    class BFMiniSkybridge : GameObject {

        /// <summary>
        /// Starting point in the craft's own coordinates: 144 across and 48 down, written as 9 and
        /// 3 blocks of 16.
        /// </summary>
        public Position absolutePos = new Position(16 * 9, 3 * 16);
        public Velocity absoluteVel = new Velocity();

        [GameObject.Component]
        public readonly Animation anim = new Animation("Animations/bfMini.json");

        /// <summary>
        /// Replaced each frame by whatever FSM.ExecuteStep returns for the current state.
        /// </summary>
        State<BFMiniSkybridge> state;

        public override void init() {
            anim.change("intro");

            add(new Renderable {
                depth = 40066,
            });

            add(new Sprite {

                spritesheets = {
                    new Sprite.Sheet {
                        // Every sheet is keyed on green; the thrust sheet is twice as tall, so it
                        // is shifted up 20 px to line up with the 80x40 frames.
                        path = ImageManager.GetImage("Media/Sprites/BlackFalcon/Mini/idle.png",
                                                     RgbColor.GREEN),
                        columns = 3,
                        numFrames = 6,
                        width = 80,
                        height = 40,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/BlackFalcon/Mini/fire.png",
                                                     RgbColor.GREEN),
                        columns = 4,
                        numFrames = 16,
                        width = 80,
                        height = 40,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/BlackFalcon/Mini/tilt_lr.png",
                                                     RgbColor.GREEN),
                        columns = 4,
                        numFrames = 8,
                        width = 80,
                        height = 40,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/BlackFalcon/Mini/intro.png",
                                                     RgbColor.GREEN),
                        columns = 4,
                        numFrames = 16,
                        width = 80,
                        height = 40,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/BlackFalcon/Mini/thrust_ud.png",
                                                     RgbColor.GREEN),
                        columns = 3,
                        numFrames = 12,
                        width = 80,
                        height = 80,
                        renderOffset = new Position(0, -20),
                    },
                },
            });

            add(new RenderPipeline(
                new SpriteRenderNode {
                    absolute = true,
                }
            ));

            // The state is assigned directly rather than switched through the FSM, so its enter
            // hook is called here explicitly.
            this.state = new Appear();
            state.enter(this);
        }

        public override void update() {
            // The state runs before the move so that velocity changes it makes take effect in the
            // same frame.
            state = FSM<BFMiniSkybridge>.ExecuteStep(state, this);

            absolutePos.Copy(absolutePos + absoluteVel.asPos());

            Position cameraPos = GameManager.Camera.view.pos;
            Position cameraOffset = GameManager.Camera.screenshakeOffset;
            // Only a sixteenth of the camera's x travel is applied and camera y is ignored, which
            // gives a slow parallax; for example, camera x 320 with absolutePos (144, 48) and no
            // shake gives pos (124, 48).
            Position convertedPos = (new Position((-cameraPos.x / 16.0), 0)) + absolutePos - cameraOffset;

            pos.Copy(convertedPos);
        }

        public class Appear : State<BFMiniSkybridge> {
            int ctr;

            public override State<BFMiniSkybridge> update(BFMiniSkybridge obj) {
                // The cosine keeps vspeed between -0.125 and 0.125 and repeats about every 100
                // global ticks; all Appear instances share that phase through UniversalCounter.
                obj.absoluteVel.vspeed = Math.Cos(GameManager.UniversalCounter / 16.0) * 0.125;
                ctr++;

                // ctr belongs to this state instance, so the switch happens on its 100th update.
                if (ctr == 100) {
                    return new FlyAway();
                }

                return null;
            }
        }

        public class FlyAway : State<BFMiniSkybridge> {
            public override void enter(BFMiniSkybridge obj) {
                AudioManager.PlaySound(SoundID.BFThrusters, true);
                // Velocity is zeroed so the acceleration below starts from rest.
                obj.absoluteVel.Copy(Velocity.ZERO);
                obj.anim.change("tilt_right");
            }

            public override State<BFMiniSkybridge> update(BFMiniSkybridge obj) {
                // The speed is never capped: after 60 updates hspeed is 3 and vspeed is -1.5 per
                // frame.
                obj.absoluteVel.hspeed += 0.05;
                obj.absoluteVel.vspeed -= 0.025;

                return null;
            }
        }
    }
}
