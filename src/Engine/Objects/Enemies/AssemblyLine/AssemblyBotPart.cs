/*
 * An assembly-line part, either head or legs, that moves through a small state machine. It starts
 * in Idle under normal physics and becomes Floating once its center passes the water line;
 * Floating claims a free horizontal slot among all parts, drifts to it and bobs on the surface. A
 * ConstructorBot can carry it through attachTo, which selects PickedUp, or spin it through
 * startThrowCycle, which selects ThrowInAirCycle. In either state, losing parentBot sends it back
 * to Idle with gravity restored. The public queries read the Floating state so other objects can
 * see slots and settling.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors;
using SteelAssaultCs.Engine.Objects.Effects;

namespace SteelAssaultCs.Engine.Objects.Enemies.AssemblyLine
{
    class AssemblyBotPart : GameObject
    {
        #region State handling logic

        /// <summary>
        /// Current FSM state; it is replaced by the result of each ExecuteStep or by Switch, and
        /// the public queries inspect its runtime type.
        /// </summary>
        private State<AssemblyBotPart> state;

        public class Idle : State<AssemblyBotPart>
        {
            public override State<AssemblyBotPart> update(AssemblyBotPart obj)
            {
                Position p = ObjectUtil.GetCenter(obj);
                double waterLine = ObjectFactory.Objs.First<WaterEffect>().waterLine;

                // A greater y than the water line means the center has gone under the surface, so
                // the part starts floating.
                if (p.y > waterLine)
                {
                    return new Floating();
                }

                return null;
            }
        }

        public class ThrowInAirCycle : State<AssemblyBotPart>
        {
            int ctr;

            public double angle;

            public Position referencePos = new Position();

            public double magnitude;

            /// <summary>
            /// Saves the start point for the orbit and turns off both hurt directions. It removes
            /// WaterInteraction so the water does not act on the part mid-throw, and adds a white
            /// flash every 3 frames.
            /// </summary>
            public override void enter(AssemblyBotPart obj)
            {
                referencePos.Copy(obj.pos);
                obj.get<CanBeHurt>().active = false;
                if (obj.has<CanHurtPlayer>())
                {
                    obj.get<CanHurtPlayer>().active = false;
                }
                obj.remove<WaterInteraction>();

                obj.add<FlashMarker>(new FlashMarker()
                {
                    flashWhite = true,
                    interval = 3,
                });
            }

            public override State<AssemblyBotPart> update(AssemblyBotPart obj)
            {
                // Being released undoes every change made in enter and restores gravity, collision
                // and movement before dropping back to Idle.
                if(obj.parentBot == null)
                {
                    obj.get<CanBeHurt>().active = true;
                    if (obj.has<CanHurtPlayer>())
                    {
                        obj.get<CanHurtPlayer>().active = true;
                    }
                    obj.add<WaterInteraction>();
                    obj.add<PhysicsFlags>(new PhysicsFlags { applyGravity = true, checkCollision = true, changePosition = true });

                    obj.remove<FlashMarker>();
                    return new Idle();
                }


                // The offset uses the previous frame's magnitude, so the first frame sits on
                // referencePos because magnitude starts at 0. Angle advances 6 degrees a frame,
                // one turn every 60 frames, and magnitude swings between -32 and 32 about every
                // 126 frames (2π·20).
                Position orbitOffset = Position.fromAngleDeg(angle) * magnitude;
                angle += 6;

                magnitude = Math.Sin(ctr / 20.0) * 32;
                ++ctr;

                obj.pos.Copy(referencePos + orbitOffset);
                // The orbit centre rises 0.4 per frame, so the part spirals upward until released.
                referencePos.y -= 0.4;

                return null;
            }
        }

        public class PickedUp : State<AssemblyBotPart>
        {
            public override void enter(AssemblyBotPart obj)
            {
                // Physics is removed so gravity and collision don't fight the per-frame position
                // copy below.
                obj.remove<PhysicsFlags>();
                obj.vel.Copy(Velocity.ZERO);
            }

            public override State<AssemblyBotPart> update(AssemblyBotPart obj)
            {
                if(obj.parentBot == null)
                {
                    obj.add<PhysicsFlags>(new PhysicsFlags
                    {
                        applyGravity = true,
                        checkCollision = true,
                        changePosition = true,
                    });

                    return new Idle();
                }


                // follow parent bot
                Position targetPos = obj.parentBot.pos + obj.parentBot.getClawOffset();

                // Subtracting the sprite origin matches the convention set in init, so the origin
                // lands exactly on the claw point.
                obj.pos.Copy(targetPos - obj.get<Sprite>().origin());

                // make sure head is in front of everything
                obj.get<Renderable>().depth = obj.parentBot.get<Renderable>().depth - 1;

                return null;
            }
        }

        public class Floating : State<AssemblyBotPart>
        {
            // used for visual offset
            int offCtr = 0;

            public int slot;
            public int targetX;
            public bool settled = false;

            public override void enter(AssemblyBotPart obj)
            {
                // kill physics flags
                obj.remove<PhysicsFlags>();
                obj.vel.vspeed = 0;
                obj.vel.hspeed = 0;

                // Slots span the level with a 32-pixel margin each side. For a 640-wide level,
                // startX 32 and endX 608 give 576/32 = 18 slots, numbered 0 to 17, with targetX
                // running from 32 to 576.
                int level_width = GameManager.Level.width();

                // start position for the 'hook'
                int startX = 32;
                int endX = level_width - 32;

                int granularity = 32;

                slot = pickSlot(startX, endX, granularity);
                // With every slot taken the part deletes itself rather than overlap another
                // floating part.
                if(slot == -1)
                {
                    // whoops, zip ourself out of existence
                    obj.add<DeleteFlag>();
                    return;
                }

                targetX = startX + slot * granularity;
            }

            private int pickSlot(int startX, int endX, int granularity)
            {
                // generate a list of available slots
                int slots = (endX - startX) / granularity;

                // Starts from every slot index and strikes out those already held. Only parts in
                // Floating return a slot other than -1.
                var sequence = Enumerable.Range(0, slots).ToList();

                foreach(var part in ObjectFactory.Objs.OfType<AssemblyBotPart>())
                {
                    int slot = part.getSlot();
                    if(slot != -1)
                    {
                        // Remove drops the first match and ignores absent values, so two parts
                        // reporting the same slot cause no error.
                        sequence.Remove(slot);
                    }
                }

                if(sequence.Count() == 0)
                {
                    return -1;
                }

                // A random free slot spreads parts across the water instead of filling it left to
                // right.
                int i = Game.RNG.Next(sequence.Count());

                return sequence[i];
            }


            public override State<AssemblyBotPart> update(AssemblyBotPart obj)
            {
                offCtr += 1;

                double dy = Math.Cos(offCtr / 30.0) * 2;
                double waterLine = ObjectFactory.Objs.First<WaterEffect>().waterLine;

                // Vertical position is set directly each frame: the sprite's bottom edge sits 4
                // pixels above the water line. It bobs by ±2 pixels with a period of about 188
                // frames (2π·30).
                obj.y = waterLine - obj.get<Sprite>().origin().y - 4 + dy;

                // move to target slot horizontally
                if (!settled)
                {
                    // Speed is a fixed 1 pixel per frame toward targetX. Arrival counts once
                    // within 2 pixels, so the speed flipping each frame can't keep it from
                    // settling.
                    obj.vel.hspeed = (obj.x < targetX) ? 1 : -1;
                    if(Math.Abs(obj.x - targetX) < 2)
                    {
                        // ok we're there
                        settled = true;
                    }
                }
                else
                {
                    // Once settled, the remaining speed halves each frame and quickly fades out;
                    // settled is never reset while floating.
                    obj.vel.hspeed *= 0.5;
                }

                return null;
            }
        }
        #endregion

        #region Components
        private const int MAX_HEALTH = 2;

        [GameObject.Component]
        public readonly CollisionBox collisionBox = new CollisionBox(12, 6, 15, 23);

        [GameObject.Component]
        public Direction dir = Direction.LEFT;

        [GameObject.Component]
        public Velocity vel = new Velocity();

        [GameObject.Component]
        public GameShader shader = null;

        /// <summary>
        /// Chooses the sprite sheet in update: index 0 for the head, 1 for the legs.
        /// </summary>
        public bool head = false;

        /// <summary>
        /// Set by attachTo and cleared in update when the parent is deleted or dying. PickedUp and
        /// ThrowInAirCycle treat null as their signal to return to Idle.
        /// </summary>
        public ConstructorBot parentBot = null;

        #endregion Components
        public override void init()
        {
            add<Renderable>(new Renderable()
            {
                depth = Consts.ENEMY_DEPTH,
            });

            add<Sprite>(new Sprite()
            {
                spritesheets = {
                    new Sprite.Sheet()
                    {
                        path = ImageManager.GetImage("Media/Sprites/AssemblyLineBot/placeholder_head.png", RgbColor.GREEN),
                        columns = 1,
                        numFrames = 1,
                        width = 41,
                        height = 30,
                    },
                    new Sprite.Sheet()
                    {
                        path = ImageManager.GetImage("Media/Sprites/AssemblyLineBot/placeholder_legs.png", RgbColor.GREEN),
                        columns = 1,
                        numFrames = 1,
                        width = 41,
                        height = 30,
                    }
                }
            });

            add<Shadow>(new Shadow());

            add<Health>(new Health(MAX_HEALTH));

            add<RenderPipeline>(new RenderPipeline() { new SpriteRenderNode() });

            add(new PhysicsFlags()
            {
                applyGravity = true,
                checkCollision = true,
                changePosition = true,
            });

            add(new CanHurtPlayer());
            add(new CanBeHurt()
            {
                hurtBhv = new FlashWhiteAndShake()
                {
                    numFlashes = 2,
                    maintainVelocity = true,
                },
                deathBhv = new RandomExplosions()
                {
                    explosionInterval = 15,
                    timeToLive = 30,
                },
            });

            add(new HasEnergyCore());

            add<WaterInteraction>(new WaterInteraction());

            state = new Idle();

            // A placement with a "head" attribute is the head; any other part is the legs.
            head = attributes.ContainsKey("head");

            // Faces toward the player at spawn.
            dir = (ObjectUtil.GetCenter(this).x > ObjectUtil.GetPlayerCtr().x) ? Direction.LEFT : Direction.RIGHT;

            // Shifts the placed position by the sprite origin, so the placement point marks the
            // sprite's origin.
            pos.Copy(pos - get<Sprite>().origin());
        }

        public override void update ()
        {
            // only execute fsm logic if not being hurt or dying
            if (!has<IsHurt>() && !has<IsDying>())
            {
                // Skipping the FSM while hurt or dying keeps states from moving the part during
                // pain or death behaviours.
                this.state = FSM<AssemblyBotPart>.ExecuteStep(this.state, this);
            }

            if(parentBot != null)
            {
                // release from claw if the claw is dead
                if(parentBot.has<DeleteFlag>() || parentBot.has<IsDying>())
                {
                    // Clearing here lets the next FSM step see null and release the part.
                    parentBot = null;
                }
            }

            // remove shader if not flashing
            if (!has<FlashMarker>())
            {
                // The shader is dropped whenever no FlashMarker is present, ending any flash tint.
                this.shader = null;
            }

            get<Sprite>().index = head ? 0 : 1;
        }

        #region Public
        public bool hasSameTargetX(int targetX)
        {
            // Non-floating parts never match a target X.
            if (!(state is Floating))
            {
                return false;
            }
            Floating f = (Floating)state;

            return f.targetX == targetX;
        }
        public int getSlot()
        {
            // -1 means no slot held, which pickSlot skips when collecting taken slots.
            if(!(state is Floating))
            {
                return -1;
            }
            
            Floating f = (Floating)state;

            return f.slot;
        }

        public bool onWater()
        {
            return state is Floating;
        }

        public bool settledInPlace()
        {
            if (!(state is Floating))
            {
                return false;
            }
            Floating f = (Floating)state;

            return f.settled;
        }

        public void attachTo(ConstructorBot c)
        {
            parentBot = c;
            // Switch selects PickedUp, whose enter removes physics and zeroes velocity.
            state = FSM<AssemblyBotPart>.Switch<PickedUp>(state, this);
        }

        public void startThrowCycle(bool offset)
        {
            state = FSM<AssemblyBotPart>.Switch<ThrowInAirCycle>(state, this);

            // The angle is set after Switch has already run enter. A 180 offset puts this part on
            // the opposite side of its orbit from a part thrown without offset.
            if(offset)
            {
                ((ThrowInAirCycle)state).angle = 180;
            }
        }
        #endregion // Public
    }
}
