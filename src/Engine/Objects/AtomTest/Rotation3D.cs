/*
 * Rotation3D holds three rotation amounts with component-wise add and subtract. The parameterless
 * constructor leaves zrot at 1, while the three-value constructor sets all three explicitly.
 */
namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    class Rotation3D
    {

        public Rotation3D() { }
        public Rotation3D(double x, double y, double z)
        {
            this.xrot = x;
            this.yrot = y;
            this.zrot = z;
        }
        public double xrot;
        public double yrot;
        public double zrot = 1;

        public static Rotation3D operator +(Rotation3D r1, Rotation3D r2)
        {
            return new Rotation3D(r1.xrot + r2.xrot, r1.yrot + r2.yrot, r1.zrot + r2.zrot);
        }

        public static Rotation3D operator -(Rotation3D r1, Rotation3D r2)
        {
            return new Rotation3D(r1.xrot - r2.xrot, r1.yrot - r2.yrot, r1.zrot - r2.zrot);
        }
    }
}
