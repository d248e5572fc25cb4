/*
 * Empty class with no base; Rabbit and RedBird add it to themselves when they leave view or pass
 * the level edge.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class DeleteFlag
    {
    }
}
