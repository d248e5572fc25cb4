/*
 * Draws an animated reactor structure and a faded mirror image of it through a custom draw
 * callback. The frame comes from the global counter rather than from per-object state, so every
 * instance shows the same frame.
 */
using System.Collections.Generic;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.Objects.Background {
    class Boss3ReactorCore : GameObject {
        [GameObject.Component]
        public Renderable renderInfo = new Renderable {
            depth = Consts.FG_DEPTH + 20,
        };

        /// <summary>
        /// Advances one frame every 6 ticks over 16 frames, a 96-tick loop; for example, counter
        /// 130 gives 21 % 16 = 5, which draws from x = 880 on the sheet.
        /// </summary>
        public int frm =>
            (GameManager.UniversalCounter / 6) % 16;

        public override void init() {
            add(new RenderPipeline(
                new CustomRenderNode(draw)
            ));
        }

        public void draw(ICollection<DrawCall> ret) {
            Position cameraOffset = GameManager.Camera.screenshakeOffset;
            TexturedDrawCall dc = new TexturedDrawCall {
                texture = ImageManager.GetImage("Scenes/Boss3/core_structure.png", RgbColor.GREEN),
                depth = renderInfo.depth,
                area = new Rectangle(frm * 176, 0, 176, 168),
                pos = new Position(pos.x + cameraOffset.x, 0 + cameraOffset.y),
            };
            ret.Add(dc);

            // The copy keeps the texture, frame and x, then takes its frame from the row 144 px
            // lower, flips it, and draws it at y 162 at half alpha with additive blending.
            TexturedDrawCall reflection = new TexturedDrawCall(dc);
            reflection.flipY = true;
            reflection.pos.y = 162;
            reflection.area.y += 144;
            reflection.depth = 29980;
            reflection.color = new RgbColor(255, 255, 255, 127);
            reflection.blendMode = GfxBlendMode.ADD;
            ret.Add(reflection);
        }
    }
}
