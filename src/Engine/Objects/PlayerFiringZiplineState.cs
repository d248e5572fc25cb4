using SteelAssaultCs.Engine.Components;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Held still in the firing pose while the zipline flies: a hold rides it, a miss drops back
    /// into the air with the double jump as it was. Fired from the ground, the ground state takes
    /// over at once and plays the ground firing animation (which blocks walking) instead.
    /// </summary>
    class PlayerFiringZiplineState : PlayerBaseState
    {
        public bool doubleJump = false;
        private bool fromGround = false;

        public override void enter(Player obj)
        {
            // moveState still holds the state that fired.
            fromGround = obj.moveState is PlayerGroundState || obj.moveState is PlayerCrouchState;
            obj.vel.hspeed = 0;
            obj.vel.vspeed = 0;
            obj.get<PhysicsFlags>().applyGravity = fromGround;
        }

        public override State<Player> update(Player obj)
        {
            Zipline zipline = obj.get<Zipline>();
            if (fromGround)
            {
                return new PlayerGroundState();
            }
            if (zipline.state is Zipline.ActiveZipline)
            {
                return new PlayerZiplineState();
            }
            if (zipline.state == null)
            {
                return new PlayerAirState() { doubleJump = doubleJump };
            }
            obj.vel.hspeed = 0;
            obj.vel.vspeed = 0;
            return null;
        }

        public override void exit(Player obj)
        {
            obj.get<PhysicsFlags>().applyGravity = true;
        }
    }
}
