/*
 * Plain data holder with one double field, planeAMult, which defaults to 1.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class AppliesPlaneColors
    {
        public double planeAMult = 1;
    }
}
