namespace SteelAssaultCs.Engine.Components
{
    /// <summary>
    /// The shake settings Camera.shake takes: how far the view jumps, how fast that dies down, or
    /// a named preset.
    /// </summary>
    static class Screenshake
    {
        public enum Strength
        {
            MASSIVE,
            LARGE,
            MEDIUM,
            SMALL,
            PUNY,
        }

        public enum Decay
        {
            FAST,
            MEDIUM,
            SLOW,
            LINGERING,
        }

        public enum Preset
        {
            EXPLOSION,
            IMPACT,
        }
    }
}
