namespace SteelAssaultCs.Engine.Objects.Background {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class ElevatorHallLight : GameObject { }
    class RotatingLight : GameObject { }
    class ServerWall : GameObject { }
    class TSBGPlaceholder : GameObject { }
    class TSBillboard : GameObject { }
    class TSParallaxProp : GameObject { }
}
