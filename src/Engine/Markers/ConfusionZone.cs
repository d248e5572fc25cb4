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
            rect = new Rectangle(pos, int.Parse(attributes["width"]), int.Parse(attributes["height"]));
        }
    }
}
