using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Bosses.ScorchCentipede
{
    /// <summary>
    /// A target mark that slides toward the player, or toward posOverride when that is set, and
    /// stays where it is once locked.
    /// </summary>
    class SCCrosshair : GameObject
    {
        private static readonly Position ORIGIN_PT = new Position(16, 16);

        public bool locked = false;

        public Position posOverride;

        public override void init()
        {
            add(new Renderable { depth = 100 });
            add(new Sprite
            {
                path = ImageManager.GetImage("Media/Sprites/ScorchCentipede/crosshair.png", RgbColor.MAGENTA),
                width = 32,
                height = 32,
                sheetWidth = 1,
                originPt = ORIGIN_PT,
            });
            add(new RenderPipeline(new RenderNodes.SpriteRenderNode()));
        }

        /// <summary>
        /// The creator sets posOverride after Create, so the first placement waits until here.
        /// </summary>
        public override void init_delayed()
        {
            pos.Copy(target() - ORIGIN_PT);
        }

        public override void update()
        {
            if (locked)
            {
                return;
            }
            // Closes a quarter of the remaining distance each frame.
            pos.Copy(pos + (target() - ORIGIN_PT - pos) * 0.25);
        }

        private Position target() => posOverride ?? ObjectUtil.GetPlayerCtr();
    }
}
