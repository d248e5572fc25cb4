/*
 * Holds a flag for generating a spak and a spak type string, "weak" by default.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class Cancellable
    {
        public bool generateSpak = true;
        public string spakType = "weak";
    }
}
