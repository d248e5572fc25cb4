using System.Collections.Generic;

using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.RenderNodes
{
    /// <summary>
    /// One step of an object's RenderPipeline: adds the object's draw calls to ret.
    /// </summary>
    abstract class RenderNode
    {
        public abstract void draw(ICollection<DrawCall> ret, GameObject obj);
    }
}
