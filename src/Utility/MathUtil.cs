/*
 * Angle and number helpers: conversions that wrap into one turn, snapping to eight directions,
 * stepping an angle toward a target, rounding to multiples, and normally distributed random
 * numbers from the shared Game.RNG.
 */
using System;
using System.Linq;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Utility {
    class MathUtil {

        /// <summary>
        /// Wraps the result into [0, 360): -π/2 gives -90 and then 270.
        /// </summary>
        public static double RadToDeg(double rad) {
            double deg = rad * 180 / Math.PI;
            while (deg < 0) deg += 360;
            while (deg >= 360) deg -= 360;

            return deg;
        }

        public static double DegToRad(double deg) {
            while (deg < 0) deg += 360;
            while (deg >= 360) deg -= 360;

            double rad = deg * Math.PI / 180;

            return rad;
        }

        /// <summary>
        /// Unlike RadToDeg, the upper bound here is inclusive, so 360 stays 360 while 370 becomes
        /// 10.
        /// </summary>
        public static double ClampAngleDeg(double a) {
            while (a < 0) a += 360;
            while (a > 360) a -= 360;

            return a;
        }
        public static double ClampAngleRad(double a) {
            return DegToRad(ClampAngleDeg(RadToDeg(a)));
        }

        /// <summary>
        /// Snaps to the nearest multiple of 45. k sets how far either side of 0, 90, 180 and 270
        /// still snaps to that axis; with k 15, 14 gives 0, 20 gives 45 and 80 gives 90.
        /// </summary>
        public static int QuantizeAngle(double a, int k=15) {
            a = ClampAngleDeg(a);
            if (a <= 000 + k || a >= 360 - k) return 0;
            else if (a > 000 + k && a <= 090 - k) return 45;
            else if (a > 090 - k && a <= 090 + k) return 90;
            else if (a > 090 + k && a <= 180 - k) return 135;
            else if (a > 180 - k && a <= 180 + k) return 180;
            else if (a > 180 + k && a <= 270 - k) return 225;
            else if (a > 270 - k && a <= 270 + k) return 270;
            else if (a > 270 + k && a <= 360 - k) return 315;
            return -1;
        }

        /// <summary>
        /// Steps curr toward target by at most turnSpd, the short way round. For curr 350, target
        /// 10 and speed 5, the difference 340 is over 180 and the remaining gap of 20 exceeds 5.
        /// Since curr is not below target, 5 is added, giving 355.
        /// </summary>
        public static double TurnAngleDeg(double curr, double target, double turnSpd) {
            curr = ClampAngleDeg(curr);
            target = ClampAngleDeg(target);
            turnSpd = ClampAngleDeg(turnSpd);

            double turn_diff = Math.Abs(curr - target);

            if (turn_diff > 180) {  // Target more easily approached from other end
                if (360 - turn_diff <= turnSpd) return target;
                return ClampAngleDeg(curr < target ? curr - turnSpd : curr + turnSpd);
            } else if (turn_diff <= turnSpd) {   // Target easily within reach
                return target;
            } else {  // Just approach
                return ClampAngleDeg(curr < target ? curr + turnSpd : curr - turnSpd);
            }
        }

        public static double TurnAngleRad(double curr, double target, double turnSpd) {
            return DegToRad(TurnAngleDeg(RadToDeg(curr), RadToDeg(target), RadToDeg(turnSpd)));
        }

        /// <summary>
        /// Math.Round rounds halves to even by default, so Quantize(12.5, 5) gives 10 while
        /// Quantize(7, 5) gives 5.
        /// </summary>
        public static double Quantize(double num, double fidelity) {
            return Math.Round(num / fidelity) * fidelity;
        }

        public static int Quantize(int num, int fidelity) {
            return (int)Quantize((double)num, (double)fidelity); 
        }

        /// <summary>
        /// Box–Muller transform; 1 - NextDouble lies in (0, 1], so Log(u1) is never taken of zero.
        /// </summary>
        public static double GaussianRandom(double mean, double stdDev) {
            double u1 = 1.0 - Game.RNG.NextDouble();
            double u2 = 1.0 - Game.RNG.NextDouble();
            double randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) *
                                 Math.Sin(2.0 * Math.PI * u2);
            double randNormal =
                         mean + stdDev * randStdNormal;

            return randNormal;
        }
    }
}
