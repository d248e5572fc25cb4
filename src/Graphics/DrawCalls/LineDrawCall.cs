using Microsoft.Xna.Framework.Graphics;

using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Graphics.DrawCalls
{
    /// <summary>
    /// A line from line.begin to line.end, in screen coordinates, thickness pixels wide and centred
    /// on the line. Without a texture it is solid in color. With one, the texture rows texVertOffset
    /// to texVertOffset + thickness are stretched along the whole line (x along the line) and
    /// tinted by color; transparent, when set, is a key colour drawn as transparent.
    /// </summary>
    class LineDrawCall : DrawCall
    {
        /// <summary>
        /// A texture cut drawn centred on one end of the line, its x axis pointing away from the
        /// line, tinted by the line's color. verticalOffset moves it that many pixels along its own
        /// y axis.
        /// </summary>
        public class Head
        {
            public Texture2D texture;
            public Rectangle texRect = new Rectangle(0, 0, 0, 0);
            public RgbColor transparent = null;
            public int verticalOffset = 0;
        }

        public Line line;
        public RgbColor color = new RgbColor();
        public int thickness = 1;
        public Texture2D texture = null;
        public RgbColor transparent = null;
        public int texVertOffset = 0;
        public GfxBlendMode blendMode = GfxBlendMode.ALPHA;
        public Head beginHead = null;
        public Head endHead = null;
    }
}
