/*
 * Drives a light mask through a 180-update flicker cycle. When the light is on screen, a spark
 * sound plays at the start of each cycle. The "counter" attribute sets the starting phase so that
 * lights can flicker out of step.
 */
using SteelAssaultCs.Audio;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;

namespace SteelAssaultCs.Engine.Objects.Background {
    class ConvergenceCeilingLight : GameObject {

        [GameObject.Component]
        public GameShader shader = ShaderUtil.ConvergenceCeilingLight;

        /// <summary>
        /// Default 12 starts the light already in its steady-on stretch, so the first spark and
        /// flicker are skipped.
        /// </summary>
        int counter = 12;

        public override void init() {

            if (attributes.ContainsKey("counter")) {
                counter = int.Parse(attributes["counter"]);
            }

            add(new Renderable {
                depth = 125,
            });

            add(new Sprite {
                path = ImageManager.GetImage("Scenes/ConvergenceLobby/lightMask.png"),
                width = 128,
                height = 160,
                sheetWidth = 1,
            });

            add(new RenderPipeline(
                new SpriteRenderNode()
            ));

            // Shifts the mask 32 px left of its placed position.
            pos.x -= 8 * 4;
        }

        public override void update() {

            // The counter is 0 only just after it wraps from 179, so the sound marks the start of
            // each cycle.
            if (counter == 0 && GameManager.Camera.onscreen(this)) {
                AudioManager.PlaySound(SoundID.LightSpark, true);
            }

            counter++;

            // Counter 1 to 5 is visible and 6 to 11 hidden, then 12 to 89 is steady on.
            if (counter < 12) {
                get<Renderable>().visible = (counter / 6) % 2 == 0;
            }

            else if (counter < 12 + 78) {
                get<Renderable>().visible = true;
            }

            else if (counter < 12 + 78 + 18){
                // Counter 90 to 95 is hidden, 96 to 101 visible and 102 to 107 hidden, using the
                // same divide-by-6 test.
                get<Renderable>().visible = (counter / 6) % 2 == 0;
            }

            else if (counter < 12 + 78 + 18 + 12) {
                // Counter 108 to 119 is dark; 120 to 179 hits no branch and keeps this hidden
                // state until the wrap.
                get<Renderable>().visible = false;
            }

            // Wraps 180 back to 0, which triggers the sound on the next update.
            counter %= 180;
        }
    }
}
