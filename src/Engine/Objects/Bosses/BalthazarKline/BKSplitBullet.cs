/*
 * A slowing orb that can hurt the player and leaves a red additive trail. On its 30th update it
 * bursts into a ring of green BKFireballSmall bullets, plays a sound and marks itself for
 * deletion. Its 7-frame sprite cycles every 3 updates.
 */
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Engine.Objects.Enemies;

namespace SteelAssaultCs.Engine.Objects.Bosses.BalthazarKline {
    class BKSplitBullet : GameObject {
        [GameObject.Component]
        public Velocity vel = new Velocity();
        [GameObject.Component]
        public readonly CollisionBox collisionBox = new CollisionBox(11, 11, 8, 8);

        /// <summary>
        /// Speed given to each burst bullet; it can be set after creation, up until the 30th
        /// update.
        /// </summary>
        public double bulletMagnitude = 1.5;
        /// <summary>
        /// Spacing in degrees between burst bullets; 20 gives 18 bullets at 0, 20, up to 340.
        /// </summary>
        public int angleIncrement = 20;

        int animCtr;
        int ctr;

        public override void init() {
            add(new Renderable {
                depth = Consts.BULLET_DEPTH,
            });

            add(new Sprite {
                path = ImageManager.GetImage("Media/Sprites/BalthazarKline/greenOrbBullet.png",
                                             RgbColor.MAGENTA),
                width = 30,
                height = 30,
                sheetWidth = 7,
            });

            add(new RenderPipeline(
                new SpriteRenderNode()
            ));

            add(new CanHurtPlayer());
            add(new MakeTrail {
                color = new RgbColor(192, 0, 0),
                speed = 2,
                timeToLive = 3,
                additive = true,
            });

            // Shifts pos so that the spawn point becomes the sprite origin.
            pos.Copy(pos - get<Sprite>().origin());
        }

        public override void update() {
            // Speed drops 10% per update, so by the burst it is about 4% of the start (0.9^30 ≈
            // 0.042).
            vel.magnitude *= 0.9;

            ctr++;
            if (ctr == 30) {
                // The ring is centred on the orb's centre, not on its top-left pos.
                Position center = ObjectUtil.GetCenter(this);

                for (int i = 0; i < 360; i += angleIncrement) {

                    BKFireballSmall bullet = ObjectFactory.Create<BKFireballSmall>(center);
                    bullet.vel.direction = i;
                    bullet.vel.magnitude = bulletMagnitude;
                    bullet.green = true;
                }

                AudioManager.PlaySound(SoundID.BFClawOpen, true);
                // The rest of this update still runs after the flag is added, so the sprite
                // advances once more.
                add(new DeleteFlag());
            }

            animCtr++;
            if (animCtr % 3 == 0) {
                // Loops through the 7 frames, one every 3 updates.
                get<Sprite>().index = (get<Sprite>().index + 1) % get<Sprite>().sheetWidth;
            }
        }
    }
}
