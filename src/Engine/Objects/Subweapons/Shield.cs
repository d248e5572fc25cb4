using SteelAssaultCs.Engine.Components;

namespace SteelAssaultCs.Engine.Objects.Subweapons
{
    /// <summary>
    /// A shield around the player, as DamageSystem reads it: it takes the player's hits, one point
    /// of health each. Nothing in the game creates it.
    /// </summary>
    class Shield : GameObject
    {
        [Component]
        public Health health = new Health(3);
    }
}
