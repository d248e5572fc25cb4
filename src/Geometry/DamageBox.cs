/*
 * A BoundingBox subtype with nothing added; every constructor forwards unchanged to BoundingBox.
 */
namespace SteelAssaultCs.Geometry
{
    class DamageBox : BoundingBox
    {
        public DamageBox(Rectangle b) : base(b)
        {}

        public DamageBox() : base()
        {}

        public DamageBox(int x, int y, int w, int h) : 
            base(x, y, w, h)
        {}

        public DamageBox(BoundingBox other) : base(other)
        {}
    }
}
