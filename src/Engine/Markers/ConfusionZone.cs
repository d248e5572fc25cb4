using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Markers
{
    /// <summary>
    /// A level area (object table name "confusionZone") from its position and its "width" and
    /// "height" attributes; a runner bot falling inside it shows a confused alert. Draws nothing.
    /// </summary>
    class ConfusionZone : GameObject
    {
        public Rectangle rect;

        public override void init()
        {
            rect = new Rectangle(pos, size("width"), size("height"));
        }

        private int size(string name)
        {
            return attributes != null && attributes.TryGetValue(name, out var s) ? int.Parse(s) : 0;
        }
    }
}
