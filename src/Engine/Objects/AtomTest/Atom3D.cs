/*
 * Places the nucleus at the 3D origin at scale 0.8, and draws it from the second frame of a
 * particle sheet three 64-pixel frames wide.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.AtomTest
{
    /// <summary>
    /// The nucleus the protons orbit, at the 3D origin; ThreeDSystem places its sprite.
    /// </summary>
    class Atom3D : GameObject
    {
        [Component]
        public Position3D pos3D = new Position3D(0, 0, 0);
        [Component]
        public Scale3D scale3D = new Scale3D(0.8);

        public override void init()
        {
            add(new Renderable { depth = 300 });
            add(new Sprite
            {
                path = ImageManager.GetImage("Scenes/AtomTest/particles.png", RgbColor.MAGENTA),
                width = 64,
                height = 64,
                sheetWidth = 3,
                index = 1,
            });
            add(new RenderPipeline(new SpriteRenderNode()));
        }
    }
}
