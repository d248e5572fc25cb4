using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// A helicopter the player can catch from below (PlayerAirState) and hang from
    /// (PlayerHelicopterState); whatever moves it carries the player along.
    /// </summary>
    class TSHelicopter : GameObject
    {
        [Component] public readonly CollisionBox collisionBox = new CollisionBox(0, 0, 96, 16);
    }
}
