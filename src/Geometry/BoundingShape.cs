/*
 * Abstract base for shapes that answer whether they overlap a BoundingBox.
 */
namespace SteelAssaultCs.Geometry
{
    abstract class BoundingShape
    {
        public abstract bool intersects(BoundingBox other);
    }
}
