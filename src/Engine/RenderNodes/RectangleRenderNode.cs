using System.Collections.Generic;

using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.RenderNodes
{
    /// <summary>
    /// Outlines bbox, relative to the object's position, in white, minus the camera view, at the
    /// Renderable's depth (nothing when hidden).
    /// </summary>
    class RectangleRenderNode : RenderNode
    {
        public BoundingBox bbox;

        public override void draw(ICollection<DrawCall> ret, GameObject obj)
        {
            if (!obj.tryGet<Renderable>(out var renderable) || !renderable.visible)
            {
                return;
            }
            ret.Add(new RectangleDrawCall
            {
                rect = bbox + obj.pos - GameManager.Camera.view.pos,
                depth = renderable.depth,
            });
        }
    }
}
