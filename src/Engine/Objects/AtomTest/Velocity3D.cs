/*
 * A mutable 3D velocity with a speed for each axis. The + and - operators build new instances
 * component by component, so (1, 2, 3) + (0.5, 0, -1) gives (1.5, 2, 2). Copy overwrites this
 * instance in place, and the parameterless constructor leaves all three speeds at zero.
 */
using SteelAssaultCs.Interfaces;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    class Velocity3D : ICopyable<Velocity3D>
    {
        public double xspeed;
        public double yspeed;
        public double zspeed;

        public Velocity3D()
        {

        }

        public Velocity3D(double x, double y, double z)
        {
            xspeed = x;
            yspeed = y;
            zspeed = z;
        }

        public static Velocity3D operator +(Velocity3D v1, Velocity3D v2)
        {
            return new Velocity3D(v1.xspeed + v2.xspeed, v1.yspeed + v2.yspeed, v1.zspeed + v2.zspeed);
        }

        public static Velocity3D operator -(Velocity3D v1, Velocity3D v2)
        {
            return new Velocity3D(v1.xspeed - v2.xspeed, v1.yspeed - v2.yspeed, v1.zspeed - v2.zspeed);
        }

        /// <summary>
        /// Copy overwrites this instance in place, so every holder of the reference sees the new
        /// speeds.
        /// </summary>
        public void Copy(Velocity3D obj)
        {
            xspeed = obj.xspeed;
            yspeed = obj.yspeed;
            zspeed = obj.zspeed;
        }
    }
}
