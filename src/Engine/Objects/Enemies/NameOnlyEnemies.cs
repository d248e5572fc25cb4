namespace SteelAssaultCs.Engine.Objects.Enemies {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class AssemblyBotFlying : GameObject { }
    class BlasterBot : GameObject { }
    class Firestarter : GameObject { }
    class HoverbikeSoldier : GameObject { }
    class KawasakiVertLaser : GameObject { }
    class MaceSlasher : GameObject { }
    class MeleeGruntbot : GameObject { }
    class Nanohazard : GameObject { }
    class PatrolBot : GameObject { }
    class ScanningSpider : GameObject { }
    class ShieldPatrolbot : GameObject { }
    class SniperBot : GameObject { }
    class WarHorse : GameObject { }
    class WarPig : GameObject { }
}
