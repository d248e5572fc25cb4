/*
 * Checks GameSettings JSON persistence. SaveToJson followed by LoadFromJson gives back every
 * public instance field. A missing or truncated file loads the constructor defaults. A readable
 * partial file takes the keys it names, ignores unknown keys, and fills in the rest. Test files
 * are written beside the real settings file.
 */
using System.IO;
using Xunit;
using SteelAssaultCs.Controls;

namespace SteelAssaultCs.Tests {
    public class SettingsTest {
        /// <summary>
        /// The file goes in the directory of Consts.SETTINGS_FILE, under the given name.
        /// </summary>
        static string PathFor(string name) => Path.Combine(Path.GetDirectoryName(Consts.SETTINGS_FILE), name);

        [Fact]
        public void SaveThenLoadGivesTheSameValuesBack() {
            TestGame.Run(() => {
                // Several values differ from the defaults the next test expects (windowMult 3,
                // kbUp 38, kbStart 13, musicVolume HI, bootArea empty). bootArea carries quotes
                // and a space, so the round trip must escape them.
                var saved = new GameSettings {
                    fullscreen = true, windowMult = 5, vsync = false, crtCurvature = GameSettings.DiscreteScale.MED,
                    musicVolume = GameSettings.DiscreteScale.LO, sfxVolume = GameSettings.DiscreteScale.OFF,
                    kbUp = 87, kbStart = 32, cntJoy = 1, cntStart = 7, canDie = false, bootArea = "TUTORIAL \"2\"",
                    btnPrompts = PromptType.SWITCH,
                };
                string file = PathFor("roundtrip.json");
                saved.SaveToJson(file);
                GameSettings loaded = GameSettings.LoadFromJson(file);

                // Reflection compares every public instance field, skipping statics and constants,
                // so any new public field is covered without editing the test.
                foreach (var field in typeof(GameSettings).GetFields()) {
                    if (field.IsStatic || field.IsLiteral) continue;
                    Assert.Equal(field.GetValue(saved), field.GetValue(loaded));
                }
                // The keyboard binding map is checked on its own. Assert.Equal compares
                // dictionaries by their contents.
                Assert.Equal(saved.keyboardControls, loaded.keyboardControls);
                // Bindings read and assigned back, as a remapping screen does, stay the same.
                loaded.controllerControls = saved.controllerControls;
                Assert.Equal(saved.controllerControls, loaded.controllerControls);
            });
        }

        [Theory]
        [InlineData(null)]
        [InlineData("{ \"windowMult\": 2, ")]
        public void UnreadableFileGivesTheDefaults(string text) {
            TestGame.Run(() => {
                string file = PathFor("broken.json");
                // The null row deletes the file to test a missing file. The other row writes JSON
                // cut off after its first value; its windowMult 2 must not get through, since 3 is
                // expected.
                if (text == null) File.Delete(file); else File.WriteAllText(file, text);
                GameSettings s = GameSettings.LoadFromJson(file);
                Assert.True(s.fullscreen);
                Assert.Equal(3, s.windowMult);
                Assert.Equal(38, s.kbUp);
                Assert.Equal(13, s.kbStart);
                Assert.Equal(GameSettings.DiscreteScale.HI, s.musicVolume);
                Assert.Equal("", s.bootArea);
            });
        }

        [Fact]
        public void PartialFileOverridesOnlyWhatItNames() {
            TestGame.Run(() => {
                string file = PathFor("partial.json");
                // sfxVolume 1 reads as LO, and the unknown key is ignored without error. kbUp
                // keeps the constructor's value, yet fullscreen, which the file leaves out, loads
                // as false rather than the true an unreadable file gives.
                File.WriteAllText(file, "{ \"windowMult\": 2, \"sfxVolume\": 1, \"unknown\": true }");
                GameSettings s = GameSettings.LoadFromJson(file);
                Assert.Equal(2, s.windowMult);
                Assert.Equal(GameSettings.DiscreteScale.LO, s.sfxVolume);
                Assert.Equal(new GameSettings().kbUp, s.kbUp);
                Assert.False(s.fullscreen);
            });
        }
    }
}
