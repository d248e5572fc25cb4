/*
 * Position3D is a mutable three-part double vector. Its arithmetic operators always allocate a new
 * instance and leave their operands unchanged, while Copy overwrites an existing instance in place
 * so that callers holding a reference see the new values.
 */
using SteelAssaultCs.Interfaces;

namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    class Position3D : ICopyable<Position3D>
    {
        /// <summary>
        /// A single shared instance that the operators never replace.
        /// </summary>
        public static Position3D ZERO = new Position3D(0, 0, 0);

        /// <summary>
        /// Field initializers still apply here, so a new instance is (0, 0, 1) rather than all
        /// zeros.
        /// </summary>
        public Position3D()
        {
        }

        public Position3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
        public Position3D(Position3D other)
        {
            this.x = other.x;
            this.y = other.y;
            this.z = other.z;
        }

        public double x = 0;
        public double y = 0;
        public double z = 1;

        public static Position3D operator +(Position3D p1, Position3D p2)
        {
            return new Position3D(p1.x + p2.x, p1.y + p2.y, p1.z + p2.z);
        }

        public static Position3D operator -(Position3D p1, Position3D p2)
        {
            return new Position3D(p1.x - p2.x, p1.y - p2.y, p1.z - p2.z);
        }

        public static Position3D operator *(Position3D p, double m)
        {
            return new Position3D(p.x * m, p.y * m, p.z * m);
        }
        /// <summary>
        /// Dividing by zero follows double rules and gives infinities or NaN instead of throwing.
        /// </summary>
        public static Position3D operator /(Position3D p, double m)
        {
            return new Position3D(p.x / m, p.y / m, p.z / m);
        }

        public static Position3D operator *(double m, Position3D p)
        {
            return p * m;
        }

        public void Copy(Position3D obj)
        {
            this.x = obj.x;
            this.y = obj.y;
            this.z = obj.z;
        }
    }
}
