using System;
using System.Collections.Generic;

using SteelAssaultCs.Geometry;
using SteelAssaultCs.Graphics;
using SteelAssaultCs.Graphics.DrawCalls;
using SteelAssaultCs.Device;
using SteelAssaultCs.Helpers;

using SteelAssaultCs.Engine.Objects;
using SteelAssaultCs.Engine.Objects.Background;
using SteelAssaultCs.Engine.Objects.Common;
using SteelAssaultCs.Engine.Objects.Effects;
using SteelAssaultCs.Engine.Objects.Enemies;
using SteelAssaultCs.Engine.Objects.Events;
using SteelAssaultCs.Engine.Objects.Markers;
using SteelAssaultCs.Engine.Objects.Metro;
using SteelAssaultCs.Engine.Objects.Platforms;
using SteelAssaultCs.Engine.Objects.Spawners;
using SteelAssaultCs.Engine.Objects.Triggers;
using SteelAssaultCs.Engine.Objects.Screens;
using SteelAssaultCs.Engine.Objects.Text;
using SteelAssaultCs.Engine.Objects.Subweapons;
using SteelAssaultCs.Engine.Objects.Minibosses;
using SteelAssaultCs.Engine.Objects.Animals;
using SteelAssaultCs.Engine.Objects.Misc;
using SteelAssaultCs.Engine.Objects.AtomTest;

namespace SteelAssaultCs.Engine {
	class ObjectDefinitions {
		
