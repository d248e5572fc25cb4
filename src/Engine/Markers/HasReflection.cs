/*
 * Marker with reflection settings: a y offset of 0, a distance multiplier of 0.5 and a cull flag
 * that starts on.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class HasReflection : Marker
    {
        public int yOffset = 0;
        public double distMultiplier = 0.5;
        public bool cullReflection = true;
    }
}
