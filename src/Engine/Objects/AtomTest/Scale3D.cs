/*
 * Scale3D holds one uniform scale factor, 1.0 by default, and Copy overwrites it in place.
 */
using SteelAssaultCs.Interfaces;

namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    class Scale3D : ICopyable<Scale3D>
    {
        public double amt = 1.0;

        public Scale3D() { }
        public Scale3D(double a)
        {
            this.amt = a;
        }
        public void Copy(Scale3D obj)
        {
            this.amt = obj.amt;
        }
    }
}
