/*
 * Round-trips save slots through JSON files in SaveFile.SAVE_DIR. The tests check that a new
 * SaveFile writes its file at once, that WriteToFile and IncrementDifficulty persist changes, that
 * DeleteFile removes the file, and that unreadable or missing files read as null. Each test
 * deletes the slot files it creates.
 */
using System.IO;
using Xunit;
using SteelAssaultCs.Engine;
using static SteelAssaultCs.Engine.SaveFile.DifficultyMode;

namespace SteelAssaultCs.Tests {
    public class SaveFileTest {
        /// <summary>
        /// A slot named n is stored as SAVE_DIR/n.json.
        /// </summary>
        static string PathOf(string name) => Path.Combine(SaveFile.SAVE_DIR, name + ".json");

        [Fact]
        public void WritesReadsAndDeletesASlot() {
            TestGame.Run(() => {
                // Constructing the slot already writes it, with STEAM_FESTIVAL and DC_STREETS_1 as
                // the starting values read back below.
                var slot = new SaveFile("slot1");
                Assert.True(File.Exists(PathOf("slot1")));
                SaveFile read = SaveFile.ReadSaveFile(PathOf("slot1"));
                Assert.Equal("slot1", read.name);
                Assert.Equal(STEAM_FESTIVAL, read.difficulty);
                Assert.Equal(Level.Area.DC_STREETS_1, read.saveArea);

                slot.difficulty = HARD;
                slot.saveArea = Level.Area.TIMES_SQUARE;
                // WriteToFile stores the changed fields, and a fresh ReadSaveFile picks them up.
                slot.WriteToFile();
                read = SaveFile.ReadSaveFile(PathOf("slot1"));
                Assert.Equal(HARD, read.difficulty);
                Assert.Equal(Level.Area.TIMES_SQUARE, read.saveArea);

                slot.DeleteFile();
                Assert.False(File.Exists(PathOf("slot1")));
            });
        }

        /// <summary>
        /// The enum cases are cast to int to fit the attribute. The rows step STEAM_FESTIVAL to
        /// PLAY_NYC_BUILD, and both PUBLISHER and HARD to VERY_EASY.
        /// </summary>
        [Theory]
        [InlineData((int)STEAM_FESTIVAL, (int)PLAY_NYC_BUILD)]
        [InlineData((int)PUBLISHER, (int)VERY_EASY)]
        [InlineData((int)HARD, (int)VERY_EASY)]
        public void IncrementDifficultyStepsAndSaves(int from, int to) {
            TestGame.Run(() => {
                var slot = new SaveFile("slot2") { difficulty = (SaveFile.DifficultyMode)from };
                slot.IncrementDifficulty();
                Assert.Equal(to, (int)slot.difficulty);
                // Rereading the file without any WriteToFile call shows the new mode, so
                // IncrementDifficulty saves by itself.
                Assert.Equal(to, (int)SaveFile.ReadSaveFile(PathOf("slot2")).difficulty);
                slot.DeleteFile();
            });
        }

        [Fact]
        public void BrokenFileReadsAsNull() {
            TestGame.Run(() => {
                // JSON cut off mid-object. ReadSaveFile returns null for it, as it does for a path
                // with no file.
                File.WriteAllText(PathOf("broken"), "{ \"name\": \"broken\", ");
                Assert.Null(SaveFile.ReadSaveFile(PathOf("broken")));
                Assert.Null(SaveFile.ReadSaveFile(PathOf("missing")));
                File.Delete(PathOf("broken"));
            });
        }

        [Fact]
        public void EmptyNameWritesNothing() {
            TestGame.Run(() => {
                // Counting the files in SAVE_DIR before and after shows that a slot with an empty
                // name writes nothing, either when constructed or when IncrementDifficulty saves.
                int before = Directory.GetFiles(SaveFile.SAVE_DIR).Length;
                new SaveFile("").IncrementDifficulty();
                Assert.Equal(before, Directory.GetFiles(SaveFile.SAVE_DIR).Length);
            });
        }
    }
}
