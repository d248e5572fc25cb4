/*
 * Defines three player attack states on a shared CounterState base: a short punch, a charged whip
 * that can fire electric shots, and an air kick. The base ends each attack by returning
 * PlayerNoAttack from onCounterHit. On the ground, crouching or skydiving, it also switches to a
 * recovery clip at a set frame. The shared attackBox is copied from Player.bboxLibrary and enabled
 * only on the frames meant to hit, and each exit disables it. The choice between punch and whip is
 * made in PlayerNoAttack.
 */
using System;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects.Subweapons;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects
{
    abstract class PlayerAttack : CounterState<Player>
    {

        public override int target => 20;

        /// <summary>
        /// These give the recovery clip and its starting frame applied when the attack ends;
        /// subclasses override them.
        /// </summary>
        public virtual string afterAnim => "recover_punch";
        public virtual int afterFrame => 1;

        public override State<Player> onCounterHit(Player obj)
        {
            // Airborne, zipline and helicopter attacks get no recovery clip here, so the animation
            // handler picks their next pose.
            if (obj.moveState is PlayerGroundState || obj.moveState is PlayerCrouchState || obj.moveState is PlayerSkydiveState)
            {
                obj.anim.change(afterAnim);
                obj.anim.animIndex = afterFrame;
            }
            return new PlayerNoAttack();
        }

        public override void exit(Player obj)
        {
            obj.attackBox.active = false;
        }
    }

    class PlayerNormalPunch : PlayerAttack
    {
        public static bool altSound = false;

        public override int target => 13;

        public override void enter(Player obj)
        {
            AudioManager.PlaySound(SoundID.Punch, true);
            AudioManager.PlaySound(SoundID.TaroPunch, true);
            altSound = !altSound;
        }

        /// <summary>
        /// Returns the punch hit box for the current movement state, mirrored about
        /// Player.ORIGIN_PT when facing left. PlayerNoAttack also calls it before any punch starts,
        /// to test whether an enemy is in reach.
        /// </summary>
        public static BoundingBox GetAttackBox(Player obj)
        {
            if (obj.moveState is PlayerCrouchState)
            {
                if (obj.dir != Direction.LEFT)
                {
                    return Player.bboxLibrary["crouchPunch"];
                }
                else
                {
                    return Player.bboxLibrary["crouchPunch"].flipX(Player.ORIGIN_PT);
                }
            }
            else if (obj.moveState is PlayerAirState || obj.moveState is PlayerSkydiveState)
            {
                if (obj.dir != Direction.LEFT)
                {
                    return Player.bboxLibrary["airPunch"];
                }
                else
                {
                    return Player.bboxLibrary["airPunch"].flipX(Player.ORIGIN_PT);
                }
            }
            else if (obj.moveState is PlayerZiplineState)
            {
                int angle = obj.get<Zipline>().origAngle;
                string direction = "";
                // The slope label is taken from the player's view, so a 45 degree line faced left
                // counts as a downward diagonal because that box is then mirrored. For example,
                // 315 facing right gives zip_downDiag_punch, and any unlisted angle gives
                // zip__punch.
                if (angle == 45 || angle == 225)
                {
                    direction = obj.dir == Direction.LEFT ? "downDiag" : "upDiag";
                }
                else if (angle == 0 || angle == 180)
                {
                    direction = "horiz";
                }
                else if (angle == 315 || angle == 135)
                {
                    direction = obj.dir == Direction.LEFT ? "upDiag" : "downDiag";
                }
                else if (angle == 90 || angle == 270)
                {
                    direction = "vert";
                }

                string punch = "zip_" + direction + "_punch";

                if (obj.dir != Direction.LEFT)
                {
                    return Player.bboxLibrary[punch];
                }
                else
                {
                    return Player.bboxLibrary[punch].flipX(Player.ORIGIN_PT);
                }
            }
            else
            {
                //normal punch
                if (obj.dir != Direction.LEFT)
                {
                    return Player.bboxLibrary["normalPunch"];
                }
                else
                {
                    return Player.bboxLibrary["normalPunch"].flipX(Player.ORIGIN_PT);
                }
            }
        }

        public override State<Player> update(Player obj)
        {
            State<Player> hit = base.update(obj);

            if (hit != null)
            {
                return hit;
            }

            // The box is recopied every frame so it follows changes of state and facing mid-punch.
            obj.attackBox.Copy(GetAttackBox(obj));

            // The box is active only while the counter is 1 to 8, against a target of 13.
            if (counter >= 1 && counter <= 8)
            {
                obj.attackBox.active = true;
            }
            else
            {
                obj.attackBox.active = false;
            }

            // From frame 8, holding A and down on the ground or in a crouch turns the punch into a
            // slide. This resets slideCharge without the full-charge test that the movement states
            // apply.
            if (counter >= 8 && Input.IsDown[Controller.A] && Input.IsDown[Controller.DOWN])
            {

                if (obj.moveState is PlayerCrouchState || obj.moveState is PlayerGroundState)
                {
                    obj.slideCharge = 0;
                    obj.changeMoveState<PlayerSlideState>();
                    return new PlayerNoAttack();
                }
            }

            return null;
        }

        public override void exit(Player obj)
        {
            obj.attackBox.active = false;
        }
    }

    class PlayerChargeWhip : PlayerAttack
    {
        public static bool altSound = false;

        public override int target => 19;
        public double angle;

        /// <summary>
        /// Recovery depends on whether down is held when the whip ends: stand from frame 1, or
        /// crouch from frame 4.
        /// </summary>
        public override string afterAnim => !Input.IsDown[Controller.DOWN] ? "stand" : "crouch";
        public override int afterFrame => !Input.IsDown[Controller.DOWN] ? 1 : 4;

        /// <summary>
        /// Picks the whip clip from held directions. Airborne-type states get diagonal-down and
        /// down variants, while on the ground down gives the crouching forward whip.
        /// </summary>
        public static string getAnim(Player obj)
        {
            if (obj.moveState is PlayerAirState || obj.moveState is PlayerSkydiveState || obj.moveState is PlayerZiplineState || obj.moveState is PlayerHelicopterState)
            {
                if (Input.IsDown[Controller.UP])
                {
                    if (Input.IsDown[Controller.LEFT] || Input.IsDown[Controller.RIGHT])
                    {
                        return "whip_aerial_diag_up";
                    }
                    else
                    {
                        return "whip_aerial_up";
                    }
                }
                else if (Input.IsDown[Controller.DOWN])
                {
                    if (Input.IsDown[Controller.LEFT] || Input.IsDown[Controller.RIGHT])
                    {
                        return "whip_aerial_diag_down";
                    }
                    else
                    {
                        return "whip_aerial_down";
                    }
                }
                else
                {
                    return "whip_aerial_forward";
                }
            }
            else
            {
                if (Input.IsDown[Controller.UP])
                {
                    if (Input.IsDown[Controller.LEFT] || Input.IsDown[Controller.RIGHT])
                    {
                        return "whip_diag";
                    }
                    else
                    {
                        return "whip_up";
                    }
                }
                else if (Input.IsDown[Controller.DOWN])
                {
                    return "whip_forward_crouch";
                }
                else
                {
                    return "whip_forward";
                }
            }
        }

        /// <summary>
        /// Returns the whip direction in degrees, with screen y pointing down so upward is
        /// negative: up alone gives -90, and up plus right gives -45. Right wins over left, and
        /// down counts only in air, skydive or zipline states. With no direction held, the facing
        /// decides between 0 and 180.
        /// </summary>
        public static int whipAngle(Player obj)
        {
            int x = 0;
            int y = 0;
            if (Input.IsDown[Controller.LEFT])
            {
                x = -1;
            }
            if (Input.IsDown[Controller.RIGHT])
            {
                x = 1;
            }
            if (Input.IsDown[Controller.UP])
            {
                y = -1;
            }
            if (obj.moveState is PlayerAirState || obj.moveState is PlayerSkydiveState || obj.moveState is PlayerZiplineState)
            {
                if (Input.IsDown[Controller.DOWN])
                {
                    y = 1;
                }
            }

            if (x == 0 && y == 0)
            {
                return obj.dir != Direction.LEFT ? 0 : 180;
            }
            else
            {
                return (int)Math.Round(MathUtil.RadToDeg(Math.Atan2(y, x)));
            }
        }

        public override void enter(Player obj)
        {
            AudioManager.PlaySound(SoundID.PlayerWhip, true);
            AudioManager.PlaySound(altSound ? SoundID.PlayerSubweaponWhip : SoundID.PlayerNormalWhip, true);
            altSound = !altSound;

            obj.get<Animation>().change(getAnim(obj));
            // Clip and angle are fixed at the start, so later input does not re-aim the whip.
            angle = whipAngle(obj);
        }

        public override State<Player> update(Player obj)
        {
            State<Player> hit = base.update(obj);

            if (hit != null)
            {
                return hit;
            }

            if (counter == 7)
            {
                JourneyIntoDarkSystem.lightUp();
            }

            // At frame 10, an electric subweapon spawns three balls 56 units from the player's
            // centre in the whip direction. They fan out at -30, 0 and +30 degrees at speed 4.
            // This spends one charge, and at zero the subweapon is dropped.
            if (obj.subwpn == Player.Subweapon.Electric && counter == 10)
            {
                Position pt = ObjectUtil.GetCenter(obj);
                pt += Position.fromAngleDeg(angle) * 56;
                int[] offsets = new int[] { -30, 0, 30 };

                foreach(int offset in offsets)
                {
                    ElectricityBall ball = ObjectFactory.Create<ElectricityBall>(pt);
                    ball.vel.magnitude = 4;
                    ball.vel.direction = angle + offset;
                }

                obj.subweaponCharge--;

                if (obj.subweaponCharge <= 0)
                {
                    obj.subweaponCharge = 0;
                    obj.subwpn = Player.Subweapon.None;
                }
            }

            return null;
        }
    }

    class PlayerAirKick : PlayerAttack
    {
        public override int target => 20;

        public override string afterAnim => "air_kick_recover";

        public override void enter(Player obj)
        {
            AudioManager.PlaySound(SoundID.TaroWhip, true);

            // The trail stops moving during the kick, and exit gives it a drift of (0, -2).
            obj.get<MakeTrail>().vel = Velocity.ZERO;
            obj.attackBox.Copy(Player.bboxLibrary["airKick"]);
            obj.attackBox.active = true;
        }

        public override State<Player> update(Player obj)
        {
            State<Player> hit = base.update(obj);

            if (hit != null)
            {
                return hit;
            }

            // hspeed is forced to 8 every frame, positive whatever the facing.
            obj.vel.hspeed = 8;

            return null;
        }

        public override void exit(Player obj)
        {
            obj.get<MakeTrail>().vel = new Velocity(0, -2);
            obj.attackBox.active = false;
        }
    }
}
