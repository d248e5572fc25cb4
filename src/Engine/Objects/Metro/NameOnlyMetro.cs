namespace SteelAssaultCs.Engine.Objects.Metro {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class MetroLightbeam : GameObject { }
    class MetroSign : GameObject { }
    class MetroTrain : GameObject { }
}
