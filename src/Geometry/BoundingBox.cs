/*
 * Wraps one Rectangle and forwards position, size and corner properties to it, so callers work
 * with the box while rect holds the data. Copy rebuilds rect from another box, intersects defers
 * to Rectangle.intersects, and the + operators produce a moved Rectangle rather than a box. flipX,
 * flipY and rotate each build a new box: the flips mirror one axis about a point, and rotate takes
 * the axis-aligned bounds of the four rotated corners.
 */
using System;

using SteelAssaultCs.Interfaces;

namespace SteelAssaultCs.Geometry
{
    class BoundingBox : BoundingShape, ICopyable<BoundingBox>
    {
        public Rectangle rect;

        public BoundingBox(Rectangle b)
        {
            // Builds a new Rectangle from b instead of storing b itself.
            this.rect = new Rectangle(b);
        }

        public BoundingBox()
        {
            this.rect = new Rectangle(0, 0, 0, 0);
        }

        public BoundingBox(int x, int y, int w, int h)
        {
            this.rect = new Rectangle(x, y, w, h);
        }

        /// <summary>
        /// Goes through the Rectangle overload, so this box also gets a new Rectangle.
        /// </summary>
        public BoundingBox(BoundingBox other) : this(other.rect) { }

        public Position pos {
            get {
                return rect.pos;
            }
            set {
                rect.pos = value;
            }
        }

        public double x {
            get {
                return rect.x;
            }
            set {
                rect.x = value;
            }
        }

        public double y {
            get {
                return rect.y;
            }
            set {
                rect.y = value;
            }
        }

        public int width {
            get {
                return rect.width;
            }
            set {
                rect.width = value;
            }
        }

        public int height {
            get {
                return rect.height;
            }
            set {
                rect.height = value;
            }
        }

        public Position center {
            get {
                return rect.center;
            }
        }

        public Position topLeft {
            get {
                return rect.topLeft;
            }
        }

        public Position topRight {
            get {
                return rect.topRight;
            }
        }

        public Position bottomLeft {
            get {
                return rect.bottomLeft;
            }
        }

        public Position bottomRight {
            get {
                return rect.bottomRight;
            }
        }

        /// <summary>
        /// Replaces rect with a new Rectangle built from other's, which satisfies
        /// ICopyable&lt;BoundingBox&gt;.
        /// </summary>
        public void Copy(BoundingBox other)
        {
            rect = new Rectangle(other.rect);
        }

        public override bool intersects(BoundingBox other)
        {
            return rect.intersects(other.rect);
        }

        /// <summary>
        /// Yields a Rectangle, not a BoundingBox: same width and height, position shifted by p.
        /// </summary>
        public static Rectangle operator +(BoundingBox r, Position p)
        {
            return new Rectangle(r.rect.pos + p, r.width, r.height);
        }

        public static Rectangle operator +(Position p, BoundingBox r)
        {
            return r + p;
        }

        /// <summary>
        /// Mirrors the box across the vertical line x = originPt.x. Both edges reflect as 2*origin
        /// - edge, the smaller becomes the new left and the rounded gap the width; e.g. x = 10,
        /// width = 4, origin 0 gives edges -10 and -14, so x = -14 and width = 4. y and height are
        /// kept from the copy.
        /// </summary>
        public BoundingBox flipX(Position originPt)
        {
            BoundingBox ret = new BoundingBox();
            ret.Copy(this);

            double a = this.x;
            double b = this.x + this.width;

            double c = originPt.x + (-(a - originPt.x));
            double d = originPt.x + (-(b - originPt.x));
                
            double x = Math.Min(c, d);
            int width = (int)Math.Round(Math.Max(c, d) - x);

            ret.x = x;
            ret.width = width;

            return ret;
        }

        /// <summary>
        /// Same as flipX on the other axis: y and height are mirrored across originPt.y while x and
        /// width are kept.
        /// </summary>
        public BoundingBox flipY(Position originPt)
        {
            BoundingBox ret = new BoundingBox();
            ret.Copy(this);

            double a = this.y;
            double b = this.y + this.height;

            double c = originPt.y + (-(a - originPt.y));
            double d = originPt.y + (-(b - originPt.y));
                
            double y = Math.Min(c, d);
            int height = (int)Math.Round(Math.Max(c, d) - y);

            ret.y = y;
            ret.height = height;

            return ret;
        }

        /// <summary>
        /// Rotates all four corners about originPt through Position.rotateAround and returns the
        /// smallest axis-aligned box holding them.
        /// </summary>
        public BoundingBox rotate(Position originPt, double angle)
        {
            Position pos0 = Position.rotateAround(topLeft, originPt, angle);
            Position pos1 = Position.rotateAround(topRight, originPt, angle);
            Position pos2 = Position.rotateAround(bottomLeft, originPt, angle);
            Position pos3 = Position.rotateAround(bottomRight, originPt, angle);

            double x = Math.Min(Math.Min(pos2.x, pos3.x), Math.Min(pos0.x, pos1.x));
            double x2 = Math.Max(Math.Max(pos2.x, pos3.x), Math.Max(pos0.x, pos1.x));
            double y = Math.Min(Math.Min(pos2.y, pos3.y), Math.Min(pos0.y, pos1.y));
            double y2 = Math.Max(Math.Max(pos2.y, pos3.y), Math.Max(pos0.y, pos1.y));

            double width = x2 - x;
            double height = y2 - y;

            // The (int) casts drop the fractional size, unlike the rounding in flipX and flipY.
            Rectangle r2 = new Rectangle(x, y, (int)width, (int)height);

            return new BoundingBox(r2);
        }
    }
}
