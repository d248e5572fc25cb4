using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// A point the owner moves toward at speed pixels per frame (TargetSystem does the moving).
    /// </summary>
    class Target
    {
        public Position pos = new Position();
        public double speed;

        public double x
        {
            get { return pos.x; }
            set { pos.x = value; }
        }

        public double y
        {
            get { return pos.y; }
            set { pos.y = value; }
        }
    }
}
