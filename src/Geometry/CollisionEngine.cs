/*
 * Three static probes test a moving Collideable against a list of others: checkFloor below it
 * while falling or resting, checkWalls on the side it moves toward, and checkCeiling above it
 * while rising. Each builds a thin probe strip whose depth follows the speed, takes the first
 * matching collideable in list order, and, when changePosition is set, snaps obj flush against it
 * and zeroes that speed component. A rotated object is tested with the edges of its rotated
 * rectangle, and that path only reports the hit. RAYCAST_WALL entries never collide here, and
 * FLOOR entries only stop downward motion.
 */
using System;
using System.Collections.Generic;

using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Geometry
{
    class CollisionEngine
    {
        public static Collision checkFloor(Collideable obj, List<Collideable> collList, bool changePosition, Collideable prevObj = null)
        {
            /*
            If there is a floor hit, this changes the position and
            speed of the 'obj'.
            */
            Collision ret = new Collision();
            // Upward motion never lands on a floor, so the empty result returns at once; zero
            // speed is still checked, which keeps a resting object on the ground.
            if (obj.vel.vspeed < 0) {
                return ret;
            }

            Rectangle r = obj.rect;
            // Probe depth is the speed truncated and clamped to 3..8: vspeed 0 gives 3, 5.7 gives
            // 5, 12 gives 8.
            int amount = (int)obj.vel.vspeed;
            if (amount <= 3) {
                amount = 3;
            }
            if (amount >= 8) {
                amount = 8;
            }

            Rectangle r2 = r.bottomRect(amount);
            // Narrows the strip by a pixel at each side and shifts it down one, so contact is
            // tested just beneath the object without its outer columns.
            r2.x += 1;
            r2.width -= 2;
            r2 = r2 + new Position(0, 1);

            if (obj.rotation == 0) {
                foreach (Collideable s in collList) {
                    if (s.typ == Collideable.Type.RAYCAST_WALL) continue;

                    if (r2.intersects(s.rect.topRect(4))) {
                        ret.coll = s;
                        break;
                    }
                }

                if (ret.found && changePosition) {
                    // Places obj so its box bottom (pos.y + bbox.y + bbox.height) equals the
                    // surface top; e.g. top 200, bbox.y 2, height 30 gives pos.y 168.
                    obj.pos.y = ret.coll.rect.top - obj.bbox.height - obj.bbox.y;
                    obj.vel.vspeed = 0;

                    // Adds the surface's own velocity so an object standing on a moving
                    // collideable is carried with it.
                    obj.pos.y += ret.coll.vel.vspeed;
                    obj.pos.x += ret.coll.vel.hspeed;
                }
            } else {
                // Uses the full rect's rotated outline, not the narrowed probe.
                List<Line> lines = r.rotate(obj.origin, obj.rotation);
                foreach (Collideable s in collList) {
                    if (s.typ == Collideable.Type.RAYCAST_WALL) continue;

                    foreach (Line line in lines) {
                        if (line.intersects(s.rect.topRect(4))) {
                            ret.coll = s;
                        }
                    }
                    if (ret.coll != null) { break; }
                }
            }

            return ret;
        }


        public static Collision checkWalls(Collideable obj, List<Collideable> collList, bool changePosition)
        {
            /*
            If there is a wall hit, this changes the position and
            speed of the 'obj'
            */
            Collision ret = new Collision();
            Rectangle r = obj.rect;
            // Depth follows horizontal speed in either direction, clamped to 3..8 like the floor
            // probe; zero hspeed probes to the right.
            int amount = (int)Math.Abs(obj.vel.hspeed);
            if (amount <= 3) {
                amount = 3;
            }
            if (amount >= 8) {
                amount = 8;
            }

            Rectangle r2;
            if (obj.vel.hspeed < 0) {
                r2 = r.leftRect(amount);
            } else {
                r2 = r.rightRect(amount);
            }

            // Trims a pixel off the strip's top and bottom, so a surface touching only those rows
            // is not reported as a wall.
            r2.y += 1;
            r2.height -= 2;

            if (obj.rotation == 0) {
                foreach (Collideable s in collList) {
                    // Floors only stop falling objects, so the wall check skips them.
                    if (s.typ == Collideable.Type.FLOOR ||
                        s.typ == Collideable.Type.RAYCAST_WALL) {
                        continue;
                    }

                    // Checks the face turned toward obj: the wall's right edge when moving left,
                    // its left edge otherwise.
                    if (r2.intersects((obj.vel.hspeed < 0) ? s.rect.rightRect(1) : s.rect.leftRect(1))) {
                        ret.coll = s;
                        break;
                    }
                }

                if (ret.found && changePosition) {
                    // Moving left puts the box's left edge on the wall's right side; otherwise the
                    // box's right edge (pos.x + bbox.x + bbox.width) goes on the wall's left.
                    if (obj.vel.hspeed < 0) {
                        obj.pos.x = ret.coll.rect.right - obj.bbox.x;
                    } else {
                        obj.pos.x = ret.coll.rect.left - obj.bbox.x - obj.bbox.width;
                    }
                    obj.vel.hspeed = 0;
                }
            } else {
                List<Line> lines = r.rotate(obj.origin, obj.rotation);
                foreach (Collideable s in collList) {
                    if (s.typ == Collideable.Type.FLOOR ||
                        s.typ == Collideable.Type.RAYCAST_WALL) {
                        continue;
                    }

                    foreach (Line line in lines) {
                        if (line.intersects((obj.vel.hspeed < 0) ? s.rect.rightRect(1) : s.rect.leftRect(1))) {
                            ret.coll = s;
                        }
                    }
                    if (ret.coll != null) { break; }
                }
            }

            return ret;
        }


        public static Collision checkCeiling(Collideable obj, List<Collideable> collList, bool changePosition)
        {
            /*
            If there is a ceiling hit, this changes the position and
            speed of the 'obj'
            */
            Collision ret = new Collision();
            // Only upward motion can hit a ceiling; zero or downward speed returns an empty
            // result.
            if (obj.vel.vspeed >= 0) {
                return ret;
            }

            Rectangle r = obj.rect;
            // Depth is the upward speed truncated and clamped to 2..8, e.g. vspeed -1.5 gives 1,
            // raised to 2.
            int amount = (int)-obj.vel.vspeed;
            if (amount <= 2) {
                amount = 2;
            }
            if (amount >= 8) {
                amount = 8;
            }
            Rectangle r2 = r.topRect(amount);

            if (obj.rotation == 0) {
                foreach (Collideable s in collList) {
                    if (s.typ == Collideable.Type.FLOOR ||
                        s.typ == Collideable.Type.RAYCAST_WALL) {
                        continue;
                    }

                    if (r2.intersects(s.rect.bottomRect(4))) {
                        ret.coll = s;
                        break;
                    }
                }

                if (ret.found && changePosition) {
                    // Puts the box top (pos.y + bbox.y) at the ceiling's bottom edge.
                    obj.pos.y = ret.coll.rect.bottom - obj.bbox.y;
                    obj.vel.vspeed = 0;
                }
            } else {
                List<Line> lines = r.rotate(obj.origin, obj.rotation);
                foreach (Collideable s in collList) {
                    if (s.typ == Collideable.Type.FLOOR ||
                        s.typ == Collideable.Type.RAYCAST_WALL) {
                        continue;
                    }

                    foreach (Line line in lines) {
                        if (line.intersects(s.rect.bottomRect(4))) {
                            ret.coll = s;
                        }
                    }
                    if (ret.coll != null) { break; }
                }
            }

            return ret;
        }
    }
}
