namespace SteelAssaultCs.Engine.Objects.Effects {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class DripSurface : GameObject { }
    class ElectricField : GameObject { }
    class RainEffect : GameObject { }
    class RainSurface : GameObject { }
    class SteamVent : GameObject { }
    class WaterfallBaseSplash : GameObject { }
    class WaterfallEffect : GameObject { }
    class WaterFlow : GameObject { }
}
