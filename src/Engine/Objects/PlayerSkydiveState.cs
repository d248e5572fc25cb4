using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Free fall steered in four directions without gravity. After an air kick lands a hit
    /// (recoverKick, set by DamageSystem) the bounce-back speed runs down before steering returns.
    /// </summary>
    class PlayerSkydiveState : PlayerBaseState
    {
        public bool recoverKick = false;

        public override void enter(Player obj)
        {
            obj.get<PhysicsFlags>().applyGravity = false;
            obj.vel.vspeed = 0;
        }

        public override State<Player> update(Player obj)
        {
            if (recoverKick)
            {
                obj.vel.hspeed *= 0.9;
                if (obj.vel.hspeed > -0.5 && obj.vel.hspeed < 0.5)
                {
                    obj.vel.hspeed = 0;
                    recoverKick = false;
                }
                return null;
            }

            obj.vel.hspeed = 0;
            obj.vel.vspeed = 0;
            if (!obj.has<ControlMarker>())
            {
                return null;
            }
            if (Input.IsDown[Controller.LEFT])
            {
                obj.vel.hspeed = -P_GROUND_HSPD;
                obj.dir = Direction.LEFT;
            }
            else if (Input.IsDown[Controller.RIGHT])
            {
                obj.vel.hspeed = P_GROUND_HSPD;
                obj.dir = Direction.RIGHT;
            }
            if (Input.IsDown[Controller.UP])
            {
                obj.vel.vspeed = -P_GROUND_HSPD;
            }
            else if (Input.IsDown[Controller.DOWN])
            {
                obj.vel.vspeed = P_GROUND_HSPD;
            }
            return null;
        }

        public override void exit(Player obj)
        {
            obj.get<PhysicsFlags>().applyGravity = true;
        }
    }
}
