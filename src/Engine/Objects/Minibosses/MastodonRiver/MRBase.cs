/*
 * Drives the river miniboss's body as a state machine. The body waits below the water line, eases
 * up while tracking the camera, then drifts right; it can also sink while exploding, submerge or
 * resurface. The body creates its head in init_delayed and deletes it along with itself in die. A
 * MastodonRiverHazard stored in the hazard field takes camera handoffs from the Resurfacing and
 * MovingUnderWater states. States change either when a state's update returns a successor, or
 * directly through resurface, sink and submerge. The states treat a larger y as deeper: rising
 * uses negative vspeed and sinking uses positive vspeed.
 */
using System;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Minibosses.MastodonRiver
{
    class MRBase : GameObject
    {
        /// <summary>
        /// Anchor offset inside the 106x62 body sprite. Target anchor points are turned into body
        /// positions by subtracting it; for example, RiseUp's target x is camera x + 280 - 53.
        /// </summary>
        public static readonly Position ORIGIN_PT = new Position(53, 31);

        [Component]
        public Direction dir = Direction.LEFT;

        [Component]
        public Velocity vel = new Velocity();

        private State<MRBase> state;

        /// <summary>
        /// Set by MastodonRiverHazard right after it creates the body. Resurfacing.enter and
        /// MovingUnderWater.enter call back through it, so it must be assigned before either state
        /// is entered.
        /// </summary>
        public MastodonRiverHazard hazard;

        /// <summary>
        /// Created in init_delayed and flagged for deletion together with the body in die.
        /// </summary>
        public MRHead head;

        /// <summary>
        /// Set to 1 when RiseUp finishes and on entering Normal; nothing in this class reads it.
        /// </summary>
        public int headSpeed = 0;

        /// <summary>
        /// Distance in pixels the body travels when it submerges. Dividing it by
        /// verticalSubmergeSpeed gives submergeTime: 60 / 0.5 = 120 frames. Submerging and
        /// Resurfacing both use that count, so the body goes down and comes back up by the same 60
        /// px.
        /// </summary>
        public int submergeAmount = 60;
        public double verticalSubmergeSpeed = 0.5;

        public int submergeTime;

        /// <summary>
        /// Incremented on each entry to Underwater; the body dies once it reaches maxUnderWater.
        /// The first entry, from init_delayed, brings it to 1, which is below the default of 2, so
        /// die is not called then.
        /// </summary>
        public int underWaterCounter = 0;
        public int maxUnderWater = 2;

        public override void init_delayed()
        {
            add(new Renderable { depth = Consts.ENEMY_DEPTH });
            add(new Sprite
            {
                spritesheets =
                {
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/MastodonPhase2/body.png", RgbColor.GREEN),
                        columns = 1,
                        numFrames = 1,
                        width = 106,
                        height = 62
                    }
                },
                originPt = ORIGIN_PT
            });
            add(new RenderPipeline(null)
            {
                new RenderNodes.SpriteRenderNode()
            });

            // Underwater.enter repositions the body before the head is created below, so the
            // head's x comes from the repositioned body rather than from the spawn point.
            state = new Underwater();
            state.enter(this);

            WaterEffect w = ObjectFactory.Objs.First<WaterEffect>();
            head = ObjectFactory.Create<MRHead>(new Position(pos.x, w.waterLine + 30) - ORIGIN_PT);
            head.baseObj = this;

            submergeTime = (int)(submergeAmount / verticalSubmergeSpeed);
        }

        public override void update()
        {
            // The state returned by the FSM step becomes the current state; each state's update
            // returns null to stay where it is.
            state = FSM<MRBase>.ExecuteStep(state, this);
        }

        public void resurface()
        {
            // resurface, sink and submerge switch states immediately. They call exit on the
            // current state first, so Normal can clear its bob, and then enter on a freshly built
            // state whose counters start at zero.
            state.exit(this);
            state = new Resurfacing();
            state.enter(this);
        }

        public void sink()
        {
            state.exit(this);
            state = new Sinking();
            state.enter(this);
        }

        public void submerge()
        {
            state.exit(this);
            state = new Submerging();
            state.enter(this);
        }

        public void die()
        {
            // The head is flagged together with the body, so neither outlives the other.
            head.add(new DeleteFlag());
            add(new DeleteFlag());
        }

        public void makeBigSplash()
        {
            // Makes four splashes on the water line, 24 px apart, at x + 10, 34, 58 and 82,
            // spanning the body's width, and plays one splash sound.
            WaterEffect w = ObjectFactory.Objs.First<WaterEffect>();

            ObjectFactory.Create<SplashEffect>(new Position(pos.x + 10, w.waterLine));
            ObjectFactory.Create<SplashEffect>(new Position(pos.x + 10 + 24, w.waterLine));
            ObjectFactory.Create<SplashEffect>(new Position(pos.x + 10 + 48, w.waterLine));
            ObjectFactory.Create<SplashEffect>(new Position(pos.x + 10 + 72, w.waterLine));

            AudioManager.PlaySound(SoundID.Splash);
        }

        public Position getChainBasePos()
        {
            // The offset works out to (53 - 32, 20) = (21, 20) from the body's position.
            Position offset = new Position(ORIGIN_PT.x - 32, 20);
            return pos + offset;
        }

        /// <summary>
        /// Keeps the body out of view for 60 frames, then hands over to RiseUp.
        /// </summary>
        public class Underwater : State<MRBase>
        {
            private int ctr = 0;

            public override void enter(MRBase obj)
            {
                WaterEffect w = ObjectFactory.Objs.First<WaterEffect>();

                obj.underWaterCounter += 1;
                if (obj.underWaterCounter >= obj.maxUnderWater)
                {
                    obj.die();
                }

                // Places the anchor 640 px right of the camera and 30 px below the water line. The
                // die check above does not return, so this placement runs even when the body has
                // just been flagged for deletion.
                Position startPos = new Position(GameManager.Camera.pos.x + 640, w.waterLine + 30);
                obj.pos.Copy(startPos - MRBase.ORIGIN_PT);
            }

            public override State<MRBase> update(MRBase obj)
            {
                ctr += 1;

                if (ctr == 60)
                {
                    return new RiseUp();
                }

                WaterEffect w = ObjectFactory.Objs.First<WaterEffect>();

                return null;
            }
        }



        public class RiseUp : State<MRBase>
        {
            private int ctr = 0;

            Position currPos = new Position();
            Position targetPos = new Position();

            public override void enter(MRBase obj)
            {
                WaterEffect w = ObjectFactory.Objs.First<WaterEffect>();

                currPos = new Position(obj.pos);
                targetPos = new Position(GameManager.Camera.pos.x + 280, w.waterLine);
                targetPos -= ORIGIN_PT;
            }

            public override State<MRBase> update(MRBase obj)
            {
                // Only the vertical part of the ease takes effect, because x is overwritten every
                // frame with this camera-relative target. That keeps the body at a fixed column on
                // screen while the camera moves.
                double targetX = GameManager.Camera.pos.x + 280 - MRBase.ORIGIN_PT.x;
                // Progress is ctr/60, read before ctr is incremented, so the last eased frame uses
                // 59/60 before the switch to Normal.
                Position newPos = Utility.EasingUtil.Ease<Utility.EasingUtil.SineInOut>(currPos, targetPos, ((double)ctr) / 60);

                obj.pos.Copy(newPos);
                obj.x = targetX;

                ctr += 1;

                // The splash lands at the midpoint of the 60-frame rise.
                if (ctr == 30)
                {
                    obj.makeBigSplash();
                }

                if (ctr >= 60)
                {
                    obj.headSpeed = 1;
                    return new Normal();
                }

                return null;
            }
        }

        /// <summary>
        /// Moves right at 1 px per frame and bobs on the global counter. vspeed = cos(counter/10) *
        /// 0.1, so it stays within ±0.1.
        /// </summary>
        public class Normal : State<MRBase>
        {
            private double sinOffset = 0;

            public override void enter(MRBase obj)
            {
                obj.headSpeed = 1;
                obj.vel.hspeed = 1;
            }

            public override State<MRBase> update(MRBase obj)
            {
                sinOffset = Math.Cos(GameManager.UniversalCounter / 10.0) * 0.1;
                obj.vel.vspeed = sinOffset;
                return null;
            }

            /// <summary>
            /// Clears the bob so that a direct switch through sink, submerge or resurface does not
            /// carry leftover vertical speed into the next state.
            /// </summary>
            public override void exit(MRBase obj)
            {
                obj.vel.vspeed = 0;
            }
        }

        /// <summary>
        /// Drifts down at 0.25 px per frame for 120 frames. It spawns an explosion at a random
        /// offset around the center every 10 frames and plays a sound every 15. Both fire on the
        /// first frame because ctr starts at 0.
        /// </summary>
        public class Sinking : State<MRBase>
        {
            private int ctr = 0;

            public override void enter(MRBase obj)
            {
                obj.vel.vspeed = 0.25;

            }

            public override State<MRBase> update(MRBase obj)
            {
                if (ctr % 10 == 0)
                {
                    Position ePos = ObjectUtil.GetCenter(obj) + new Position(Game.RNG.Next(-32, 32), Game.RNG.Next(-16, 16));
                    ObjectFactory.Create<Explosion>(ePos);
                }

                if (ctr % 15 == 0)
                {
                    AudioManager.PlaySound(SoundID.SmlExplode);
                }

                if (ctr == 120)
                {
                    // The body is only flagged here, at ctr 120; update keeps running and
                    // returning null until it is removed.
                    obj.add(new DeleteFlag());
                }

                ctr
                += 1;

                return null;
            }
        }

        public class Submerging : State<MRBase>
        {
            private int ctr = 0;

            public override State<MRBase> update(MRBase obj)
            {
                // vspeed is set every frame in update because this state has no enter override.
                obj.vel.vspeed = obj.verticalSubmergeSpeed;



                ctr += 1;

                // With the defaults, the body has moved 0.5 * 120 = 60 px, matching
                // submergeAmount, by the time it stops here.
                if (ctr >= obj.submergeTime)
                {
                    obj.vel.vspeed = 0;
                    return new MovingUnderWater();
                }

                return null;
            }
        }
        /// <summary>
        /// Mirrors Submerging, moving upward over submergeTime frames. With 120 frames, the head
        /// rises at ctr 30 and the splash comes at ctr 60, halfway up. Integer division rounds
        /// these trigger frames down for other submergeTime values.
        /// </summary>
        public class Resurfacing : State<MRBase>
        {
            private int ctr = 0;

            public override void enter(MRBase obj)
            {
                // Puts the hazard back into its camera-follow mode while the body comes up.
                obj.hazard.startToMoveTowardsMastodonPosition();
            }
            public override State<MRBase> update(MRBase obj)
            {
                obj.vel.vspeed = -obj.verticalSubmergeSpeed;


                ctr += 1;

                if (ctr == obj.submergeTime / 4)
                {
                    obj.head.riseUp();
                }

                if (ctr == obj.submergeTime / 2)
                {
                    obj.makeBigSplash();
                }

                if (ctr >= obj.submergeTime)
                {
                    obj.vel.vspeed = 0;
                    return new Normal();
                }

                return null;
            }
        }

        public class MovingUnderWater : State<MRBase>
        {
            public override void enter(MRBase obj)
            {
                // Ends the hazard's camera push once the body has fully submerged.
                obj.hazard.returnCameraControl();
            }
        }
    }
}
