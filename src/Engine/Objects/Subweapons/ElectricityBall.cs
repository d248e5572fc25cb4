using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Projectiles;

namespace SteelAssaultCs.Engine.Objects.Subweapons
{
    /// <summary>
    /// A ball of the electric subweapon: it hurts enemies (DamageType.ELECTRIC, CanHurtEnemies'
    /// default) and is gone on contact.
    /// </summary>
    class ElectricityBall : Projectile
    {
        public ElectricityBall()
        {
            path = "Media/Sprites/Subweapons/electricityBall.png";
            size = 16;
            numFrames = 4;
            ticks = 2;
            startDepth = Consts.ABOVE_PLAYER_DEPTH;
        }

        public override void init()
        {
            base.init();
            add(new CanHurtEnemies { disappearOnContact = true });
        }
    }
}
