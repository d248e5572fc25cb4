/*
 * Plays a 7-frame door-opening animation once, one frame every 5 updates, and then holds the last
 * frame. Its colour component follows the level fade, and it marks itself for deletion once that
 * colour is black. A Persistent marker is added in init.
 */
using System;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine.Objects.Background {
    class ConvergenceElevatorDoor : GameObject {

        [GameObject.Component]
        public RgbColor col = RgbColor.WHITE;

        /// <summary>
        /// Counts 0 to 4 between frames, so frames 0 to 6 take 30 updates in all.
        /// </summary>
        public int ctr;

        public override void init() {
            add(new Renderable {
                depth = 29100,
            });

            add(new Sprite {
                path = ImageManager.GetImage("Scenes/ConvergenceLobby/elevatorOpen.png"),
                width = 48,
                height = 72,
                sheetWidth = 7,
            });

            add(new RenderPipeline(
                new SpriteRenderNode()
            ));

            add<Persistent>();
        }

        public override void update() {

            // Frame 6 is the last, so the counter stops once it is reached.
            if (get<Sprite>().index < 6) {
                ctr++;

                if (ctr == 5) {
                    ctr = 0;
                    get<Sprite>().index++;
                }
            }

            // The colour is recomputed from the level alpha on every update, even after the
            // animation ends.
            col = RgbColor.GetFadeColor(GameManager.Level.alpha);

            // Exact colour equality, so deletion waits until the fade reaches pure black.
            if (col.Equals(RgbColor.BLACK)) {
                add<DeleteFlag>();
            }
        }
    }
}
