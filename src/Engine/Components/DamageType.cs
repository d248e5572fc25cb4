namespace SteelAssaultCs.Engine.Components
{
    // Constants that refer to the damage types that an enemy or boss can suffer.
    enum DamageType
    {
        /// <summary>
        /// Values run 0 to 5 in this order; adding a kind at the end keeps the existing values.
        /// </summary>
        PUNCH,
        SUBWEAPON,
        WHIP,
        EXPLOSION,
        ELECTRIC,
        MINIGUN
    }
}
