using System.Collections.Generic;

using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.RenderNodes
{
    /// <summary>
    /// Draws every sprite of the object's RenderSpriteList as SpriteRenderNode draws one, each at
    /// its own Renderable's depth and visibility.
    /// </summary>
    class SpriteListRenderNode : RenderNode
    {
        public override void draw(ICollection<DrawCall> ret, GameObject obj)
        {
            if (!obj.tryGet<RenderSpriteList>(out var list))
            {
                return;
            }
            SpriteRenderNode.Look(obj, out var blendMode, out var color, out var shader);
            foreach (RenderSpritePair pair in list)
            {
                SpriteRenderNode.generateDrawCalls(ret, obj, pair.renderable, pair.sprite, blendMode, color, shader, pair.renderable.depth, false);
            }
        }
    }
}
