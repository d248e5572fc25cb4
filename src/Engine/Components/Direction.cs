namespace SteelAssaultCs.Engine.Components
{
    // Used to express direction without the use of a sign
    public enum Direction
    {
        /// <summary>
        /// NONE is 0, so a default or uninitialised Direction means no direction.
        /// </summary>
        NONE,
        RIGHT,
        DOWN,
        LEFT,
        UP
    }
}
