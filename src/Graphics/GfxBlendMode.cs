/*
 * Lists blend modes. Count equals 4, the number of modes before it.
 */
namespace SteelAssaultCs.Graphics
{
    public enum GfxBlendMode
    {
        ALPHA,
        ADD,
        MULTIPLY,
        PSUEDO_OVERLAY,
        Count
    }
}
