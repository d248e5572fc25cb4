using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Projectiles;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects.Minibosses.MechaAgni
{
    /// <summary>
    /// One arm of MABase. It waits below the screen until raised, throws fireballs at the player
    /// when told to, hurts the player on contact, and blows up when the body dies. The right arm
    /// is the left one mirrored.
    /// </summary>
    class MAArm : GameObject
    {
        /// <summary>
        /// The shoulder, at the top middle of the arm.
        /// </summary>
        public static readonly Position ORIGIN_PT = new Position(32, 16);

        /// <summary>
        /// The hand the fireballs leave from, relative to the arm's top-left.
        /// </summary>
        private static readonly Position HAND_PT = new Position(32, 88);

        [Component]
        public readonly CollisionBox collisionBox = new CollisionBox(12, 8, 40, 84);

        public bool isRightArm;

        private State<MAArm> state;

        public override void init()
        {
            // One layer in front of the body.
            add(new Renderable { depth = GameManager.Level.layerDepths["foreground_miniboss_body"] - 1 });
            add(new Sprite
            {
                spritesheets =
                {
                    new Sprite.Sheet
                    {
                        path = ImageManager.GetImage("Media/Sprites/MechaAgni/arm_placeholder.png", RgbColor.GREEN),
                        columns = 1,
                        numFrames = 1,
                        width = 64,
                        height = 96
                    }
                },
                originPt = ORIGIN_PT
            });
            add(new RenderPipeline(new RenderNodes.SpriteRenderNode()));
            add(new CanHurtPlayer());
        }

        /// <summary>
        /// isRightArm is set by the body after Create.
        /// </summary>
        public override void init_delayed()
        {
            get<Sprite>().flipX = isRightArm;
        }

        public override void update()
        {
            state = FSM<MAArm>.ExecuteStep(state, this);
        }

        public void raiseUp()
        {
            state = FSM<MAArm>.Switch(state, new RaiseUp(), this);
        }

        public void fireballAttack()
        {
            state = FSM<MAArm>.Switch(state, new FireballAttack(), this);
        }

        public void startDying()
        {
            state = FSM<MAArm>.Switch(state, new Dying(), this);
        }

        /// <summary>
        /// Eases 128 pixels up over 45 frames and stays there.
        /// </summary>
        public class RaiseUp : State<MAArm>
        {
            private int ctr = 0;
            private double origY;

            public override void enter(MAArm obj)
            {
                origY = obj.y;
                AudioManager.PlaySound(SoundID.MetalScrape);
            }

            public override State<MAArm> update(MAArm obj)
            {
                if (ctr < 45)
                {
                    ctr++;
                    obj.y = EasingUtil.Ease<EasingUtil.SineInOut>(origY, origY - 128, ctr / 45.0);
                }
                return null;
            }
        }

        /// <summary>
        /// Five fireballs at the player, one every 30 frames, which spans the body's 150-frame
        /// attack pause.
        /// </summary>
        public class FireballAttack : State<MAArm>
        {
            private int ctr = 0;

            public override State<MAArm> update(MAArm obj)
            {
                ctr++;
                if (ctr % 30 == 0 && ctr <= 150)
                {
                    Position hand = obj.pos + HAND_PT;
                    int direction = (int)hand.angleTo(ObjectUtil.GetPlayerCtr());
                    FlameBall.Flamethrower(pos: hand, speed: 4, maxSpeed: 5, scale: 4, baseDirection: direction,
                        clockwise: obj.isRightArm, oddSpread: false, flameTrail: true, depth: obj.get<Renderable>().depth - 1);
                    AudioManager.PlaySound(SoundID.Fireball);
                }
                return null;
            }
        }

        /// <summary>
        /// Explodes over its whole area for 60 frames, then is gone.
        /// </summary>
        public class Dying : State<MAArm>
        {
            private int ctr = 0;

            public override void enter(MAArm obj)
            {
                obj.remove<CanHurtPlayer>();
            }

            public override State<MAArm> update(MAArm obj)
            {
                ctr++;
                Explosion.GenerateWithinArea(area: new Rectangle(obj.pos, 64, 96), sfxHit: false, depth: -1);
                if (ctr % 20 == 1)
                {
                    AudioManager.PlaySound(SoundID.SmlExplode);
                }
                if (ctr == 60)
                {
                    obj.add(new DeleteFlag());
                }
                return null;
            }
        }
    }
}
