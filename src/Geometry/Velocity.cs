using System;
using SteelAssaultCs.Interfaces;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Geometry
{
    /// <summary>
    /// Speed in pixels per frame, kept both as hspeed / vspeed (positive vspeed is down the screen)
    /// and as magnitude / direction (degrees, 0 is right and 90 is down, as Position.angleTo
    /// measures). Setting either pair recomputes the other. A magnitude set below zero is kept, so
    /// magnitude -2 at direction 0 moves left.
    /// </summary>
    class Velocity : ICopyable<Velocity>
    {
        private double h, v, mag, dir;

        /// <summary>
        /// A new zero velocity on each read, so no caller can change a shared instance.
        /// </summary>
        public static Velocity ZERO => new Velocity();

        public Velocity() { }

        public Velocity(double hspeed, double vspeed)
        {
            h = hspeed;
            v = vspeed;
            toPolar();
        }

        public Velocity(Position p) : this(p.x, p.y) { }

        public double hspeed
        {
            get { return h; }
            set { h = value; toPolar(); }
        }

        public double vspeed
        {
            get { return v; }
            set { v = value; toPolar(); }
        }

        public double magnitude
        {
            get { return mag; }
            set { mag = value; toCartesian(); }
        }

        public double direction
        {
            get { return dir; }
            set { dir = value; toCartesian(); }
        }

        /// <summary>
        /// A zero speed keeps the last direction, so setting magnitude afterwards moves that way.
        /// </summary>
        private void toPolar()
        {
            mag = Math.Sqrt(h * h + v * v);
            if (mag > 0)
            {
                dir = MathUtil.RadToDeg(Math.Atan2(v, h));
                if (dir < 0)
                {
                    dir += 360;
                }
            }
        }

        /// <summary>
        /// Rounding noise under 1e-9 becomes 0, so direction 270 gives an hspeed of exactly 0.
        /// </summary>
        private void toCartesian()
        {
            h = mag * Math.Cos(MathUtil.DegToRad(dir));
            v = mag * Math.Sin(MathUtil.DegToRad(dir));
            if (Math.Abs(h) < 1e-9) h = 0;
            if (Math.Abs(v) < 1e-9) v = 0;
        }

        public void Copy(Velocity other)
        {
            h = other.h;
            v = other.v;
            mag = other.mag;
            dir = other.dir;
        }

        public Position asPos()
        {
            return new Position(h, v);
        }

        public static Velocity operator *(Velocity vel, double m)
        {
            return new Velocity(vel.h * m, vel.v * m);
        }

        public static Velocity operator *(double m, Velocity vel)
        {
            return vel * m;
        }
    }
}
