/*
 * Drives pausing through GameManager.update with keyboard input: a fresh Start press flips
 * GameManager.Paused, and UniversalCounter does not advance while the game is paused.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;
using SteelAssaultCs.Controls;
using SteelAssaultCs.Engine;

namespace SteelAssaultCs.Tests {
    public class PauseTest {
        [Fact]
        public void StartTogglesThePauseThatStopsTheFrame() {
            TestGame.Run(() => {
                Keys start = (Keys)Game.Settings.kbStart;
                // One frame: the new input first, then the game update that reads it.
                void Step(params Keys[] keys) {
                    Input.Update(new KeyboardState(keys), default(GamePadState));
                    Game.Manager.update();
                }
                try {
                    Input.Init();
                    GameManager.Paused = false;
                    Step(start);
                    Assert.True(GameManager.Paused);
                    int counter = GameManager.UniversalCounter;
                    // Start still held from the previous frame is not a new press, so this frame
                    // and the empty one keep the pause. The counter must not move across them.
                    Step(start);
                    Step();
                    Assert.True(GameManager.Paused);
                    Assert.Equal(counter, GameManager.UniversalCounter);

                    Step(start);
                    Assert.False(GameManager.Paused);
                    // The frame that unpauses runs in full, so the counter ends one past its
                    // paused value.
                    Assert.Equal(counter + 1, GameManager.UniversalCounter);
                } finally {
                    GameManager.Paused = false;
                    Input.Init();
                }
            });
        }
    }
}
