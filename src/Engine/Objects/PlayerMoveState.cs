/*
 * Holds the player's movement constants and the shared per-frame step for states deriving from
 * PlayerMoveState. update applies left/right acceleration and caps fall speed. It then checks in
 * order for a slide, firing the zipline and an already active zipline, returning the new state or
 * null to stay. The shown subclasses call base.update first and return its result whenever it is
 * not null.
 */
using System;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;

namespace SteelAssaultCs.Engine.Objects
{
    abstract class PlayerBaseState : State<Player>
    {
        public const double P_GROUND_HSPD = 2.0;
        public const double P_GROUND_HACC = 0.5;
        public const double P_CROUCH_HSPD = 0.5;
        public const double P_ZIPLINE_SPD = 2.0;
        public const double P_ZIPLINE_ACC = 0.5;
        public const double P_JUMPHEIGHT = 5.0;
	    public const double P_DBJUMPHEIGHT = 4.0;//HEIGHT_DOUBLEJUMP
        public const double P_VSPD_LIMIT = 6.0;
        public const int P_HURTTIME = 100;

        public virtual bool canMove(Player obj)
        {
            // Ground control needs the control marker, no running attack, and no ground
            // zipline-firing clip playing.
            return obj.has<Engine.Markers.ControlMarker>() && obj.attackState is PlayerNoAttack && !obj.anim.curr().StartsWith("zfground");
        }
    }

    class PlayerMoveState : PlayerBaseState
    {
        public virtual double spd => P_GROUND_HSPD;

        public override void enter(Player obj)
        {
            obj.get<Geometry.CollisionBox>().Copy(Player.bboxLibrary["normal"]);
            obj.get<Geometry.DamageBox>().Copy(Player.bboxLibrary["normalDamage"]);
            obj.get<PhysicsFlags>().applyGravity = true;
        }

        public override Engine.State<Engine.Objects.Player> update(Player obj)
        {
            basicMovement(obj);

            if (obj.vel.vspeed > P_VSPD_LIMIT)
            {
                obj.vel.vspeed = P_VSPD_LIMIT;
            }

            // A slide starts only from ground or crouch, with no attack running and not on a top
            // solid. It needs slideCharge at exactly 10, which it spends.
            if (Input.IsPressed[Controller.A] && Input.IsDown[Controller.DOWN] && canMove(obj) && !obj.get<PhysicsFlags>().onTopSolid)
            {
                if (obj.moveState is PlayerGroundState || obj.moveState is PlayerCrouchState)
                {
                    if (obj.attackState is PlayerNoAttack)
                    {
                        if (obj.slideCharge == 10)
                        {
                            obj.slideCharge = 0;
                            return new PlayerSlideState();
                        }
                        else
                        {
                            AudioManager.PlaySound(SoundID.NotAllowed, true);
                        }
                    }
                }
            }

            if (Input.IsPressed[Controller.C] && canMove(obj) && !Input.IsDown[Controller.DOWN])
            {
                if (obj.ziplineTimer == 0)
                {
                    obj.get<Zipline>().fire(Int32.MaxValue);
                    // An air state's doubleJump flag is carried into the firing state, so a used
                    // double jump stays used.
                    bool doubleJump = false;

                    PlayerAirState state = obj.moveState as PlayerAirState;
                    if (state != null)
                    {
                        doubleJump = state.doubleJump;
                    }

                    return new PlayerFiringZiplineState()
                    {
                        doubleJump = doubleJump
                    };
                }
                else
                {
                    AudioManager.PlaySound(SoundID.NotAllowed, true);
                }
            }

            // The state switches to zipline whenever the zipline reports active, even without a
            // fresh press.
            if (obj.get<Zipline>().state is Zipline.ActiveZipline)
            {
                return new PlayerZiplineState();
            }

            return null;
        }

        /// <summary>
        /// Accelerates by 0.5 per frame toward spd and clamps to it. For example, moving right from
        /// 1.8 with spd 2.0 gives 2.3, clamped to 2.0. A slower state such as crouch (0.5) clamps a
        /// faster speed at once. Facing is kept while the charged whip runs. With no input, speed
        /// slows to zero only when decelerate is set.
        /// </summary>
        public void basicMovement(Player obj)
        {
            if (Input.IsDown[Controller.LEFT] && canMove(obj))
            {
                if (obj.vel.hspeed > -spd)
                    obj.vel.hspeed -= P_GROUND_HACC;
                if (obj.vel.hspeed < -spd)
                    obj.vel.hspeed = -spd;

                if (!(obj.attackState is PlayerChargeWhip))
                {
                    obj.dir = Components.Direction.LEFT;
                }
            }
            else if (Input.IsDown[Controller.RIGHT] && canMove(obj))
            {
                if (obj.vel.hspeed < spd)
                    obj.vel.hspeed += P_GROUND_HACC;
                if (obj.vel.hspeed > spd)
                    obj.vel.hspeed = spd;

                if (!(obj.attackState is PlayerChargeWhip))
                {
                    obj.dir = Components.Direction.RIGHT;
                }
            }
            else if (obj.decelerate)
            {
                if (obj.vel.hspeed < 0)
                {
                    obj.vel.hspeed += P_GROUND_HACC;
                    if (obj.vel.hspeed > 0)
                        obj.vel.hspeed = 0;
                }
                else if (obj.vel.hspeed > 0)
                {
                    obj.vel.hspeed -= P_GROUND_HACC;
                    if (obj.vel.hspeed < 0)
                        obj.vel.hspeed = 0;
                }
            }
        }
    }
}
