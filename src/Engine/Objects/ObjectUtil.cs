/*
 * Static helpers that derive world positions, boxes, collision data and player-relative
 * measurements from the components attached to a GameObject. Center and origin prefer a Sprite,
 * then a BoundingBox. Each box getter tries its own box type first, falls back through other box
 * components in a fixed order, and returns null when none exists. AtEdge and CheckCollision build
 * on GetCollisionBox, and the player helpers look up the player through ObjectFactory and measure
 * between centers.
 */
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Utility;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;

namespace SteelAssaultCs.Engine.Objects
{
    static class ObjectUtil
    {
        /// <summary>
        /// World-space center is obj.pos plus the local origin, e.g. pos (100,50) with sprite
        /// origin (8,16) gives (108,66); with neither component the bare position is returned.
        /// </summary>
        public static Position GetCenter(GameObject obj)
        {
            if (obj.has<Sprite>())
            {
                return obj.pos + obj.get<Sprite>().origin();
            }
            if (obj.has<BoundingBox>())
            {
                return obj.pos + obj.get<BoundingBox>().center;
            }

            return obj.pos;
        }

        /// <summary>
        /// Local-space counterpart of GetCenter: same Sprite-then-BoundingBox priority without
        /// adding obj.pos, and (0,0) when neither component exists.
        /// </summary>
        public static Position GetOrigin(GameObject obj)
        {
            if (obj.has<Sprite>())
            {
                return obj.get<Sprite>().origin();
            }
            if (obj.has<BoundingBox>())
            {
                return obj.get<BoundingBox>().center;
            }

            return new Position(0, 0);
        }

        /// <summary>
        /// Damage order is DamageBox, CollisionBox, BoundingBox; a null result means the object has
        /// no box at all, so callers must check it.
        /// </summary>
        public static BoundingBox GetDamageBox(GameObject obj)
        {
            if (obj.has<DamageBox>())
            {
                return new BoundingBox(obj.get<DamageBox>());
            }

            if (obj.has<CollisionBox>())
            {
                return new BoundingBox(obj.get<CollisionBox>());
            }

            if (obj.has<BoundingBox>())
            {
                return new BoundingBox(obj.get<BoundingBox>());
            }

            return null;
        }

        /// <summary>
        /// Collision order differs from the damage order: CollisionBox, then BoundingBox, with
        /// DamageBox only as a last resort.
        /// </summary>
        public static BoundingBox GetCollisionBox(GameObject obj)
        {
            if (obj.has<CollisionBox>())
            {
                return new BoundingBox(obj.get<CollisionBox>());
            }

            if (obj.has<BoundingBox>())
            {
                return new BoundingBox(obj.get<BoundingBox>());
            }

            if (obj.has<DamageBox>())
            {
                return new BoundingBox(obj.get<DamageBox>());
            }

            return null;
        }

        /// <summary>
        /// Attack order is AttackBox, CollisionBox, BoundingBox; a DamageBox is never considered
        /// here.
        /// </summary>
        public static BoundingBox GetAttackBox(GameObject obj)
        {
            if (obj.has<AttackBox>())
            {
                return new BoundingBox(obj.get<AttackBox>());
            }

            if (obj.has<CollisionBox>())
            {
                return new BoundingBox(obj.get<CollisionBox>());
            }

            if (obj.has<BoundingBox>())
            {
                return new BoundingBox(obj.get<BoundingBox>());
            }

            return null;
        }

        /// <summary>
        /// Returns null for a null object, an object without Solid, or a Solid with neither
        /// CollisionBox nor BoundingBox; an object lacking Velocity gets a default-constructed
        /// Velocity.
        /// </summary>
        public static Collideable GetCollideable(GameObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            Solid solid = null;
            if (obj.has<Solid>())
            {
                solid = obj.get<Solid>();
            }

            if (solid == null)
            {
                return null;
            }

            Position pos = obj.pos;

            Velocity vel = new Velocity();
            if (obj.has<Velocity>())
            {
                vel = obj.get<Velocity>();
            }

            Collideable collideable = null;

            if (obj.has<CollisionBox>())
            {
                collideable = new Collideable(pos, obj.get<CollisionBox>(), vel);
            }
            else if (obj.has<BoundingBox>())
            {
                collideable = new Collideable(pos, obj.get<BoundingBox>(), vel);
            }
            else
            {
                return null;
            }

            // Solid's type, fall-through and shadow flags are carried onto the collideable so
            // collision code can read them there.
            collideable.typ       = solid.typ;
            collideable.fallThru  = solid.fallThru;
            collideable.hasShadow = solid.hasShadow;

            return collideable;
        }

        /// <summary>
        /// Expects a Velocity and some box component. The ray starts at the bottom-left corner when
        /// hspeed is negative, otherwise (including zero) at the bottom-right, and is cast at 90
        /// degrees.
        /// </summary>
        public static bool AtEdge(GameObject obj, int wiggle = 0)
        {
            Position pos = obj.pos + GetCollisionBox(obj).bottomRight;

            Velocity vel = obj.get<Velocity>();

            if (vel.hspeed < 0)
            {
                pos = obj.pos + GetCollisionBox(obj).bottomLeft;
            }

            var ray = new Ray(pos, MathUtil.DegToRad(90.0));
            var res = Raycast.execute(ray, GameManager.GetCollideables(), false, wiggle);
            // No hit, or a first hit farther than 24 units, counts as being at an edge.
            if (res == null)
            {
                return true;
            }
            if (res.dist > 24)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both boxes are offset by their object's position first, so the test compares world-space
        /// rectangles; each object needs some box component.
        /// </summary>
        public static bool CheckCollision(GameObject obj1, GameObject obj2)
        {
            Rectangle rect1 = obj1.pos + GetCollisionBox(obj1);
            Rectangle rect2 = obj2.pos + GetCollisionBox(obj2);

            return rect1.intersects(rect2);
        }

        /// <summary>
        /// Returns the first Player in ObjectFactory.Objs.
        /// </summary>
        public static Player GetPlayer()
        {
            return ObjectFactory.Objs.First<Player>();
        }

        public static Position GetPlayerCtr()
        {
            return GetCenter(GetPlayer());
        }

        /// <summary>
        /// When the player's center x equals the object's, RIGHT is returned.
        /// </summary>
        public static Direction FacePlayerDirection(GameObject obj)
        {
            Position pos_ctr        = GetCenter(obj);
            Position pos_player_ctr = GetPlayerCtr();

            if (pos_player_ctr.x < pos_ctr.x)
            {
                return Direction.LEFT;
            }
            else
            {
                return Direction.RIGHT;
            }
        }

        /// <summary>
        /// Measured center to center, not between raw positions.
        /// </summary>
        public static double AngleBetween(GameObject from, GameObject to)
        {
            Position pos_from = GetCenter(from);
            Position pos_to   = GetCenter(to);

            return pos_from.angleTo(pos_to);
        }

        public static double AngleToPlayer(GameObject obj)
        {
            return AngleBetween(obj, GetPlayer());
        }

        public static double DistanceToPlayer(GameObject obj)
        {
            return GetPlayerCtr().distanceTo(GetCenter(obj));
        }

        /// <summary>
        /// True if any CanBeHurt object passes the camera's onscreen check with 32 as its second
        /// argument; the loop does not stop at the first match.
        /// </summary>
        public static bool HazardsOnscreen()
        {
            var res = false;
            foreach (var obj in ObjectFactory.Objs.With<CanBeHurt>())
            {
                if (GameManager.Camera.onscreen(obj, 32))
                {
                    res = true;
                }
            }
            return res;
        }
    }
}
