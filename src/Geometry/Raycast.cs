/*
 * Finds the nearest rectangle edge hit by a ray among a list of collideables. For each
 * collideable, getLinesFacing picks which edges to test from the ray's angle, Ray.intersects tests
 * each picked edge, and the hit closest to the ray's start is kept together with its collideable.
 * The other overloads add defaults: skipping invisible solids, casting a degree angle against
 * GameManager's collideables, or retrying from sideways-shifted start points when nothing is hit.
 */
using System;
using System.Collections.Generic;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Geometry
{
	class Raycast
	{
		public class Result
		{
			public Position pos;
			public Collideable coll;
		    /// <summary>
		    /// Stays -1 only on a Result built elsewhere, since execute always fills dist from the
		    /// winning hit.
		    /// </summary>
		    public double dist = -1; 
		}

		//Direction enum to help with readability
		[Flags]
		private enum LinesFacing
		{
			NONE	= 0,
			LEFT	= 1,
			RIGHT	= 2,
			TOP		= 4,
			BOTTOM	= 8
		}

		//Get lines that face the direction of the ray
		private static LinesFacing getLinesFacing(Ray ray, Rectangle rect, Collideable.Type collType)
		{
			// The angle is rounded to whole degrees and wrapped into 0..359, so 2π rad becomes 360
			// and then 0, which tests the left edge only.
			int ang = (int) Math.Round(MathUtil.RadToDeg(ray.angle));
			while (ang >= 360) { ang -= 360; }
			while (ang < 0) { ang += 360; }

			var facing = LinesFacing.NONE;
			if (ang == 0)
			{
				facing |= LinesFacing.LEFT;
			}
			else if (ang > 0 && ang < 90)
			{
				// RAYCAST_WALL collideables never get TOP or BOTTOM, so only their side edges can
				// be hit; at exactly 90 or 270 degrees they get NONE and are never hit.
				if (collType != Collideable.Type.RAYCAST_WALL)
				{
					facing |= LinesFacing.TOP;
				}
				facing |= LinesFacing.LEFT;
			}
			else if (ang == 90)
			{
				if (collType != Collideable.Type.RAYCAST_WALL)
				{
					facing |= LinesFacing.TOP;
				}
			}
			else if (ang > 90 && ang < 180)
			{
				if (collType != Collideable.Type.RAYCAST_WALL)
				{
					facing |= LinesFacing.TOP;
				}
				facing |= LinesFacing.RIGHT;
			}
			else if (ang == 180)
			{
				facing |= LinesFacing.RIGHT;
			}
			else if (ang > 180 && ang < 270)
			{
				if (collType != Collideable.Type.RAYCAST_WALL)
				{
					facing |= LinesFacing.BOTTOM;
				}
				facing |= LinesFacing.RIGHT;
			}
			else if (ang == 270)
			{
				if (collType != Collideable.Type.RAYCAST_WALL)
				{
					facing |= LinesFacing.BOTTOM;
				}
			}
			else if (ang > 270 && ang < 360)
			{
				if (collType != Collideable.Type.RAYCAST_WALL)
				{
					facing |= LinesFacing.BOTTOM;
				}
				facing |= LinesFacing.LEFT;
			}

			return facing;
		}

		//Main raycast
        public static Result execute(Ray ray, List<Collideable> collList, bool useInvisibles)
		{
			Position closestPoint = null;
			Collideable closestColl = null;
			double smallestDist = double.MaxValue;

            for (int i = 0; i < collList.Count; i++)
            {
                var c = collList[i];
                // INVISIBLE_SOLID is skipped unless useInvisibles is true.
                if (!useInvisibles && c.typ == Collideable.Type.INVISIBLE_SOLID)
                {
                    continue;
                }
                // Only the edges returned for this angle are tested, so a hit on any other edge of
                // the rectangle is ignored.
                var facing = getLinesFacing(ray, c.rect, c.typ);
				if ((facing & LinesFacing.LEFT) == LinesFacing.LEFT)
				{
					var p = ray.intersects(c.rect.leftLine());
					if (p != null)
					{
						var d = p.distanceTo(ray.pt);
						// The comparison is strict, so on equal distances the edge tested first
						// wins, e.g. a corner shared by the left and top edges stays with the left
						// edge.
						if (d < smallestDist)
						{
							closestPoint = p;
							closestColl = c;
							smallestDist = d;
						}
					}
				}
				if ((facing & LinesFacing.RIGHT) == LinesFacing.RIGHT)
				{
					var p = ray.intersects(c.rect.rightLine());
					if (p != null)
					{
						var d = p.distanceTo(ray.pt);
						if (d < smallestDist)
						{
							closestPoint = p;
							closestColl = c;
							smallestDist = d;
						}
					}
				}
				if ((facing & LinesFacing.TOP) == LinesFacing.TOP)
				{
					var p = ray.intersects(c.rect.topLine());
					if (p != null)
					{
						var d = p.distanceTo(ray.pt);
						if (d < smallestDist)
						{
							closestPoint = p;
							closestColl = c;
							smallestDist = d;
						}
					}
				}
				if ((facing & LinesFacing.BOTTOM) == LinesFacing.BOTTOM)
				{
					var p = ray.intersects(c.rect.bottomLine());
					if (p != null)
					{
						var d = p.distanceTo(ray.pt);
						if (d < smallestDist)
						{
							closestPoint = p;
							closestColl = c;
							smallestDist = d;
						}
					}
				}
			}

			if (closestPoint == null)
			{
				return null;
			}

			return new Result
			{
				pos = closestPoint,
				coll = closestColl,
				dist = smallestDist
			};
		}

		public static Result execute(Ray ray, List<Collideable> collList)
		{
			return execute(ray, collList, false);
		}

		public static Position execute(Position pos, double angle)
		{
            Ray ray = new Ray(pos, MathUtil.DegToRad(angle));
			// The angle arrives in degrees and is converted for the Ray; the null-conditional
			// yields null when nothing is hit.
			return execute(ray, GameManager.GetCollideables())?.pos;
		}

		//Executes raycasts around points in a square with offsets defined by wiggle in pixels
		public static Result execute(Ray ray, List<Collideable> collList, bool useInvisibles, int wiggle)
		{
			Result result = execute(ray, collList, useInvisibles);

			if (result != null)
			{
				return result;
			}

			// Offsets are tried in the order 0, +i, -i for each i. With wiggle 2 the start shifts
			// by 0, 0, +1, -1, +2, -2 pixels along the perpendicular, so the unshifted cast runs
			// twice. Each pass copies the original ray, so shifts do not add up between passes.
			for (int i=0; i <= wiggle; i++)
			{
				Ray r = new Ray(ray);
				Position offset = Position.fromAngleRad(ray.angle + Math.PI / 2);
				r.pt += offset * i;
				result = execute(r, collList, useInvisibles);

				if (result != null)
				{
					return result;
				}

				// Subtracting twice the offset moves the start from the +i side to the -i side.
				r.pt -= offset * i * 2;
				result = execute(r, collList, useInvisibles);

				if (result != null)
				{
					return result;
				}
			}

			return null;
		}
	}
}
