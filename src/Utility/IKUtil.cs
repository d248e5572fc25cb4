/*
 * Solves a chain of joints with FABRIK inverse kinematics. Repeated backward and forward passes
 * pull the chain toward an end point and then re-anchor it at a start point, while each joint's
 * constraints limit its angle. FABRIK works on new Joint objects built with the copy constructor.
 * It stops once both ends are within ERROR_MARGIN, or after MAX_ITERATIONS rounds. Angles are in
 * degrees throughout, matching Position.fromAngleDeg.
 */
using SteelAssaultCs.Geometry;
using System.Collections.Generic;

namespace SteelAssaultCs.Utility {
    class IKUtil {

        public class Constraints : SteelAssaultCs.Interfaces.ICopyable<Constraints> {
            public double globalAngBegin = -1;
            public double globalAngEnd = -1;
            public double quantize = -1;
            public bool enabled = true;

            public void Copy(Constraints other) {
                globalAngBegin = other.globalAngBegin;
                globalAngEnd = other.globalAngEnd;
                quantize = other.quantize;
                enabled = other.enabled;
            }

            /// <summary>
            /// A disabled constraint returns the angle unchanged, and a negative bound (the -1
            /// default) leaves that side open. Range checks come first, so an angle clamped to a
            /// bound is returned unquantized. Otherwise quantize &gt; 0 rounds to its nearest
            /// multiple: 100 with quantize 45 gives 90.
            /// </summary>
            public double clampAngle(double ang) {
                if (!enabled) {
                    return ang;
                }

                if (globalAngBegin >= 0 && ang < globalAngBegin) {
                    return globalAngBegin;
                }

                if (globalAngEnd >= 0 && ang > globalAngEnd) {
                    return globalAngEnd;
                }

                if (quantize > 0) {
                    return MathUtil.Quantize(ang, quantize);
                }

                return ang;
            }
        }

        public class Joint {
            public double length;
            public double angle;
            public Position pos = new Position();
            public Constraints constraints = new Constraints();
            
            public Joint() { }
            public Joint(Joint other) {
                pos.Copy(other.pos);
                length = other.length;
                angle = other.angle;
                constraints.Copy(other.constraints);
            }
        }

        public const double ERROR_MARGIN = 0.005;
        public const int MAX_ITERATIONS = 30;

        /// <summary>
        /// Needs at least one joint, since forwardPass writes joints[0]. fixToEndPoint adds one
        /// more backward pass when the tip still misses endPos, giving up the start anchor in order
        /// to reach the end.
        /// </summary>
        public static List<Joint> FABRIK(List<Joint> joints, Position startPos, Position endPos, bool fixToEndPoint=false, bool flip=false) {
            List<Joint> newJoints = new List<Joint>();
            foreach (Joint joint in joints) {
                newJoints.Add(new Joint(joint));
            }

            for (int i = 0; i < MAX_ITERATIONS; ++i) {
                newJoints = backwardPass(newJoints, startPos, endPos, flip);
                newJoints = forwardPass(newJoints, startPos, endPos, flip);

                if (startPos.distanceTo(newJoints[0].pos) < ERROR_MARGIN && endPos.distanceTo(newJoints[newJoints.Count - 1].pos) < ERROR_MARGIN) {
                    break;
                }
            }

            if (fixToEndPoint && endPos.distanceTo(newJoints[newJoints.Count-1].pos) > ERROR_MARGIN) {
                newJoints = backwardPass(newJoints, startPos, endPos, flip);
            }

            return newJoints;
        }

        private static List<Joint> backwardPass(List<Joint> joints, Position startPos, Position endPos, bool flip=false) {
            for (int i = joints.Count - 1; i >= 0; --i) {
                Position currPos = joints[i].pos;
                double currLength = joints[i].length;
                Position nextPos = i < joints.Count - 1 ? joints[i + 1].pos : endPos;
                double ang = currPos.angleTo(nextPos);

                // With flip, the angle is mirrored as 180 - a and wrapped into 0–360 before
                // clamping, then mirrored back afterwards, so constraints are written for the
                // unflipped side. For example, 30 becomes 150, and 270 becomes -90, which wraps to
                // 270.
                if (flip) {
                    ang = ((180 - ang) % 360 + 360) % 360;
                }

                ang = joints[i].constraints.clampAngle(ang);

                if (flip) {
                    ang = ((180 - ang) % 360 + 360) % 360;
                }

                // Places this joint one segment length back from its successor, or from endPos for
                // the last joint, along the clamped angle.
                Position newPos = nextPos - (Position.fromAngleDeg(ang) * currLength);
                joints[i].pos.Copy(newPos);
                joints[i].angle = ang;
            }

            return joints;
        }

        private static List<Joint> forwardPass(List<Joint> joints, Position startPos, Position endPos, bool flip=false) {
            // Pins the base at startPos, then lays each segment forward from its joint.
            joints[0].pos.Copy(startPos);

            for (int i = 0; i < joints.Count; ++i) {
                Position currPos = joints[i].pos;
                double currLength = joints[i].length;
                Position nextPos = i < joints.Count - 1 ? joints[i + 1].pos : endPos;
                double ang = currPos.angleTo(nextPos);

                if (flip) {
                    ang = ((180 - ang) % 360 + 360) % 360;
                }

                ang = joints[i].constraints.clampAngle(ang);

                if (flip) {
                    ang = ((180 - ang) % 360 + 360) % 360;
                }

                Position newPos = currPos + (Position.fromAngleDeg(ang) * currLength);
                joints[i].angle = ang;
                // The last joint has no successor to move, so only its angle is updated.
                if (i < joints.Count - 1) {
                    joints[i + 1].pos = newPos;
                }
            }

            return joints;
        }
    }
}
