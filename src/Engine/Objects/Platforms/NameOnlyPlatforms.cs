namespace SteelAssaultCs.Engine.Objects.Platforms {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class Bridge : GameObject { }
    class ConveyorBelt : GameObject { }
    class PBBoat : GameObject { }
    class TestMovPlat : GameObject { }
    class TSMovPlat : GameObject { }
    class WaterfallRock : GameObject { }
}
