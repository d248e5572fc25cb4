/*
 * Settings for a damage source: an active flag, a disappear-on-contact flag, and a DamageType that
 * defaults to ELECTRIC.
 */
using SteelAssaultCs.Engine.Components;

namespace SteelAssaultCs.Engine.Markers
{
    class CanHurtEnemies
    {
        public bool disappearOnContact = false;
        public bool active = true;

        public DamageType damageType = DamageType.ELECTRIC;
    }
}
