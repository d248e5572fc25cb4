using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors
{
    /// <summary>
    /// The object flashes white numFlashes times while shaking in place, then the hurt ends.
    /// Unless maintainVelocity, it stands still while hurt.
    /// </summary>
    class FlashWhiteAndShake : HurtBehavior
    {
        private const int FLASH_INTERVAL = 4;

        public int numFlashes = 3;
        public bool maintainVelocity = false;

        private int ctr;

        public override void WhileHurt(GameObject obj)
        {
            IsHurt hurt = obj.get<IsHurt>();
            if (!hurt.playedAnim)
            {
                hurt.playedAnim = true;
                ctr = 0;
                obj.add(new FlashMarker { flashWhite = true, interval = FLASH_INTERVAL });
            }

            if (!maintainVelocity && obj.tryGet<Velocity>(out Velocity vel))
            {
                vel.Copy(Velocity.ZERO);
            }

            // Two pixels right on even frames and back on odd ones, so the shake ends where it began.
            obj.x += ctr % 2 == 0 ? 2 : -2;
            ctr++;

            if (ctr >= numFlashes * FLASH_INTERVAL * 2)
            {
                obj.remove<FlashMarker>();
                obj.remove<IsHurt>();
            }
        }
    }
}
