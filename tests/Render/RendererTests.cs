/*
 * Turns sprites into draw calls through SpriteRenderNode.generateDrawCalls, and draw calls into
 * pixels by running them through a DepthSortedList and Renderer.Execute onto an offscreen 320 x
 * 240 target. Each graphics step runs inside TestGame.Run, so it happens on the thread that owns
 * the device. Pixel checks read the returned array after Run returns, indexing it as row * 320 +
 * column. Colors are compared per channel with a small tolerance, because blending rounds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Objects.Background;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using Rectangle = SteelAssaultCs.Geometry.Rectangle;

namespace SteelAssaultCs.Tests
{
    /// <summary>
    /// Sprites to draw calls, and draw calls to pixels through Renderer.Execute. Placeholder images
    /// are plain grey 128.
    /// </summary>
    public class RendererTests
    {
        /// <summary>
        /// The blend and position tests expect this image to read back as grey 128 wherever it is
        /// drawn.
        /// </summary>
        const string GREY = "Scenes/white.png";

        /// <summary>
        /// Runs the calls through a DepthSortedList and the Renderer onto a black 320 x 240 target
        /// and returns its pixels.
        /// </summary>
        static Color[] DrawToPixels(params DrawCall[] calls)
        {
            var device = Game.Graphics.GraphicsDevice;
            // The using declaration disposes the target when the method returns, after its pixels
            // have been copied out.
            using var target = new RenderTarget2D(device, 320, 240);
            // The target is bound before Clear so that the black fill and every later draw land on
            // it and not on the back buffer.
            device.SetRenderTarget(target);
            device.Clear(Color.Black);
            var list = new DepthSortedList();
            foreach (var call in calls) list.Add(call);
            Renderer.Execute(list);
            // The target is unbound before GetData, so drawing after this call goes to the default
            // target again.
            device.SetRenderTarget(null);
            // The array is row-major, matching the index y * 320 + x that the tests use.
            var data = new Color[320 * 240];
            target.GetData(data);
            return data;
        }

        /// <summary>
        /// Alpha is not compared. The default tolerance of 2 absorbs rounding in blended results,
        /// and one scene check widens it to 3.
        /// </summary>
        static void AssertColor(Color actual, int r, int g, int b, int tolerance = 2)
        {
            Assert.True(Math.Abs(actual.R - r) <= tolerance && Math.Abs(actual.G - g) <= tolerance && Math.Abs(actual.B - b) <= tolerance,
                $"expected ({r}, {g}, {b}), got ({actual.R}, {actual.G}, {actual.B})");
        }

        /// <summary>
        /// Packing both coordinates into a tuple lets one Assert.Equal compare x and y together and
        /// report both on failure.
        /// </summary>
        static (double, double) XY(Position p) => (p.x, p.y);

        static TexturedDrawCall SpriteCall(Sprite sprite, double x = 0, double y = 0)
        {
            // A throwaway object placed at (x, y) supplies the position the draw call is built
            // from.
            var obj = new GameObject();
            obj.pos.x = x;
            obj.pos.y = y;
            var ret = new List<DrawCall>();
            SpriteRenderNode.generateDrawCalls(ret, obj, new Renderable { depth = 7 }, sprite, GfxBlendMode.ALPHA, new RgbColor(), null, 7, true);
            // Assert.Single fails if the sprite yields no draw call or more than one, and the cast
            // then requires that call to be textured.
            return (TexturedDrawCall)Assert.Single(ret);
        }

        /// <summary>
        /// The frame index runs on from one sheet into the next. For example, index 11 is in sheet
        /// a with 4 columns, so it falls in column 11 % 4 = 3 and row 11 / 4 = 2, giving (240,
        /// 128). Index 31 is 1 past the start of sheet c, and its single column puts it in row 1,
        /// giving y 16.
        /// </summary>
        [Theory]
        // First sheet: 4 columns of 80 x 64.
        [InlineData(5, "a", 80, 64, 80, 64)]
        [InlineData(11, "a", 240, 128, 80, 64)]
        // Second sheet starts at 12: 6 columns of 64 x 32.
        [InlineData(12, "b", 0, 0, 64, 32)]
        // Third sheet starts at 30: one column.
        [InlineData(31, "c", 0, 16, 16, 16)]
        public void FrameIndexCountsAcrossSheets(int index, string sheet, int x, int y, int w, int h)
        {
            TestGame.Run(() =>
            {
                var textures = new Dictionary<string, Texture2D> {
                    { "a", ImageManager.GetImage("Media/Sprites/PistolSoldier/idle.png") },
                    { "b", ImageManager.GetImage("Media/Sprites/PistolSoldier/attack.png") },
                    { "c", ImageManager.GetImage("Media/Sprites/AssemblyLineBot/placeholder_head.png") },
                };
                var sprite = new Sprite
                {
                    spritesheets = new Sprite.Sheet[] {
                        new Sprite.Sheet { path = textures["a"], columns = 4, numFrames = 12, width = 80, height = 64 },
                        new Sprite.Sheet { path = textures["b"], columns = 6, numFrames = 18, width = 64, height = 32 },
                        new Sprite.Sheet { path = textures["c"], columns = 1, numFrames = 2, width = 16, height = 16 },
                    },
                    index = index,
                };
                var call = SpriteCall(sprite);
                // Assert.Same requires the exact texture object of the chosen sheet, not merely an
                // equal one.
                Assert.Same(textures[sheet], call.texture);
                Assert.Equal((x, y, w, h), ((int)call.area.x, (int)call.area.y, call.area.width, call.area.height));
                // The sprite's own width and height follow the sheet of the current frame, not the
                // first sheet.
                Assert.Equal((w, h), (sprite.width, sprite.height));
            });
        }

        [Fact]
        public void SingleSheetFormHasUnboundedRows()
        {
            TestGame.Run(() =>
            {
                var sprite = new Sprite
                {
                    path = ImageManager.GetImage("Scenes/WashingtonDC/convergenceLogo.png", RgbColor.WHITE),
                    width = 240, height = 48, sheetWidth = 1,
                    index = 10,
                };
                var call = SpriteCall(sprite);
                // With one column, index 10 lands in row 10, so y = 10 * 48 = 480.
                Assert.Equal((0, 480, 240, 48), ((int)call.area.x, (int)call.area.y, call.area.width, call.area.height));
                // No origin is set here, and the expected (120, 24) is the center of the 240 x 48
                // frame.
                Assert.Equal((120d, 24d), XY(sprite.origin()));
            });
        }

        [Theory]
        // A 32 x 32 frame at (100, 100) with origin (8, 8): flipped it mirrors about x 108 and
        // covers 84..115; a quarter turn clockwise about the origin covers the same columns.
        [InlineData(false, 0, 120, 90)]
        [InlineData(true, 0, 90, 120)]
        [InlineData(false, 90, 90, 120)]
        public void FlipsAndRotationTurnAboutTheOrigin(bool flipX, double rotation, int coveredX, int emptyX)
        {
            var pixels = TestGame.Run(() =>
            {
                var sprite = new Sprite
                {
                    spritesheets = { new Sprite.Sheet { path = ImageManager.GetImage("Scenes/Test/rotTest.png", RgbColor.GREEN), columns = 1, numFrames = 1, width = 32, height = 32 } },
                    originPt = new Position(8, 8),
                    flipX = flipX,
                    rotation = rotation,
                };
                // The 32 x 32 frame at (100, 100) spans 100..131, which puts the origin at x 108.
                // Row 120 lies inside the frame in every case.
                return DrawToPixels(SpriteCall(sprite, 100, 100));
            });
            // Unflipped, column 120 is inside 100..131 and column 90 is outside it. Flipped or
            // rotated, the frame moves to about 84..116, which swaps the two.
            AssertColor(pixels[120 * 320 + coveredX], 128, 128, 128);
            AssertColor(pixels[120 * 320 + emptyX], 0, 0, 0);
        }

        [Fact]
        public void FlippedSheetOffsetMirrorsWithTheFrame()
        {
            TestGame.Run(() =>
            {
                var sprite = new Sprite
                {
                    spritesheets = { new Sprite.Sheet { path = ImageManager.GetImage("Media/Sprites/PistolSoldier/death.png", RgbColor.GREEN), columns = 6, numFrames = 17, width = 64, height = 64, renderOffset = new Position(16, 0) } },
                    originPt = new Position(40, 32),
                    renderOffset = new Position(0, -15),
                };
                // The position adds both offsets, (100 + 16 + 0, 100 + 0 - 15) = (116, 85), and
                // the origin is taken relative to the offset frame: 40 - 16 = 24.
                var plain = SpriteCall(sprite, 100, 100);
                Assert.Equal((116d, 85d), XY(plain.pos));
                Assert.Equal((24d, 32d), XY(plain.origin));
                sprite.flipX = true;
                // Frame 16..80 mirrored about 40 is 0..64.
                var flipped = SpriteCall(sprite, 100, 100);
                // The mirrored frame starts at 0, so x becomes 100 + 0. The origin is mirrored
                // onto itself and stays at 40.
                Assert.Equal((100d, 85d), XY(flipped.pos));
                Assert.Equal((40d, 32d), XY(flipped.origin));
                Assert.True(flipped.flipX);
            });
        }

        [Fact]
        public void SpriteNodeSubtractsTheCameraViewUnlessAbsolute()
        {
            TestGame.Run(() =>
            {
                var obj = new GameObject();
                obj.pos.x = 500;
                obj.pos.y = 300;
                obj.add(new Renderable { depth = 12 });
                obj.add(new Sprite { path = ImageManager.GetImage(GREY), width = 16, height = 16, sheetWidth = 1 });
                var view = GameManager.Camera.view.pos;
                var ret = new List<DrawCall>();
                // The two nodes append in order, so ret[0] is the camera-relative call and ret[1]
                // is the absolute one.
                new SpriteRenderNode().draw(ret, obj);
                new SpriteRenderNode { absolute = true }.draw(ret, obj);
                Assert.Equal((500 - view.x, 300 - view.y), XY(((TexturedDrawCall)ret[0]).pos));
                Assert.Equal((500d, 300d), XY(((TexturedDrawCall)ret[1]).pos));
                // Both calls take their depth from the object's Renderable, not from the node.
                Assert.All(ret, c => Assert.Equal(12, c.depth));
            });
        }

        [Fact]
        public void DeeperCallsDrawFirstAndEqualDepthsKeepTheirOrder()
        {
            var pixels = TestGame.Run(() => DrawToPixels(
                new RectangleDrawCall { rect = new Rectangle(0, 0, 20, 20), color = new RgbColor(0, 0, 255), filled = true, depth = 5 },
                new RectangleDrawCall { rect = new Rectangle(10, 0, 20, 20), color = new RgbColor(255, 0, 0), filled = true, depth = 10 },
                new RectangleDrawCall { rect = new Rectangle(40, 0, 20, 20), color = new RgbColor(0, 255, 0), filled = true, depth = 3 },
                new RectangleDrawCall { rect = new Rectangle(50, 0, 20, 20), color = new RgbColor(255, 255, 0), filled = true, depth = 3 }));
            // Blue (depth 5) and red (depth 10) overlap on columns 10..19. Column 15 shows blue,
            // so the deeper red was drawn first.
            AssertColor(pixels[5 * 320 + 15], 0, 0, 255);
            AssertColor(pixels[5 * 320 + 25], 255, 0, 0);
            // Green and yellow share depth 3 and overlap on columns 50..59. Yellow, added later,
            // shows at column 55.
            AssertColor(pixels[5 * 320 + 55], 255, 255, 0);
            // Column 45 is covered by green alone.
            AssertColor(pixels[5 * 320 + 45], 0, 255, 0);

            // A removed call leaves the list and its copies.
            var list = new DepthSortedList();
            var kept = new RectangleDrawCall { depth = 1 };
            var removed = new RectangleDrawCall { depth = 2 };
            list.Add(kept);
            list.Add(removed);
            list.Remove(removed);
            // Enumerating the list after Remove yields only the call that was kept.
            Assert.Equal(new DrawCall[] { kept }, new List<DrawCall>(list));
        }

        /// <summary>
        /// With alpha 127 (about 0.498), ALPHA gives 128 * 0.498 + 100 * 0.502 ≈ 114 for red. ADD
        /// at full alpha gives 100 + 128 = 228, and blue 200 + 128 clamps to 255. MULTIPLY gives
        /// 100 * 128 / 255 ≈ 50. PSUEDO_OVERLAY with grey 128 leaves (100, 50, 200) unchanged.
        /// </summary>
        [Theory]
        // Grey 128 drawn over (100, 50, 200).
        [InlineData(GfxBlendMode.ALPHA, 127, 114, 89, 164)]
        [InlineData(GfxBlendMode.ADD, 255, 228, 178, 255)]
        [InlineData(GfxBlendMode.ADD, 127, 164, 114, 255)]
        [InlineData(GfxBlendMode.MULTIPLY, 255, 50, 25, 100)]
        [InlineData(GfxBlendMode.PSUEDO_OVERLAY, 255, 100, 50, 200)]
        public void BlendModesCombineWithWhatIsUnder(GfxBlendMode mode, int alpha, int r, int g, int b)
        {
            var pixels = TestGame.Run(() => DrawToPixels(
                new RectangleDrawCall { rect = new Rectangle(0, 0, 320, 240), color = new RgbColor(100, 50, 200), filled = true, depth = 1 },
                new TexturedDrawCall { texture = ImageManager.GetImage(GREY), area = new Rectangle(0, 0, 32, 32), pos = new Position(10, 10), color = new RgbColor(255, 255, 255, alpha), blendMode = mode }));
            // Point (20, 20) is inside the 32 x 32 quad drawn at (10, 10).
            AssertColor(pixels[20 * 320 + 20], r, g, b);
            // Point (50, 50) is outside the quad and must keep the background color.
            AssertColor(pixels[50 * 320 + 50], 100, 50, 200);
        }

        [Fact]
        public void RectangleOutlineLeavesItsInside()
        {
            var pixels = TestGame.Run(() => DrawToPixels(
                new RectangleDrawCall { rect = new Rectangle(200, 200, 20, 20), color = new RgbColor(0, 255, 0) }));
            // The outline covers rows and columns 200..219: the top row, the bottom row 219 and
            // the right column 219 are green.
            AssertColor(pixels[200 * 320 + 210], 0, 255, 0);
            AssertColor(pixels[219 * 320 + 210], 0, 255, 0);
            AssertColor(pixels[210 * 320 + 219], 0, 255, 0);
            // The centre stays black because an unfilled rectangle draws only its edges.
            AssertColor(pixels[210 * 320 + 210], 0, 0, 0);
            // Row 220 is one past the 20-pixel height and stays untouched.
            AssertColor(pixels[220 * 320 + 210], 0, 0, 0);
        }

        [Fact]
        public void HiddenRenderablesDrawNothing()
        {
            TestGame.Run(() =>
            {
                // The logo's base image shows; its ten letters start hidden.
                var logo = new ConvergenceLogo();
                logo.init();
                var ret = new List<DrawCall>();
                logo.render(ret);
                // Only one call comes back, so hidden renderables in renderSprites add nothing.
                var only = (TexturedDrawCall)Assert.Single(ret);
                Assert.Equal(0, only.area.y);

                logo.renderSprites[3].renderable.visible = true;
                ret.Clear();
                logo.render(ret);
                // Making one letter visible adds exactly one call, after the base image's call.
                Assert.Equal(new double[] { 0, 144 }, new[] { ((TexturedDrawCall)ret[0]).area.y, ((TexturedDrawCall)ret[1]).area.y });

                var obj = new GameObject();
                obj.add(new Renderable { visible = false });
                obj.add(new Sprite { path = ImageManager.GetImage(GREY), width = 16, height = 16, sheetWidth = 1 });
                obj.add(new RenderPipeline(new SpriteRenderNode()));
                ret.Clear();
                obj.render(ret);
                // A hidden Renderable suppresses the whole pipeline, so no call is added even
                // though a sprite and a node are present.
                Assert.Empty(ret);
            });
        }

        [Fact]
        public void WholeFrameOfTheRendererTestScene()
        {
            var pixels = TestGame.Run(() =>
            {
                // The level holds nothing but the rendererTest object at the origin. Stepping two
                // frames before Render lets that object set up what it draws.
                TestLevel.Load(@"{ ""width"": 320, ""height"": 240,
                    ""objects"": [ { ""type"": ""rendererTest"", ""x"": 0, ""y"": 0 } ] }");
                TestLevel.Step(2);
                TestLevel.Render();
                var data = new Color[320 * 240];
                // TestLevel.Render draws into Backbuffer[0], so the frame is read from there.
                Game.Backbuffer[0].GetData(data);
                return data;
            });
            // Dark blue background above everything else.
            AssertColor(pixels[10 * 320 + 100], 0, 0, 48);
            // The screen mask's grey left of its 258-wide hole.
            AssertColor(pixels[10 * 320 + 10], 127, 127, 127);
            // The thin red line from (180, 60) to (280, 75).
            AssertColor(pixels[63 * 320 + 200], 255, 0, 0);
            // Pool (grey 128), plus the additive square (128 * 127 / 255), times the red multiply
            // square (128, 0, 0).
            AssertColor(pixels[40 * 320 + 245], 96, 0, 0, 3);
        }
    }
}
