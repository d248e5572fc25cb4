using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Subweapons
{
    /// <summary>
    /// A shield around the player. DamageSystem lets it take the player's hits, one point of
    /// health each, marking it IsHurt; it blinks for HURT_TIME frames before it can take another,
    /// and is gone when its health is.
    /// </summary>
    class Shield : GameObject
    {
        private const int HURT_TIME = 30;

        [Component]
        public Health health = new Health(3);

        private int hurtCtr;

        public override void init()
        {
            add(new Renderable { depth = Consts.ABOVE_PLAYER_DEPTH });
            add(new Sprite
            {
                path = ImageManager.GetImage("Media/Sprites/Subweapons/shield.png", RgbColor.MAGENTA),
                width = 48,
                height = 48,
            });
            add(new RenderPipeline(new SpriteRenderNode()));
        }

        public override void update()
        {
            pos.Copy(ObjectUtil.GetPlayerCtr() - get<Sprite>().origin());

            if (health.amt <= 0)
            {
                add<DeleteFlag>();
                return;
            }

            if (has<IsHurt>())
            {
                hurtCtr++;
                get<Renderable>().visible = hurtCtr % 4 < 2;
                if (hurtCtr >= HURT_TIME)
                {
                    hurtCtr = 0;
                    get<Renderable>().visible = true;
                    remove<IsHurt>();
                }
            }
        }
    }
}
