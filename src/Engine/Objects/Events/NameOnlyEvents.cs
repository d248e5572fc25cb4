/*
 * Declares empty GameObject subclasses that add no fields, components or overrides, so each one
 * does only what the base GameObject does.
 */
namespace SteelAssaultCs.Engine.Objects.Events {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class AssemblyLineEvent : GameObject { }
    /// <summary>
    /// Each class has no access modifier, so it is internal and only this assembly can name it.
    /// Deriving from GameObject still lets it be created like any other object.
    /// </summary>
    class Boss1TestEvent : GameObject { }
    class Boss2SkydivingEvent : GameObject { }
    class Boss2TestEvent : GameObject { }
    class Boss3TestEvent : GameObject { }
    class Boss4TestEvent : GameObject { }
    class CameraYBoundEvent : GameObject { }
    class ConnectionHubEvent : GameObject { }
    class DCAmbushEvent : GameObject { }
    class DCIntroEvent : GameObject { }
    class HangarEvent : GameObject { }
    class KawasakiBikerEvent : GameObject { }
    class MastodonFightEvent : GameObject { }
    class MastodonRiverEvent : GameObject { }
    class MetroArriveEvent : GameObject { }
    class MetrographFightEvent : GameObject { }
    class PotomacBridgeEvent : GameObject { }
    class PotomacFireEvent : GameObject { }
    class SeaInvasionEvent : GameObject { }
    class ShowLevelEvent : GameObject { }
    class SSHoverbikeEvent : GameObject { }
    class ThoriumMineDialogue : GameObject { }
    class TopNeedleEvent : GameObject { }
    class TSHelicopterEvent : GameObject { }
    class TSMinibossEvent : GameObject { }
    class TSTrailerEvent : GameObject { }
    class WindowBreakEvent : GameObject { }
}
