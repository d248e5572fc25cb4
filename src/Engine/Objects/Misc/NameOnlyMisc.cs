namespace SteelAssaultCs.Engine.Objects.Misc {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class IKTest : GameObject { }
    class IntertitleTest : GameObject { }
    class MatchUpTest : GameObject { }
    class TaroTrailerTest : GameObject { }
    class TestAnchor : GameObject { }
    class TrailerParts : GameObject { }
}
