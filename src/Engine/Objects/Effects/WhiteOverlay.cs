using System.Collections.Generic;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// A white flash over the whole screen. FADE_IN turns it opaque over fadeTime frames;
    /// fadeOut(n) clears it over n frames and then deletes it.
    /// </summary>
    class WhiteOverlay : GameObject
    {
        public enum Mode
        {
            FADE_IN,
            FADE_OUT,
        }

        public Mode mode = Mode.FADE_IN;
        public int fadeTime = 60;
        /// <summary>
        /// GameManager sets it to -1; the overlay ends through fadeOut alone.
        /// </summary>
        public int timeToLive = -1;
        public double alpha = 0;

        public override void init()
        {
            add(new RenderPipeline(new CustomRenderNode(draw)));
        }

        public override void update()
        {
            if (mode == Mode.FADE_IN)
            {
                alpha += 1.0 / fadeTime;
                // Steps of 1/fadeTime may sum to just under 1; callers wait for alpha >= 1.
                if (alpha > 1 - 1e-9)
                {
                    alpha = 1;
                }
            }
            else
            {
                alpha -= 1.0 / fadeTime;
                if (alpha < 1e-9)
                {
                    alpha = 0;
                    add<DeleteFlag>();
                }
            }
        }

        public void fadeOut(int frames)
        {
            mode = Mode.FADE_OUT;
            fadeTime = frames;
        }

        public void draw(ICollection<DrawCall> ret)
        {
            // Screen coordinates, in front of the HUD and text (only the pause layer is nearer).
            ret.Add(new RectangleDrawCall
            {
                rect = new Rectangle(0, 0, Consts.VIEW_WIDTH, Consts.VIEW_HEIGHT),
                color = new RgbColor(RgbColor.WHITE) { a = (byte)System.Math.Round(alpha * 255) },
                filled = true,
                depth = Consts.PAUSE_DEPTH + 1,
            });
        }
    }
}
