/*
 * Empty class with no base type and no fields; it carries no data.
 */
namespace SteelAssaultCs.Engine.Markers
{
    class NoFadeWithLevel
    {
    }
}
