namespace SteelAssaultCs.Engine
{
    /// <summary>
    /// Light level of a dark scene: lightUp (a hit on the player, an electric attack) brings it to
    /// full, and it fades back to dark over FADE_FRAMES frames.
    /// </summary>
    static class JourneyIntoDarkSystem
    {
        public const int FADE_FRAMES = 30;

        /// <summary>
        /// 0 is dark, 1 is fully lit.
        /// </summary>
        public static double light = 0;

        public static void lightUp()
        {
            light = 1;
        }

        public static void update()
        {
            light -= 1.0 / FADE_FRAMES;
            if (light < 0)
            {
                light = 0;
            }
        }
    }
}
