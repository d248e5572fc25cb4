using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Utility;

namespace SteelAssaultCs.Engine.Objects.Projectiles
{
    /// <summary>
    /// One flame of a fire spreading along a floor, made by Fireball.CreateSpreadingFlame: it
    /// flickers while charging, then burns (hurting the player) for BURN_TIME frames, lighting
    /// its successor spreadChargeFrames after it ignites.
    /// </summary>
    class SpreadingFlame : GameObject
    {
        private const int SIZE = 16;
        private const int BURN_TIME = 40;

        public int direction;
        public int chargeFrames;
        public int spreadChargeFrames;
        public bool clockwise;

        private int ctr;

        public override void init()
        {
            add(new Renderable { depth = Consts.BULLET_DEPTH });
            add(new Sprite
            {
                path = ImageManager.GetImage("Media/Sprites/Projectiles/spreadingFlame.png", RgbColor.MAGENTA),
                width = SIZE,
                height = SIZE,
                sheetWidth = 4,
                flipX = clockwise,
            });
            add(new RenderPipeline(new SpriteRenderNode()));
            add(new CollisionBox(4, 4, SIZE - 8, SIZE - 4));

            // The flame stands on the given point.
            pos.Copy(pos - new Position(SIZE / 2, SIZE));
        }

        public override void update()
        {
            get<Sprite>().index = ctr / 3 % 4;
            get<Renderable>().visible = ctr >= chargeFrames || ctr % 2 == 0;

            if (ctr == chargeFrames)
            {
                add(new CanHurtPlayer());
            }

            if (ctr == chargeFrames + spreadChargeFrames)
            {
                Position next = pos + new Position(SIZE / 2, SIZE) + Position.fromAngleDeg(direction) * SIZE;
                if (onFloor(next) && GameManager.Camera.onscreen(next, SIZE))
                {
                    Fireball.CreateSpreadingFlame(next, direction, chargeFrames, spreadChargeFrames, clockwise);
                }
            }

            if (ctr == chargeFrames + BURN_TIME)
            {
                add<DeleteFlag>();
            }
            ctr++;
        }

        /// <summary>
        /// A surface within 8 pixels below the point (searched from 4 pixels above it).
        /// </summary>
        private static bool onFloor(Position p)
        {
            Raycast.Result res = Raycast.execute(new Ray(p - new Position(0, 4), MathUtil.DegToRad(90)), GameManager.GetCollideables());
            return res != null && res.dist <= 12;
        }
    }
}
