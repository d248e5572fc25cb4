using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// ObjectUtil's helpers called on the object itself, e.g. obj.GetCenter().
    /// </summary>
    static class ObjectUtilExtensions
    {
        public static Position GetCenter(this GameObject obj) => ObjectUtil.GetCenter(obj);

        public static Position GetOrigin(this GameObject obj) => ObjectUtil.GetOrigin(obj);

        public static BoundingBox GetCollisionBox(this GameObject obj) => ObjectUtil.GetCollisionBox(obj);

        public static BoundingBox GetDamageBox(this GameObject obj) => ObjectUtil.GetDamageBox(obj);

        public static BoundingBox GetAttackBox(this GameObject obj) => ObjectUtil.GetAttackBox(obj);

        /// <summary>
        /// The player's centre; the object it is called on plays no part.
        /// </summary>
        public static Position GetPlayerCtr(this GameObject obj) => ObjectUtil.GetPlayerCtr();

        public static Direction FacePlayerDirection(this GameObject obj) => ObjectUtil.FacePlayerDirection(obj);

        public static double DistanceToPlayer(this GameObject obj) => ObjectUtil.DistanceToPlayer(obj);

        /// <summary>
        /// LEFT and RIGHT swap, UP and DOWN swap; NONE stays NONE.
        /// </summary>
        public static Direction Reverse(this Direction dir)
        {
            switch (dir)
            {
                case Direction.LEFT: return Direction.RIGHT;
                case Direction.RIGHT: return Direction.LEFT;
                case Direction.UP: return Direction.DOWN;
                case Direction.DOWN: return Direction.UP;
                default: return dir;
            }
        }
    }
}
