namespace SteelAssaultCs.Engine.Markers
{
    /// <summary>
    /// A tag with no data: DamageSystem tests this object's boxes turned by its sprite's rotation
    /// about the sprite origin.
    /// </summary>
    class RotatedCollisionFlag : Marker
    {
    }
}
