/*
 * Describes an object to the collision checks: a position, a box placed relative to it, a
 * velocity, a surface type and a rotation about origin.
 */
namespace SteelAssaultCs.Geometry
{
    class Collideable
    {
        public enum Type
        {
            SOLID = 0,
            FLOOR = 1,
            INVISIBLE_SOLID = 2,
            RAYCAST_WALL = 3
        }

        public Position pos;
        public BoundingBox bbox;
        public Velocity vel;
        public Type typ;
        public int rotation;
        public Position origin;
        public bool fallThru;

        /// <summary>
        /// World-space box: the bbox rectangle offset by pos.
        /// </summary>
        public Rectangle rect
        {
            get {
                return this.bbox.rect + this.pos;
            }
        }

        public bool hasShadow = true;

        public Collideable(Position p, BoundingBox b, Velocity v)
        {
            this.pos = p;
            this.bbox = b;
            this.vel = v;
        }

        public Collideable(Position p, BoundingBox b) :
            this(p, b, new Velocity())
        { }

        /// <summary>
        /// Splits r into pos = r.pos and a box of r's size at the origin, so rect reproduces r.
        /// </summary>
        public Collideable(Rectangle r, Velocity v) :
            this(r.pos, new BoundingBox(r - r.pos), v)
        { }

        public Collideable(Rectangle r) :
            this(r, new Velocity())
        { }

        /// <summary>
        /// Lets callers write if (c) as a null test.
        /// </summary>
        public static implicit operator bool(Collideable c)
        {
            return c != null;
        }
    }
}
