using System;

namespace SteelAssaultCs.Graphics
{
    /// <summary>
    /// An 8-bit colour with alpha, straight (not premultiplied). new RgbColor() is opaque white, the
    /// tint that leaves a texture unchanged. The named colours are fresh copies on every read, so
    /// editing one never changes the shared value.
    /// </summary>
    class RgbColor
    {
        public byte r = 255;
        public byte g = 255;
        public byte b = 255;
        public byte a = 255;

        public RgbColor() { }

        public RgbColor(RgbColor other) : this(other.r, other.g, other.b, other.a) { }

        public RgbColor(int r, int g, int b, int a = 255)
        {
            this.r = Clamp(r);
            this.g = Clamp(g);
            this.b = Clamp(b);
            this.a = Clamp(a);
        }

        public static RgbColor WHITE => new RgbColor(255, 255, 255);
        public static RgbColor BLACK => new RgbColor(0, 0, 0);
        public static RgbColor GREEN => new RgbColor(0, 255, 0);
        public static RgbColor MAGENTA => new RgbColor(255, 0, 255);
        public static RgbColor YELLOW => new RgbColor(255, 255, 0);
        /// <summary>
        /// The key colour ImageManager makes transparent when a caller names none: magenta, the
        /// same as MAGENTA. No placeholder image uses it.
        /// </summary>
        public static RgbColor TR_COL => new RgbColor(255, 0, 255);

        /// <summary>
        /// The tint of a fade: alpha 0 is black, 1 is white, between is grey (clamped to 0..1).
        /// </summary>
        public static RgbColor GetFadeColor(double alpha)
        {
            return GetFadeColor(alpha, 1);
        }

        /// <summary>
        /// As GetFadeColor(alpha), with the colour's own alpha channel set to opacity (0..1).
        /// </summary>
        public static RgbColor GetFadeColor(double alpha, double opacity)
        {
            int v = (int)Math.Round(Math.Clamp(alpha, 0, 1) * 255);
            return new RgbColor(v, v, v, (int)Math.Round(Math.Clamp(opacity, 0, 1) * 255));
        }

        /// <summary>
        /// Channel by channel, alpha included, as fractions of 255: white leaves a colour as it is.
        /// </summary>
        public static RgbColor operator *(RgbColor c, RgbColor d)
        {
            return new RgbColor(c.r * d.r / 255, c.g * d.g / 255, c.b * d.b / 255, c.a * d.a / 255);
        }

        /// <summary>
        /// Scales red, green and blue (clamped to 0..255); alpha stays.
        /// </summary>
        public static RgbColor operator *(RgbColor c, double k)
        {
            return new RgbColor((int)Math.Round(c.r * k), (int)Math.Round(c.g * k), (int)Math.Round(c.b * k), c.a);
        }

        /// <summary>
        /// Adds channel by channel, alpha included, clamped at 255.
        /// </summary>
        public static RgbColor operator +(RgbColor c, RgbColor d)
        {
            return new RgbColor(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a);
        }

        public override bool Equals(object obj)
        {
            return obj is RgbColor c && c.r == r && c.g == g && c.b == b && c.a == a;
        }

        public override int GetHashCode()
        {
            return (r << 24) | (g << 16) | (b << 8) | a;
        }

        private static byte Clamp(int v)
        {
            return (byte)Math.Clamp(v, 0, 255);
        }
    }
}
