using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Enemies
{
    /// <summary>
    /// A soldier (object table name "runningSoldier") that runs toward the player's side and on
    /// past, deleted once well off the view; it dies by RunningSoldierDeath.
    /// </summary>
    class RunningSoldier : GameObject
    {
        private const double SPEED = 2;
        private static readonly Position ORIGIN_PT = new Position(32, 25);

        [Component] public readonly CollisionBox collisionBox = new CollisionBox(24, 11, 16, 37);
        [Component] public readonly Animation anim = new Animation("Animations/runningSoldier.json");
        [Component] public Direction dir = Direction.LEFT;
        [Component] public Velocity vel = new Velocity();

        public override void init_delayed()
        {
            add(new Renderable { depth = Consts.ENEMY_DEPTH });
            add(new Sprite
            {
                spritesheets = new Sprite.Sheet[] {
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/RunningSoldier/run.png", RgbColor.GREEN),
                        columns = 4, numFrames = 8, width = 64, height = 64,
                    },
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Media/Sprites/RunningSoldier/death.png", RgbColor.GREEN),
                        columns = 6, numFrames = 12, width = 64, height = 64,
                    },
                },
                originPt = ORIGIN_PT,
            });
            add(new Shadow());
            add(new Health(1));
            add(new PhysicsFlags { checkCollision = true, applyGravity = true });
            add(new RenderPipeline(new SpriteRenderNode()));
            add(new CanHurtPlayer());
            add(new CanBeHurt
            {
                hurtBhv = new CommonPainBehaviors.AerialKnockback(),
                deathBhv = new RunningSoldierDeath { pistolSoldier = false },
            });

            dir = this.FacePlayerDirection();
            anim.change("run");
            pos.Copy(pos - ORIGIN_PT);
        }

        public override void update()
        {
            if (has<IsHurt>() || has<IsDying>())
            {
                return;
            }
            vel.hspeed = dir == Direction.LEFT ? -SPEED : SPEED;
            if (!GameManager.Camera.onscreen(this, 128))
            {
                add<DeleteFlag>();
            }
        }

        /// <summary>
        /// A shot soldier: it plays its "death" animation while knocked back away from the player,
        /// stops when it lands, blinks from BLINK_TIME and is deleted at DEATH_TIME frames. A pistol
        /// soldier also cries out.
        /// </summary>
        public class RunningSoldierDeath : DeathBehavior
        {
            private const int BLINK_TIME = 60;
            public const int DEATH_TIME = 90;

            public bool pistolSoldier = false;

            private int ctr;

            public override void WhileDying(GameObject obj)
            {
                Velocity vel = obj.get<Velocity>();
                if (ctr == 0)
                {
                    obj.get<Animation>().change("death");
                    vel.hspeed = obj.FacePlayerDirection() == Direction.LEFT ? 1.5 : -1.5;
                    vel.vspeed = -2;
                    if (pistolSoldier)
                    {
                        AudioManager.PlaySound(SoundID.PistolSoldierDeath, true);
                    }
                }
                else if (obj.get<PhysicsFlags>().floorCollision)
                {
                    vel.hspeed = 0;
                }

                ctr++;
                if (ctr == BLINK_TIME)
                {
                    obj.add(new FlashMarker { blink = true, interval = 2 });
                }
                if (ctr >= DEATH_TIME)
                {
                    obj.add<DeleteFlag>();
                }
            }
        }
    }
}
