using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;

namespace SteelAssaultCs.Engine.Objects.Projectiles
{
    /// <summary>
    /// A minigun round that hurts enemies (DamageType.MINIGUN) and is gone on contact; enemies
    /// that deflect bullets turn it aside, and its sprite turns with its direction.
    /// </summary>
    class CHMinigunBullet : Projectile
    {
        public CHMinigunBullet()
        {
            path = "Media/Sprites/Projectiles/minigunBullet.png";
            size = 16;
        }

        public override void init()
        {
            base.init();
            add(new CanHurtEnemies { damageType = DamageType.MINIGUN, disappearOnContact = true });
        }

        public override void update()
        {
            base.update();
            get<Sprite>().rotation = vel.direction;
        }
    }
}
