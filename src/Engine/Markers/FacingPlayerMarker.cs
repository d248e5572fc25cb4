/*
 * Marker with three axis flags; by default horizontal is on and vertical and angled are off.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class FacingPlayerMarker : Marker
    {
        public bool horizontal = true;
        public bool vertical = false;
        public bool angled = false;
    }
}
