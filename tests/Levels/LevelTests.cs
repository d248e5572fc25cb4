/*
 * Runs levels end to end in the TestGame harness. JSON given to TestLevel.Load is checked for its
 * size, solids, layer depths and plane colours. Placements must spawn once as the camera nears
 * them. Tile layers must merge into draw calls in view coordinates, and the white-fade transition
 * must swap levels. The helpers build tile data, move a FREE camera and list the spawned
 * TributeLogoManagers. Each test steps frames with TestLevel.Step or TestLevel.Render and then
 * reads GameManager, ObjectFactory and ImageManager state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Screens;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using Xunit;

namespace SteelAssaultCs.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Layer data as the level format stores it: base64 of little-endian 16-bit tile numbers.
        /// </summary>
        static string Tiles(int columns, int rows, params (int c, int r, short t)[] cells)
        {
            // Each cell takes two bytes in row-major order, low byte first; cells not listed stay
            // 0. For example, tile 3 at column 30, row 5 of a 40-wide layer lands in bytes 2 * (5
            // * 40 + 30) = 460 and 461.
            var bytes = new byte[columns * rows * 2];
            foreach (var (c, r, t) in cells)
            {
                bytes[(r * columns + c) * 2] = (byte)t;
                bytes[(r * columns + c) * 2 + 1] = (byte)(t >> 8);
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Switches the camera to FREE mode, sets its target and snaps the view there, then runs
        /// one frame so the level reacts to the new view before the caller checks anything.
        /// </summary>
        static void MoveCamera(double x, double y)
        {
            var cam = GameManager.Camera;
            cam.mode = Camera.Mode.FREE;
            cam.target.pos = new Position(x, y);
            cam.snapToTarget();
            TestLevel.Step();
        }

        /// <summary>
        /// Sorted x positions of every live TributeLogoManager, used as a record of which
        /// placements have spawned.
        /// </summary>
        static int[] ManagersAt() =>
            ObjectFactory.Objs.OfType<TributeLogoManager>().Select(o => (int)o.x).OrderBy(x => x).ToArray();

        // The main layer holds a 2 x 2 block of the 4 x 2 tileset at columns 0-3, rows 13-14, and
        // tile 3 alone at column 30, row 5; the far layer one tile at the background depth.
        static readonly string TiledLevel = $$"""
            { "width": 640, "height": 240,
              "layers": [
                { "name": "main", "tileset": "Data/Levels/tiles.png", "tileWidth": 16, "tileHeight": 16,
                  "depth": 30000, "columns": 40,
                  "data": "{{Tiles(40, 15, (0, 13, 1), (1, 13, 2), (2, 13, 3), (3, 13, 4),
                                           (0, 14, 5), (1, 14, 6), (2, 14, 7), (3, 14, 8), (30, 5, 3))}}" },
                { "name": "far", "tileset": "Data/Levels/farTiles.png", "tileWidth": 16, "tileHeight": 16,
                  "depth": 40000, "columns": 1, "data": "{{Tiles(1, 1, (0, 0, 1))}}" } ] }
            """;

        [Fact]
        public void Load_ReadsSizeSolidsDepthsAndPlaneColours()
        {
            TestGame.Run(() =>
            {
                var level = TestLevel.Load("""
                    { "width": 640, "height": 480, "planeA": [255, 128, 0], "planeB": [10, 20, 30],
                      "layerDepths": { "foreground_elevator": 29000, "foreground_miniboss_body": 250 },
                      "solids": [
                        { "x": 0, "y": 440, "width": 640, "height": 40, "type": "FLOOR", "fallThru": true, "hasShadow": false },
                        { "x": 600, "y": 0, "width": 40, "height": 440 } ] }
                    """);
                // The loaded level reports DC_STREETS_1 as its area even though the JSON names
                // none. Alpha starts at 1.
                Assert.Equal(Level.Area.DC_STREETS_1, level.currArea);
                Assert.Equal((640, 480), (level.width(), level.height()));
                Assert.Equal(29000, level.layerDepths["foreground_elevator"]);
                Assert.Equal(250, level.layerDepths["foreground_miniboss_body"]);
                // Plane colours are given as [r, g, b] arrays of 0-255 values.
                Assert.Equal((255, 128, 0), ((int)level.color_planeA.r, (int)level.color_planeA.g, (int)level.color_planeA.b));
                Assert.Equal((10, 20, 30), ((int)level.color_planeB.r, (int)level.color_planeB.g, (int)level.color_planeB.b));
                Assert.Equal(1, level.alpha);

                // solidity keeps the order of the JSON solids list, so index 0 is the floor and
                // index 1 the wall.
                var floor = level.solidity[0];
                var wall = level.solidity[1];
                Assert.Equal((0d, 440d, 640, 40), (floor.rect.x, floor.rect.y, floor.rect.width, floor.rect.height));
                Assert.Equal((Collideable.Type.FLOOR, true, false), (floor.typ, floor.fallThru, floor.hasShadow));
                // Keys left out keep Collideable's defaults.
                Assert.Equal((Collideable.Type.SOLID, false, true), (wall.typ, wall.fallThru, wall.hasShadow));

                // After one frame both solids are among GameManager's collideables, and the
                // camera's bounding area covers the whole 640 x 480 level.
                TestLevel.Step();
                Assert.Contains(floor, GameManager.GetCollideables());
                Assert.Contains(wall, GameManager.GetCollideables());
                var bounds = GameManager.Camera.boundingArea;
                Assert.Equal((0d, 0d, 640, 480), (bounds.x, bounds.y, bounds.width, bounds.height));

                // enforceBounds pulls a camera area back to the level's top and bottom.
                GameManager.Camera.boundingArea = new Rectangle(0, -20, 320, 1000);
                // Here y -20 moves to 0 and height 1000 shrinks to the level's 480.
                GameManager.Camera.enforceBounds();
                bounds = GameManager.Camera.boundingArea;
                Assert.Equal((0d, 480), (bounds.y, bounds.height));
            });
        }

        [Fact]
        public void StartLevel_ShipsWithItsSong()
        {
            TestGame.Run(() =>
            {
                // START_LEVEL's LEVEL_DATA entry names TributeLogo as its song. After changeState
                // and one frame, the current level is the 320 x 240 TRIBUTE_LOGO area, holding
                // exactly one TributeLogoManager.
                Assert.Equal(MusicID.TributeLogo, Level.LEVEL_DATA[GameManager.START_LEVEL].song);
                Game.Manager.changeState(GameManager.START_LEVEL);
                TestLevel.Step();
                Assert.Equal((Level.Area.TRIBUTE_LOGO, 320, 240), (GameManager.Level.currArea, GameManager.Level.width(), GameManager.Level.height()));
                Assert.Single(ObjectFactory.Objs.OfType<TributeLogoManager>());
            });
        }

        [Fact]
        public void Placements_AreCreatedOnce_AsTheViewComesNear()
        {
            TestGame.Run(() =>
            {
                var level = TestLevel.Load("""
                    { "width": 2000, "height": 240, "objects": [
                        { "type": "tributeLogoManager", "x": 100, "y": 100 },
                        { "type": "tributeLogoManager", "x": 383, "y": 100 },
                        { "type": "tributeLogoManager", "x": 385, "y": 100 },
                        { "type": "tributeLogoManager", "x": 1000, "y": 100, "attributes": { "width": "700" } } ] }
                    """);
                // The view (0..320) plus the 64 pixel margin reaches x 384.
                TestLevel.Step();
                // So x 383 spawns, while x 385, just past the reach, does not.
                Assert.Equal(new[] { 100, 383 }, ManagersAt());

                // Only the wide placement reaches this view, through its width attribute.
                MoveCamera(1700, 0);
                // Placements spawned earlier stay alive although now far off-screen, so the list
                // only grows.
                Assert.Equal(new[] { 100, 383, 1000 }, ManagersAt());
                // The placement's attributes reach the object unchanged, as strings.
                Assert.Equal("700", ObjectFactory.Objs.OfType<TributeLogoManager>().Single(o => o.x == 1000).attributes["width"]);

                // The x 100 object is flagged for deletion, then the view moves away and back. The
                // placement's loaded flag, not the object's presence, decides respawning: x 385
                // now spawns and x 100 does not.
                ObjectFactory.Objs.OfType<TributeLogoManager>().Single(o => o.x == 100).add<DeleteFlag>();
                MoveCamera(400, 0);
                MoveCamera(0, 0);
                TestLevel.Step(3);
                // A deleted object stays gone and nothing is made twice.
                Assert.Equal(new[] { 383, 385, 1000 }, ManagersAt());
                // Every placement ends marked objLoaded, including the one whose object was
                // deleted.
                Assert.All(level.objects, o => Assert.True(o.objLoaded));
            });
        }

        [Fact]
        public void Tiles_AreDrawnInsideTheViewOnly_MergedAndOffsetByIt()
        {
            TestGame.Run(() =>
            {
                var level = TestLevel.Load(TiledLevel);
                // Draw calls are matched to a layer by the texture ImageManager returns for its
                // tileset path.
                var tiles = ImageManager.GetImage("Data/Levels/tiles.png");
                var far = ImageManager.GetImage("Data/Levels/farTiles.png");
                TexturedDrawCall[] Drawn(Microsoft.Xna.Framework.Graphics.Texture2D tex) =>
                    GameManager.DrawCalls.OfType<TexturedDrawCall>().Where(dc => dc.texture == tex).ToArray();

                TestLevel.Render();
                // The 2 x 2 block is one call; the tile at column 30 lies outside the view.
                var block = Assert.Single(Drawn(tiles));
                // Eight 16-pixel tiles over columns 0-3 and rows 13-14 become one 64 x 32 call at
                // y 13 * 16 = 208. It samples from the tileset's top-left, because tiles 1-8 fill
                // the 4 x 2 tileset in order.
                Assert.Equal((0d, 208d, 0d, 0d, 64, 32, 30000), (block.x, block.y, block.texX, block.texY, block.width, block.height, block.depth));
                var bg = Assert.Single(Drawn(far));
                Assert.Equal((0d, 0d, 40000), (bg.x, bg.y, bg.depth));

                MoveCamera(8, 0);
                TestLevel.Render();
                block = Assert.Single(Drawn(tiles));
                // Positions are in view coordinates: moving the camera 8 pixels right shifts the
                // partly visible block to x -8 instead of dropping it.
                Assert.Equal((-8d, 208d, 64, 32), (block.x, block.y, block.width, block.height));

                MoveCamera(200, 0);
                TestLevel.Render();
                var lone = Assert.Single(Drawn(tiles));
                // Tile 3 samples texX 32, that is (3 - 1) * 16 in the 4-wide tileset. Column 30,
                // row 5 is world (480, 80), drawn at 480 - 200 = 280 with the camera at x 200.
                Assert.Equal((280d, 80d, 32d, 0d, 16, 16), (lone.x, lone.y, lone.texX, lone.texY, lone.width, lone.height));

                // Background layers (BG_DEPTH and deeper) go only through renderBg.
                var fg = new DepthSortedList();
                var bgList = new DepthSortedList();
                level.renderFg(fg, new Rectangle(0, 0, 320, 240));
                level.renderBg(bgList, new Rectangle(0, 0, 320, 240));
                Assert.All(fg, dc => Assert.Equal(30000, dc.depth));
                Assert.Equal(40000, Assert.Single(bgList).depth);
            });
        }

        [Fact]
        public void Transition_FadesToWhite_SwapsTheLevel_AndClearsTheOverlay()
        {
            TestGame.Run(() =>
            {
                var level = TestLevel.Load(TiledLevel);
                Game.Manager.transitionState(Level.Area.TRIBUTE_LOGO, 10);
                TestLevel.Step(5);
                var overlay = Assert.Single(ObjectFactory.Objs.OfType<WhiteOverlay>());
                TestLevel.Render();
                var flash = Assert.Single(GameManager.DrawCalls.OfType<RectangleDrawCall>(), r => r.filled && r.rect.width == 320 && r.rect.height == 240);
                // Five frames into a 10-frame fade, the full-screen white rectangle is about half
                // opaque, with alpha near 255 / 2.
                Assert.InRange((int)flash.color.a, 126, 129);

                // After 9 frames the old level is still current and the transition is still
                // running.
                TestLevel.Step(4);
                Assert.Same(level, GameManager.Level);
                Assert.True(Game.Manager.transitioning());

                // At full white the level changes and the old level's tiles are released.
                TestLevel.Step();
                Assert.Equal(Level.Area.TRIBUTE_LOGO, GameManager.Level.currArea);
                Assert.DoesNotContain("Data/Levels/tiles.png", ImageManager.Images.Keys);
                // The same overlay object survives the level swap and switches to fading out.
                Assert.Equal(WhiteOverlay.Mode.FADE_OUT, overlay.mode);
                Assert.Contains(overlay, ObjectFactory.Objs);

                // The overlay fades out for 90 frames after the swap, not the 10 passed in: it is
                // still transitioning after 89 and done after the 90th, with the overlay removed.
                TestLevel.Step(89);
                Assert.True(Game.Manager.transitioning());
                TestLevel.Step();
                Assert.False(Game.Manager.transitioning());
                Assert.Empty(ObjectFactory.Objs.OfType<WhiteOverlay>());
            });
        }

        [Fact]
        public void StateChange_StartsTheNewCameraAtTheNewLevel_NotAtTheOldPlayer()
        {
            TestGame.Run(() =>
            {
                TestLevel.Load("""{ "width": 2000, "height": 240 }""");
                ObjectFactory.Create("player", 1800, 100);
                TestLevel.Step();
                // Snapping the camera makes its view jump to the player at once, and view.x > 1000
                // confirms the camera sits far right before the reload.
                GameManager.Camera.snapToTarget();
                Assert.True(GameManager.Camera.view.x > 1000);

                // Reloading must not leave the camera at the old player's far-right spot. The view
                // starts at 0 beside the new player at x 32, and the old player is gone, leaving
                // exactly one.
                TestLevel.Load("""{ "width": 2000, "height": 240, "objects": [ { "type": "player", "x": 32, "y": 100 } ] }""");
                TestLevel.Step();
                Assert.Equal(0, GameManager.Camera.view.x);
                Assert.Single(ObjectFactory.Objs.OfType<Engine.Objects.Player>());
            });
        }

        [Fact]
        public void UnknownPlacementType_IsLoggedOnce_AndTheLevelGoesOn()
        {
            TestGame.Run(() =>
            {
                var level = TestLevel.Load("""
                    { "width": 320, "height": 240, "objects": [
                        { "type": "noSuchThing", "x": 10, "y": 10 },
                        { "type": "tributeLogoManager", "x": 20, "y": 10 } ] }
                    """);
                // Trace output is captured through a listener that finally flushes and removes
                // again, so it doesn't stay attached after this test.
                var log = new StringWriter();
                var listener = new TextWriterTraceListener(log);
                Trace.Listeners.Add(listener);
                try
                {
                    // Three frames pass over the bad placement, yet it is marked loaded after the
                    // failed attempt, so the message may appear only once.
                    TestLevel.Step(3);
                }
                finally
                {
                    listener.Flush();
                    Trace.Listeners.Remove(listener);
                }
                // Splitting on newlines and requiring one matching line checks that the message is
                // not repeated on later frames.
                Assert.Single(log.ToString().Split('\n'), l => l.Contains("Requested type: noSuchThing"));
                Assert.True(level.objects[0].objLoaded);
                Assert.Equal(new[] { 20 }, ManagersAt());
            });
        }
    }
}
