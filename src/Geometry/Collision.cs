/*
 * Holds the Collideable a check hit; found is true once coll is set.
 */
namespace SteelAssaultCs.Geometry
{
    class Collision
    {
        public Collideable coll;

        public bool found
        {
            get {
                return coll != null;
            }
        }

        public Collision()
        {
        }
    }
}
