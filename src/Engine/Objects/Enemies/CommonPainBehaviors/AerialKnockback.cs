using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors
{
    /// <summary>
    /// Knocks the object up and away from the player; the hurt ends when it lands (or, for an
    /// object without physics, after MAX_TIME frames).
    /// </summary>
    class AerialKnockback : HurtBehavior
    {
        private const double HSPEED = 2;
        private const double VSPEED = -3;
        private const int MAX_TIME = 30;

        private int ctr;

        public override void WhileHurt(GameObject obj)
        {
            IsHurt hurt = obj.get<IsHurt>();
            obj.tryGet<Velocity>(out Velocity vel);

            if (!hurt.playedAnim)
            {
                hurt.playedAnim = true;
                ctr = 0;
                if (vel != null)
                {
                    vel.hspeed = obj.FacePlayerDirection() == Direction.LEFT ? HSPEED : -HSPEED;
                    vel.vspeed = VSPEED;
                }
                return;
            }

            ctr++;
            bool landed = obj.tryGet<PhysicsFlags>(out PhysicsFlags flags) && flags.floorCollision;
            if (landed || ctr >= MAX_TIME)
            {
                if (vel != null)
                {
                    vel.hspeed = 0;
                }
                obj.remove<IsHurt>();
            }
        }
    }
}
