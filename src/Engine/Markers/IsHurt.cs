/*
 * Marker recording the active HurtBehavior and whether its animation has been played yet.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class IsHurt : Marker
    {
        public Components.HurtBehavior behavior;
        public bool playedAnim = false;
    }
}
