using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using Rectangle = SteelAssaultCs.Geometry.Rectangle;

namespace SteelAssaultCs.Engine
{
    /// <summary>
    /// The running level: loads the data file LEVEL_DATA names for its area, draws its tile
    /// layers around the view and creates its object placements as the camera nears them.
    /// </summary>
    class Level : UserData.LevelDataModel.Level
    {
        public class LevelInfo
        {
            public string file;
            public MusicID song;

            public LevelInfo(string file, MusicID song)
            {
                this.file = file;
                this.song = song;
            }
        }

        /// <summary>
        /// The areas that have a level file; only the start level ships one.
        /// </summary>
        public static readonly Dictionary<Area, LevelInfo> LEVEL_DATA = new Dictionary<Area, LevelInfo>
        {
            [Area.TRIBUTE_LOGO] = new LevelInfo("Levels/tributeLogo.json", MusicID.TributeLogo),
        };

        /// <summary>
        /// Placements are created once any part of them (x, y and the "width" / "height"
        /// attributes when they are numbers) comes this close to the view.
        /// </summary>
        public const int OBJ_LOAD_MARGIN = 64;

        public readonly Area currArea;

        /// <summary>
        /// 1 is fully shown; lower values fade objects (and tiles) toward black.
        /// </summary>
        public double alpha = 1;

        private readonly List<Texture2D> tilesets = new List<Texture2D>();

        public Level(Area area)
        {
            currArea = area;
            string file = LEVEL_DATA[area].file;
            // TitleContainer takes paths relative to the game folder only.
            using (var stream = Path.IsPathRooted(file) ? File.OpenRead(file) : TitleContainer.OpenStream(file))
            using (var reader = new StreamReader(stream))
            {
                parse(reader.ReadToEnd());
            }
            foreach (var layer in layers)
            {
                tilesets.Add(ImageManager.GetImage(layer.tileset));
            }
        }

        public int width()
        {
            return pixelWidth;
        }

        public int height()
        {
            return pixelHeight;
        }

        public void Dispose()
        {
            foreach (var layer in layers)
            {
                ImageManager.RemoveImage(layer.tileset);
            }
            tilesets.Clear();
        }

        public void update()
        {
            Rectangle view = GameManager.Camera.view;
            var near = new Rectangle(view.x - OBJ_LOAD_MARGIN, view.y - OBJ_LOAD_MARGIN,
                view.width + 2 * OBJ_LOAD_MARGIN, view.height + 2 * OBJ_LOAD_MARGIN);
            foreach (var init in objects)
            {
                if (init.objLoaded)
                {
                    continue;
                }
                int.TryParse(init.attributes.GetValueOrDefault("width"), out int w);
                int.TryParse(init.attributes.GetValueOrDefault("height"), out int h);
                // Widened by one pixel so a bare point still counts when it lies inside.
                if (near.intersects(new Rectangle(init.x, init.y, w + 1, h + 1)))
                {
                    init.objLoaded = true;
                    ObjectFactory.Create(init, true);
                }
            }
        }

        /// <summary>
        /// Layers in front of the background depth: the play field, plane B and foreground layers.
        /// </summary>
        public void renderFg(DepthSortedList ret, Rectangle view)
        {
            render(ret, view, false);
        }

        /// <summary>
        /// Layers at Consts.BG_DEPTH or deeper.
        /// </summary>
        public void renderBg(DepthSortedList ret, Rectangle view)
        {
            render(ret, view, true);
        }

        private void render(DepthSortedList ret, Rectangle view, bool background)
        {
            int vx = (int)Math.Round(view.x);
            int vy = (int)Math.Round(view.y);
            for (int i = 0; i < layers.Count; i++)
            {
                var layer = layers[i];
                if ((layer.depth >= Consts.BG_DEPTH) != background)
                {
                    continue;
                }
                Texture2D tex = tilesets[i];
                int tw = layer.tileWidth, th = layer.tileHeight;
                int setColumns = Math.Max(1, tex.Width / tw);
                int c0 = Math.Max(0, FloorDiv(vx, tw)), c1 = Math.Min(layer.columns - 1, FloorDiv(vx + view.width - 1, tw));
                int r0 = Math.Max(0, FloorDiv(vy, th)), r1 = Math.Min(layer.rows - 1, FloorDiv(vy + view.height - 1, th));
                var calls = new List<TexturedDrawCall>();
                for (int r = r0; r <= r1; r++)
                {
                    for (int c = c0; c <= c1; c++)
                    {
                        int t = layer.tiles[r * layer.columns + c] - 1;
                        if (t < 0)
                        {
                            continue;
                        }
                        var area = new Rectangle(t % setColumns * tw, t / setColumns * th, tw, th);
                        var dc = new TexturedDrawCall(tex, area, c * tw - vx, r * th - vy) { depth = layer.depth };
                        if (alpha < 1)
                        {
                            dc.color = RgbColor.GetFadeColor(alpha);
                        }
                        calls.Add(dc);
                    }
                }
                foreach (var dc in DrawCallOptimizer.optimize(calls))
                {
                    ret.Add(dc);
                }
            }
        }

        private static int FloorDiv(int a, int b)
        {
            return (int)Math.Floor((double)a / b);
        }
    }
}
