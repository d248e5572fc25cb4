/*
 * Drives the game's systems end to end: each test loads a small JSON level through TestLevel,
 * creates objects with ObjectFactory, steps whole frames with TestLevel.Step and then reads
 * components back. The nested GameObject classes attach components through [Component] fields or
 * in init, and Deleted serves as a bare object onto which components are added. LoadRoom supplies
 * the shared floor, wall, ceiling block and FLOOR platform used by the physics, shadow and
 * frame-loop tests. Every test except the Velocity arithmetic runs inside TestGame.Run, on the
 * game thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.AtomTest;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Engine.Systems;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using Xunit;

namespace SteelAssaultCs.Tests
{
    public class SystemsTests
    {
        /// <summary>
        /// A 16 x 16 box (height set by "h") under gravity that collides with the solids.
        /// </summary>
        class Body : GameObject
        {
            /// <summary>
            /// Body's speeds live in this Velocity. The physics tests set hspeed and vspeed on it
            /// directly.
            /// </summary>
            [Component] public Velocity vel = new Velocity();
            /// <summary>
            /// The box starts 16 x 16 at the object's position, so a body resting on the floor top
            /// at 200 sits at y 184.
            /// </summary>
            [Component] public CollisionBox box = new CollisionBox(0, 0, 16, 16);

            public override void init()
            {
                // The "h" attribute comes from the dictionary passed to ObjectFactory.Create and
                // replaces only the box height. int.Parse throws if the value is not a number.
                if (attributes.TryGetValue("h", out var h)) box.rect.height = int.Parse(h);
                add(new PhysicsFlags { applyGravity = true, checkCollision = true });
            }
        }

        class Animated : GameObject
        {
            /// <summary>
            /// The animation names used by the animation tests, and the frames they play, come from
            /// this data file.
            /// </summary>
            [Component] public readonly Animation anim = new Animation("Data/Systems/anim.json");
        }

        class Shaded : GameObject
        {
            /// <summary>
            /// The shader starts null, so the flash test can tell when the system has put
            /// ShaderUtil.TurnWhite in its place.
            /// </summary>
            [Component] public GameShader shader = null;
            [Component] public Renderable renderable = new Renderable();
        }

        class Deleted : GameObject
        {
            /// <summary>
            /// The count of onDelete calls, which lets the delete test check that each object's
            /// onDelete runs once.
            /// </summary>
            public int deletes;
            public GameObject flagOnDelete;

            public override void onDelete()
            {
                deletes++;
                // Flagging another object from inside onDelete tests a DeleteFlag that is added
                // while a delete pass is running.
                flagOnDelete?.add(new DeleteFlag());
            }
        }

        /// <summary>
        /// A floor at y 200, a wall from x 300, a ceiling block over x 100-140 (y 100-120) and a
        /// FLOOR platform over x 200-260 at y 150; "floorShadow" sets the floor's hasShadow.
        /// </summary>
        static void LoadRoom(bool floorShadow = true) => TestLevel.Load($$"""
            { "width": 640, "height": 240, "solids": [
                { "x": 0, "y": 200, "width": 640, "height": 40, "hasShadow": {{(floorShadow ? "true" : "false")}} },
                { "x": 300, "y": 0, "width": 40, "height": 200 },
                { "x": 100, "y": 100, "width": 40, "height": 20 },
                { "x": 200, "y": 150, "width": 60, "height": 8, "type": "FLOOR" } ] }
            """);

        /// <summary>
        /// The coordinates are truncated to int for the factory, and the height travels as the "h"
        /// attribute that Body.init reads.
        /// </summary>
        static Body MakeBody(double x, double y, int height = 16) =>
            ObjectFactory.Create<Body>((int)x, (int)y, new Dictionary<string, string> { ["h"] = height.ToString() });

        [Fact]
        public void Physics_GravityPullsDownUntilTheBodyLandsOnTheFloor()
        {
            TestGame.Run(() =>
            {
                LoadRoom();
                var body = MakeBody(20, 100);
                TestLevel.Step();
                // One frame of gravity adds 0.25 to vspeed, and the position already moves by that
                // new speed in the same frame.
                Assert.Equal(0.25, body.vel.vspeed);
                Assert.Equal(100.25, body.y);
                Assert.False(body.get<PhysicsFlags>().floorCollision);

                TestLevel.Step(60);
                // The body comes to rest at 200 - 16 = 184, with its bottom on the floor's top.
                Assert.Equal(184, body.y);
                Assert.Equal(0, body.vel.vspeed);
                Assert.True(body.get<PhysicsFlags>().floorCollision);
                // onTopSolid stays false because the floor is an ordinary solid, not one of type
                // FLOOR.
                Assert.False(body.get<PhysicsFlags>().onTopSolid);
            });
        }

        [Fact]
        public void Physics_WallAndCeilingStopTheBody()
        {
            TestGame.Run(() =>
            {
                LoadRoom();
                var runner = MakeBody(270, 184);
                var jumper = MakeBody(112, 150);
                jumper.vel.vspeed = -6;
                for (int i = 0; i < 40; i++)
                {
                    // hspeed is set again before every step because hitting the wall sets it to 0.
                    runner.vel.hspeed = 3;
                    TestLevel.Step();
                    // The wall starts at x 300, so a 16-wide body can reach at most 300 - 16 =
                    // 284.
                    Assert.True(runner.x <= 284);
                    // The jumper at x 112 is under the block spanning 100..140, whose underside is
                    // at y 120, so its top never passes above 120.
                    Assert.True(jumper.y >= 120);
                }
                Assert.Equal(284, runner.x);
                Assert.Equal(0, runner.vel.hspeed);
                Assert.Equal(184, runner.y);
                // The jumper hit the ceiling's underside, lost its upward speed and fell back down.
                Assert.Equal(184, jumper.y);
            });
        }

        [Fact]
        public void Physics_FloorSolidHoldsTheBodyUntilItDropsThrough()
        {
            TestGame.Run(() =>
            {
                LoadRoom();
                var body = MakeBody(220, 100);
                TestLevel.Step(40);
                // The platform top is at 150, so the body rests at 150 - 16 = 134.
                Assert.Equal(134, body.y);
                Assert.True(body.get<PhysicsFlags>().onTopSolid);

                // What the crouching player does on down + A.
                body.pos.y += 8;
                TestLevel.Step(40);
                Assert.Equal(184, body.y);
                Assert.False(body.get<PhysicsFlags>().onTopSolid);
            });
        }

        [Fact]
        public void Physics_FlagsOffAndVelocityOnly()
        {
            TestGame.Run(() =>
            {
                LoadRoom();
                var floating = MakeBody(20, 100);
                floating.get<PhysicsFlags>().applyGravity = false;
                floating.vel.hspeed = 1;
                var still = MakeBody(60, 100);
                still.get<PhysicsFlags>().changePosition = false;
                still.vel.vspeed = 2;
                var ghost = ObjectFactory.Create<Deleted>(20, 190);
                ghost.add(new Velocity(0, 2));

                TestLevel.Step(10);
                // With gravity off, hspeed 1 for 10 frames moves it from 20 to 30, while y stays
                // at 100.
                Assert.Equal((30d, 100d), (floating.x, floating.y));
                // changePosition false keeps the object in place even though vspeed is 2.
                Assert.Equal((60d, 100d), (still.x, still.y));
                // Without PhysicsFlags a Velocity only moves the object, through the floor.
                Assert.Equal(210, ghost.y);
            });
        }

        [Fact]
        public void Physics_LandsOnAnotherObjectsSolidButNotItsOwn()
        {
            TestGame.Run(() =>
            {
                LoadRoom();
                var platform = ObjectFactory.Create<Deleted>(20, 150);
                platform.add(new BoundingBox(0, 0, 32, 8));
                platform.add(new Solid());
                // 4 pixels tall: its own top edge lies inside its floor probe.
                var body = MakeBody(24, 100, 4);
                body.add(new Solid());
                TestLevel.Step(40);
                // The platform top is at 150 and the body is 4 tall, so it rests at 146 on the
                // platform's Solid rather than its own.
                Assert.Equal(146, body.y);
                Assert.True(body.get<PhysicsFlags>().floorCollision);
            });
        }

        [Fact]
        public void Velocity_PolarAndComponentsStayInStep()
        {
            var v = new Velocity(3, 4);
            // A (3, 4) velocity has magnitude 5 and direction atan2(4, 3) ≈ 53.13 degrees.
            Assert.Equal((5d, 53.13), (v.magnitude, Math.Round(v.direction, 2)));
            v.direction = 270;
            Assert.Equal((0d, -5d), (v.hspeed, v.vspeed));
            // A negative magnitude points the other way, as a bullet fired to the left uses it.
            var b = new Velocity { magnitude = -2 };
            b.direction = 0;
            Assert.Equal((-2d, 0d), (b.hspeed, b.vspeed));
            // Scaling by 0.5 and then by 2 returns the original components.
            var half = 0.5 * new Velocity(2, -6) * 2;
            Assert.Equal((2d, -6d), (half.asPos().x, half.asPos().y));
            var zero = Velocity.ZERO;
            zero.hspeed = 5;
            // Changing the value obtained from Velocity.ZERO leaves ZERO itself at 0.
            Assert.Equal(0, Velocity.ZERO.hspeed);
        }

        [Theory]
        [InlineData("loop", new[] { 0, 1, 1, 0, 0, 1 }, "loop", false)]
        [InlineData("hold", new[] { 6, 6, 6 }, "hold", true)]
        [InlineData("repeat", new[] { 4, 3, 4, 7, 7 }, "repeat", true)]
        [InlineData("chain", new[] { 8, 0, 1 }, "loop", false)]
        [InlineData("jump", new[] { 2, 6 }, "hold", true)]
        [InlineData("back", new[] { 1, 2, 1, 2, 1 }, "back", false)]
        public void Animation_PlaysTheOpcodesOfItsDataFile(string name, int[] frames, string endName, bool finished)
        {
            TestGame.Run(() =>
            {
                TestLevel.Load("""{ "width": 320, "height": 240 }""");
                var obj = ObjectFactory.Create<Animated>();
                obj.anim.change(name);
                var seen = new List<int>();
                // Each entry of frames is the currFrame read after one step. The final name and
                // finished flag are checked once all the steps have run.
                for (int i = 0; i < frames.Length; i++)
                {
                    TestLevel.Step();
                    seen.Add(obj.anim.currFrame);
                }
                Assert.Equal(frames, seen);
                Assert.Equal(endName, obj.anim.curr());
                Assert.Equal(finished, obj.anim.finished);
            });
        }

        [Fact]
        public void Animation_ChangeRestartsOnlyANewAnimationAndNamesFrames()
        {
            TestGame.Run(() =>
            {
                TestLevel.Load("""{ "width": 320, "height": 240 }""");
                var obj = ObjectFactory.Create<Animated>();
                Assert.Equal("", obj.anim.curr());

                obj.anim.change("loop");
                TestLevel.Step(3);
                // Changing to the animation already playing keeps its place: index 2 and counter 1
                // after three steps.
                obj.anim.change("loop");
                Assert.Equal((2, 1), (obj.anim.animIndex, obj.anim.animCounter));
                Assert.Null(obj.anim.frameName());

                // Changing by number picks the "named" animation, which restarts at index 1,
                // counter 0, and has names for its frames.
                obj.anim.change(6);
                Assert.Equal(("named", 1, 0, "first"), (obj.anim.curr(), obj.anim.animIndex, obj.anim.animCounter, obj.anim.frameName()));
                TestLevel.Step();
                Assert.Equal("second", obj.anim.frameName());
            });
        }

        [Fact]
        public void Delete_RemovesFlaggedObjectsAndCallsOnDeleteOnce()
        {
            TestGame.Run(() =>
            {
                TestLevel.Load("""{ "width": 320, "height": 240 }""");
                var oldCamera = GameManager.Camera;
                TestLevel.Load("""{ "width": 320, "height": 240 }""");
                // The old camera is Persistent, yet the state change's flag removes it.
                Assert.DoesNotContain(oldCamera, ObjectFactory.Objs);
                Assert.Single(ObjectFactory.Objs.OfType<Camera>());

                var first = ObjectFactory.Create<Deleted>();
                var second = ObjectFactory.Create<Deleted>();
                var kept = ObjectFactory.Create<Deleted>();
                first.flagOnDelete = second;
                first.add(new DeleteFlag());
                TestLevel.Step();
                // The flagged object is gone after one step, while the one it flagged during
                // onDelete is still present.
                Assert.DoesNotContain(first, ObjectFactory.Objs);
                Assert.Contains(second, ObjectFactory.Objs);
                TestLevel.Step(2);
                Assert.DoesNotContain(second, ObjectFactory.Objs);
                // Each onDelete ran exactly once, and the unflagged object's never ran.
                Assert.Equal((1, 1, 0), (first.deletes, second.deletes, kept.deletes));
                Assert.Contains(kept, ObjectFactory.Objs);
            });
        }

        [Fact]
        public void Flash_BlinksAndTurnsWhiteEveryInterval()
        {
            TestGame.Run(() =>
            {
                TestLevel.Load("""{ "width": 320, "height": 240 }""");
                Assert.NotNull(ShaderUtil.TurnWhite);
                var obj = ObjectFactory.Create<Shaded>();
                obj.add(new FlashMarker { interval = 2, blink = true, flashWhite = true });
                var once = ObjectFactory.Create<Shaded>();
                once.add(new FlashMarker { interval = 3, blink = true, delete = true });

                var visible = new List<bool>();
                var white = new List<bool>();
                var onceVisible = new List<bool>();
                for (int i = 0; i < 6; i++)
                {
                    TestLevel.Step();
                    visible.Add(obj.renderable.visible);
                    white.Add(obj.shader == ShaderUtil.TurnWhite);
                    onceVisible.Add(once.renderable.visible);
                }
                // With interval 2 the object hides for two frames and shows for two, and it is
                // white exactly while hidden.
                Assert.Equal(new[] { false, false, true, true, false, false }, visible);
                Assert.Equal(new[] { true, true, false, false, true, true }, white);
                // With interval 3 and delete set, it stays hidden for three frames, then shows and
                // loses its FlashMarker.
                Assert.Equal(new[] { false, false, false, true, true, true }, onceVisible);
                Assert.False(once.has<FlashMarker>());
            });
        }

        [Fact]
        public void Facing_TurnsMarkedObjectsTowardThePlayer()
        {
            TestGame.Run(() =>
            {
                LoadRoom();
                ObjectFactory.Create("player", 150, 150);
                TestLevel.Step();
                var withDir = ObjectFactory.Create<Deleted>(40, 180);
                withDir.add(Direction.LEFT);
                withDir.add(new FacingPlayerMarker());
                var turret = ObjectFactory.Create<Deleted>(250, 20);
                turret.add(new Sprite { width = 16, height = 16 });
                turret.add(new FacingPlayerMarker { vertical = true, angled = true });

                TestLevel.Step();
                // The player is to the right of x 40, so the Direction flips from LEFT to RIGHT.
                Assert.Equal(Direction.RIGHT, withDir.get<Direction>());
                var spr = turret.get<Sprite>();
                Assert.False(spr.flipX);
                Assert.True(spr.flipY);
                double angle = ObjectUtil.GetCenter(turret).angleTo(ObjectUtil.GetPlayerCtr());
                // The angled turret's rotation is its angle to the player's center minus 180, with
                // flipY set and flipX cleared.
                Assert.Equal(angle - 180, spr.rotation, 6);

                withDir.x = 600;
                TestLevel.Step();
                // Moved to x 600, right of the player, the object turns back to LEFT.
                Assert.Equal(Direction.LEFT, withDir.get<Direction>());
            });
        }

        [Fact]
        public void Target_MovesAtMostSpeedAFrameAndTheCameraFollows()
        {
            TestGame.Run(() =>
            {
                TestLevel.Load("""{ "width": 1000, "height": 240 }""");
                var mover = ObjectFactory.Create<Deleted>();
                mover.add(new Target { pos = new Position(8, 6), speed = 4 });
                var followed = ObjectFactory.Create<Deleted>(600, 120);
                followed.add(new FollowMarker<Camera>());
                double camX = GameManager.Camera.x;

                TestLevel.Step();
                // The target (8, 6) is 10 away along a 3-4-5 direction, so a step of 4 moves by 4
                // * (0.6, 0.8) = (3.2, 2.4).
                Assert.True(mover.pos == new Position(3.2, 2.4));
                TestLevel.Step(2);
                // Two more steps cover the remaining 6 and stop exactly on the target without
                // overshooting.
                Assert.True(mover.pos == new Position(8, 6));
                // The camera heads for the followed point at its default 4 pixels a frame.
                Assert.Equal(camX + 12, GameManager.Camera.x);
                TestLevel.Step(200);
                // 440 = 600 - 160, which is 600 centred in a 320-wide view.
                Assert.Equal(440, GameManager.Camera.x);
            });
        }

        [Fact]
        public void WaterAndShadow_FollowTheWaterLineAndTheGroundBelow()
        {
            TestGame.Run(() =>
            {
                LoadRoom();
                ObjectFactory.Create("waterEffect", 0, 150);
                var swimmer = ObjectFactory.Create<Deleted>(20, 120);
                swimmer.add(new BoundingBox(0, 0, 16, 16));
                swimmer.add(new WaterInteraction());
                var jumper = ObjectFactory.Create<Deleted>(20, 136);
                jumper.add(new CollisionBox(0, 0, 16, 16));
                jumper.add(new Shadow());

                TestLevel.Step();
                Assert.False(swimmer.get<WaterInteraction>().underwater);
                swimmer.y = 150;
                TestLevel.Step();
                // underwater turns true in the frame the swimmer enters the water at y 150, while
                // prevUnderwater still holds the previous frame's false.
                Assert.Equal((true, false), (swimmer.get<WaterInteraction>().underwater, swimmer.get<WaterInteraction>().prevUnderwater));

                // 48 pixels above the floor: half as wide as the box, resting on the floor's top.
                var rect = jumper.get<Shadow>().rect;
                // The jumper's bottom is at 152, so 200 - 152 = 48 above the floor. The shadow is
                // 8 wide, centred on the 16-wide box: 20 + 4 = 24.
                Assert.Equal((24d, 198d, 8, 3), (rect.x, rect.y, rect.width, rect.height));
                TestLevel.Render();
                // A rendered frame includes a rectangle draw call at SHADOW_DEPTH for the shadow.
                Assert.Contains(GameManager.DrawCalls, c => c is RectangleDrawCall r && r.depth == Consts.SHADOW_DEPTH);

                jumper.y = 40;
                TestLevel.Step();
                // At y 40 the shadow's rect becomes null.
                Assert.Null(jumper.get<Shadow>().rect);

                LoadRoom(floorShadow: false);
                var grounded = ObjectFactory.Create<Deleted>(20, 184);
                grounded.add(new CollisionBox(0, 0, 16, 16));
                grounded.add(new Shadow());
                TestLevel.Step();
                // With the floor's hasShadow false, even a body resting on it gets no shadow rect.
                Assert.Null(grounded.get<Shadow>().rect);
            });
        }

        [Fact]
        public void FrameLoop_RunsTrailsReflectionsAndTheAtomTestTogether()
        {
            TestGame.Run(() =>
            {
                LoadRoom();
                var texture = ImageManager.GetImage("Scenes/AtomTest/particles.png");
                var runner = MakeBody(20, 150);
                runner.add(new Renderable { depth = 200 });
                runner.add(new Sprite { path = texture, width = 16, height = 16, sheetWidth = 3 });
                runner.add(new RenderPipeline(new SpriteRenderNode()));
                runner.add(new MakeTrail { timeToLive = 4, additive = true, vel = new Velocity(0, -1) });
                runner.add(new HasReflection());
                ObjectFactory.Create("atomTest");

                for (int i = 0; i < 120; i++)
                {
                    // hspeed is set again before every step so the runner keeps walking and leaves
                    // a trail.
                    runner.vel.hspeed = 1;
                    TestLevel.Step();
                }
                TestLevel.Render();

                Assert.Equal(184, runner.y);
                var images = ObjectFactory.Objs.OfType<TrailSystem.Afterimage>();
                // Afterimages live 4 frames, so 3 or 4 of them exist at any frame.
                Assert.InRange(images.Count, 3, 4);
                Assert.All(images, a => Assert.All(a.calls, c => Assert.Equal(GfxBlendMode.ADD, c.blendMode)));

                // The reflection hangs upside down under the feet (y 200 on screen).
                Assert.Contains(GameManager.DrawCalls, c => c is TexturedDrawCall t && t.flipY && t.y == 200 && t.depth == 201);

                // The atom sits at the 3D origin, three units in front of the camera: mid-view, at
                // full size, with its protons one unit around it.
                var atom = ObjectFactory.Objs.First<Atom3D>();
                // The atom's depth is 300, and each proton's depth must lie within 200..400, on
                // either side of it.
                Assert.Equal((128d, 88d, 1d, 300), (atom.x, atom.y, atom.get<Sprite>().scale, atom.get<Renderable>().depth));
                foreach (var p in ObjectFactory.Objs.OfType<Proton3D>())
                {
                    Assert.InRange(p.get<Renderable>().depth, 200, 400);
                    Assert.True(p.get<Renderable>().visible);
                }

                runner.remove<MakeTrail>();
                // Five steps exceed the 4-frame lifetime, so every afterimage has been removed
                // once no new ones are made.
                TestLevel.Step(5);
                Assert.Empty(ObjectFactory.Objs.OfType<TrailSystem.Afterimage>());
            });
        }
    }
}
