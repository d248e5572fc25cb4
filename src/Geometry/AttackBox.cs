/*
 * A BoundingBox subtype that adds an active flag, true by default; each constructor simply
 * forwards to the matching BoundingBox one.
 */
namespace SteelAssaultCs.Geometry
{
    class AttackBox : BoundingBox
    {
        public bool active = true;
        public AttackBox(Rectangle b) : base(b)
        {}

        public AttackBox() : base()
        {}

        public AttackBox(int x, int y, int w, int h) : 
            base(x, y, w, h)
        {}

        public AttackBox(BoundingBox other) : base(other)
        {}
    }
}
