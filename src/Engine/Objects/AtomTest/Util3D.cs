using SteelAssaultCs.Utility;
using System;

namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    class Util3D
    {
        /// <summary>
        /// Rotates pt about origin, or about the coordinate origin when origin is null. Angles are
        /// in degrees.
        /// </summary>
        public static Position3D rotateAround(Position3D pt, Position3D origin, Rotation3D rot)
        {
            Position3D translated = pt;
            if (origin != null)
            {
                translated = pt - origin;
            }

            double xrot = MathUtil.DegToRad(rot.xrot);
            double yrot = MathUtil.DegToRad(rot.yrot);
            double zrot = MathUtil.DegToRad(rot.zrot);

            // The local names are swapped: cosx and sinx hold yrot, while cosy and siny hold xrot.
            double cosx = Math.Cos(yrot);
            double sinx = Math.Sin(yrot);

            double cosy = Math.Cos(xrot);
            double siny = Math.Sin(xrot);

            double cosz = Math.Cos(zrot);
            double sinz = Math.Sin(zrot);

            // Rotation matrix built from yrot about z, then xrot about y, then zrot about x. Row i
            // multiplied by the offset gives the rotated component i.
            double m00 = cosx * cosy;
            double m01 = cosx * siny * sinz - sinx * cosz;
            double m02 = cosx * siny * cosz + sinx * sinz;

            double m10 = sinx * cosy;
            double m11 = sinx * siny * sinz + cosx * cosz;
            double m12 = sinx * siny * cosz - cosx * sinz;

            double m20 = -siny;
            double m21 = cosy * sinz;
            double m22 = cosy * cosz;

            double x = m00 * translated.x + m01 * translated.y + m02 * translated.z;
            double y = m10 * translated.x + m11 * translated.y + m12 * translated.z;
            double z = m20 * translated.x + m21 * translated.y + m22 * translated.z;

            var ret = new Position3D(x, y, z);
            if (origin == null)
            {
                return ret;
            }

            // The offset is rotated, then moved back so the result is relative to origin again.
            return ret + origin;
        }
        public static Position3D rotateAround(Position3D pt, Rotation3D rot)
        {
            return rotateAround(pt, null, rot);
        }
    }
}
