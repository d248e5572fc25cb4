/*
 * Shows one of two billboard images, chosen by the "image" attribute, and starts its "default"
 * animation. A missing or unknown value only logs a warning and adds no Sprite, but the
 * renderable, the pipeline and the animation change still go ahead.
 */
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine.Objects.Background {
    class Billboard : GameObject {

        [GameObject.Component]
        public readonly Animation anim = new Animation("Animations/billboards.json");

        public override void init() {
            add(new Renderable {
                depth = 30014,
            });

            // Values other than "smithsonian" and "physics" fall through to the warning below.
            if (attributes.ContainsKey("image")) {
                if (attributes["image"] == "smithsonian") {
                    // Each image sheet holds 2 frames, and the two sheets use different frame
                    // sizes.
                    add(new Sprite {
                        path = ImageManager.GetImage("Scenes/WashingtonDC/billboard_smithsonian.png", RgbColor.WHITE),
                        width = 205,
                        height = 160,
                        sheetWidth = 2,
                    });
                }

                else if (attributes["image"] == "physics") {
                    add(new Sprite {
                        path = ImageManager.GetImage("Scenes/WashingtonDC/billboard_physics.png", RgbColor.WHITE),
                        width = 200,
                        height = 152,
                        sheetWidth = 2,
                    });
                }

                else {
                    Logger.Warning("[Billboard] has invalid image field!");
                }
            }

            else {
                Logger.Warning("[Billboard] initialized without image field!");
            }

            add(new RenderPipeline(
                new SpriteRenderNode()
            ));

            // Called after the sprite and pipeline are added, so it runs even when no sprite was
            // added.
            anim.change("default");
        }
    }
}
