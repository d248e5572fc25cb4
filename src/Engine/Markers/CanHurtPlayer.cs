/*
 * Marker carrying the damage dealt to the player, which is 2 unless the constructor is given
 * another value.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class CanHurtPlayer : Marker
    {
        public int damage = 2;

        public CanHurtPlayer()
        {
        }
        public CanHurtPlayer(int damage)
        {
            this.damage = damage;
        }
    }
}
