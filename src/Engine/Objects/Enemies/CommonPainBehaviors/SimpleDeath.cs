using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors
{
    /// <summary>
    /// The object plays anim (if set), is thrown up and away from the player and falls through
    /// the floor out of the view, spinning if spin, leaving deathTrail (if set); it is deleted
    /// once off the view, or after MAX_TIME frames.
    /// </summary>
    class SimpleDeath : DeathBehavior
    {
        public const int MAX_TIME = 180;

        public string anim = null;
        public bool spin = true;
        public MakeTrail deathTrail = null;

        private int ctr;

        public override void WhileDying(GameObject obj)
        {
            if (ctr == 0)
            {
                if (anim != null && obj.tryGet<Animation>(out Animation a))
                {
                    a.change(anim);
                }
                if (deathTrail != null)
                {
                    obj.add(deathTrail);
                }

                Velocity vel = obj.tryGet<Velocity>(out Velocity v) ? v : new Velocity();
                vel.hspeed = obj.FacePlayerDirection() == Direction.LEFT ? 1.5 : -1.5;
                vel.vspeed = -4;
                obj.add(vel);
                obj.add(new PhysicsFlags { applyGravity = true, checkCollision = false, changePosition = true });
            }
            ctr++;

            if (spin && obj.tryGet<Sprite>(out Sprite sprite))
            {
                sprite.rotation += 12;
            }

            if (ctr >= MAX_TIME || !GameManager.Camera.onscreen(obj, 32))
            {
                obj.add<DeleteFlag>();
            }
        }
    }
}
