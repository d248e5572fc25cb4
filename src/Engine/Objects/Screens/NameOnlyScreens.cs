namespace SteelAssaultCs.Engine.Objects.Screens {
    // Names the object table maps level types to; nothing else in the code says what they do.
    class AlbenixLogoManager : GameObject { }
    class AnnouncementManager : GameObject { }
    class ChapterTitle : GameObject { }
    class DemoEndSlateManager : GameObject { }
    class DemoIntroManager : GameObject { }
    class DifficultySelectManager : GameObject { }
    class IntroManager : GameObject { }
    class LevelSelectManager : GameObject { }
    class LocationIntro : GameObject { }
    class MissionBriefingManager : GameObject { }
    class OptionsMenu : GameObject { }
    class PlayNYCManager : GameObject { }
    class PlayNYCText : GameObject { }
    class SaveSelectMenu : GameObject { }
    class StageIntroManager : GameObject { }
    class TitleScreenManager : GameObject { }
    class TributeLogoManager : GameObject { }
}
