using Microsoft.Xna.Framework.Graphics;

namespace SteelAssaultCs.Graphics
{
    /// <summary>
    /// A shader a draw call (or the whole frame) is drawn through; backing is the Effect handed to
    /// SpriteBatch.Begin.
    /// </summary>
    class GameShader
    {
        public Effect backing;

        public GameShader(Effect backing)
        {
            this.backing = backing;
        }
    }
}
