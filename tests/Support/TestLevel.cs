using System;
using System.IO;
using SteelAssaultCs.Audio;
using SteelAssaultCs.Engine;
using SteelAssaultCs.Engine.Systems;

namespace SteelAssaultCs.Tests
{
    /// <summary>
    /// Runs levels written as JSON text through the game's own state change. Use inside
    /// TestGame.Run.
    /// </summary>
    static class TestLevel
    {
        /// <summary>
        /// The area whose level file the tests replace; it has no file of its own.
        /// </summary>
        private const Level.Area AREA = Level.Area.DC_STREETS_1;

        /// <summary>
        /// Makes levelJson the current level: old objects deleted, a new camera bounded to it.
        /// </summary>
        public static Level Load(string levelJson)
        {
            string path = Path.Combine(Path.GetTempPath(), "test-level-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, levelJson);
            try
            {
                Level.LEVEL_DATA[AREA] = new Level.LevelInfo(path, MusicID.None);
                Game.Manager.changeState(AREA);
                DeleteSystem.update();
            }
            finally
            {
                File.Delete(path);
            }
            return GameManager.Level;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.Manager.update();
            }
        }

        public static void Render()
        {
            var device = Game.Graphics.GraphicsDevice;
            device.SetRenderTarget(Game.Backbuffer[0]);
            Game.Manager.render(-1);
            device.SetRenderTarget(null);
        }
    }
}
