/*
 * Marker with a spawn flag that starts off and a spawn probability that defaults to 1.0.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class HasEnergyCore : Marker
    {
        public bool spawn = false;
        public double spawnProb = 1.0;
    }
}
