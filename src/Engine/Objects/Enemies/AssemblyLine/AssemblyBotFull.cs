using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Enemies.AssemblyLine
{
    /// <summary>
    /// The robot a constructor bot builds from two parts. It hangs from parentBot's claw just in
    /// front of it, and falls once the constructor is gone; it can be hurt, and explodes and is
    /// deleted when killed (which sets its constructor looking for parts again).
    /// </summary>
    class AssemblyBotFull : GameObject
    {
        private const int MAX_HEALTH = 4;
        private static readonly Position ORIGIN_PT = new Position(20, 4);

        [Component] public readonly CollisionBox collisionBox = new CollisionBox(8, 4, 25, 52);
        [Component] public Velocity vel = new Velocity();

        public ConstructorBot parentBot = null;

        public override void init()
        {
            // Hidden until the first update has hung it on its claw.
            add(new Renderable { depth = Consts.ENEMY_DEPTH, visible = false });
            add(new Sprite
            {
                path = ImageManager.GetImage("Media/Sprites/AssemblyLineBot/placeholder_full.png", RgbColor.GREEN),
                width = 41,
                height = 60,
                originPt = ORIGIN_PT,
            });
            add(new RenderPipeline(new SpriteRenderNode()));
            add(new Health(MAX_HEALTH));
            add(new CanHurtPlayer());
            add(new CanBeHurt
            {
                hurtBhv = new FlashWhiteAndShake { numFlashes = 2, maintainVelocity = true },
                deathBhv = new RandomExplosions { explosionInterval = 10, timeToLive = 40 },
            });
        }

        public override void update()
        {
            get<Renderable>().visible = true;
            if (parentBot != null && (parentBot.has<DeleteFlag>() || parentBot.has<IsDying>()))
            {
                parentBot = null;
                add(new PhysicsFlags { applyGravity = true, checkCollision = true });
            }

            if (parentBot != null && !has<IsDying>())
            {
                pos.Copy(parentBot.pos + parentBot.getClawOffset() - get<Sprite>().origin());
                get<Renderable>().depth = parentBot.get<Renderable>().depth - 1;
            }
        }
    }
}
