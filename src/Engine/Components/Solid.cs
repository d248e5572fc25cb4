using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// Makes the object's collision box (or bounding box) a solid for everything else
    /// (GameManager.GetCollideables).
    /// </summary>
    class Solid
    {
        public bool active = true;
        public Collideable.Type typ = Collideable.Type.SOLID;
        public bool fallThru = false;
        public bool hasShadow = true;
    }
}
