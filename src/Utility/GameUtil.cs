/*
 * Returns the default adapter's current display-mode size, which is the desktop resolution rather
 * than the game window's size.
 */
using Microsoft.Xna.Framework.Graphics;

namespace SteelAssaultCs.Utility {
    class GameUtil {

        public static int DesktopWidth() {
            return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
        }

        public static int DesktopHeight() {
            return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
        }
    }
}
