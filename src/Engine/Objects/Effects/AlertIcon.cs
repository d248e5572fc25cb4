using SteelAssaultCs.Engine.Components;
using SteelAssaultCs.Engine.Markers;
using SteelAssaultCs.Engine.RenderNodes;
using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;

namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// An icon over an object's head: it keeps parentOffset from its parent's centre and deletes
    /// itself after timeToExpiration frames.
    /// </summary>
    class AlertIcon : GameObject
    {
        /// <summary>
        /// Each type is one frame of the icon sheet, in this order.
        /// </summary>
        public enum Type
        {
            QuestionExclamation,
        }

        public Type type = Type.QuestionExclamation;
        public GameObject parent;
        public Position parentOffset = new Position(0, 0);
        public int timeToExpiration = 120;

        public override void init()
        {
            // Hidden until the first update has placed it at its parent.
            add(new Renderable { depth = Consts.ABOVE_PLAYER_DEPTH, visible = false });
            add(new Sprite
            {
                path = ImageManager.GetImage("Media/Sprites/Effects/alert_icon.png", RgbColor.MAGENTA),
                width = 16,
                height = 16,
                sheetWidth = 1,
            });
            add(new RenderPipeline(new SpriteRenderNode()));
        }

        public override void update()
        {
            get<Sprite>().index = (int)type;
            get<Renderable>().visible = true;

            pos.Copy(ObjectUtil.GetCenter(parent) + parentOffset);

            timeToExpiration--;
            if (timeToExpiration <= 0)
            {
                add<DeleteFlag>();
            }
        }
    }
}
