/*
 * Controls the Mecha Agni miniboss body. An intro raises the arms and makes the body leap up; then
 * the body loops flame attacks aimed at the platform on the player's side, alternating with an arm
 * fireball phase. init creates the two MAArm objects, and the states drive them through raiseUp,
 * fireballAttack and startDying. update watches health, and when it drops to zero the state
 * machine is forced into Death once, guarded by the IsDying marker. Death clears the attack
 * objects and ends in a flame burst that triggers the MechaAgniEvent flame wall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Bosses.ScorchCentipede;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors;
using SteelAssaultCs.Engine.Objects.Events;
using SteelAssaultCs.Engine.Objects.Projectiles;
using SteelAssaultCs.Engine.Systems;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects.Minibosses.MechaAgni
{
    class MABase : GameObject
    {
        [Component]
        public Velocity vel = new Velocity();

        [Component]
        public readonly RgbColor color = new RgbColor(RgbColor.WHITE);

        [Component]
        public readonly CollisionBox collisionBox = new CollisionBox(102, 20, 64, 42);

        /// <summary>
        /// Starts at 24. CanBeHurt only supplies the hurt flash because its deathBhv is null; dying
        /// is handled by update switching to Death.
        /// </summary>
        [Component]
        public new Health health = new Health(MAX_HEALTH);

        [Component]
        public readonly Animation anim = new Animation("Animations/maBase.json");

        [Component]
        public GameShader shader;

        public MAArm leftArm;
        public MAArm rightArm;

        /// <summary>
        /// Anchor inside the 268x248 sprite. Flames are emitted from pos + ORIGIN_PT, and Intro
        /// subtracts it to turn anchor points into positions.
        /// </summary>
        public static readonly Position ORIGIN_PT = new Position(134, 41);
        /// <summary>
        /// Offsets from the camera position to the aim points on the two platforms; SpitFlame picks
        /// one of them each cycle.
        /// </summary>
        public static readonly Position LEFT_PLAT_OFFSET = new Position(48, 192);
        public static readonly Position RIGHT_PLAT_OFFSET = new Position(256, 192);

        private const int MAX_HEALTH = 24;
        private State<MABase> state;
        
        private int depth;

        public override void init()
        {
            depth = GameManager.Level.layerDepths["foreground_miniboss_body"];
            add(new Renderable { depth = depth });
            add(new Sprite
            {
                spritesheets =
                {
                    new Sprite.Sheet
                    {
                        path = ImageManager.GetImage("Media/Sprites/MechaAgni/body_placeholder.png", RgbColor.GREEN), 
                        columns = 2,
                        numFrames = 2,
                        width = 268,
                        height = 248
                    }
                },
                originPt = ORIGIN_PT
            });
            add(new RenderPipeline(null)
            {
                new RenderNodes.SpriteRenderNode()
            });

            add(new WaterInteraction{ prevUnderwater = true, underwater = true});
            add(new CanBeHurt
            {
                hurtBhv = new FlashWhiteAndShake
                {
                    numFlashes = 3,
                    maintainVelocity = true
                }, 
                deathBhv = null,
            });


            // Both arms exist before Intro.enter runs, because Intro.enter positions them.
            leftArm = ObjectFactory.Create<MAArm>();
            leftArm.isRightArm = false;
            rightArm = ObjectFactory.Create<MAArm>();
            rightArm.isRightArm = true;

            state = new Intro();
            state.enter(this);
            anim.change("idle");
        }

        public override void update()
        {
            // IsDying makes this switch happen only once. ExecuteStep still runs on the same
            // frame, so Death's update starts immediately.
            if (health.amt <= 0 && !has<IsDying>())
            {
                state = FSM<MABase>.Switch<Death>(state, this);
                add(new IsDying());
            }
            state = FSM<MABase>.ExecuteStep(state, this);
        }

        public class Intro : State<MABase>
        {
            /// <summary>
            /// START_Y = 320 - 41 = 279 and TARGET_Y = 56 - 41 = 15. TARGET_Y is compared with
            /// obj.y directly, not with a camera-relative value.
            /// </summary>
            private double START_Y = 320 - ORIGIN_PT.y;
            private double TARGET_Y = 56 - ORIGIN_PT.y;

            private int ctr = 0;
            private int mode = 0;

            public override void enter(MABase obj)
            {
                Position c = GameManager.Camera.pos;
                // With ORIGIN_PT at (134, 41), the body starts at camera + (160 - 134, 279 - 41) =
                // camera + (26, 238).
                obj.pos.Copy(c + new Position(160, START_Y) - ORIGIN_PT);
                obj.leftArm.pos.Copy(c + new Position(64, 280) - MAArm.ORIGIN_PT);
                obj.rightArm.pos.Copy(c + new Position(256, 280) - MAArm.ORIGIN_PT);
            }

            public override State<MABase> update(MABase obj)
            {
                ctr++;
                if (mode == 0)
                {
                    if (ctr == 60)
                    {
                        obj.leftArm.raiseUp();
                    }
                    else if (ctr == 90)
                    {
                        obj.rightArm.raiseUp();
                    }
                    else if (ctr == 165)
                    {
                        // Launches at -12 px per frame, and 0.29 is added each following frame, so
                        // upward motion ends after about 41 frames.
                        obj.vel.vspeed = -12;
                        AudioManager.PlaySound(SoundID.SCBreakthrough);
                        ctr = 0;
                        mode = 1;
                    }
                }
                else if (mode == 1)
                {
                    GameManager.Camera.shake(Screenshake.Strength.MASSIVE, Screenshake.Decay.FAST);
                    obj.vel.vspeed += 0.29;
                    // The check waits for downward motion because y starts far below TARGET_Y.
                    // Without it, the jump would end on its first frame; instead it snaps to
                    // TARGET_Y on the way down.
                    if (obj.y > TARGET_Y && obj.vel.vspeed > 0)
                    {
                        obj.vel.vspeed = 0;
                        obj.y = TARGET_Y;
                        return new SpitFlame();
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Each cycle waits 60 frames, shows a crosshair that follows the player's side for 45,
        /// locks it for 30, then fires flames for 60. After two full cycles, the third wait ends in
        /// ArmAttack.
        /// </summary>
        public class SpitFlame : State<MABase>
        {
            /// <summary>
            /// Public so that ArmAttack can pass its counter back and the bob continues without a
            /// jump.
            /// </summary>
            public int sinCtr = 0;

            private int ctr = 0;
            private int mode = 0;
            private SCCrosshair crosshair;

            public bool leftPlat;
            
            private int numRepetitions = 0;

            private Position platPosition(Position cameraPos) => cameraPos + (leftPlat ? LEFT_PLAT_OFFSET : RIGHT_PLAT_OFFSET);

            public override State<MABase> update(MABase obj)
            {
                sinCtr++;
                // The bob stays within ±0.2 vertically and ±0.4 horizontally, with the horizontal
                // part at twice the frequency.
                obj.vel.vspeed = Math.Cos(sinCtr / 24.0) * 0.2;
                obj.vel.hspeed = Math.Cos(sinCtr / 12.0) * 0.4;
                Position cameraPos = GameManager.Camera.pos;
                Position playerPos = ObjectUtil.GetPlayerCtr();

                if (mode == 0 || mode == 1)
                {
                    // The side is chosen only before the lock: a player left of camera x + 160
                    // selects the left platform. leftPlat is frozen from mode 2 on, so the flames
                    // hit where the crosshair locked.
                    leftPlat = playerPos.x < (cameraPos.x + 160);
                    // No crosshair exists yet during the first mode 0 wait.
                    if (crosshair != null)
                    {
                        crosshair.posOverride = platPosition(cameraPos);
                    }
                }

                ctr++;
                if (mode == 0)
                {
                    if (ctr == 60)
                    {
                        // Repeat twice, then switch to arm attack
                        if (numRepetitions == 2)
                        {
                            return new ArmAttack {sinCtr = sinCtr};
                        }

                        crosshair = ObjectFactory.Create<SCCrosshair>();
                        ctr = 0;
                        mode = 1;
                    }
                }
                else if (mode == 1)
                {
                    if (ctr == 45)
                    {
                        crosshair.locked = true;
                        ctr = 0;
                        mode = 2;
                    }
                }
                else if (mode == 2)
                {
                    if (ctr == 30)
                    {
                        AudioManager.PlaySound(SoundID.FireSpread);
                        crosshair.add(new DeleteFlag());
                        ctr = 0;
                        mode = 3;
                    }
                }
                else if (mode == 3)
                {
                    // 135 is used for the left platform and 45 for the right. The flamethrower
                    // fires every frame of mode 3 from the body's anchor, with a trail puff every
                    // 4th frame.
                    int baseDirection = leftPlat ? 135 : 45;
                    FlameBall.Flamethrower(pos: obj.pos + ORIGIN_PT, speed: 10, maxSpeed: 11, scale: 8, baseDirection: baseDirection,
                        clockwise: false, oddSpread: true, flameTrail: ctr % 4 == 0, depth: 299);

                    // Spread every 8 frames out of total 60 frames
                    if (ctr > 15 && ctr % 8 == 0)
                    {
                        // Scatters in 16 px steps plus a small jitter around the platform point.
                        // Frames 16, 24, … 56 give six pairs per cycle, and each pair spreads from
                        // one spot at angles 0 and 180.
                        Position posOffset = new Position(16 * Game.RNG.Next(-3, 3) + Game.RNG.Next(-2, 2), 0);
                        Fireball.CreateSpreadingFlame(platPosition(cameraPos) + posOffset, 0, chargeFrames: 0, spreadChargeFrames: 4, clockwise: false);
                        Fireball.CreateSpreadingFlame(platPosition(cameraPos) + posOffset, 180, chargeFrames: 0, spreadChargeFrames: 4, clockwise: false);
                    }

                    if (ctr == 60)
                    {
                        numRepetitions++;
                        ctr = 0;
                        mode = 0;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Both arms fire while the body eases down 128 px over 40 frames, holds for 150 frames,
        /// then eases back over 40. It then returns to a fresh SpitFlame whose repetition count
        /// starts again at 0.
        /// </summary>
        public class ArmAttack : State<MABase>
        {
            public int sinCtr = 0;
            private int ctr = 0;
            private int mode = 0;

            private double origY = -1;
            private double targetY = -1;

            public override void enter(MABase obj)
            {
                obj.leftArm.fireballAttack();
                obj.rightArm.fireballAttack();
                origY = obj.y;
                // origY is captured on entry so the return ease ends where the attack began.
                targetY = obj.y + 128;
                AudioManager.PlaySound(SoundID.DetachLaunch);
            }

            public override State<MABase> update(MABase obj)
            {
                sinCtr++;
                obj.vel.vspeed = Math.Cos(sinCtr / 24.0) * 0.2;
                obj.vel.hspeed = Math.Cos(sinCtr / 12.0) * 0.4;

                ctr++;
                if (mode == 0)
                {
                    // y is set from the ease every frame while the horizontal bob continues. ctr
                    // is incremented first, so progress reaches exactly 1 at ctr 40.
                    obj.y = EasingUtil.Ease<EasingUtil.SineInOut>(origY, targetY, ctr / 40.0);

                    if (ctr == 40)
                    {
                        ctr = 0;
                        mode = 1;
                    }
                }
                else if (mode == 1)
                {
                    if (ctr == 150)
                    {
                        ctr = 0;
                        mode = 2;
                    }
                }
                else if (mode == 2)
                {
                    obj.y = EasingUtil.Ease<EasingUtil.SineInOut>(targetY, origY, ctr / 40.0);

                    if (ctr == 40)
                    {
                        return new SpitFlame {sinCtr = sinCtr};
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Entering clears every crosshair, spreading flame and flame ball, spawns dust at each
        /// flame ball, disables lightning and stops the body. It then fades to red over mode 0,
        /// waits in mode 1, and erupts in mode 2.
        /// </summary>
        public class Death : State<MABase>
        {
            private int ctr = 0;
            private int mode = 0;

            public override void enter(MABase obj)
            {
                AudioManager.PlaySound(SoundID.AnimuImpact);
                IEnumerable<SCCrosshair> crosshairs = ObjectFactory.Objs.OfType<SCCrosshair>();
                foreach (SCCrosshair c in crosshairs)
                {
                    c.add(new DeleteFlag());
                }

                IEnumerable<SpreadingFlame> flames = ObjectFactory.Objs.OfType<SpreadingFlame>();
                foreach (SpreadingFlame f in flames)
                {
                    f.add(new DeleteFlag());
                }

                IEnumerable<FlameBall> fireballs = ObjectFactory.Objs.OfType<FlameBall>();
                foreach (FlameBall fb in fireballs)
                {
                    fb.add(new DeleteFlag());
                    ObjectFactory.Create<DustEffect>(ObjectUtil.GetCenter(fb));
                }

                LightningSystem.manualDisable = true;
                obj.vel.Copy(Velocity.ZERO);
            }

            public override State<MABase> update(MABase obj)
            {
                ctr++;
                if (mode == 0)
                {
                    // Green and blue fall by 8.5 per frame from 255 and are clamped at 64. The
                    // clamp first applies at ctr 23 (255 - 195.5 = 59.5), leaving a red tint.
                    double g_and_b = 255 - ctr / 30.0 * 255;
                    if (g_and_b < 64)
                    {
                        g_and_b = 64;
                    }

                    obj.color.g = (byte)g_and_b;
                    obj.color.b = (byte)g_and_b;

                    // The arms start dying 60 frames in. After 120 more frames mode 2 begins, and
                    // Death never leaves it because update always returns null.
                    if (ctr == 60)
                    {
                        obj.leftArm.startDying();
                        obj.rightArm.startDying();
                        ctr = 0;
                        mode = 1;
                    }
                }
                else if (mode == 1)
                {
                    if (ctr == 120)
                    {
                        AudioManager.PlaySound(SoundID.FireSpread);
                        ctr = 0;
                        mode = 2;
                    }
                }
                else if (mode == 2)
                {
                    // For the first 60 frames of mode 2 there is one random-direction stream per
                    // frame at depth 299; after that there are two per frame at depth 50.
                    int numLoops = 1;
                    if (ctr > 60)
                    {
                        numLoops = 2;
                    }
                    int depth = 299;
                    if (ctr > 60)
                    {
                        depth = 50;
                    }

                    if (ctr == 90)
                    {
                        // Runs once, 90 frames into mode 2, and needs a MechaAgniEvent in the
                        // object list.
                        ObjectFactory.Objs.First<MechaAgniEvent>().flameWall();
                    }

                    for (int i = 0; i < numLoops; i++)
                    {
                        int randDirection = Game.RNG.Next(0, 360);
                        FlameBall.Flamethrower(pos: obj.pos + ORIGIN_PT, speed: 10, maxSpeed: 12, scale: 8, baseDirection: randDirection,
                            clockwise: false, oddSpread: false, flameTrail: ctr % 8 == 0, depth: depth);
                    }
                }

                // From mode 1 on, the body shakes faster and harder (±0.3 vertical, ±0.6
                // horizontal) and explosions fill the 268x248 sprite area each frame. The sound
                // plays when ctr % 30 == 1, on frames 1, 31, 61 and so on after each counter
                // reset.
                if (mode > 0)
                {
                    obj.vel.vspeed = Math.Cos(ctr / 6.0) * 0.3;
                    obj.vel.hspeed = Math.Cos(ctr / 3.0) * 0.6;
                    Explosion.GenerateWithinArea(area: obj.pos + new Rectangle(0, 0, 268, 248), sfxHit: false, depth: -1);
                    if (ctr % 30 == 1)
                    {
                        AudioManager.PlaySound(SoundID.SmlExplode);
                    }
                }

                return null;
            }
        }
    }
}
