using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Knocked up and away from the way the player faces, without control, invulnerable for
    /// P_HURTTIME frames while blinking; control comes back on landing.
    /// </summary>
    class PlayerHurtState : PlayerMoveState
    {
        public const double KNOCKBACK_HSPD = 1.5;
        public const double KNOCKBACK_VSPD = -3.0;

        public int counter = 0;

        /// <summary>
        /// Entry shared with PlayerDeathState: control, any attack and any zipline end, and the
        /// player falls against the solids.
        /// </summary>
        public static void loseControl(Player obj)
        {
            obj.remove<ControlMarker>();
            obj.changeAttackState<PlayerNoAttack>();
            if (obj.get<Zipline>().state != null)
            {
                obj.get<Zipline>().release();
            }
            obj.get<PhysicsFlags>().checkCollision = true;
        }

        /// <summary>
        /// Caps the fall speed as PlayerMoveState does (also for PlayerDeathState).
        /// </summary>
        public static void capFallSpeed(Player obj)
        {
            if (obj.vel.vspeed > P_VSPD_LIMIT)
            {
                obj.vel.vspeed = P_VSPD_LIMIT;
            }
        }

        public override void enter(Player obj)
        {
            base.enter(obj);
            loseControl(obj);
            obj.vel.hspeed = obj.dir == Direction.LEFT ? KNOCKBACK_HSPD : -KNOCKBACK_HSPD;
            obj.vel.vspeed = KNOCKBACK_VSPD;
            obj.add(new Invulnerable(P_HURTTIME));
            obj.add(new FlashMarker() { blink = true, interval = 4 });
        }

        public override State<Player> update(Player obj)
        {
            counter++;
            capFallSpeed(obj);
            if (counter >= 2 && obj.get<PhysicsFlags>().floorCollision)
            {
                obj.vel.hspeed = 0;
                obj.add(new ControlMarker());
                return new PlayerGroundState();
            }
            return null;
        }
    }
}
