/*
 * Marker recording which DeathBehavior an object is using; the field is null until it is assigned.
 */
using SteelAssaultCs.Engine.Components;

namespace SteelAssaultCs.Engine.Markers
{
    class IsDying : Marker
    {
        public DeathBehavior behavior;
    }
}
