namespace SteelAssaultCs.Graphics.DrawCalls
{
    /// <summary>
    /// One thing to draw. Larger depths are further back: DepthSortedList hands the deepest out
    /// first, and the Renderer draws in that order.
    /// </summary>
    abstract class DrawCall
    {
        public int depth = 0;
    }
}
