using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Enemies.CommonPainBehaviors;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Minibosses.MastodonRiver
{
    /// <summary>
    /// The river mastodon's head: it rides at the front of its body, lifts out of the water at the
    /// body's headSpeed, hurts the player on contact, and is the part the player can hurt; at half
    /// its health the body submerges, and when its health runs out the body sinks.
    /// </summary>
    class MRHead : GameObject
    {
        /// <summary>
        /// Top-left of the raised head relative to the body's top-left: at the left (front) end,
        /// above the body's back.
        /// </summary>
        public static readonly Position OFFSET = new Position(-28, -24);

        /// <summary>
        /// How far below its raised place the head starts, tucked under the water.
        /// </summary>
        private const int LOWERED = 40;

        private const int MAX_HEALTH = 16;

        [Component]
        public readonly CollisionBox collisionBox = new CollisionBox(4, 6, 40, 30);

        [Component]
        public readonly Health health = new Health(MAX_HEALTH);

        public MRBase baseObj;

        private double lowered = LOWERED;

        private bool submerged;

        public override void init()
        {
            add(new Renderable { depth = 299 });
            add(new Sprite
            {
                spritesheets =
                {
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/MastodonPhase2/head.png", RgbColor.GREEN),
                        columns = 1,
                        numFrames = 1,
                        width = 48,
                        height = 40
                    }
                },
            });
            add(new RenderPipeline(new RenderNodes.SpriteRenderNode()));
            add(new CanHurtPlayer());
            // deathBhv is null: the body's Sinking state plays the death.
            add(new CanBeHurt
            {
                hurtBhv = new FlashWhiteAndShake { numFlashes = 3, maintainVelocity = true },
                deathBhv = null,
            });
        }

        public override void update()
        {
            if (baseObj.has<DeleteFlag>())
            {
                add(new DeleteFlag());
                return;
            }

            if (health.amt <= 0 && !has<IsDying>())
            {
                add(new IsDying());
                remove<CanHurtPlayer>();
                baseObj.sink();
            }
            else if (!submerged && health.amt > 0 && health.amt <= MAX_HEALTH / 2)
            {
                // Half its health gone, the body goes under until the hazard resurfaces it.
                submerged = true;
                baseObj.submerge();
            }

            // headSpeed is 0 until the body has risen, so the head stays under water until then.
            lowered -= baseObj.headSpeed;
            if (lowered < 0)
            {
                lowered = 0;
            }
            pos.Copy(baseObj.pos + OFFSET + new Position(0, lowered));
        }

        /// <summary>
        /// Tucks the head back under the water, from where it lifts out again at headSpeed.
        /// </summary>
        public void riseUp()
        {
            lowered = LOWERED;
        }
    }
}
