/*
 * A BoundingBox subtype with no members of its own; its four constructors forward to
 * BoundingBox's.
 */
namespace SteelAssaultCs.Geometry
{
    class CollisionBox : BoundingBox
    {
        public CollisionBox(Rectangle b) : base(b)
        {}

        public CollisionBox() : base()
        {}

        public CollisionBox(int x, int y, int w, int h) : 
            base(x, y, w, h)
        {}

        public CollisionBox(BoundingBox other) : base(other)
        {}
    }
}
