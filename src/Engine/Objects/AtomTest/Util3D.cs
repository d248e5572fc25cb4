/*
 * Rotates a 3D point by three angles given in degrees, optionally around a pivot. The point is
 * shifted so the pivot sits at zero, multiplied by a 3x3 matrix built from the angles, and shifted
 * back. The two-argument overload rotates around the coordinate origin.
 */
using SteelAssaultCs.Utility;
using System;

namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    class Util3D
    {
        public static Position3D rotateAround(Position3D pt, Position3D origin, Rotation3D rot)
        {
            Position3D translated = pt;
            // A null origin means the rotation is around (0, 0, 0), and translated is then pt
            // itself, which is only read.
            if (origin != null)
            {
                translated = pt - origin;
            }

            double xrot = MathUtil.DegToRad(rot.xrot);
            double yrot = MathUtil.DegToRad(rot.yrot);
            double zrot = MathUtil.DegToRad(rot.zrot);

            double cosy = Math.Cos(yrot);
            double siny = Math.Sin(yrot);

            double cosx = Math.Cos(xrot);
            double sinx = Math.Sin(xrot);

            double cosz = Math.Cos(zrot);
            double sinz = Math.Sin(zrot);

            // The entries equal Rz(yrot)·Ry(xrot)·Rx(zrot), so zrot turns about the x axis first,
            // then xrot about y, then yrot about z. For example, (1, 0, 0) with yrot 90 and the
            // others 0 becomes (0, 1, 0).
            double m00 = cosy * cosx;
            double m01 = cosy * sinx * sinz - siny * cosz;
            double m02 = cosy * sinx * cosz + siny * sinz;

            double m10 = siny * cosx;
            double m11 = siny * sinx * sinz + cosy * cosz;
            double m12 = siny * sinx * cosz - cosy * sinz;

            double m20 = -sinx;
            double m21 = cosx * sinz;
            double m22 = cosx * cosz;

            double x = m00 * translated.x + m01 * translated.y + m02 * translated.z;
            double y = m10 * translated.x + m11 * translated.y + m12 * translated.z;
            double z = m20 * translated.x + m21 * translated.y + m22 * translated.z;

            var ret = new Position3D(x, y, z);
            if (origin == null)
            {
                return ret;
            }

            // Adding origin back undoes the earlier translation, so the pivot itself maps to
            // itself.
            return ret + origin;
        }
        public static Position3D rotateAround(Position3D pt, Rotation3D rot)
        {
            return rotateAround(pt, null, rot);
        }
    }
}
