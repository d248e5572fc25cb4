using System;
using System.Collections.Generic;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Geometry
{
	/// <summary>
	/// Value type, but pt is a shared reference. Use the copy constructor to get an independent
	/// point.
	/// </summary>
	struct Ray
	{
		public Position pt;
		public double angle;    //Directed angle: 0 to 2PI rads

		public Ray(Position p0, double dir)
		{
            this.pt = p0;
            this.angle = dir;
		}

		public Ray(Position p0, Position p1)
		{
            this.pt = p0;
			this.angle = MathUtil.DegToRad(p0.angleTo(p1));
		}

        public Ray(Ray ray)
        {
            this.pt = new Position(ray.pt);
            this.angle = ray.angle;
        }

		//Returns the intersection point, or NULL if they don't intersect
		public Position intersects(Line line)
		{
            Position ao = pt - line.begin;
            Position ab = line.end - line.begin;

            // Unit normal to the ray direction (direction rotated by +90 degrees), used to solve
            // the intersection with Cramer's rule.
            Position uniCirc = new Position(-Math.Sin(angle), Math.Cos(angle));

            // proji is the distance along the ray and projj is the fraction along the segment. A
            // parallel line makes the divisor zero, giving infinity or NaN, and then the checks
            // below fail.
            double proji = ab.cross(ao) / ab.dot(uniCirc);
            double projj = ao.dot(uniCirc) / ab.dot(uniCirc);

            // Accepts hits at or ahead of the ray start, including both segment endpoints.
            if (proji >= 0 && projj >= 0 && projj <= 1)
            {
                double x = pt.x + Math.Cos(angle) * proji;
                double y = pt.y + Math.Sin(angle) * proji;

                return new Position(x, y);
            }

			return null;
		}

		//Returns the intersected point closest to this ray's point, or NULL if no intersections
		public Position intersects(List<Line> lines)
		{
			List<Position> points = new List<Position>();

			for (int i = 0; i < lines.Count; i++)
			{
				var p = intersects(lines[i]);
				if (p != null)
				{
					points.Add(p);
				}
			}

			if (points.Count > 0)
			{
				Position closest = null;
				double minDist = double.MaxValue;

				// A strict less-than keeps the first of any equally close hits.
				foreach (Position p in points)
				{
					double dist = p.distanceTo(pt);
					if (dist < minDist)
					{
						closest = p;
						minDist = dist;
					}
				}

				return closest;
			}

			return null;
		}

		//Returns the intersection point closest to this ray's point, or NULL if no intersections
		public Position intersects(Rectangle rect)
		{
			return intersects(rect.edges());
		}
	}
}
