using System.Collections.Generic;

namespace SteelAssaultCs.Engine.RenderNodes
{
    /// <summary>
    /// The sprites SpriteListRenderNode draws, in order; an object holds it as a component.
    /// </summary>
    class RenderSpriteList : List<RenderSpritePair>
    {
    }
}
