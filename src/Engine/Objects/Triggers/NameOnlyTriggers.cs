namespace SteelAssaultCs.Engine.Objects.Triggers {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class CameraBound : GameObject { }
    class IntersectTrigger : GameObject { }
    class PlaneSwitchTrigger : GameObject { }
    class PressUpTrigger : GameObject { }
    class RespawnPoint : GameObject { }
    class TutorialDoor : GameObject { }
    class TutorialPrompt : GameObject { }
}
