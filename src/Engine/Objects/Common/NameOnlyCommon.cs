namespace SteelAssaultCs.Engine.Objects.Common {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class ElectricFence : GameObject { }
    class HarmArea : GameObject { }
    class PowerupBox : GameObject { }
    class VerletRope : GameObject { }
}
