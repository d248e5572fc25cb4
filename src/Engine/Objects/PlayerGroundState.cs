using SteelAssaultCs.Audio;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects.Platforms;

namespace SteelAssaultCs.Engine.Objects
{
    class PlayerGroundState : PlayerMoveState
    {

        public override State<Player> update(Player obj)
        {
            State<Player> thisOrNextState = base.update(obj);
            if (thisOrNextState != null)
            {
                return thisOrNextState;
            }

            var flags = obj.get<PhysicsFlags>();

            if (canMove(obj))
            {
                // Jumping needs zero vspeed, so a jump cannot start while still moving vertically;
                // down plus A off a top solid is a slide, which the base refused if it got here.
                if (Input.IsPressed[Controller.A] && obj.vel.vspeed == 0 && obj.attackState is PlayerNoAttack && !(Input.IsDown[Controller.DOWN] && !flags.onTopSolid))
                {
                    return new PlayerAirState()
                    {
                        jumping = true
                    };
                }

                if (Input.IsDown[Controller.DOWN])
                {
                    return new PlayerCrouchState();
                }
            }

            // With no floor under it, the player falls without the jumping flag, which gives ledge
            // coyote frames through counter.
            if (flags.floorCollision == false)
            {
                return new PlayerAirState();
            }

            return null;
        }
    }
}
