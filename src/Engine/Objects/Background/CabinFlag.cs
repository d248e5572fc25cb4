/*
 * Loops a 10-frame flag sprite using the object's own counter, moving one frame every sixth
 * update, so a full loop takes 60 updates.
 */
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine.Objects.Background {
    class CabinFlag : GameObject {
        int ctr;

        public override void init() {
            add(new Renderable {
                depth = 29998,
            });

            add(new Sprite {
                path = ImageManager.GetImage("Scenes/PotomacForest/cabin_flag.png", RgbColor.MAGENTA),
                width = 32,
                height = 80,
                sheetWidth = 10,
            });

            add(new RenderPipeline(
                new SpriteRenderNode()
            ));
        }

        public override void update() {
            ctr++;

            // Twice the fire's interval, so the flag waves at half that rate.
            if (ctr % 6 == 0) {
                int currentIdx = get<Sprite>().index;
                // Wraps from frame 9 back to frame 0.
                int nextIdx = (currentIdx + 1) % 10;

                get<Sprite>().index = nextIdx;
            }
        }
    }
}
