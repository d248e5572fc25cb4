using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Projectiles;

namespace SteelAssaultCs.Engine.Objects.Bosses.BalthazarKline
{
    /// <summary>
    /// A small fireball that hurts the player; green ones use the sheet's second row.
    /// </summary>
    class BKFireballSmall : Projectile
    {
        public bool green = false;

        public BKFireballSmall()
        {
            path = "Media/Sprites/BalthazarKline/fireballSmall.png";
            size = 16;
            numFrames = 4;
        }

        public override void init()
        {
            base.init();
            add(new CanHurtPlayer());
        }

        public override void update()
        {
            base.update();
            if (green)
            {
                get<Components.Sprite>().index += numFrames;
            }
        }
    }
}
