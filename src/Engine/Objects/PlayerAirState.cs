/*
 * Runs the player's airborne movement each frame, after the shared movement step. It cuts a rising
 * jump short when A is released and allows one double jump. On touching the floor it picks a slide
 * or the ground state, and while falling it checks for landing on the helicopter. The frame
 * counter gates the jump and landing checks. The jumping and doubleJump flags are read by the
 * animation handler, and doubleJump is also carried into the zipline firing state.
 */
using System;
using System.Linq;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects.Platforms;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects
{
    class PlayerAirState : PlayerMoveState
    {
        public bool jumping = false;
        public bool variableJump = false;
        public bool doubleJump = false;
        public bool jumpControl = true;
        public bool landingSound = true;

        /// <summary>
        /// Frames spent in this state. It is incremented before any check, so the first update sees
        /// 1.
        /// </summary>
        public int counter = 0;

        public PlayerAirState(bool jumping)
        {
            this.jumping = jumping;
        }

        public PlayerAirState() : this(false)
        {

        }

        public override State<Player> update(Player obj)
        {
            State<Player> thisOrNextState = base.update(obj);
            if (thisOrNextState != null)
            {
                return thisOrNextState;
            }

            counter++;

            var flags = obj.get<PhysicsFlags>();

            if (counter > 2)
            {
                // Cuts a rising jump once A is no longer held, for example turning a vspeed of
                // -4.5 into -3. variableJump stops this from repeating, and executeDoubleJump
                // clears it so a double jump can be cut the same way.
                if (jumping && jumpControl && canMove(obj) && !variableJump && obj.vel.vspeed < 0 && !(Input.IsDown[Controller.A]))
                {
                    variableJump = true;
                    obj.vel.vspeed /= 1.5;
                }

                if (canMove(obj) && !doubleJump && Input.IsPressed[Controller.A])
                {
                    executeDoubleJump(obj);
                }
            }

            // Floor contact is ignored on the first update, so a fresh jump that still reports the
            // floor is not ended at once.
            if (flags.floorCollision && counter >= 2)
            {
                if (!obj.anim.curr().Contains("whip"))
                {
                    obj.anim.change("land");
                }

                if (obj.attackState is PlayerNormalPunch)
                {
                    PlayerNormalPunch punch = (PlayerNormalPunch)obj.attackState;
                    if (punch.counter >= 4)
                    {
                        obj.changeAttackState<PlayerNoAttack>();
                    }
                }

                bool down = Input.IsDown[Controller.DOWN];
                // A press or release within the last two frames also counts, so down+A pressed
                // just before touching down still buffers a slide.
                bool buttonCheck = Input.IsPressed[Controller.A] || Input.TimeDown[Controller.A] <= 2 || Input.TimeReleased[Controller.A] <= 2;

                if (down && buttonCheck)
                {
                    // Without a full slideCharge only a refusal sound plays and the state is kept,
                    // so the helicopter check below still runs.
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
                else
                {
                    return new PlayerGroundState();
                }
            }

            TSHelicopter heli = ObjectFactory.Objs.First<TSHelicopter>();
            if (heli != null)
            {
                Rectangle heliBox = heli.pos + ObjectUtil.GetCollisionBox(heli);
                Rectangle playerBox = obj.pos + ObjectUtil.GetCollisionBox(obj);

                playerBox.height = 3;

                if (obj.vel.vspeed > 3)
                {
                    // The test box is 3 high, deepened to the fall speed once that exceeds 3. For
                    // example, a vspeed of 4.2 gives a height of 5, so a fast fall still meets the
                    // helicopter box.
                    playerBox.height = (int)Math.Ceiling(obj.vel.vspeed);
                }

                if (obj.vel.vspeed > 0 && heliBox.intersects(playerBox))
                {
                    return new PlayerHelicopterState();
                }
            }

            return null;
        }

        public void executeDoubleJump(Player obj)
        {
            obj.vel.vspeed = -P_DBJUMPHEIGHT;
            doubleJump = true;
            variableJump = false;

            AudioManager.PlaySound(SoundID.DblJump, true);
        }

        public override bool canMove(Player obj)
        {
            // Unlike the base rule, airborne control ignores the attack state and the
            // zipline-firing clip, so the player can steer and double jump while attacking.
            return obj.has<Markers.ControlMarker>();
        }

        public override void enter(Player obj)
        {
            base.enter(obj);

            if (jumping)
            {
                // This only raises upward speed: a player already rising faster, such as at -6,
                // keeps that speed.
                if (obj.vel.vspeed > -P_JUMPHEIGHT)
                {
                    obj.vel.vspeed = -P_JUMPHEIGHT;
                }
            }
        }

        public override void exit(Player obj)
        {
            if (landingSound)
            {
                // The sound plays on leaving the state after a jump or after more than six frames
                // in the air, so brief drops stay quiet.
                if (jumping || counter > 6)
                {
                    AudioManager.PlaySound(SoundID.Land, true);
                }
            }
        }

    }
}
