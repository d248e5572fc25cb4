/*
 * Runs the second Mecha Agni as a two-state loop. Idle bobs for 60 frames facing left; LaserAttack
 * then faces right, plays the laser animation and spawns one MA2Laser on a set frame. It returns
 * to Idle once the animation has moved back to idle. Both sheets share one origin: the idle sheet
 * is 276x282, and the laser attack is 21 frames of 308x266 in 7 columns.
 */
using System;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Minibosses.MechaAgni2
{
    class MechaAgni2 : GameObject
    {
        /// <summary>
        /// Anchor shared by both sprite sheets.
        /// </summary>
        private Position ORIGIN_PT = new Position(136, 140);

        [Component]
        public readonly Velocity vel = new Velocity();

        [Component]
        public Animation anim = new Animation("Animations/mechaAgni2.json");

        [Component]
        public Direction dir = Direction.LEFT;

        [Component]
        public GameShader shader;
        
        private State<MechaAgni2> state;

        public override void init()
        {
            add(new Renderable { depth = 30100});
            add(new Sprite
            {
                spritesheets =
                {
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/MechaAgni2/idle.png"),
                        columns = 1,
                        numFrames = 1,
                        width = 276,
                        height = 282
                    },
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/MechaAgni2/laser_attack.png"),
                        columns = 7,
                        numFrames = 3 * 7,
                        width = 308,
                        height = 266
                    },
                },
                originPt = ORIGIN_PT
            });
            add(new RenderPipeline(null)
            {
                new RenderNodes.SpriteRenderNode()
            });

            state = new Idle();
            state.enter(this);
        }

        public override void update()
        {
            state = FSM<MechaAgni2>.ExecuteStep(state, this);
        }

        public class Idle : State<MechaAgni2>
        {
            private int ctr = 0;

            public override void enter(MechaAgni2 obj)
            {
                obj.anim.change("idle");
                obj.dir = Direction.LEFT;
            }

            public override State<MechaAgni2> update(MechaAgni2 obj)
            {
                ctr++;

                // Bobs within ±0.25 px per frame. vspeed is zeroed before leaving so that
                // LaserAttack starts still.
                obj.vel.vspeed = Math.Cos(ctr / 15.0) * 0.25;
                if (ctr == 60)
                {
                    obj.vel.vspeed = 0;
                    return new LaserAttack();
                }

                return null;
            }
        }

        public class LaserAttack : State<MechaAgni2>
        {
            /// <summary>
            /// The trigger frame can stay up for several game frames, so this flag limits each
            /// attack to one laser.
            /// </summary>
            private bool laserSpawned = false;

            public override void enter(MechaAgni2 obj)
            {
                obj.anim.change("laser_attack");
                obj.dir = Direction.RIGHT;
            }

            public override State<MechaAgni2> update(MechaAgni2 obj)
            {
                if (obj.anim.curr() == "idle")  //once the laser anim ends, return to Idle state
                {
                    return new Idle();
                }
                else if (!laserSpawned && obj.anim.frameName() == "laser_attack15") //when 'laser_attack15' frame comes on, spawn laser
                {
                    MA2Laser laser = ObjectFactory.Create<MA2Laser>();
                    // Passes RIGHT, set in enter, so the laser is placed at x 16.
                    laser.dir = obj.dir;
                    laserSpawned = true;
                }

                return null;
            }
        }
    }
}
