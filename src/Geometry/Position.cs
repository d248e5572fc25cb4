using System;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Interfaces;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Geometry
{
	/// <summary>
	/// Mutable 2D point or vector. Operators and most helpers return new instances, but Copy
	/// overwrites this one in place.
	/// </summary>
	public class Position : ICopyable<Position>
	{
		public double x;
		public double y;

		/// <summary>
		/// Sentinel for "no position", placed far outside normal coordinates. Copy(null) writes it,
		/// so compare against it with == rather than by reference.
		/// </summary>
		public static readonly Position NULL = new Position(-1024 - 23569, -1024 - 23569);
		public static readonly Position ZERO = new Position(0, 0);

		public Position(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public Position(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public Position(Position other)
		    : this(other.x, other.y)
		{

		}

		public Position()
		{
			this.x = 0;
			this.y = 0;
		}

		public void Copy(Position other)
		{
			// A null source becomes the NULL sentinel instead of throwing.
			if (other == null)
			{
				this.Copy(NULL);
				return;
			}

		    this.x = other.x;
		    this.y = other.y;
		}

		//Gets the angle toward the specified position in degrees
		public double angleTo(Position other)
		{
			// Atan2 gives -180..180 degrees. Adding 360 to negatives maps the result to 0..360,
			// e.g. -90 becomes 270.
			double angle = MathUtil.RadToDeg(Math.Atan2(other.y - this.y, other.x - this.x));
			if (angle < 0)
			{
				angle += 360;
			}
			return angle;
		}

		//Returns the vector dot product
		public double dot(Position other)
		{
			return this.x * other.x + this.y * other.y;
		}

		//Returns the vector cross product
		public double cross(Position other)
		{
			// The z component of the 3D cross product. Its sign tells which side of this vector
			// the other lies on.
			return this.x * other.y - other.x * this.y;
		}

		//Returns the distance to the given position
		public double distanceTo(Position other)
		{
			double dx = this.x - other.x;
			double dy = this.y - other.y;

			return Math.Sqrt(dx*dx + dy*dy);
		}

		public double manhattanDistance(Position other)
		{
			return Math.Abs(this.x - other.x) + Math.Abs(this.y - other.y);
		}

		//Returns the magnitude of the vector
		public double magnitude()
		{
			return Math.Sqrt(this.x*this.x + this.y*this.y);
		}

		//Returns the vector normalized
		public Position normalized()
		{
			var m = this.magnitude();
			// The small epsilon keeps a zero vector from dividing by zero. A zero vector yields
			// (0,0), and other results come out very slightly shorter than 1.
			return new Position(this.x/(m + 0.0000001), this.y/(m + 0.0000001));
		}

		public Position rounded()
		{
			return new Position(Math.Round(this.x), Math.Round(this.y));
		}

		//Cast to int
		public Position truncated()
		{
			return new Position((int)this.x, (int) this.y);
		}

		//Returns a copy but with the x value flipped
		public Position flipX(Position originPt)
		{
			// Mirrors across the vertical line x = originPt.x, e.g. x=7 about origin x=5 gives 3.
			return new Position(originPt.x - (this.x - originPt.x), this.y); 
		}

		/// <summary>
		/// alpha 0 gives oldPos and alpha 1 gives newPos. Values outside 0..1 extrapolate.
		/// </summary>
		public static Position interpolate(Position oldPos, Position newPos, double alpha)
		{
			Position interp = new Position();
			interp.x = newPos.x*alpha + oldPos.x*(1.0 - alpha);
			interp.y = newPos.y*alpha + oldPos.y*(1.0 - alpha);
			return interp;
		}

		public static Position operator +(Position p1, Position p2)
		{
			return new Position(p1.x + p2.x, p1.y + p2.y);
		}

		public static Position operator -(Position p1, Position p2)
		{
			return new Position(p1.x - p2.x, p1.y - p2.y);
		}

		public static Position operator -(Position p)
		{
			return new Position(-p.x, -p.y);
		}

		public static Position operator *(Position p, double m)
		{
			return new Position(p.x*m, p.y*m);
		}

		public static Position operator /(Position p, double m)
		{
			return new Position(p.x / m, p.y / m);
		}

		public static Position operator *(double m, Position p)
		{
			return p * m;
		}

        public static bool operator ==(Position a, Position b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Equality is approximate, with a 0.0001 tolerance per axis. It is not transitive, so
            // avoid using it to group values.
            if (Math.Abs(a.x - b.x) >= 0.0001)
            {
                return false;
            }

            if (Math.Abs(a.y - b.y) >= 0.0001)
            {
                return false;
            }

            return true;
        }

        public static bool operator !=(Position a, Position b)
        {
            return !(a == b);
        }

		public static Position fromAngleRad(double radians)
		{
            return new Position(Math.Cos(radians), Math.Sin(radians));
		}

		public static Position fromAngleDeg(double degrees)
		{
			return fromAngleRad(MathUtil.DegToRad(degrees));
		}

		//Returns the angle
		public double toAngleRad()
		{
            return Math.Atan2(this.y, this.x);
		}

		public double toAngleDeg()
		{
			return MathUtil.RadToDeg(this.toAngleRad());
		}

		//Returns a Position in the direction toward the target position with a length of the given magnitude
		public static Position towards(Position start, Position target, double magnitude)
		{
			double angleToTarget = start.angleTo(target);
			double distToTarget = start.distanceTo(target);
			Position next = start + fromAngleDeg(angleToTarget) * magnitude;

			// Clamps to the target when the step would reach or carry past it. For example, start
			// (0,0), target (3,0) and magnitude 5 gives (3,0), not (5,0).
			if (magnitude >= distToTarget)
			{
				next.Copy(target);
			}

			return next;
		}

		//Rotates the position around the origin by the given angle and returns the new position
		public static Position rotateAround(Position pos, Position origin, double ang)
		{
			Position current = pos - origin;

			//Linear transformation
			double sin = Math.Sin(MathUtil.DegToRad(ang));
			double cos = Math.Cos(MathUtil.DegToRad(ang));
			// Standard counterclockwise rotation by ang degrees in math axes. With screen y
			// pointing down, this appears clockwise.
			double x = current.x*cos - current.y*sin;
			double y = current.x*sin + current.y*cos;

			return new Position(x, y) + origin;
		}

        public override string ToString()
        {
            return "Position: " + x.ToString() + " " + y.ToString();
        }

        public static Position Random(int min, int max)
        {
            // Each coordinate comes from Random.Next, so the range is min inclusive and max
            // exclusive.
            return new Position(Game.RNG.Next(min, max), Game.RNG.Next(min, max));
        }

        //Returns a copy of the position projected onto the specified line
        public Position projectOntoLine(Line l)
        {
            Position parallel = l.parallelDir();
            // t is the scalar projection along the line, measured from l.begin. The result may lie
            // beyond the segment ends.
            double t = parallel.dot(this - l.begin) / parallel.dot(parallel);
            Position project = t * parallel + l.begin;

            return project;
        }

        //Returns this position's horizontal distance to the specified line.
        //Returns NaN if the end-points of the horizontal line don't intersect the specified line.
        public double horizDistance(Line l)
        {
            Position beginOnLine = this.projectOntoLine(l);
            Position parallel = l.parallelDir();
            // A parallel.y near zero, of either sign, means the line is horizontal.
            if (Math.Abs(parallel.y) < 0.00001)
            {
                return Double.NaN;  //Line is horizontal, no intersection will occur
            }

            double t = (y - beginOnLine.y) / parallel.y;
            Position lineAligned = beginOnLine + parallel * t;

            //Check if the line-aligned point isn't on the line segment
            if (lineAligned.distanceTo(l.begin) + lineAligned.distanceTo(l.end) > l.magnitude() + 0.1)
            {
                return Double.NaN;
            }

            return this.x - lineAligned.x;

        }

        //Returns this position's vertical distance to the specified line.
        //Returns NaN if the end-points of the vertical line don't intersect the specified line.
        public double vertDistance(Line l)
        {
            Position beginOnLine = this.projectOntoLine(l);
            Position parallel = l.parallelDir();
            // Same as horizDistance: a parallel.x near zero, of either sign, means a vertical line.
            if (Math.Abs(parallel.x) < 0.00001)
            {
                return Double.NaN;  //Line is vertical, no intersection will occur
            }

            double t = (x - beginOnLine.x) / parallel.x;
            Position lineAligned = beginOnLine + parallel * t;

            //Check if the line-aligned point isn't on the line segment
            if (lineAligned.distanceTo(l.begin) + lineAligned.distanceTo(l.end) > l.magnitude() + 0.1)
            {
                return Double.NaN;
            }

            return this.y - lineAligned.y;

        }


    }
}
