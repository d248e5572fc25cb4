using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// Asks ShadowSystem for a shadow on the solid below; rect is where the system last put it (in
    /// world coordinates), null when there is none.
    /// </summary>
    class Shadow
    {
        public Rectangle rect;
    }
}
