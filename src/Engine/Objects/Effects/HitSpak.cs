using SteelAssaultCs.Geometry;

namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// The spark of a hit, centred on where it is created; its kind ("weak", "medium", "strong",
    /// "spark") picks the sheet and size. An unknown kind gives a weak spark.
    /// </summary>
    class HitSpak : OneShotEffect
    {
        public static HitSpak Create(Position pos, string kind)
        {
            HitSpak spak = new HitSpak();
            switch (kind)
            {
                case "medium": spak.set("medium", 48, 5); break;
                case "strong": spak.set("strong", 64, 6); break;
                case "spark": spak.set("spark", 16, 4); break;
                default: spak.set("weak", 32, 4); break;
            }
            spak.pos.Copy(pos);
            ObjectFactory.Init(spak);
            return spak;
        }

        private void set(string kind, int size, int numFrames)
        {
            path = "Media/Sprites/Effects/hitspak_" + kind + ".png";
            this.size = size;
            this.numFrames = numFrames;
            ticks = 2;
        }
    }
}
