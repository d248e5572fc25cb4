using SteelAssaultCs.Engine.Components;

namespace SteelAssaultCs.Engine.RenderNodes
{
    /// <summary>
    /// A sprite with its own Renderable, for SpriteListRenderNode.
    /// </summary>
    class RenderSpritePair
    {
        public Renderable renderable;
        public Sprite sprite;

        public RenderSpritePair(Renderable renderable, Sprite sprite)
        {
            this.renderable = renderable;
            this.sprite = sprite;
        }
    }
}
