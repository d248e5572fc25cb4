namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// How PhysicsSystem treats an object with a Velocity. floorCollision and onTopSolid are its
    /// results, written every frame while checkCollision is on.
    /// </summary>
    class PhysicsFlags
    {
        public bool applyGravity = false;
        public bool checkCollision = false;
        /// <summary>
        /// Moves the object by its velocity and lets solids push it back and stop it; without it
        /// the object stays put and collisions are only reported.
        /// </summary>
        public bool changePosition = true;
        public bool floorCollision = false;
        /// <summary>
        /// Standing on a solid that can be dropped through (FLOOR type or fallThru).
        /// </summary>
        public bool onTopSolid = false;
    }
}
