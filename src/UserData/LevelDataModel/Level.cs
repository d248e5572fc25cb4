using System;
using System.Collections.Generic;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using TinyJSON;

namespace SteelAssaultCs.UserData.LevelDataModel
{
    /// <summary>
    /// The data of one level file (Levels/*.json) as parsed: size in pixels, plane colours, named
    /// layer depths, tile layers, solids and object placements. Engine.Level adds the behaviour.
    /// </summary>
    class Level
    {
        public enum Area
        {
            TRIBUTE_LOGO,
            DC_STREETS_1,
            TIMES_SQUARE,
            TUTORIAL,
        }

        /// <summary>
        /// One grid of tiles. tiles holds columns * rows entries, row by row; 0 is an empty cell
        /// and n draws tile n - 1 of the tileset, counted row by row across the image.
        /// </summary>
        public class TileLayer
        {
            public string name;
            public string tileset;
            public int tileWidth;
            public int tileHeight;
            public int depth;
            public int columns;
            public short[] tiles;

            public int rows => columns > 0 ? tiles.Length / columns : 0;
        }

        public int pixelWidth = Consts.VIEW_WIDTH;
        public int pixelHeight = Consts.VIEW_HEIGHT;
        public RgbColor color_planeA = RgbColor.WHITE;
        public RgbColor color_planeB = RgbColor.WHITE;
        public readonly Dictionary<string, int> layerDepths = new Dictionary<string, int>();
        public readonly List<TileLayer> layers = new List<TileLayer>();
        public readonly List<Collideable> solidity = new List<Collideable>();
        public readonly List<ObjectInitState> objects = new List<ObjectInitState>();

        /// <summary>
        /// Fills the fields from the level file's JSON text. Only width and height are required;
        /// the data of each layer is base64 of little-endian 16-bit tile numbers.
        /// </summary>
        protected void parse(string json)
        {
            var root = (ProxyObject)JSON.Load(json);
            pixelWidth = (int)root["width"];
            pixelHeight = (int)root["height"];
            if (root.TryGetValue("planeA", out var a))
            {
                color_planeA = ReadColor(a);
            }
            if (root.TryGetValue("planeB", out var b))
            {
                color_planeB = ReadColor(b);
            }
            if (root.TryGetValue("layerDepths", out var depths))
            {
                foreach (var kv in (ProxyObject)depths)
                {
                    layerDepths[kv.Key] = (int)kv.Value;
                }
            }
            foreach (var l in Items(root, "layers"))
            {
                byte[] data = lorvilia.Convert.FromBase64String((string)l["data"]);
                var layer = new TileLayer
                {
                    name = (string)l["name"],
                    tileset = (string)l["tileset"],
                    tileWidth = (int)l["tileWidth"],
                    tileHeight = (int)l["tileHeight"],
                    depth = (int)l["depth"],
                    columns = (int)l["columns"],
                    tiles = new short[data.Length / 2],
                };
                for (int i = 0; i < layer.tiles.Length; i++)
                {
                    layer.tiles[i] = (short)(data[2 * i] | data[2 * i + 1] << 8);
                }
                layers.Add(layer);
            }
            foreach (var s in Items(root, "solids"))
            {
                var o = (ProxyObject)s;
                var c = new Collideable(new Rectangle((int)s["x"], (int)s["y"], (int)s["width"], (int)s["height"]));
                if (o.TryGetValue("type", out var typ))
                {
                    c.typ = Enum.Parse<Collideable.Type>((string)typ);
                }
                if (o.TryGetValue("fallThru", out var fallThru))
                {
                    c.fallThru = (bool)fallThru;
                }
                if (o.TryGetValue("hasShadow", out var hasShadow))
                {
                    c.hasShadow = (bool)hasShadow;
                }
                solidity.Add(c);
            }
            foreach (var p in Items(root, "objects"))
            {
                var init = new ObjectInitState { type = (string)p["type"], x = (int)p["x"], y = (int)p["y"] };
                if (((ProxyObject)p).TryGetValue("attributes", out var attribs))
                {
                    foreach (var kv in (ProxyObject)attribs)
                    {
                        init.attributes[kv.Key] = (string)kv.Value;
                    }
                }
                objects.Add(init);
            }
        }

        private static IEnumerable<Variant> Items(ProxyObject s, string key)
        {
            return s.TryGetValue(key, out var list) ? (ProxyArray)list : new List<Variant>();
        }

        private static RgbColor ReadColor(Variant v)
        {
            return new RgbColor((int)v[0], (int)v[1], (int)v[2]);
        }
    }
}
