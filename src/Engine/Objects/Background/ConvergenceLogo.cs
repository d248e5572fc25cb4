/*
 * Shows an 11-frame logo as stacked sprites. Frame 0 always stays visible, and one of frames 1 to
 * 10 blinks at a time. Every UPDATE_RATE updates, all of frames 1 to 10 are hidden and a new
 * blinking frame is picked at random.
 */
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine.Objects.Background {
    class ConvergenceLogo : GameObject {

        public const int UPDATE_RATE = 30;

        /// <summary>
        /// Index of the blinking frame; it stays between 1 and 10 because frame 0 is never chosen.
        /// </summary>
        public int currLetter = 1;
        public int updateCtr;

        [GameObject.Component]
        public readonly RenderSpriteList renderSprites = new RenderSpriteList();

        public override void init() {

            // Eleven pairs share one texture, and each shows the frame matching its index.
            for (int i = 0; i < 11; i++) {
                Renderable r = new Renderable() {
                    depth = 29986,
                };

                Sprite s = new Sprite {
                    path = ImageManager.GetImage("Scenes/WashingtonDC/convergenceLogo.png", RgbColor.WHITE),
                    width = 240,
                    height = 48,
                    sheetWidth = 1,
                };

                if (i > 0) {
                    r.visible = false;
                }

                s.index = i;

                renderSprites.Add(new RenderSpritePair(r, s));
            }

            add(new RenderPipeline(
                new SpriteListRenderNode()
            ));
        }

        public override void update() {
            // Over the 30-update cycle the frame is shown for updates 6 to 11 and 18 to 23, and
            // hidden in the other 6-update blocks.
            renderSprites[currLetter].renderable.visible = ((updateCtr / 6) % 2) != 0;

            updateCtr = (updateCtr + 1) % UPDATE_RATE;

            if (updateCtr == 0) {

                // unlight all letters
                for (int i = 1; i < 11; i++) {
                    renderSprites[i].renderable.visible = false;
                }

                // Checks frames 1 to 10 in order, skipping the current one, and takes the first
                // that passes a 1-in-4 roll, which favours lower indices. If all nine rolls fail,
                // a chance of about 7.5%, the same frame blinks again.
                for (int i = 1; i < 11; i++) {

                    if (i != currLetter) {
                        bool switchCond = Game.RNG.NextDouble() <= 1 / 4.0;

                        if (switchCond) {
                            currLetter = i;
                            break;
                        }
                    }
                }
            }
        }
    }
}
