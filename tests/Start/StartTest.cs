/*
 * Checks that the boot performed by TestGame left the tribute logo level current, with two
 * backbuffers and a window width scaled by windowMult. It then checks that three further frames
 * draw and that the window stays open.
 */
using Xunit;
using SteelAssaultCs.Engine;

namespace SteelAssaultCs.Tests {
    public class StartTest {
        [Fact]
        public void BootLoadsTheStartLevelAndDrawsFrames() {
            TestGame.Run(() => {
                Assert.NotNull(TestGame.BootLevel);
                Assert.Equal(Level.Area.TRIBUTE_LOGO, TestGame.BootLevel.currArea);
                Assert.Equal(2, Game.Backbuffer.Length);
                Assert.Equal(Consts.BUFFER_WIDTH, Game.Backbuffer[0].Width);
                Assert.Equal(Consts.BUFFER_WIDTH * Game.Settings.windowMult, Game.Graphics.PreferredBackBufferWidth);

                // HasDrawn is reset first so that the assertion after the loop reflects these
                // frames and not the boot frame.
                Game.HasDrawn = false;
                for (int i = 0; i < 3; i++) {
                    EntryPoint.Game.RunOneFrame();
                }
                Assert.True(Game.HasDrawn);
                Assert.True(Game.IsOpen);
            });
        }
    }
}
