/*
 * A 2D segment from begin to end, used by the collision checks for the edges of rotated boxes. It
 * tests crossing with another segment or a rectangle and derives direction, normal, angle, length
 * and midpoint. As a struct, default(Line) has null endpoints, which the derived-value methods
 * guard against.
 */
using System;

namespace SteelAssaultCs.Geometry
{
    public struct Line
    {
        public Position begin;
        public Position end;

        public Line(Position pt0, Position pt1)
        {
            this.begin = pt0;
            this.end = pt1;
        }

        public Line(double x0, double y0, double x1, double y1)
        {
            this.begin = new Position(x0, y0);
            this.end = new Position(x1, y1);
        }

        public Line rounded()
        {
            return new Line(begin.rounded(), end.rounded());
        }

        public Line truncated()
        {
            return new Line(begin.truncated(), end.truncated());
        }

        public static Line operator +(Line l, Position p)
        {
            return new Line(l.begin + p, l.end + p);
        }

        public static Line operator -(Line l, Position p)
        {
            return new Line(l.begin - p, l.end - p);
        }

        /// <summary>
        /// Solves both segments in parametric form: a is the position along this segment, b along
        /// line, and they cross only when both lie in 0..1, endpoints included. E.g. (0,0)-(2,0)
        /// against (1,-1)-(1,1) gives numerator 2 and denominator 4, so a = b = 0.5.
        /// </summary>
        public bool intersects(Line line)
        {
            double numerator = (begin.y - line.begin.y) * (line.end.x - line.begin.x) - (begin.x - line.begin.x) * (line.end.y - line.begin.y);
            double denominator = (end.x - begin.x) * (line.end.y - line.begin.y) - (end.y - begin.y) * (line.end.x - line.begin.x);

            // A near-zero denominator means parallel or collinear segments, which report no hit
            // even when they overlap.
            if (Math.Abs(denominator) < 0.01) {
                return false;
            }

            double a = numerator / denominator;

            numerator = (begin.y - line.begin.y) * (end.x - begin.x) - (begin.x - line.begin.x) * (end.y - begin.y);
            double b = numerator / denominator;

            if ((a < 0) || (a > 1) || (b < 0) || (b > 1)) {
                return false;
            }
            return true;
        }

        public bool intersects(Rectangle rect)
        {
            // An endpoint inside the rectangle counts, which catches a segment lying wholly inside
            // that crosses no edge.
            if (rect.contains(begin) || rect.contains(end)) {
                return true;
            }

            foreach (Line l in rect.edges())
            {
                if (this.intersects(l))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Unit vector from begin to end.
        /// </summary>
        public Position parallelDir()
        {
            if (begin == null || end == null) {
                return null;
            }

            return (end - begin).normalized();
        }

        public Position perpendicularDir()
        {
            if (begin == null || end == null) {
                return null;
            }

            // Turns the direction a quarter turn: (1,0) becomes (0,1).
            Position d = parallelDir();
            return new Position(-d.y, d.x);
        }

        public double angle()
        {
            if (begin == null || end == null) {
                return double.NaN;
            }

            return (end - begin).toAngleRad();
        }

        public double magnitude()
        {
            if (begin == null || end == null) {
                return double.NaN;
            }

            return (end - begin).magnitude();
        }

        public Position center()
        {
            if (begin == null || end == null) {
                return null;
            }

            // Midpoint, e.g. (0,0) and (4,2) give (2,1).
            return (begin + end) * 0.5;
        }
    }
}
