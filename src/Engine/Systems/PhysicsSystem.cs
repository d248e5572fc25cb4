using System.Collections.Generic;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// Moves every object that has a Velocity. With PhysicsFlags it also adds gravity and lets the
    /// solids of GameManager.GetCollideables stop it: the object moves along x and meets walls,
    /// then along y and meets ceilings and floors, each check pushing it back out of the solid it
    /// entered.
    /// </summary>
    static class PhysicsSystem
    {
        public static void update()
        {
            ObjectFactory.Objs.EachDynamic<Velocity>((obj, vel) =>
            {
                if (!obj.tryGet<PhysicsFlags>(out var flags))
                {
                    obj.pos.Copy(obj.pos + vel.asPos());
                    return;
                }

                // Consts.GRAVITY is negative, while positive vspeed points down the screen.
                if (flags.applyGravity)
                {
                    vel.vspeed -= Consts.GRAVITY;
                }

                BoundingBox box = flags.checkCollision ? ObjectUtil.GetCollisionBox(obj) : null;
                if (box == null)
                {
                    if (flags.changePosition)
                    {
                        obj.pos.Copy(obj.pos + vel.asPos());
                    }
                    return;
                }

                // The collideable shares the object's position and velocity, so CollisionEngine's
                // corrections land on the object itself.
                var self = new Collideable(obj.pos, box, vel);
                var solids = new List<Collideable>();
                foreach (var c in GameManager.GetCollideables())
                {
                    if (!ReferenceEquals(c.pos, obj.pos))
                    {
                        solids.Add(c);
                    }
                }

                if (flags.changePosition)
                {
                    obj.pos.x += vel.hspeed;
                }
                CollisionEngine.checkWalls(self, solids, flags.changePosition);

                if (flags.changePosition)
                {
                    obj.pos.y += vel.vspeed;
                }
                CollisionEngine.checkCeiling(self, solids, flags.changePosition);
                Collision floor = CollisionEngine.checkFloor(self, solids, flags.changePosition);

                flags.floorCollision = floor.found;
                flags.onTopSolid = floor.found && (floor.coll.typ == Collideable.Type.FLOOR || floor.coll.fallThru);
            });
        }
    }
}
