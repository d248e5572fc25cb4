/*
 * Keeps the player hanging under the first TSHelicopter in the object list. enter records the
 * helicopter's position and turns off gravity and collision. Each update carries the player by the
 * helicopter's movement since the last frame and applies left or right input. It then keeps the
 * hand point within the box's width and pins it to the box's bottom. exit turns gravity and
 * collision back on.
 */
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Hanging by the hands from the bottom of a TSHelicopter's box and carried with it; left and
    /// right move hand over hand along the box, A drops off.
    /// </summary>
    class PlayerHelicopterState : PlayerBaseState
    {
        public const double HANG_HSPD = 1.0;

        private Position lastHeliPos;

        public override void enter(Player obj)
        {
            // This takes a copy, so later changes to the helicopter's pos do not change
            // lastHeliPos.
            lastHeliPos = new Position(ObjectFactory.Objs.First<TSHelicopter>().pos);
            var flags = obj.get<PhysicsFlags>();
            flags.applyGravity = false;
            flags.checkCollision = false;
            obj.vel.hspeed = 0;
            obj.vel.vspeed = 0;
        }

        public override State<Player> update(Player obj)
        {
            TSHelicopter heli = ObjectFactory.Objs.First<TSHelicopter>();
            if (obj.has<ControlMarker>() && Input.IsPressed[Controller.A])
            {
                // Dropping off is checked before the carry, so the frame the player lets go adds
                // no helicopter movement.
                return new PlayerAirState();
            }

            // For example, if the helicopter moves from (100, 50) to (103, 49), the player shifts
            // by (3, -1).
            obj.pos.Copy(obj.pos + (heli.pos - lastHeliPos));
            lastHeliPos.Copy(heli.pos);

            if (obj.has<ControlMarker>())
            {
                if (Input.IsDown[Controller.LEFT])
                {
                    obj.pos.x -= HANG_HSPD;
                    obj.dir = Direction.LEFT;
                }
                else if (Input.IsDown[Controller.RIGHT])
                {
                    obj.pos.x += HANG_HSPD;
                    obj.dir = Direction.RIGHT;
                }
            }

            Rectangle box = heli.pos + ObjectUtil.GetCollisionBox(heli);
            double handX = obj.pos.x + Zipline.HANG_PT.x;
            // For example, with the box's left edge at 200 and handX at 198, pos.x grows by 2, so
            // the hand sits on the edge.
            if (handX < box.left) obj.pos.x += box.left - handX;
            if (handX > box.right) obj.pos.x -= handX - box.right;
            // This sets y every frame, so any vertical drift is undone.
            obj.pos.y = box.bottom - Zipline.HANG_PT.y;
            obj.vel.hspeed = 0;
            obj.vel.vspeed = 0;
            return null;
        }

        public override void exit(Player obj)
        {
            var flags = obj.get<PhysicsFlags>();
            flags.applyGravity = true;
            flags.checkCollision = true;
        }
    }
}
