using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors
{
    /// <summary>
    /// The object plays anim (if set), is thrown up and away from the player and falls through
    /// the floor out of the view, spinning if spin, leaving deathTrail (if set); it is deleted
    /// once off the view.
    /// </summary>
    class SimpleDeath : DeathBehavior
    {
        public string anim = null;
        public bool spin = true;
        public MakeTrail deathTrail = null;

        private bool started;

        public override void WhileDying(GameObject obj)
        {
            if (!started)
            {
                started = true;
                if (anim != null)
                {
                    obj.get<Animation>().change(anim);
                }
                if (deathTrail != null)
                {
                    obj.add(deathTrail);
                }

                Velocity vel = obj.get<Velocity>();
                vel.hspeed = obj.FacePlayerDirection() == Direction.LEFT ? 1.5 : -1.5;
                vel.vspeed = -4;
                obj.add(new PhysicsFlags { applyGravity = true, checkCollision = false, changePosition = true });
            }

            if (spin && obj.tryGet<Sprite>(out Sprite sprite))
            {
                sprite.rotation += 12;
            }

            if (!GameManager.Camera.onscreen(obj, 32))
            {
                obj.add<DeleteFlag>();
            }
        }
    }
}
