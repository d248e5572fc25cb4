/*
 * Draw command for part of a texture: area selects the source region, pos places it, and the other
 * fields set tint, scale, offset, shader, flips, rotation about origin, depth and blend mode. The
 * width, height, texX and texY properties read and write area, and x and y read and write pos. The
 * copy constructor shares the texture and shader with the source but gives the copy its own area
 * and color.
 */
using Microsoft.Xna.Framework.Graphics;

using SteelAssaultCs;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Graphics.DrawCalls
{
    class TexturedDrawCall : DrawCall
    {
        public Texture2D texture;
        public Rectangle area = new Rectangle(0, 0, 0, 0);
        public Position pos = new Position();
        public RgbColor color = new RgbColor();

        public double scaleX = 1;
        public double scaleY = 1;
        public Position offset = new Position(0, 0);
        public GameShader shader = null;
        public bool flipX = false;
        public bool flipY = false;
        public Position origin = null;
        public double rotation = 0;
        public GfxBlendMode blendMode = GfxBlendMode.ALPHA;

        public int width
        {
            get {
                return area.width;
            }
            set {
                this.area.width = value;
            }
        }

        public int height
        {
            get {
                return area.height;
            }
            set {
                this.area.height = value;
            }
        }

        public double texX
        {
            get {
                return this.area.x;
            }
            set {
                this.area.x = value;
            }
        }

        public double texY
        {
            get {
                return this.area.y;
            }
            set {
                this.area.y = value;
            }
        }

        public double x
        {
            get {
                return this.pos.x;
            }
            set {
                this.pos.x = value;
            }
        }

        public double y
        {
            get {
                return this.pos.y;
            }
            set {
                this.pos.y = value;
            }
        }

        /// <summary>
        /// Local center of the region in whole pixels; integer division drops the remainder, so
        /// width 5 and height 3 give (2,1).
        /// </summary>
        public Position center
        {
            get {
                return new Position(width / 2, height / 2);
            }
        }

        /// <summary>
        /// Stores area as given and sets pos from the integer x and y.
        /// </summary>
        public TexturedDrawCall(Texture2D texture, Rectangle area, int x, int y)
        {
            this.texture = texture;
            this.area = area;
            this.pos.x = x;
            this.pos.y = y;
        }

        public TexturedDrawCall(Texture2D texture, Rectangle area)
        {
            this.texture = texture;
            this.area = area;
        }

        public TexturedDrawCall(Texture2D texture)
        {
            this.texture = texture;
        }

        public TexturedDrawCall()
        { }

        public TexturedDrawCall(TexturedDrawCall other)
        {
            texture = other.texture;
            area = new Rectangle(other.area);
            // pos and offset already hold objects from the field initializers, so Copy is called
            // on them rather than assigning new ones.
            pos.Copy(other.pos);
            offset.Copy(other.offset);
            color = new RgbColor(other.color);
            shader = other.shader;
            flipX = other.flipX;
            flipY = other.flipY;
            // origin is duplicated only when set, so a null origin stays null in the copy.
            if (other.origin != null) {
                origin = new Position(other.origin);
            }
            rotation = other.rotation;
            scaleX = other.scaleX;
            scaleY = other.scaleY;
            this.depth = other.depth;
            this.blendMode = other.blendMode;
        }

        public override string ToString()
        {
            // Formats as position, source position, then size, e.g. "10 20  from 0 16, area 16
            // 16".
            return x.ToString() + " " + y.ToString() + "  from " +
                area.x.ToString() + " " + area.y.ToString() + ", area " +
                area.width.ToString() + " " + area.height.ToString();
        }

        public void crop(Rectangle rect, bool absolute = true)
        {
        }
    }
}
