/*
 * Shows one of six animated screen images, chosen by the "idx" attribute. The six sheets are
 * listed in one Sprite, and update selects a frame as screenIdx * 10 + animIdx. animIdx steps
 * through 10 frames on the global counter, so every screen advances on the same ticks.
 * NoFadeWithLevel is added alongside the pipeline.
 */
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine.Objects.Background {
    class ComputerScreen : GameObject {

        /// <summary>
        /// Starts at 0 for each instance, so screens spawned at different times can be out of phase
        /// even though they step on the same ticks.
        /// </summary>
        int animIdx;
        /// <summary>
        /// Defaults to 0, the first sheet; with six sheets of 10 frames, values 0 to 5 line up with
        /// the list order.
        /// </summary>
        int screenIdx;

        public override void init() {
            add(new Renderable {
                depth = 29998,
            });

            // This colour key is passed with every sheet.
            RgbColor color = new RgbColor(92, 25, 103);

            add(new Sprite {

                spritesheets = {
                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Scenes/JourneyIntoDark/screens_a.png", color),
                        columns = 10,
                        numFrames = 10,
                        width = 64,
                        height = 64,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Scenes/JourneyIntoDark/screens_b.png", color),
                        columns = 10,
                        numFrames = 10,
                        width = 80,
                        height = 64,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Scenes/JourneyIntoDark/screens_c.png", color),
                        columns = 10,
                        numFrames = 10,
                        width = 80,
                        height = 64,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Scenes/JourneyIntoDark/screens_d.png", color),
                        columns = 10,
                        numFrames = 10,
                        width = 32,
                        height = 32,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Scenes/JourneyIntoDark/screens_e.png", color),
                        columns = 10,
                        numFrames = 10,
                        width = 32,
                        height = 32,
                    },

                    new Sprite.Sheet {
                        path = ImageManager.GetImage("Scenes/JourneyIntoDark/screens_f.png", color),
                        columns = 10,
                        numFrames = 10,
                        width = 16,
                        height = 16,
                    },
                },
            });

            add(new RenderPipeline(
                new SpriteRenderNode()
            ));

            add(new NoFadeWithLevel());

            if (attributes.ContainsKey("idx")) {
                // int.Parse throws if the attribute is not an integer.
                screenIdx = int.Parse(attributes["idx"]);
            }
        }

        public override void update() {
            // Steps every 6 global ticks, so the 10-frame loop takes 60 ticks.
            if (GameManager.UniversalCounter % 6 == 0) {
                animIdx = (animIdx + 1) % 10;
            }

            // For example, screenIdx 3 with animIdx 4 gives index 34, the fifth frame of the
            // fourth sheet.
            get<Sprite>().index = screenIdx * 10 + animIdx;
        }
    }
}
