using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Projectiles
{
    static class Fireball
    {
        /// <summary>
        /// A flame standing on the surface at pos that ignites after chargeFrames, and
        /// spreadChargeFrames later lights the next flame 16 pixels on in direction (degrees)
        /// while there is floor under it and it is near the view. clockwise mirrors the flame.
        /// </summary>
        public static SpreadingFlame CreateSpreadingFlame(Position pos, int direction, int chargeFrames, int spreadChargeFrames, bool clockwise)
        {
            SpreadingFlame flame = new SpreadingFlame
            {
                direction = direction,
                chargeFrames = chargeFrames,
                spreadChargeFrames = spreadChargeFrames,
                clockwise = clockwise,
            };
            flame.pos.Copy(pos);
            ObjectFactory.Init(flame);
            return flame;
        }
    }
}
