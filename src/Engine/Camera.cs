/*
 * Camera is a persistent game object whose target is set each update from the objects carrying a
 * FollowMarker<Camera>, unless the mode is FREE. The target is offset so the followed point sits
 * inside the view, then clamped to the bounding area and the level size. A decaying random
 * horizontal shake is added on top, and the view rectangle is rebuilt from the position plus that
 * shake. The bounding area can be saved and restored through a stack (lockInPlace/unlock), and the
 * onscreen checks test objects or points against the view.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Geometry;
using System;
using System.Collections.Generic;
using Target = SteelAssaultCs.Engine.Components.Target;

namespace SteelAssaultCs.Engine
{
    class Camera : GameObject
    {
        /// <summary>
        /// Only FREE skips following. MANUAL is the enum's default value, so a new camera follows
        /// markers.
        /// </summary>
        public Mode                                 mode;
        public Scroll                               scroll = Scroll.FREE;
        /// <summary>
        /// Given the camera's default speed; update writes only target.pos and never pos directly.
        /// </summary>
        [Component]
        public readonly         Target              target = new Target() {speed = Camera.CAMERA_DEFAULT_SPD};

        public                  Rectangle           view = new Rectangle(0, 0, Consts.VIEW_WIDTH, Consts.VIEW_HEIGHT);
        /// <summary>
        /// The default is a very large area, so with no narrower bounds only the level-size clamp
        /// limits the target.
        /// </summary>
        public                  Rectangle           boundingArea = new Rectangle(0, 0, 20000, 20000);

        /// <summary>
        /// Update only ever changes the x component.
        /// </summary>
        public                  Position            screenshakeOffset = new Position(0, 0);
        bool screenshakeFlag = false;
        double shakeAmt = 0;
        double shakeDecay = 0;

        /// <summary>
        /// Holds the areas saved by lockInPlace. Each unlock pops one, so unlock calls must not
        /// outnumber the locks made since the stack was last cleared; Stack.Pop throws
        /// InvalidOperationException when the stack is empty.
        /// </summary>
        public                  Stack<Rectangle>    boundingAreaStack = new Stack<Rectangle>();

        public double zoom = 1;

        public const double CAMERA_DEFAULT_SPD = 4;

        public enum Mode
        {
            MANUAL,
            FREE
        }

        public enum Scroll
        {
            X_ONLY,
            Y_ONLY,
            FREE
        }

        public override void init()
        {
            add<Persistent>();
        }

        public override void update()
        {
            if(mode != Mode.FREE)
            {
                // Each marked object overwrites target, so when several objects carry the marker,
                // the last one visited wins.
                ObjectFactory.Objs.Each<FollowMarker<Camera>>((obj, marker) =>
                {
                    // An object flagged for deletion (the old level's player during a state
                    // change) is not followed, so the new camera starts where the new level is.
                    if(obj.has<DeleteFlag>())
                    {
                        return;
                    }

                    if(obj.has<Sprite>())
                    {
                        Sprite sprite = obj.get<Sprite>();
                        target.pos = obj.pos + sprite.origin();
                    }
                    else
                    {
                        target.pos.Copy(obj.pos);
                    }

                    if(marker.offset != null)
                    {
                        target.pos += marker.offset;
                    }

                    // Moves the followed point to 160 px right of and 120 px below the view's
                    // top-left corner. For example, an object at x=1000 with no sprite and no
                    // offset gives target.x=840.
                    target.x -= 160;
                    target.y -= 120;

                    // Holding the axis at the current pos stops movement on it, and this happens
                    // before clamping, so clamping can still move it.
                    if(scroll == Scroll.X_ONLY)
                    {
                        target.y = pos.y;
                    }

                    if(scroll == Scroll.Y_ONLY)
                    {
                        target.x = pos.x;
                    }

                    // The left/top clamps run before the right/bottom ones, so if the area is
                    // smaller than the view, the right/bottom edge wins.
                    if(target.x < boundingArea.x)
                    {
                        target.x = boundingArea.x;
                    }

                    if(target.y < boundingArea.y)
                    {
                        target.y = boundingArea.y;
                    }

                    if(target.x + Consts.VIEW_WIDTH > boundingArea.x + boundingArea.width)
                    {
                        target.x = boundingArea.x + boundingArea.width - Consts.VIEW_WIDTH;
                    }

                    if(target.y + Consts.VIEW_HEIGHT > boundingArea.y + boundingArea.height)
                    {
                        target.y = boundingArea.y + boundingArea.height - Consts.VIEW_HEIGHT;
                    }

                    // Runs after the bounding-area clamps, so the level's right and bottom edges
                    // override a larger bounding area.
                    if(GameManager.Level != null)
                    {
                        int w = GameManager.Level.width();
                        int h = GameManager.Level.height();

                        if(target.x + Consts.VIEW_WIDTH > w)
                        {
                            target.x = w - Consts.VIEW_WIDTH;
                        }

                        if(target.y + Consts.VIEW_HEIGHT > h)
                        {
                            target.y = h - Consts.VIEW_HEIGHT;
                        }
                    }
                });
            }

            if(screenshakeFlag)
            {
                int amt = (int)Math.Round(shakeAmt);

                if(amt > 0)
                {
                    // Gives an integer from -amt to amt-1; for amt=2 that is -2..1. When amt
                    // rounds to 0, the previous offset is kept until the flag clears.
                    screenshakeOffset.x = Game.RNG.Next() % (amt * 2) - amt;
                }

                // Decays once per update. For the EXPLOSION preset (2, 0.08), the shake lasts
                // about 25 updates.
                shakeAmt -= shakeDecay;
                if(shakeAmt <= 0)
                {
                    screenshakeFlag = false;
                }
            }
            else
            {
                screenshakeOffset.Copy(new Position(0, 0));
            }

            // The view is derived fresh every update, so writing it elsewhere only holds until the
            // next update.
            view.pos.Copy(pos);
            view.pos += screenshakeOffset;
        }

        /// <summary>
        /// Clamps only vertically: the top is raised to 0 and the height is cut to the level's
        /// bottom. It reads GameManager.Level, so it needs a loaded level.
        /// </summary>
        public void enforceBounds()
        {
            if(boundingArea.pos.y < 0)
            {
                boundingArea.pos.y = 0;
            }

            if(boundingArea.pos.y + boundingArea.height > GameManager.Level.height())
            {
                boundingArea.height = (int)(GameManager.Level.height() - boundingArea.pos.y);
            }
        }

        public void setBoundsToLevel()
        {
            // Clears the stack on GameManager.Camera rather than on this instance, which drops any
            // pending locks.
            GameManager.Camera.boundingAreaStack.Clear();

            boundingArea.pos.x = 0;
            boundingArea.pos.y = 0;
            boundingArea.width = GameManager.Level.width();
            boundingArea.height = GameManager.Level.height();
        }

        /// <summary>
        /// Copies the target position straight into pos and the view, bypassing the gradual
        /// approach.
        /// </summary>
        public void snapToTarget()
        {
            pos.Copy(target.pos);
            view.setPosition(pos);
        }

        void shake(double amt, double decay)
        {
            screenshakeFlag = true;
            shakeAmt = amt;
            shakeDecay = decay;
        }

        /// <summary>
        /// Strength values not listed leave amt at 0. The flag is then cleared on the next update,
        /// because shakeAmt is already at or below 0.
        /// </summary>
        public void shake(Screenshake.Strength strength, Screenshake.Decay decay)
        {
            double amt = 0;
            switch(strength)
            {
                case Screenshake.Strength.MASSIVE:
                    amt = 8;
                    break;
                case Screenshake.Strength.LARGE:
                    amt = 4;
                    break;
                case Screenshake.Strength.MEDIUM:
                    amt = 3;
                    break;
                case Screenshake.Strength.SMALL:
                    amt = 2;
                    break;
                case Screenshake.Strength.PUNY:
                    amt = 1;
                    break;
            }

            double d_amt = 0;
            switch(decay)
            {
                case Screenshake.Decay.FAST:
                    d_amt = 0.2;
                    break;
                case Screenshake.Decay.MEDIUM:
                    d_amt = 0.1;
                    break;
                case Screenshake.Decay.SLOW:
                    d_amt = 0.05;
                    break;
                case Screenshake.Decay.LINGERING:
                    d_amt = 0.025;
                    break;
            }

            shake(amt, d_amt);
        }

        public void shake(Screenshake.Preset preset)
        {
            switch(preset)
            {
                case Screenshake.Preset.EXPLOSION:
                    shake(2, 0.08);
                    break;
            }
        }

        public void lockInPlace()
        {
            // Saves a copy so the later unlock restores the exact earlier area.
            boundingAreaStack.Push(new Rectangle(boundingArea));
            // An area exactly one view in size at the current position: the clamps in update then
            // pin the target here, holding the camera still.
            boundingArea = new Rectangle(x, y, Consts.VIEW_WIDTH, Consts.VIEW_HEIGHT);
        }

        public void unlock()
        {
            boundingArea = boundingAreaStack.Pop();
        }

        public void reset()
        {
        }

        /// <summary>
        /// Uses the first box found in this order: BoundingBox, then CollisionBox, then the
        /// sprite's size at the origin. It falls back to the object's center point. wiggleRoom
        /// widens the test on every side.
        /// </summary>
        public bool onscreen(GameObject obj, int wiggleRoom = 0)
        {
            BoundingBox bb = null;
            if(obj.has<BoundingBox>())
            {
                bb = new BoundingBox(obj.get<BoundingBox>());
            }
            else if(obj.has<CollisionBox>())
            {
                bb = new BoundingBox(obj.get<CollisionBox>());
            }
            else if(obj.has<Sprite>())
            {
                Sprite sprite = obj.get<Sprite>();
                bb = new BoundingBox(0, 0, sprite.width, sprite.height);
            }

            if(bb != null)
            {
                Rectangle box = bb + obj.pos;

                // Edges that touch the view count as onscreen, because only strict inequalities
                // reject.
                if(box.left - wiggleRoom > view.x + Consts.VIEW_WIDTH) return false;
                if(box.right + wiggleRoom < view.x) return false;
                if(box.top - wiggleRoom > view.y + Consts.VIEW_HEIGHT) return false;
                if(box.bottom + wiggleRoom < view.y) return false;

                return true;
            }

            return onscreen(ObjectUtil.GetCenter(obj), wiggleRoom);
        }

        /// <summary>
        /// Edge points count as inside. For example, with wiggleRoom 8 a point 8 px left of view.x
        /// still passes.
        /// </summary>
        public bool onscreen(Position p, int wiggleRoom = 0)
        {
            if(p.x + wiggleRoom < view.x) return false;
            if(p.x - wiggleRoom > view.x + Consts.VIEW_WIDTH) return false;
            if(p.y + wiggleRoom < view.y) return false;
            if(p.y - wiggleRoom > view.y + Consts.VIEW_HEIGHT) return false;
            
            return true;
        }
    }
}
