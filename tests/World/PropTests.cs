/*
 * Places background props and test scenes in a 640-wide test level, with the Place helper or
 * Scene.Load, then steps frames. It then checks what each object exposes: sprite frame indexes,
 * animation names, velocities, registered collideables, visibility over time and the draw calls a
 * render produces. Place puts every prop at (100, 50).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects.AtomTest;
using SteelAssaultCs.Engine.Objects.Background;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Events;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using Xunit;

namespace SteelAssaultCs.Tests
{
    /// <summary>
    /// One test per group of background props, and the atom test with the test scenes.
    /// </summary>
    public class PropTests
    {
        private static GameObject Place(string type, string attrs = "")
        {
            // An empty attribute string splits into no entries and gives an empty dictionary. Each
            // pair needs an "=", and repeated keys make ToDictionary throw.
            var dict = attrs.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(a => a.Split('='))
                .ToDictionary(kv => kv[0], kv => kv[1]);
            return ObjectFactory.Create(type, 100, 50, dict, true);
        }

        [Theory]
        [InlineData("cabinFire", "", 12, 4, 4)]
        [InlineData("cabinFlag", "", 12, 2, 2)]
        [InlineData("convergenceElevatorDoor", "", 60, 6, 6)]   // opens, then stays open
        [InlineData("computerScreen", "idx=2", 12, 20, 29)]
        public void SheetPropsStepThroughTheirFrames(string type, string attrs, int frames, int min, int max)
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150");
                GameObject prop = Place(type, attrs);
                // After the given number of frames, the sprite index must fall in min..max. The
                // door's fixed 6 means that it opened and stayed at its last frame.
                TestLevel.Step(frames);
                Assert.InRange(prop.get<Sprite>().index, min, max);
            });
        }

        [Fact]
        public void BillboardAndSkybridgeAnimateThroughTheirData()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150");
                var board = (Billboard)Place("billboard", "image=physics");
                var ship = (BFMiniSkybridge)Place("bfMiniSkybridge");
                var boardFrames = new HashSet<int>();
                for (int i = 0; i < 70; i++)
                {
                    TestLevel.Step();
                    boardFrames.Add(board.get<Sprite>().index);
                }
                // Over 70 frames the billboard shows only frames 0 and 1.
                Assert.Equal(new[] { 0, 1 }, boardFrames.OrderBy(i => i));
                Assert.Equal("idle", ship.anim.curr());   // the intro hands over to idle

                // The extra 31 frames move the ship from idle to its tilt_right animation.
                TestLevel.Step(31);
                Assert.Equal("tilt_right", ship.anim.curr());
                double x = ship.absolutePos.x, y = ship.absolutePos.y;
                TestLevel.Step(20);
                // The ship must then move right and up, with y decreasing.
                Assert.True(ship.absolutePos.x > x && ship.absolutePos.y < y);
            });
        }

        [Fact]
        public void ElevatorRisesAsASolidAndSparksWhenItFalls()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150");
                var elevator = (ConvergenceElevator)Place("convergenceElevator");
                TestLevel.Step(30);
                // After 30 frames the elevator rises at 5 per frame, since negative vspeed is
                // upward.
                Assert.Equal(-5, elevator.vel.vspeed);
                // Its solid is registered 8 to the right of the elevator's x, with a width of 80.
                Assert.Contains(GameManager.GetCollideables(), c => c.rect.x == elevator.x + 8 && c.rect.width == 80);

                elevator.fall();
                TestLevel.Step(4);
                // After fall(), vspeed has risen above -5 within four frames, and spark effects
                // exist.
                Assert.True(elevator.vel.vspeed > -5);
                Assert.NotEmpty(Scene.All<HitSpak>());
            });
        }

        [Fact]
        public void CloudsDriftAgainstTheElevatorRideAndGoOffScreen()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150");
                var ride = ObjectFactory.Create<GlassElevatorEvent>();
                var cloud = (GlassElevatorCloud)Place("glassElevatorCloud");
                TestLevel.Step(2);
                // The ride climbs, so the nearest clouds (type 0) fall past at six times its speed.
                Assert.Equal(-6 * ride.fakeCameraVel.vspeed, cloud.vel.vspeed, 6);
                Scene.StepUntil(() => !Scene.All<GlassElevatorCloud>().Contains(cloud), 200, "the cloud being deleted");
            });
        }

        [Fact]
        public void LightsBlinkOnTheirCycles()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150");
                GameObject light = Place("convergenceCeilingLight", "counter=0");
                var logo = (ConvergenceLogo)Place("convergenceLogo");
                var seen = new List<bool>();
                var lettersLit = 0;
                // seen[i] holds the light's visibility after step i + 1, so seen[6] is step 7 and
                // Skip(11).Take(78) covers steps 12 to 89.
                for (int i = 1; i <= 120; i++)
                {
                    TestLevel.Step();
                    seen.Add(light.get<Renderable>().visible);
                    // The logo's first sprite stays visible on every one of the 120 frames.
                    Assert.True(logo.renderSprites[0].renderable.visible);
                    lettersLit = Math.Max(lettersLit, Enumerable.Range(1, 10).Count(l => logo.renderSprites[l].renderable.visible));
                }
                // Flicker (off at 6..11), lit from 12 to 89, flicker again, dark from 108.
                Assert.False(seen[6]);
                Assert.True(seen.Skip(11).Take(78).All(v => v));
                Assert.False(seen[110]);
                // The maximum count of lit letters over all frames is 1, so at least one letter
                // lit at some point and never two at once.
                Assert.Equal(1, lettersLit);   // one letter at a time
            });
        }

        [Fact]
        public void ReactorCoreDrawsItselfAndAFaintFlippedReflection()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150");
                var core = (Boss3ReactorCore)Place("boss3ReactorCore");
                var calls = new List<DrawCall>();
                // Rendering writes the main image first and the reflection second.
                core.render(calls);
                var main = Assert.IsType<TexturedDrawCall>(calls[0]);
                var reflection = Assert.IsType<TexturedDrawCall>(calls[1]);
                // The frame number picks the source area horizontally, with frames 176 apart.
                Assert.Equal(core.frm * 176, main.area.x);
                Assert.True(reflection.flipY);
                Assert.Equal(GfxBlendMode.ADD, reflection.blendMode);
                // The reflection is drawn flipped and additively from a source area 144 below the
                // main one, with a smaller depth than the main draw.
                Assert.Equal(main.area.y + 144, reflection.area.y);
                Assert.True(reflection.depth < main.depth);
            });
        }

        [Fact]
        public void AtomTestAndTestScenesRunWhenPlaced()
        {
            TestGame.Run(() =>
            {
                Scene.Load(640, "player 40 150", "atomTest 0 0", "rendererTest 0 0", "rotTest 100 60",
                    "ropeTest 0 0", "wireframeTest 0 0");
                // 40 steps followed by one render pass come before anything is inspected.
                TestLevel.Step(40);
                TestLevel.Render();

                Assert.NotNull(Scene.One<Camera3D>());
                Atom3D atom = Scene.One<Atom3D>();
                var protons = Scene.All<Proton3D>();
                Assert.Equal(3, protons.Count);
                Assert.All(protons, p =>
                {
                    Assert.Same(atom, p.parent);
                    Position3D d = p.pos3D - atom.pos3D;
                    // Each of the three protons is parented to the atom and sits at distance 1
                    // from it.
                    Assert.Equal(1, Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z), 6);   // on its orbit
                });
                Assert.All(Scene.All<Trail3D>(), t =>
                {
                    Assert.NotEmpty(t.visibleCalls);
                    // Each trail has draw calls, and at least one of them has alpha below 128.
                    Assert.Contains(t.visibleCalls, c => ((TexturedDrawCall)c).color.a < 128);   // the old end faded
                });
            });
        }
    }
}