		/// <summary>
		/// Maps level object type names to the classes ObjectFactory.Create(string, ...)
		/// instantiates; a name missing here yields a null object and a warning.
		/// </summary>
		public static readonly Dictionary<string, Type> DICT = new Dictionary<string, Type>() {
			{ "player", typeof(Player) },
			{ "camera", typeof(Camera) },
			{ "zipline", typeof(Zipline) },
			{ "explosion", typeof(Explosion) },
			{ "blasterBot", typeof(BlasterBot) },
			{ "meleeGruntbot", typeof(MeleeGruntbot) },
			{ "sniperBot", typeof(SniperBot) },
			{ "billboard", typeof(Billboard) },
			{ "scanningSpider", typeof(ScanningSpider) },
			{ "convergenceLogo", typeof(ConvergenceLogo) },
			{ "patrolBot", typeof(PatrolBot) },
			{ "convergenceCeilingLight", typeof(ConvergenceCeilingLight) },
			{ "pressUpTrigger", typeof(PressUpTrigger) },
			{ "elevatorLight", typeof(ElevatorHallLight) },
			{ "respawnPoint", typeof(RespawnPoint) },
			{ "cameraBound", typeof(CameraBound) },
			{ "testMovPlat", typeof(TestMovPlat) },
			{ "testAnchor", typeof(TestAnchor) },
			{ "intersectTrigger", typeof(IntersectTrigger) },
			{ "rainEffect", typeof(RainEffect) },
			{ "rainSurface", typeof(RainSurface) },
			{ "kawasakiBikerEvent", typeof(KawasakiBikerEvent) },
			{ "windowBreakEvent", typeof(WindowBreakEvent) },
			{ "metroTrain", typeof(MetroTrain) },
			{ "dcIntroEvent", typeof(DCIntroEvent) },
			{ "marker", typeof(InvisibleMarker) },
			{ "trainArriveEvent", typeof(MetroArriveEvent) },
			{ "metroLightbeam", typeof(MetroLightbeam) },
			{ "metroSign", typeof(MetroSign) },
			{ "boss1Test", typeof(Boss1TestEvent) },
			{ "firestarter", typeof(Firestarter) },
			{ "showLevelEvent", typeof(ShowLevelEvent) },
			{ "warHorse" , typeof(WarHorse) },
			{ "potomacFireEvent", typeof(PotomacFireEvent) },
			{ "bubbleSpawner", typeof(BubbleSpawner) },
			{ "bubbleSpawnArea", typeof(BubbleSpawnArea) },
			{ "cabinFire", typeof(CabinFire) },
			{ "cabinFlag", typeof(CabinFlag) },
			{ "kamikazeSpawner", typeof(KamikazeSpawner) },
			{ "waterEffect", typeof(WaterEffect) },
			{ "firestarterSpawner", typeof(FirestarterSpawner) },
			{ "warhorseSpawner", typeof(WarHorseSpawner) },
			{ "potomacBranch", typeof(PotomacBranch) },
			{ "drillBotSpawner", typeof(DrillBotSpawnArea) },
			{ "warPig", typeof(WarPig) },
			{ "waterFlow", typeof(WaterFlow) },
			{ "electricField", typeof(ElectricField) },
			{ "steamVent", typeof(SteamVent) },
			{ "mineDialogue", typeof(ThoriumMineDialogue) },
			{ "harmArea", typeof(HarmArea) },
			{ "kamikazeDropper", typeof(KamikazeDropper) },
			{ "branchDropper", typeof(BranchDropper) },
			{ "mastodonPlaceholder", typeof(MastodonFightEvent) },
			{ "boss2Test", typeof(Boss2TestEvent) },
			{ "titleScreenManager", typeof(TitleScreenManager) },
			{ "hangarEvent", typeof(HangarEvent) },
			{ "introManager", typeof(IntroManager) },
			{ "levelSelectManager", typeof(LevelSelectManager) },
			{ "saveSelectMenu", typeof(SaveSelectMenu) },
			{ "optionsMenu", typeof(OptionsMenu) },
			{ "tutorialPrompt", typeof(TutorialPrompt) },
			{ "tutorialDoor", typeof(TutorialDoor) },
			{ "vertLaser", typeof(KawasakiVertLaser) },
			{ "boss2Skydiving", typeof(Boss2SkydivingEvent) },
			{ "atomTest", typeof(AtomTestManager) },
			{ "planeSwitch", typeof(PlaneSwitchTrigger) },
			{ "tridentSpawner", typeof(TridentBotSpawner) },
			{ "announcement", typeof(AnnouncementManager) },
			{ "connectionHubEvent", typeof(ConnectionHubEvent) },
			{ "maceSlasher", typeof(MaceSlasher) },
			{ "playNycManager", typeof(PlayNYCManager) },
			{ "playNycText", typeof(PlayNYCText) },
			{ "boss3Test", typeof(Boss3TestEvent) },
			{ "waterfallEffect", typeof(WaterfallEffect) },
			{ "assemblyLineEvent", typeof(AssemblyLineEvent) },
			{ "waterfallSplash", typeof(WaterfallBaseSplash) },
			{ "bridge", typeof(Bridge) },
			{ "conveyorBelt", typeof(ConveyorBelt) },
			{ "waterfallRock", typeof(WaterfallRock) },
			{ "runnerSpawner", typeof(RunnerSpawner) },
			{ "powerupBox", typeof(PowerupBox) },
			{ "constructorSpawner", typeof(ConstructorSpawner) },
			{ "conveyorSpawner", typeof(ConveyorSpawner) },
			{ "dripSurface", typeof(DripSurface) },
			{ "potomacBridgeEvent", typeof(PotomacBridgeEvent) },
			{ "waterfallRockSpawner", typeof(WaterfallRockSpawner) },
			{ "seaInvasionEvent", typeof(SeaInvasionEvent) },
			{ "assemblyBotFlying", typeof(AssemblyBotFlying) },
			{ "flyingBotSpawner", typeof(FlyingBotSpawner) },
			{ "nanohazard", typeof(Nanohazard) },
			{ "serverWall", typeof(ServerWall) },
			{ "chapterTitle", typeof(ChapterTitle) },
			{ "locationIntro", typeof(LocationIntro) },
			{ "computerScreen", typeof(ComputerScreen) },
			{ "mastodonRiverEvent", typeof(MastodonRiverEvent) },
			{ "tsBillboard", typeof(TSBillboard) },
			{ "mechaAgniEvent", typeof(MechaAgniEvent) },
			{ "pigeonArea", typeof(PigeonArea) },
			{ "pbBoat", typeof(PBBoat) },
			{ "rotTest", typeof(RotTest) },
			{ "tsBgPlaceholder", typeof(TSBGPlaceholder) },
			{ "ikTest", typeof(IKTest) },
			{ "flameSpider", typeof(Objects.Enemies.FlameSpider.FlameSpider) },
			{ "ropeTest", typeof(RopeTest) },
			{ "verletRope", typeof(VerletRope) },
			{ "wireframeTest", typeof(WireframeTest) },
			{ "intertitleTest", typeof(IntertitleTest) },
			{ "tsTrailerEvent", typeof(TSTrailerEvent) },
			{ "taroTrailerTest", typeof(TaroTrailerTest) },
			{ "redBirdSpawner", typeof(RedBirdSpawner) },
			{ "rabbit", typeof(Rabbit) },
			{ "soldierSpawner", typeof(SoldierSpawner) },
			{ "runningSoldier", typeof(RunningSoldier) },
			{ "electricFence", typeof(ElectricFence) },
			{ "tsMovPlat", typeof(TSMovPlat) },
			{ "metrographFightEvent", typeof(MetrographFightEvent) },
			{ "tsParallaxProp", typeof(TSParallaxProp) },
			{ "trailerParts", typeof(TrailerParts) },
			{ "tsMinibossEvent", typeof(TSMinibossEvent) },
			{ "matchUpTest", typeof(MatchUpTest) },
			{ "tsHelicopterEvent", typeof(TSHelicopterEvent) },
			{ "pistolSoldier", typeof(PistolSoldier) },
			{ "hoverbikeSoldier", typeof(HoverbikeSoldier) },
			{ "ssHoverbikeEvent", typeof(SSHoverbikeEvent) },
			{ "mastodonRiverHazard", typeof(Objects.Minibosses.MastodonRiver.MastodonRiverHazard) },
			{ "missionBriefingManager", typeof(MissionBriefingManager) },
			{ "rendererTest", typeof(RendererTest) },
			{ "hoverbikeSpawner", typeof(HoverbikeSpawner) },
			{ "cameraYBoundEvent", typeof(CameraYBoundEvent) },
			{ "boss4Test", typeof(Boss4TestEvent) },
			{ "shieldPatrolbot", typeof(ShieldPatrolbot) },
			{ "dcAmbushEvent", typeof(DCAmbushEvent) },
			{ "confusionZone", typeof(ConfusionZone) },
			{ "runnerBot", typeof(RunnerBot) },
			{ "glassElevatorEvent", typeof(GlassElevatorEvent) },
			{ "stageIntroManager", typeof(StageIntroManager) },
			{ "rotatingLight", typeof(RotatingLight) },
			{ "topNeedleEvent", typeof(TopNeedleEvent) },
			{ "demoIntroManager", typeof(DemoIntroManager) },
			{ "tributeLogoManager", typeof(TributeLogoManager) },
			{ "albenixLogoManager", typeof(AlbenixLogoManager) },
			{ "demoEndSlateManager", typeof(DemoEndSlateManager) },
			{ "difficultySelectManager", typeof(DifficultySelectManager) },
		};
	}
}
