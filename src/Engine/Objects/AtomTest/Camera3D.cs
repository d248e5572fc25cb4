namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    /// <summary>
    /// The eye ThreeDSystem projects through, looking along +z; focalLength is how many pixels one
    /// world unit covers at a distance of one unit.
    /// </summary>
    class Camera3D : GameObject
    {
        /// <summary>
        /// Points closer than this along z are not drawn.
        /// </summary>
        public const double NEAR = 0.1;

        public Position3D pos3D = new Position3D(0, 0, -3);
        public double focalLength = 240;
    }
}
