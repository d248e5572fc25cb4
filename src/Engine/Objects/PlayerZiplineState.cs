/*
 * Each frame, the state turns the held directions into a step of -1, 0 or +1 along the line, eases
 * speed toward that step times P_ZIPLINE_SPD and adds it to dist. The player is then placed so the
 * hands sit dist along the line from start. enter finds the first dist by projecting the hands
 * onto the line, and turns off gravity and collision; exit turns them back on. The Zipline
 * component owns the line: once it is no longer ActiveZipline the player falls, and jumping off
 * calls release.
 */
using System;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects
{
    /// <summary>
    /// Hanging from the held zipline by the hands (Zipline.HANG_PT), moving along it at up to
    /// P_ZIPLINE_SPD, speeding up and slowing down by P_ZIPLINE_ACC. Directions count by how they
    /// point along the line; on a vertical line right also climbs and left goes down. A jumps off
    /// (down plus A just lets go). A hit sets hurt: the player stays on, blinking and
    /// invulnerable for P_HURTTIME.
    /// </summary>
    class PlayerZiplineState : PlayerBaseState
    {
        public bool hurt = false;
        public bool verticalAnim = false;

        private double spd = 0;
        private double dist = 0;
        private int hurtCtr = 0;

        public bool isMoving(Player obj)
        {
            return spd != 0;
        }

        public override void enter(Player obj)
        {
            Zipline zipline = obj.get<Zipline>();
            // Lines at 90 or 270 use a separate input mapping and never change the facing.
            verticalAnim = zipline.origAngle == 90 || zipline.origAngle == 270;
            // Projects the hands onto the line: hands 10 pixels past start along it give dist 10;
            // a point before start or past the hook is clamped to an end.
            dist = Math.Clamp((obj.pos + Zipline.HANG_PT - zipline.start).dot(zipline.direction()), 0, zipline.lineLength());

            obj.get<CollisionBox>().Copy(Player.bboxLibrary["normal"]);
            obj.get<DamageBox>().Copy(Player.bboxLibrary["normalDamage"]);
            var flags = obj.get<PhysicsFlags>();
            flags.applyGravity = false;
            flags.checkCollision = false;
            obj.vel.hspeed = 0;
            obj.vel.vspeed = 0;
        }

        public override State<Player> update(Player obj)
        {
            Zipline zipline = obj.get<Zipline>();
            if (!(zipline.state is Zipline.ActiveZipline))
            {
                return new PlayerAirState();
            }

            if (hurt)
            {
                // A zero counter marks the first hurt frame, so the markers are added once per
                // hit; resetting it lets a later hit add them again.
                if (hurtCtr == 0)
                {
                    obj.add(new Invulnerable(P_HURTTIME));
                    obj.add(new FlashMarker() { blink = true, interval = 4 });
                }
                if (++hurtCtr >= P_HURTTIME)
                {
                    hurt = false;
                    hurtCtr = 0;
                }
            }

            if (obj.has<ControlMarker>() && Input.IsPressed[Controller.A])
            {
                zipline.release();
                return new PlayerAirState(!Input.IsDown[Controller.DOWN]);
            }

            Position along = zipline.direction();
            int input = 0;
            if (canMove(obj))
            {
                int x = (Input.IsDown[Controller.RIGHT] ? 1 : 0) - (Input.IsDown[Controller.LEFT] ? 1 : 0);
                int up = (Input.IsDown[Controller.UP] ? 1 : 0) - (Input.IsDown[Controller.DOWN] ? 1 : 0);
                // With y down, a 45° up-right line has along (0.707, -0.707), so up gives 0.707,
                // which is forward. On a line at 90, along.y is -1: up or right gives +1, and up
                // plus left cancels to 0.
                double proj = verticalAnim ? -Math.Sign(along.y) * Math.Sign(up + x) : along.x * x - along.y * up;
                // The 0.1 threshold turns near-perpendicular presses into no input.
                input = Math.Abs(proj) < 0.1 ? 0 : Math.Sign(proj);
            }

            double target = input * P_ZIPLINE_SPD;
            // Speed moves by at most P_ZIPLINE_ACC toward the target without overshooting it, so
            // letting go slows the player to a stop over several frames.
            spd = spd < target ? Math.Min(spd + P_ZIPLINE_ACC, target) : Math.Max(spd - P_ZIPLINE_ACC, target);
            dist += spd;
            double len = zipline.lineLength();
            // At either end speed drops to zero, so moving back off an end starts again from rest.
            if (dist <= 0 || dist >= len)
            {
                dist = Math.Clamp(dist, 0, len);
                spd = 0;
            }

            if (!verticalAnim && input != 0)
            {
                obj.dir = along.x * input > 0 ? Direction.RIGHT : Direction.LEFT;
            }

            obj.vel.hspeed = 0;
            obj.vel.vspeed = 0;
            // Position comes from dist alone; velocity is zeroed so nothing else moves the player.
            obj.pos.Copy(zipline.start + along * dist - Zipline.HANG_PT);
            return null;
        }

        public override void exit(Player obj)
        {
            var flags = obj.get<PhysicsFlags>();
            flags.applyGravity = true;
            flags.checkCollision = true;
        }
    }
}
