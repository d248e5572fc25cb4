using SteelAssaultCs.Graphics.DrawCalls;

namespace SteelAssaultCs.Engine.Systems
{
    /// <summary>
    /// The hook for lightning flashes that light up every object's draw call. Nothing in the game
    /// starts a strike, so there is no flash to apply: update and processObjectCall leave the
    /// frame as it is. manualDisable is the switch a fight sets to keep lightning off for good.
    /// </summary>
    static class LightningSystem
    {
        public static bool manualDisable = false;

        public static void update() { }

        public static void processObjectCall(DrawCall call) { }
    }
}
