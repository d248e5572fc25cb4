/*
 * Marker holding a counter, ctr, which is set from a given time or, when the parameterless
 * constructor is used, to int.MaxValue.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class Invulnerable : Marker
    {
        public int ctr;

        public Invulnerable(int time)
        {
            ctr = time;
        }

        public Invulnerable()
        {
            ctr = int.MaxValue;
        }
    }
}
