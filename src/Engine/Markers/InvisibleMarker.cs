namespace SteelAssaultCs.Engine.Markers
{
    /// <summary>
    /// A placed point in a level (object table name "marker"); it draws nothing and does nothing.
    /// </summary>
    class InvisibleMarker : GameObject
    {
    }
}
