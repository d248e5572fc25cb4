/*
 * Marker holding flash settings: an interval of 8, flags for white, blink and delete, and a
 * counter starting at zero.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class FlashMarker : Marker
    {
        public int interval = 8;
        public bool flashWhite = false;
        public bool blink = false;
        public int ctr = 0;
        public bool delete = false;
    }
}
