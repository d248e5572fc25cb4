/*
 * Draw command for a rectangle with color, fill flag, depth and blend mode, unfilled with alpha
 * blending by default; the copy constructor gives the copy its own Rectangle and RgbColor.
 */
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Graphics.DrawCalls
{
    class RectangleDrawCall : DrawCall
    {
        public Rectangle rect = new Rectangle(0, 0, 0, 0);
        public RgbColor color = new RgbColor();
        public bool filled = false;
        public GfxBlendMode blendMode = GfxBlendMode.ALPHA;

        public RectangleDrawCall()
        { }

        public RectangleDrawCall(RectangleDrawCall other)
        {
            rect = new Rectangle(other.rect);
            color = new RgbColor(other.color);
            filled = other.filled;
            this.depth = other.depth;
            this.blendMode = other.blendMode;
        }
    }
}
