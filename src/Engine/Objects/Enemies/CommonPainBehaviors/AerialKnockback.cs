/*
 * On the first hurt frame, sets a launch velocity and returns. On later frames it only waits for a
 * floor collision, then stops sliding and ends the hurt. Gravity must come from the object's own
 * PhysicsFlags.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors
{
    /// <summary>
    /// Knocks the object up and away from the player; the hurt ends when it lands.
    /// </summary>
    class AerialKnockback : HurtBehavior
    {
        private const double HSPEED = 2;
        private const double VSPEED = -3;

        public override void WhileHurt(GameObject obj)
        {
            IsHurt hurt = obj.get<IsHurt>();
            Velocity vel = obj.get<Velocity>();

            // playedAnim makes the launch happen once per hurt.
            if (!hurt.playedAnim)
            {
                hurt.playedAnim = true;
                // LEFT means the player is to the left, so +2 sends the object right, away from
                // it.
                vel.hspeed = obj.FacePlayerDirection() == Direction.LEFT ? HSPEED : -HSPEED;
                vel.vspeed = VSPEED;
                return;
            }

            if (obj.get<PhysicsFlags>().floorCollision)
            {
                vel.hspeed = 0;
                obj.remove<IsHurt>();
            }
        }
    }
}
