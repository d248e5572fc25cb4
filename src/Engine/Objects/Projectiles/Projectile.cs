using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Projectiles
{
    /// <summary>
    /// Base of the projectiles: a looping row of square frames centred on where the projectile is
    /// created, a collision box of the middle half of the frame, movement by vel alone, and
    /// deletion once it is more than 32 pixels off the view.
    /// </summary>
    abstract class Projectile : GameObject
    {
        [Component]
        public Velocity vel = new Velocity();

        protected string path;
        protected int size = 8;
        protected int numFrames = 1;
        protected int ticks = 4;
        protected int startDepth = Consts.BULLET_DEPTH;
        protected int ctr;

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
            add(new CollisionBox(size / 4, size / 4, size / 2, size / 2));

            pos.Copy(pos - get<Sprite>().origin());
        }

        public override void update()
        {
            ctr++;
            get<Sprite>().index = ctr / ticks % numFrames;

            if (!GameManager.Camera.onscreen(this, 32))
            {
                add<DeleteFlag>();
            }
        }
    }
}
