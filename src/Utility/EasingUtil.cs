/*
 * Easing curves are small classes that override Ease(t, arg); arg affects only the quadratic pair.
 * The generic helpers clamp t into [0, 1], create a new curve instance per call, and return either
 * the eased fraction or a value interpolated between start and end.
 */
using System;
using Microsoft.Xna.Framework;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Utility {

    public class EasingUtil {

        public class EasingFunc {
            public virtual double Ease(double t, double arg) { return t; }
            public virtual double Ease(double t) { return Ease(t, 0); }
        }

        public class Linear : EasingFunc {
            public override double Ease(double t, double arg) {
                return t;
            }
        }

        public class QuadraticIn : EasingFunc {
            public override double Ease(double t, double arg) {
                // arg 0 gives t squared, so 0.5 gives 0.25. A larger arg makes the curve dip below
                // zero early: arg 1 at t 0.25 gives -0.125.
                return (t * ((arg + 1) * t - arg));
            }
        }

        public class QuadraticOut : EasingFunc {
            public override double Ease(double t, double arg) {
                // Mirrors QuadraticIn, so arg 0 at t 0.5 gives 0.75.
                return (1 - new QuadraticIn().Ease(1 - t, arg));
            }
        }

        public class SineIn : EasingFunc {
            public override double Ease(double t, double arg) {
                return 1 - Math.Cos(t * (Math.PI) / 2);
            }
        }

        public class SineOut : EasingFunc {
            public override double Ease(double t, double arg) {
                return Math.Sin(t * (Math.PI) / 2);
            }
        }

        public class SineInOut : EasingFunc {
            public override double Ease(double t, double arg) {
                double a = Math.Sin(t * (Math.PI) / 2);
                return a * a;
            }
        }

        public class CubicOut : EasingFunc {
            public override double Ease(double t, double arg) {
                // At t 0.5 this gives 1 - 0.125 = 0.875.
                return (t - 1) * (t - 1) * (t - 1) + 1;
            }
        }

        public static double Ease<T>(double t, double arg = 0) where T : EasingFunc, new() {
            if (t < 0) t = 0;
            if (t > 1) t = 1;

            T easingFunc = new T();
            return easingFunc.Ease(t, arg);
        }

        public static double Ease<T>(double start, double end, double t, double arg = 0) where T : EasingFunc, new() {
            if (t < 0) t = 0;
            if (t > 1) t = 1;

            T easingFunc = new T();
            double easedT = easingFunc.Ease(t, arg);

            // For example, start 10, end 20 and an eased value of 0.75 give 17.5.
            return start + easedT * (end - start);
        }

        public static Position Ease<T>(Position start, Position end, double t, double arg = 0) where T : EasingFunc, new() {
            if (t < 0) t = 0;
            if (t > 1) t = 1;

            T easingFunc = new T();
            double easedT = easingFunc.Ease(t, arg);

            return start + easedT * (end - start);
        }
    }
}
