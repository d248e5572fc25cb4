/*
 * Draw command holding a mask color, black by default, and a list of nested draw calls.
 */
using System.Collections.Generic;

using SteelAssaultCs;

namespace SteelAssaultCs.Graphics.DrawCalls
{
    class ScreenMaskDrawCall : DrawCall
    {
        public RgbColor maskColor = new RgbColor(RgbColor.BLACK);
        public List<DrawCall> calls = new List<DrawCall>();

        public ScreenMaskDrawCall()
        {
        }
    }
}
