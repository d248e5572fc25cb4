/*
 * A 32-pixel, six-frame water splash, drawn in front of enemies.
 */
namespace SteelAssaultCs.Engine.Objects.Effects
{
    /// <summary>
    /// A splash of water.
    /// </summary>
    class SplashEffect : OneShotEffect
    {
        public SplashEffect()
        {
            path = "Media/Sprites/Effects/splash.png";
            size = 32;
            // At the default three ticks a frame, it lasts 18 frames.
            numFrames = 6;
            startDepth = Consts.ENEMY_DEPTH - 10;
        }
    }
}
