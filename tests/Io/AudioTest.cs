/*
 * Checks that the music volume AudioManager reports follows Game.Settings.musicVolume, and that a
 * fade keeps the old song playing at a falling volume until the last of FADE_FRAMES updates swaps
 * in the next song. The finally block restores the setting and stops the music, even when an
 * assert fails.
 */
using Xunit;
using SteelAssaultCs.Audio;

namespace SteelAssaultCs.Tests {
    public class AudioTest {
        [Fact]
        public void MusicFollowsItsSettingAndFadesToTheNextSong() {
            TestGame.Run(() => {
                var old = Game.Settings.musicVolume;
                try {
                    Game.Settings.musicVolume = GameSettings.DiscreteScale.LO;
                    AudioManager.PlayMusic(MusicID.TributeLogo, AudioManager.MusicMode.NONE, true);
                    Assert.Equal(MusicID.TributeLogo, AudioManager.Song);
                    Assert.Equal(0.25f, AudioManager.MusicVolume);
                    // No PlayMusic call comes in between, so MusicVolume follows a setting change
                    // at once.
                    Game.Settings.musicVolume = GameSettings.DiscreteScale.OFF;
                    Assert.Equal(0f, AudioManager.MusicVolume);
                    Game.Settings.musicVolume = GameSettings.DiscreteScale.FULL;

                    AudioManager.FadeOutMusic(MusicID.None);
                    // The loop starts at 1, so it runs FADE_FRAMES - 1 updates and leaves the fade
                    // one frame short of done, with the volume low but above zero.
                    for (int i = 1; i < AudioManager.FADE_FRAMES; i++) {
                        AudioManager.Update();
                    }
                    Assert.Equal(MusicID.TributeLogo, AudioManager.Song);
                    Assert.InRange(AudioManager.MusicVolume, 0.001f, 0.05f);
                    // The final update finishes the fade: the requested song, None, takes over and
                    // the volume returns to the FULL setting, 1.
                    AudioManager.Update();
                    Assert.Equal(MusicID.None, AudioManager.Song);
                    Assert.Equal(1f, AudioManager.MusicVolume);

                    // Sounds, static or not, play without error.
                    AudioManager.PlaySound(SoundID.Punch, true);
                    AudioManager.PlaySound(SoundID.Punch, true);
                    AudioManager.PlaySound(SoundID.SmlExplode);
                    AudioManager.Update();
                } finally {
                    Game.Settings.musicVolume = old;
                    AudioManager.PlayMusic(MusicID.None, AudioManager.MusicMode.NONE, false);
                }
            });
        }
    }
}
