namespace SteelAssaultCs.Engine.Objects.Spawners {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class BranchDropper : GameObject { }
    class BubbleSpawnArea : GameObject { }
    class BubbleSpawner : GameObject { }
    class ConstructorSpawner : GameObject { }
    class ConveyorSpawner : GameObject { }
    class DrillBotSpawnArea : GameObject { }
    class FirestarterSpawner : GameObject { }
    class FlyingBotSpawner : GameObject { }
    class HoverbikeSpawner : GameObject { }
    class KamikazeDropper : GameObject { }
    class KamikazeSpawner : GameObject { }
    class RedBirdSpawner : GameObject { }
    class RunnerSpawner : GameObject { }
    class SoldierSpawner : GameObject { }
    class TridentBotSpawner : GameObject { }
    class WarHorseSpawner : GameObject { }
    class WaterfallRockSpawner : GameObject { }
}
