/*
 * Chooses the player's animation each frame from the movement state, the attack state, the zipline
 * and held input, by calling change on the Animation component or leaving it alone. Checks run in
 * priority order. A stale flash marker is cleared first, cutscene and death freeze the animation,
 * and hurt overrides everything else. An attack then picks its pose and stops, followed by
 * skydive, helicopter, zipline and the per-state rules. Many branches test the current clip name
 * so that a recovery, landing or firing clip already playing is not cut off. The helicopter branch
 * does not return, so the zipline checks below can still replace its choice.
 */
using System;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects
{
    class PlayerAnimationHandler : AnimationHandler<Player>
    {
        public override void handleAnimations(Player obj)
        {
            Animation anim = obj.get<Animation>();

            // Once invulnerability is gone, a leftover flash marker is removed and the sprite
            // forced visible, so the player is not left hidden mid-blink. During death the flash
            // is left as it is.
            if (!(obj.moveState is PlayerDeathState) && !obj.has<Invulnerable>() && obj.has<FlashMarker>())
            {
                obj.remove<FlashMarker>();
                obj.get<Renderable>().visible = true;
            }

            if (obj.moveState is PlayerCutsceneState || obj.moveState is PlayerDeathState)
            {
                //leave it as is
                return;
            }
            else if (obj.moveState is PlayerHurtState)
            {
                anim.change("hurt");
                return;
            }

            if (obj.attackState is PlayerAttack)
            {
                // The charged whip is skipped because its enter already set the whip clip, which
                // must keep running.
                if (!(obj.attackState is PlayerChargeWhip))
                {
                    if (obj.attackState is PlayerAirKick)
                    {
                        anim.change("air_kick");
                    }
                    else if (obj.moveState is PlayerCrouchState)
                    {
                        // The punch pose is not forced over its recovery clip, which the crouch
                        // branch below switches to once the punch has ended.
                        if (anim.curr() != "recover_crouch_punch")
                        {
                            anim.change("crouch_punch");
                        }
                    }
                    else if (obj.moveState is PlayerAirState || obj.moveState is PlayerSkydiveState || obj.moveState is PlayerZiplineState || obj.moveState is PlayerHelicopterState)
                    {
                        // The same guard applies to the airborne punch and its recovery clip.
                        if (anim.curr() != "recover_air_punch")
                        {
                            anim.change("air_punch");
                        }
                    }
                    else
                    {
                        anim.change("punch");
                    }
                }
                return;
            }
            else if (obj.moveState is PlayerSkydiveState)
            {
                // The kick recovery clip, set when an air kick ends during a skydive, is left to
                // play out.
                if (anim.curr().Equals("air_kick_recover")) {
                    return;
                }

                if (Input.IsDown[Controller.UP])
                {
                    anim.change("skydiving_up");
                }
                else if (Input.IsDown[Controller.DOWN])
                {
                    anim.change("skydiving_down");
                }
                else
                {
                    anim.change("skydiving");
                }
                return;
            }
            else if (obj.moveState is PlayerHelicopterState)
            {
                if (Input.IsDown[Controller.RIGHT] || Input.IsDown[Controller.LEFT])
                {
                    // Horizontal input shows climbing only while the player has control. Otherwise
                    // the idle clip shows.
                    if (obj.has<ControlMarker>())
                    {
                        anim.change("zipclimb_horiz");
                    }
                    else
                    {
                        anim.change("zipidle_horiz");
                    }
                }
                else
                {
                    anim.change("zipidle_horiz");
                }
            }

            Zipline zipline = obj.get<Zipline>();
            if (zipline.state is Zipline.FiringZipline)
            {
                // Firing clips are named from a ground or air prefix plus the zipline's original
                // angle in degrees. For example, 135 in the air gives zfair_upDiag, and 225 on the
                // ground gives zfground_downDiag. Any other angle leaves the suffix empty.
                int angle = zipline.origAngle;
                string state = obj.moveState is PlayerGroundState ? "zfground_" : "zfair_";
                string direction = "";
                if (angle == 45 || angle == 135)
                {
                    direction = "upDiag";
                }
                else if (angle == 0 || angle == 180)
                {
                    direction = "horiz";
                }
                else if (angle == 225 || angle == 315)
                {
                    direction = "downDiag";
                }
                else if (angle == 90)
                {
                    direction = "up";
                }
                else if (angle == 270)
                {
                    direction = "down";
                }
                anim.change(state + direction);
            }
            else if (obj.moveState is PlayerZiplineState)
            {
                // Recovery clips play to the end before zipline poses resume.
                if (!anim.curr().StartsWith("recover"))
                {
                    int angle = zipline.origAngle;
                    bool isMoving = ((PlayerZiplineState)(obj.moveState)).isMoving(obj);

                    bool vertical = ((PlayerZiplineState)(obj.moveState)).verticalAnim;

                    if (isMoving)
                    {
                        if (vertical)
                        {
                            // On a vertical line, right counts as up and left as down. With none
                            // of these held, no change is made.
                            if (Input.IsDown[Controller.UP] || Input.IsDown[Controller.RIGHT])
                            {
                                anim.change("zipclimb_up");
                            }
                            else if (Input.IsDown[Controller.DOWN] || Input.IsDown[Controller.LEFT])
                            {
                                anim.change("zipclimb_down");
                            }
                        }
                        else
                        {
                            anim.change("zipclimb_horiz");
                        }
                    }
                    else
                    {
                        if (vertical)
                        {
                            anim.change("zipidle_vert");
                        }
                        else
                        {
                            anim.change("zipidle_horiz");
                        }
                    }
                }
            }
            else if (obj.moveState is PlayerGroundState)
            {
                // A ground zipline-firing clip plays to the end; canMove also blocks movement
                // while it runs.
                if (anim.curr().StartsWith("zfground") && !anim.finished)
                {
                    //don't change
                }
                else
                {

                    if (obj.has<ControlMarker>())
                    {
                        if (Input.IsDown[Controller.LEFT] || Input.IsDown[Controller.RIGHT])
                        {
                            anim.change("walk");
                        }
                        else if (anim.curr() != "uncrouch" && !anim.curr().StartsWith("recover") && anim.curr() != "land")
                        {
                            anim.change("stand");
                        }
                    }
                    else if (anim.curr() != "uncrouch" && !anim.curr().StartsWith("recover") && anim.curr() != "land")
                    {
                        anim.change("stand");
                    }

                }
            }
            else if (obj.moveState is PlayerAirState)
            {
                if (anim.curr().StartsWith("zfair") && !anim.finished)
                {
                    //leave it up to the anim
                }
                else
                {
                    PlayerAirState state = (PlayerAirState)obj.moveState;

                    if (anim.curr() != "recover_air_kick" && anim.curr() != "air_punch" && anim.curr() != "recover_air_punch")
                    {
                        if (state.doubleJump)
                        {
                            // After a double jump, rising shows dblJump and falling shows dblFlip,
                            // but a fall clip already set is kept.
                            if (obj.vel.vspeed <= 0)
                            {
                                anim.change("dblJump");
                            }
                            else
                            {
                                if (anim.curr() != "fall")
                                {
                                    anim.change("dblFlip");
                                }
                            }
                        }
                        else
                        {
                            if (obj.vel.vspeed <= 0)
                            {
                                // Without a real jump, the pose changes only after six frames in
                                // the air or when leaving a crouch clip. This way a brief drop
                                // keeps the current clip.
                                if (state.jumping || state.counter > 6 || anim.curr().StartsWith("crouch"))
                                {
                                    anim.change("jump");
                                }
                            }
                            else
                            {
                                if (state.jumping || state.counter > 6 || anim.curr().StartsWith("crouch"))
                                {
                                    anim.change("fall");
                                }
                            }
                        }
                    }
                }
            }
            else if (obj.moveState is PlayerCrouchState)
            {
                if (obj.has<ControlMarker>())
                {
                    if (Input.IsDown[Controller.LEFT] || Input.IsDown[Controller.RIGHT])
                    {
                        anim.change("crouch_walk");
                    }
                    else if (anim.curr() != "recover_crouch_punch" && anim.curr() != "recover_crouch_slide")
                    {
                        // Leaving crouch_walk enters crouch at frame 4 rather than its start. An
                        // ended crouch punch moves to its recovery clip.
                        if (anim.curr() == "crouch_walk")
                        {
                            anim.change("crouch");
                            anim.animIndex = 4;
                        }
                        else if (anim.curr() == "crouch_punch")
                        {
                            anim.change("recover_crouch_punch");
                        }
                        else
                        {
                            anim.change("crouch");
                        }
                    }
                }
                else if (anim.curr() != "recover_crouch_punch" && anim.curr() != "recover_crouch_slide")
                {
                    if (anim.curr() == "crouch_walk")
                    {
                        anim.change("crouch");
                        anim.animIndex = 4;
                    }
                    else if (anim.curr() == "crouch_punch")
                    {
                        anim.change("recover_crouch_punch");
                    }
                    else
                    {
                        anim.change("crouch");
                    }
                }
            }
            else if (obj.moveState is PlayerSlideState)
            {
                anim.change("crouch_slide");
            }
        }
    }
}
