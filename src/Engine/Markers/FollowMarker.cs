/*
 * Generic Marker over T whose only field is a Position offset.
 */
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Markers
{
    class FollowMarker<T> : Marker
    {
        public Position offset;
    }
}
