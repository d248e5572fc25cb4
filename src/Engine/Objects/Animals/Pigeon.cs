/*
 * An ambient pigeon driven by a three-state machine. Idle waits a random number of updates, Walk
 * paces left or right at 0.25 until a timer or its PigeonArea's horizontal bounds stop it, and
 * Flying speeds up sideways, pushes vspeed lower each update and leaves a trail. Each update first
 * steps the machine, then checks whether to take off. The pigeon takes off if the player's center
 * is within 40 of its own, or if a nearby flying pigeon qualifies, so one startled bird can set
 * off its neighbors in a chain. Flying.update always returns null, and flyAwayLogic returns early
 * once Flying, so nothing here leaves that state.
 */
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects.Animals
{
    class Pigeon : GameObject
    {
        /// <summary>
        /// init shifts pos back by this offset, so a pigeon created at (100, 50) ends with pos (88,
        /// 44).
        /// </summary>
        public static readonly Position ORIGIN_PT = new Position(12, 6);
        /// <summary>
        /// init subtracts a quarter of the unshifted y from this, so a pigeon spawned at y = 200
        /// gets depth 310 - 50 = 260.
        /// </summary>
        public const int PIGEON_DEPTH = 310;

        /// <summary>
        /// PigeonArea sets this right after creation, and Walk.update reads its x and width, so it
        /// must be assigned before the first Walk update.
        /// </summary>
        public PigeonArea area;

        [Component]
        public readonly Animation anim = new Animation("Animations/pigeon.json");
        [Component]
        public readonly Velocity vel = new Velocity();
        [Component]
        public Direction dir = Direction.LEFT;

        /// <summary>
        /// Holds the current state, which is replaced by whatever ExecuteStep or Switch returns.
        /// </summary>
        private State<Pigeon> state;

        public override void init()
        {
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
                        path = ImageManager.GetImage("Media/Sprites/Animals/pigeon.png", RgbColor.GREEN),
                        columns = 6,
                        numFrames = 18,
                        width = 24,
                        height = 12
                    }
                },
                originPt = ORIGIN_PT
            });

            this.add<RenderPipeline>(new RenderPipeline(
                new SpriteRenderNode()
            ));

            // This runs after the Renderable depth above, which was computed from the pre-shift y.
            pos.Copy(pos - ORIGIN_PT);
            
            // Idle.enter must run here so its timer and zero velocity are in place before the
            // first ExecuteStep.
            state = new Idle();
            state.enter(this);
        }

        public override void update()
        {
            // The machine steps first, so flyAwayLogic can still force Flying in the same update.
            state = FSM<Pigeon>.ExecuteStep(state, this);

            flyAwayLogic();
        }

        /// <summary>
        /// Other pigeons call this from flyAwayLogic to decide whether they are being startled.
        /// </summary>
        public bool isFlying()
        {
            return state is Flying;
        }

        /// <summary>
        /// Switches to Flying without the distance checks that flyAwayLogic applies.
        /// </summary>
        public void fly()
        {
            state = FSM<Pigeon>.Switch<Flying>(state, this);
        }

        /// <summary>
        /// Player proximity is tested first, and neighboring pigeons are scanned only when the
        /// player is 40 or farther away.
        /// </summary>
        public void flyAwayLogic()
        {
            if (state is Flying)
            {
                return;
            }

            Position playerCtr = ObjectUtil.GetPlayerCtr();
            Position ctr = ObjectUtil.GetCenter(this);

            if (playerCtr.distanceTo(ctr) < 40)
            {
                state = FSM<Pigeon>.Switch<Flying>(state, this);
            }
            else
            {
                // The scan includes this pigeon too, but it never matches, because the early
                // return guarantees it isn't Flying at this point.
                foreach (Pigeon p in ObjectFactory.Objs.OfType<Pigeon>())
                {
                    if (p.isFlying())
                    {
                        Position pCtr = ObjectUtil.GetCenter(p);
                        // A neighbor qualifies when it is within 24 and its vspeed is below -0.5.
                        // Starting from the zero vspeed set by Idle, Flying updates give -0.2,
                        // -0.4, then -0.6, so a neighbor triggers others from its third flying
                        // update.
                        if (pCtr.distanceTo(ctr) < 24 && p.vel.vspeed < -0.5)
                        {
                            state = FSM<Pigeon>.Switch<Flying>(state, this);
                        }
                    }
                }
            }
        }

        #region State Classes
        public class Idle : State<Pigeon>
        {
            /// <summary>
            /// These are fresh for each Idle, since every transition constructs a new state object.
            /// </summary>
            private int target, ctr;

            public override void enter(Pigeon obj)
            {
                obj.vel.Copy(Velocity.ZERO);
                obj.anim.change("idle");

                // Game.RNG.Next(0, 90) yields 0 to 89, and that value is then passed through
                // Quantize with a step of 15.
                target = Game.RNG.Next(0, 90);
                target = MathUtil.Quantize(target, 15);
                if (target != 0)
                {
                    obj.anim.change("idle");
                }
            }

            public override State<Pigeon> update(Pigeon obj)
            {
                // With a target of 0, the first update already returns Walk.
                ctr++;
                if (ctr >= target)
                {
                    return new Walk();
                }

                return null;
            }
        }

        public class Walk : State<Pigeon>
        {
            private int target, ctr;

            public override void enter(Pigeon obj)
            {
                obj.anim.change("walk");

                // The random range is 30 to 59 before quantizing.
                target = Game.RNG.Next(30, 60);
                target = MathUtil.Quantize(target, 15);

                // Walk picks a random facing, and Flying later reuses it for its take-off
                // direction.
                obj.dir = Game.RNG.Next() % 2 == 0 ? Direction.RIGHT : Direction.LEFT;
                obj.vel.hspeed = obj.dir == Direction.LEFT ? -0.25 : 0.25;
            }

            /// <summary>
            /// Walk stops at an edge only while still heading outward. For example, with area x 100
            /// and width 80, a center at 98 moving LEFT returns Idle, while one moving RIGHT keeps
            /// walking back inside.
            /// </summary>
            public override State<Pigeon> update(Pigeon obj)
            {
                Position center = ObjectUtil.GetCenter(obj);
                double minx = obj.area.x;
                double maxx = obj.area.x + obj.area.width;

                if (center.x < minx && obj.dir == Direction.LEFT)
                {
                    return new Idle();
                }
                if (center.x > maxx && obj.dir == Direction.RIGHT)
                {
                    return new Idle();
                }

                ctr++;
                if (ctr >= target)
                {
                    return new Idle();
                }

                return null;
            }
        }

        public class Flying : State<Pigeon>
        {
            public override void enter(Pigeon obj)
            {
                obj.anim.change("fly");
                // The pigeon takes off at 1 in the facing last chosen by Walk, or to the left if
                // it never walked.
                obj.vel.hspeed = obj.dir == Direction.LEFT ? -1 : 1;

                var smallSmoke = ObjectFactory.Create<SmallDustEffect>(ObjectUtil.GetCenter(obj));
                // The dust is placed at PIGEON_DEPTH + 2, which is 312.
                smallSmoke.depth = PIGEON_DEPTH + 2;

                obj.add<MakeTrail>(new MakeTrail()
                {
                    color = new RgbColor(0, 128, 255),
                    solidColor = false,
                    additive = true,
                    timeToLive = 2
                });
            }

            public override State<Pigeon> update(Pigeon obj)
            {
                // Each update, hspeed grows by 2.5%, going 1, 1.025, about 1.0506, and vspeed
                // falls by 0.2 with no limit.
                obj.vel.hspeed *= 1.025;
                obj.vel.vspeed -= 0.2;
                return null;
            }
        }
        #endregion
    }
}
