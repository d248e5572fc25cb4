using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// Base of the short-lived effects: a row of square frames centred on the position the effect
    /// is created at, played once at ticks frames each, after which the effect deletes itself.
    /// </summary>
    abstract class OneShotEffect : GameObject
    {
        protected string path;
        protected int size;
        protected int numFrames;
        protected int ticks = 3;
        protected int startDepth = Consts.SPAKS_DEPTH;

        private int ctr;

        /// <summary>
        /// The depth the effect is drawn at; may be changed after creation.
        /// </summary>
        public int depth
        {
            get { return get<Renderable>().depth; }
            set { get<Renderable>().depth = value; }
        }

        public override void init()
        {
            add(new Renderable { depth = startDepth });
            add(new Sprite
            {
                path = ImageManager.GetImage(path, RgbColor.MAGENTA),
                width = size,
                height = size,
                sheetWidth = numFrames,
            });
            add(new RenderPipeline(new SpriteRenderNode()));

            pos.Copy(pos - get<Sprite>().origin());
        }

        public override void update()
        {
            ctr++;
            if (ctr >= ticks * numFrames)
            {
                add<DeleteFlag>();
                return;
            }
            get<Sprite>().index = ctr / ticks;
        }
    }
}
