/*
 * Places a cloud sprite chosen by type. Its setup runs in init_delayed, where type is read to pick
 * the frame and to offset pos by the sprite origin. Each update, it moves opposite the first
 * GlassElevatorEvent's fakeCameraVel, scaled per type. It marks itself for deletion once it is
 * more than 320 px off screen.
 */
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.Objects.Events;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Background {
    class GlassElevatorCloud : GameObject {

        [GameObject.Component]
        public GfxBlendMode blendMode;

        [GameObject.Component]
        public readonly Velocity vel = new Velocity();

        [GameObject.Component]
        public RgbColor color = new RgbColor(255, 255, 255, 224);

        /// <summary>
        /// Selects both the sheet frame and the speed factor, so it must stay in 0 to 7 for
        /// TYPE_MULTS and the 8 frames.
        /// </summary>
        public int type;

        public override void init_delayed() {
            add(new Renderable());

            add(new Sprite {
                spritesheets = {
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Scenes/GlassElevator/clouds.png",
                                                     RgbColor.GREEN),
                        columns = 1,
                        numFrames = 8,
                        width = 272,
                        height = 64
                    },
                },
            });

            add(new RenderPipeline(
                new SpriteRenderNode()
            ));

            get<Sprite>().index = type;
            // Moves pos so that the placed point becomes the sprite's origin.
            pos.Copy(pos - get<Sprite>().origin());

            // A coin flip puts the cloud at one of two fixed depths, 39936 or 40064.
            if (Game.RNG.Next() % 2 == 0) {
                get<Renderable>().depth = 39936;
            }

            else {
                get<Renderable>().depth = 40064;
            }
        }

        /// <summary>
        /// Types 0 to 7 hold factors from 2 down to 0.6.
        /// </summary>
        double[] TYPE_MULTS = new double[] {
            2, 1.5, 1.25, 1.0, 0.9, 0.8, 0.7, 0.6,
        };

        public override void update() {
            GlassElevatorEvent evt = ObjectFactory.Objs.First<GlassElevatorEvent>();
            if (evt != null) {
                // Type 0 moves at -6 times the event velocity and type 3 at -3 times; with no
                // event present, the last velocity is kept.
                vel.Copy(-TYPE_MULTS[type] * evt.fakeCameraVel * 3);
            }

            // A margin of 20 blocks of 16, which is 320 px.
            if (!GameManager.Camera.onscreen(this, 20 * 16)) {
                add<DeleteFlag>();
            }
        }
    }
}
