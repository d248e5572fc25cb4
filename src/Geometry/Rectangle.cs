/*
 * The four edge setters move one edge while the opposite edge stays put, truncating the new size
 * toward zero. The + and - operators and the strip and line helpers all build new rectangles and
 * leave this one unchanged. Copy gives this rectangle its own Position, while setPosition writes
 * into the Position already held, which anyone else holding it also sees.
 */
using System.Collections.Generic;

using SteelAssaultCs.Interfaces;

namespace SteelAssaultCs.Geometry
{
    /// <summary>
    /// An axis-aligned rectangle: pos is its top-left corner, width and height whole pixels.
    /// </summary>
    public class Rectangle : ICopyable<Rectangle>
    {
        public Position pos;
        public int width;
        public int height;

        public Rectangle(double x, double y, int width, int height)
        {
            this.pos = new Position(x, y);
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only the coordinates are taken, so the rectangle never shares the caller's Position.
        /// </summary>
        public Rectangle(Position pos, int width, int height) : this(pos.x, pos.y, width, height) { }

        public Rectangle(Rectangle other) : this(other.pos, other.width, other.height) { }

        public Rectangle() : this(0, 0, 0, 0) { }

        public double x { get => pos.x; set => pos.x = value; }
        public double y { get => pos.y; set => pos.y = value; }

        /// <summary>
        /// With x 10 and width 20, setting left to 4 gives width 26 and keeps right at 30; setting
        /// it to 4.5 gives width 25, so right becomes 29.5.
        /// </summary>
        public double left { get => pos.x; set { width += (int)(pos.x - value); pos.x = value; } }
        /// <summary>
        /// Left stays fixed; a right of 25.9 with x 10 makes width 15.
        /// </summary>
        public double right { get => pos.x + width; set => width = (int)(value - pos.x); }
        public double top { get => pos.y; set { height += (int)(pos.y - value); pos.y = value; } }
        public double bottom { get => pos.y + height; set => height = (int)(value - pos.y); }

        /// <summary>
        /// Halving with 2.0 keeps fractions: width 5 at x 0 gives a centre x of 2.5.
        /// </summary>
        public Position center => new Position(pos.x + width / 2.0, pos.y + height / 2.0);
        public Position topLeft => new Position(left, top);
        public Position topRight => new Position(right, top);
        public Position bottomLeft => new Position(left, bottom);
        public Position bottomRight => new Position(right, bottom);

        public void Copy(Rectangle other)
        {
            // A fresh Position, so later moves of other.pos do not carry over to this rectangle.
            pos = new Position(other.pos);
            width = other.width;
            height = other.height;
        }

        public void setPosition(Position p)
        {
            // The existing Position is updated in place rather than replaced.
            pos.Copy(p);
        }

        /// <summary>
        /// Overlap of the open areas: rectangles that only share an edge do not intersect.
        /// </summary>
        public bool intersects(Rectangle other)
        {
            return left < other.right && other.left < right && top < other.bottom && other.top < bottom;
        }

        public bool contains(Position p)
        {
            // Unlike intersects, edges count as inside: with x 0 and width 10, a point at x 10 is
            // contained.
            return p.x >= left && p.x <= right && p.y >= top && p.y <= bottom;
        }

        /// <summary>
        /// Strips of the given thickness along one side, inside the rectangle.
        /// </summary>
        public Rectangle topRect(int amount) => new Rectangle(left, top, width, amount);
        /// <summary>
        /// With top 0, height 20 and amount 3, the strip runs from y 17 to y 20.
        /// </summary>
        public Rectangle bottomRect(int amount) => new Rectangle(left, bottom - amount, width, amount);
        public Rectangle leftRect(int amount) => new Rectangle(left, top, amount, height);
        public Rectangle rightRect(int amount) => new Rectangle(right - amount, top, amount, height);

        public Line topLine() => new Line(topLeft, topRight);
        public Line bottomLine() => new Line(bottomLeft, bottomRight);
        public Line leftLine() => new Line(topLeft, bottomLeft);
        public Line rightLine() => new Line(topRight, bottomRight);

        public List<Line> edges()
        {
            // Clockwise from the top edge, each line ending at the corner where the next begins.
            return new List<Line> { topLine(), rightLine(), bottomLine(), leftLine() };
        }

        /// <summary>
        /// The outline after turning the corners around origin by angle degrees.
        /// </summary>
        public List<Line> rotate(Position origin, double angle)
        {
            Position a = Position.rotateAround(topLeft, origin, angle);
            Position b = Position.rotateAround(topRight, origin, angle);
            Position c = Position.rotateAround(bottomRight, origin, angle);
            Position d = Position.rotateAround(bottomLeft, origin, angle);
            // The corners are joined in the same clockwise order as edges, starting from the
            // turned top-left.
            return new List<Line> { new Line(a, b), new Line(b, c), new Line(c, d), new Line(d, a) };
        }

        public static Rectangle operator +(Rectangle r, Position p)
        {
            // The width and height are carried over unchanged; only the corner is shifted.
            return new Rectangle(r.pos + p, r.width, r.height);
        }

        public static Rectangle operator +(Position p, Rectangle r)
        {
            return r + p;
        }

        public static Rectangle operator -(Rectangle r, Position p)
        {
            return new Rectangle(r.pos - p, r.width, r.height);
        }
    }
}
