using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace SteelAssaultCs.Audio
{
    /// <summary>
    /// Plays sounds (Media/Sounds/&lt;SoundID&gt;.wav) and one song at a time (Media/Music/&lt;MusicID&gt;.wav)
    /// through MonoGame's SoundEffect, at the volumes of Game.Settings. With no audio device every
    /// call still keeps its state but plays nothing.
    /// </summary>
    static class AudioManager
    {
        public enum MusicMode
        {
            NONE
        }

        /// <summary>Frames FadeOutMusic takes to bring the song to silence (one second).</summary>
        public const int FADE_FRAMES = 60;

        private static bool noAudio;
        private static readonly Dictionary<string, SoundEffect> effects = new Dictionary<string, SoundEffect>();
        private static readonly Dictionary<SoundID, SoundEffectInstance> staticSounds = new Dictionary<SoundID, SoundEffectInstance>();
        private static readonly List<SoundEffectInstance> playing = new List<SoundEffectInstance>();
        private static SoundEffectInstance music;

        /// <summary>The song playing (or fading out); None when silent.</summary>
        public static MusicID Song { get; private set; } = MusicID.None;
        private static MusicID songAfterFade = MusicID.None;
        /// <summary>Frames left of a running fade; 0 when no fade runs.</summary>
        private static int fadeFrames;

        /// <summary>OFF is silent, FULL is 1, and each step between adds a quarter.</summary>
        private static float Volume(GameSettings.DiscreteScale scale)
        {
            return (int)scale / (float)GameSettings.DiscreteScale.FULL;
        }

        /// <summary>The song's volume now: the music setting, lowered while a fade runs.</summary>
        public static float MusicVolume
        {
            get
            {
                float fade = fadeFrames > 0 ? fadeFrames / (float)FADE_FRAMES : 1;
                return Volume(Game.Settings.musicVolume) * fade;
            }
        }

        /// <summary>
        /// A static sound has a single instance: playing it again restarts it rather than layering
        /// another copy (the player's and other frequently repeated sounds). Other sounds overlap.
        /// </summary>
        public static void PlaySound(SoundID id, bool static_sound = false)
        {
            float volume = Volume(Game.Settings.sfxVolume);
            if (volume <= 0)
            {
                return;
            }
            SoundEffectInstance instance;
            if (static_sound && staticSounds.TryGetValue(id, out instance))
            {
                instance.Stop();
            }
            else
            {
                SoundEffect effect = Load("Media/Sounds/" + id + ".wav");
                if (effect == null)
                {
                    return;
                }
                instance = effect.CreateInstance();
                if (static_sound)
                {
                    staticSounds[id] = instance;
                }
                else
                {
                    playing.Add(instance);
                }
            }
            instance.Volume = volume;
            Start(instance);
        }

        /// <summary>
        /// Starts song, looping, in place of the current one; None stops the music. Unless restart
        /// is set, the song already playing (and not fading) goes on from where it is.
        /// </summary>
        public static void PlayMusic(MusicID song, MusicMode mode, bool restart)
        {
            if (song == Song && fadeFrames == 0 && !restart)
            {
                return;
            }
            StopMusic();
            Song = song;
            if (song == MusicID.None)
            {
                return;
            }
            SoundEffect effect = Load("Media/Music/" + song + ".wav");
            if (effect == null)
            {
                return;
            }
            music = effect.CreateInstance();
            music.IsLooped = true;
            music.Volume = MusicVolume;
            Start(music);
        }

        /// <summary>
        /// Fades the current song out over FADE_FRAMES frames of Update, then plays next (None:
        /// silence).
        /// </summary>
        public static void FadeOutMusic(MusicID next)
        {
            songAfterFade = next;
            if (fadeFrames == 0)
            {
                fadeFrames = FADE_FRAMES;
            }
        }

        /// <summary>Once a frame: runs the fade, follows the volume settings, drops finished sounds.</summary>
        public static void Update()
        {
            if (fadeFrames > 0 && --fadeFrames == 0)
            {
                PlayMusic(songAfterFade, MusicMode.NONE, true);
            }
            if (music != null)
            {
                music.Volume = MusicVolume;
            }
            playing.RemoveAll(instance =>
            {
                if (instance.State != SoundState.Stopped)
                {
                    return false;
                }
                instance.Dispose();
                return true;
            });
        }

        public static void Dispose()
        {
            StopMusic();
            Song = MusicID.None;
            foreach (SoundEffectInstance instance in playing)
            {
                instance.Dispose();
            }
            playing.Clear();
            foreach (SoundEffectInstance instance in staticSounds.Values)
            {
                instance.Dispose();
            }
            staticSounds.Clear();
            foreach (SoundEffect effect in effects.Values)
            {
                effect.Dispose();
            }
            effects.Clear();
        }

        private static void StopMusic()
        {
            fadeFrames = 0;
            music?.Dispose();
            music = null;
        }

        private static void Start(SoundEffectInstance instance)
        {
            try
            {
                instance.Play();
            }
            catch (InstancePlayLimitException)
            {
                // MonoGame plays at most 255 instances at once: past that this one is skipped.
            }
        }

        /// <summary>Loads and caches a file; null (and one logged line) when there is no audio device.</summary>
        private static SoundEffect Load(string path)
        {
            if (noAudio)
            {
                return null;
            }
            SoundEffect effect;
            if (effects.TryGetValue(path, out effect))
            {
                return effect;
            }
            try
            {
                using (var stream = TitleContainer.OpenStream(path))
                {
                    effect = SoundEffect.FromStream(stream);
                }
            }
            catch (Exception e) when (e is NoAudioHardwareException || e is DllNotFoundException || e is TypeInitializationException)
            {
                noAudio = true;
                Logger.Warning("No audio device, playing no sound: " + e.Message);
                return null;
            }
            effects[path] = effect;
            return effect;
        }
    }
}
