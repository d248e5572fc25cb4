/*
 * Keeps the player crouched while down is held, with slower movement and the crouch collision and
 * damage boxes. Releasing down with no attack running stands the player up. Pressing A either
 * drops through a top solid or starts a slide when slideCharge is full.
 */
using SteelAssaultCs.Audio;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects
{
    class PlayerCrouchState : PlayerMoveState
    {
        public override double spd => P_CROUCH_HSPD;

        public override State<Player> update(Player obj)
        {
            State<Player> thisOrNextState = base.update(obj);
            if (thisOrNextState != null)
            {
                return thisOrNextState;
            }

            if (!canMove(obj))
            {
                return thisOrNextState;
            }

            if (!Input.IsDown[Controller.DOWN] && obj.attackState is PlayerNoAttack)
            {
                obj.anim.change("uncrouch");
                return new PlayerGroundState();
            }

            if (Input.IsPressed[Controller.A])
            {
                if (obj.get<PhysicsFlags>().onTopSolid)
                {
                    // Moving 8 down drops the player through the top solid, entering the air state
                    // without jump speed.
                    obj.pos.y += 8;
                    return new PlayerAirState();
                }
                else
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

            return null;
        }

        public override void enter(Player obj)
        {
            base.enter(obj);
            // This runs after the base enter so the crouch boxes replace the normal ones it
            // copied.
            obj.get<CollisionBox>().Copy(Engine.Objects.Player.bboxLibrary["crouch"]);
            obj.get<DamageBox>().Copy(Engine.Objects.Player.bboxLibrary["crouchDamage"]);
        }
    }
}
