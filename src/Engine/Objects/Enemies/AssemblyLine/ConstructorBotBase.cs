using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Enemies.AssemblyLine
{
    /// <summary>
    /// The flying body of a constructor bot, placed by its centre. It is drawn as two sprites on
    /// matching sheets: farSprite (the Sprite component, which the animation drives) at the bot's
    /// depth, behind a carried part, and nearSprite (the claw's front) in front of it. It moves by
    /// its velocity alone; it can be hurt and explodes when killed.
    /// </summary>
    class ConstructorBotBase : GameObject
    {
        private const int MAX_HEALTH = 4;
        private static readonly Position ORIGIN_PT = new Position(32, 24);
        private static readonly Position CLAW_OFFSET = new Position(32, 56);

        [Component] public readonly CollisionBox collisionBox = new CollisionBox(16, 8, 32, 32);
        [Component] public readonly Animation anim = new Animation("Animations/constructorBot.json");
        [Component] public Direction dir = Direction.LEFT;
        [Component] public Velocity vel = new Velocity();

        public Sprite farSprite;
        public Sprite nearSprite;

        public override void init()
        {
            Renderable far = new Renderable { depth = Consts.ENEMY_DEPTH };
            add(far);
            farSprite = sheet("Media/Sprites/AssemblyLineBot/constructor_far.png");
            nearSprite = sheet("Media/Sprites/AssemblyLineBot/constructor_near.png");
            add(farSprite);
            add(new RenderSpriteList
            {
                new RenderSpritePair(far, farSprite),
                // Carried parts sit at the bot's depth - 1, so the claw's front goes before them.
                new RenderSpritePair(new Renderable { depth = Consts.ENEMY_DEPTH - 2 }, nearSprite),
            });
            add(new RenderPipeline(new SpriteListRenderNode()));

            add(new Health(MAX_HEALTH));
            add(new CanHurtPlayer());
            add(new CanBeHurt
            {
                hurtBhv = new FlashWhiteAndShake { numFlashes = 2, maintainVelocity = true },
                deathBhv = new RandomExplosions { explosionInterval = 10, timeToLive = 40 },
            });

            pos.Copy(pos - ORIGIN_PT);
        }

        /// <summary>
        /// Where the claw holds a part, from the bot's position.
        /// </summary>
        public Position getClawOffset()
        {
            return new Position(CLAW_OFFSET);
        }

        private static Sprite sheet(string path)
        {
            return new Sprite
            {
                spritesheets = {
                    new Sprite.Sheet {
                        path = ImageManager.GetImage(path, RgbColor.GREEN),
                        columns = 4, numFrames = 8, width = 64, height = 64,
                    },
                },
                originPt = ORIGIN_PT,
            };
        }
    }
}
