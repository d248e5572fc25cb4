using System;
using System.Collections.Generic;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// A body of water (object table name "waterEffect") whose surface, waterLine, is the y it is
    /// placed at; it tints the view below that line blue, in front of enemies.
    /// </summary>
    class WaterEffect : GameObject
    {
        public double waterLine;

        public override void init()
        {
            waterLine = y;
            add(new RenderPipeline(new CustomRenderNode(draw)));
        }

        public void draw(ICollection<DrawCall> ret)
        {
            // Screen coordinates: from the surface to the bottom of the view.
            int top = (int)Math.Max(0, waterLine - GameManager.Camera.view.y);
            if (top >= Consts.VIEW_HEIGHT)
            {
                return;
            }
            ret.Add(new RectangleDrawCall
            {
                rect = new Rectangle(0, top, Consts.VIEW_WIDTH, Consts.VIEW_HEIGHT - top),
                color = new RgbColor(32, 96, 192, 128),
                filled = true,
                depth = Consts.ENEMY_DEPTH - 5,
            });
        }
    }
}
