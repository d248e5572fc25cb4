using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Projectiles
{
    /// <summary>
    /// A thrown fireball: it falls under gravity, hurts the player, and where it lands on a floor
    /// it sets flames spreading both ways along it.
    /// </summary>
    class Fireball : Projectile
    {
        public Fireball()
        {
            path = "Media/Sprites/Projectiles/fireball.png";
            size = 16;
            numFrames = 4;
        }

        public override void init()
        {
            base.init();
            add(new CanHurtPlayer());
            add(new PhysicsFlags { applyGravity = true, checkCollision = true, changePosition = true });
        }

        public override void update()
        {
            base.update();
            if (get<PhysicsFlags>().floorCollision)
            {
                Position ground = pos + get<CollisionBox>().bottomLeft + new Position(size / 4, 0);
                CreateSpreadingFlame(ground, 0, chargeFrames: 0, spreadChargeFrames: 4, clockwise: false);
                CreateSpreadingFlame(ground, 180, chargeFrames: 0, spreadChargeFrames: 4, clockwise: true);
                AudioManager.PlaySound(SoundID.FireSpread);
                add<DeleteFlag>();
            }
        }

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
