using System;
using System.Collections.Generic;

using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.RenderNodes
{
    /// <summary>
    /// Hands drawing to the object's own draw method. Its calls are used as given: screen
    /// coordinates, no camera offset, and no Renderable check (the method decides).
    /// </summary>
    class CustomRenderNode : RenderNode
    {
        private readonly Action<ICollection<DrawCall>> drawMethod;

        public CustomRenderNode(Action<ICollection<DrawCall>> draw)
        {
            this.drawMethod = draw;
        }

        public override void draw(ICollection<DrawCall> ret, GameObject obj)
        {
            drawMethod(ret);
        }
    }
}
