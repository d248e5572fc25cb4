using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Projectiles
{
    /// <summary>
    /// An enemy's bullet: it hurts the player and is gone once it touches the player or a solid.
    /// </summary>
    class BasicEnemyBullet : Projectile
    {
        [Component]
        public Direction dir = Direction.LEFT;

        public BasicEnemyBullet()
        {
            path = "Media/Sprites/Projectiles/basicEnemyBullet.png";
            size = 8;
            numFrames = 2;
        }

        public override void init()
        {
            base.init();
            add(new CanHurtPlayer());
        }

        public override void update()
        {
            base.update();

            // DamageSystem runs after the objects' updates, so the hit still lands this frame.
            Player p = ObjectUtil.GetPlayer();
            if (touchesSolid() || (p != null && (ObjectUtil.GetAttackBox(this) + pos).intersects(p.get<DamageBox>() + p.pos)))
            {
                add<DeleteFlag>();
            }
        }

        /// <summary>
        /// Whether the collision box overlaps a SOLID collideable.
        /// </summary>
        private bool touchesSolid()
        {
            Rectangle rect = get<CollisionBox>() + pos;
            foreach (Collideable c in GameManager.GetCollideables())
            {
                if (c.typ == Collideable.Type.SOLID && c.rect.intersects(rect))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
