/*
 * Sound: WAV files from Content/Audio played with MonoGame's SoundEffect. Sound effects (SE) play
 * once, songs (BGM) and background sounds (BGS) loop until stopped, song effects (ME) play once.
 * Fades run over the given milliseconds, counted by Update once a frame (60 frames a second).
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace Galmelio.Run
{
    /// <summary>
    /// A sound file by name, with volume 0-100 and pitch 100 = normal (50 one octave down, 200 one up).
    /// </summary>
    public class AudioFile
    {
        public string Name = "";
        public int Volume = 100;
        public int Pitch = 100;

        public AudioFile()
        {
        }

        public AudioFile(string name)
            : this(name, 100, 100)
        {
        }

        public AudioFile(string name, int volume, int pitch)
        {
            Name = name;
            Volume = volume;
            Pitch = pitch;
        }
    }

    public static class Audio
    {
        private const float FRAME_MILLISECONDS = 1000f / 60f;

        /// <summary>
        /// One looping or once-played sound with its fade-out.
        /// </summary>
        private class Channel
        {
            public string Name;
            public SoundEffectInstance Instance;
            public float Volume;
            public float FadeDuration;
            public float FadeElapsed;
        }

        private static Dictionary<string, SoundEffect> sounds = new Dictionary<string, SoundEffect>();
        private static List<SoundEffectInstance> soundEffects = new List<SoundEffectInstance>();
        private static Channel song;
        private static Channel songEffect;
        private static Channel backgroundSound;

        public static void SoundEffectPlay(AudioFile file)
        {
            SoundEffectInstance instance = CreateInstance("SE", file, false);
            instance.Play();
            soundEffects.Add(instance);
        }

        public static void SoundEffectStop()
        {
            foreach (SoundEffectInstance instance in soundEffects)
                instance.Dispose();
            soundEffects.Clear();
        }

        /// <summary>
        /// Loops the song; the song already playing under that name keeps playing with the new
        /// volume and pitch.
        /// </summary>
        public static void SongPlay(AudioFile file)
        {
            song = Play(song, "BGM", file, true);
        }

        public static void SongStop()
        {
            song = Stop(song);
        }

        public static void SongFadeOut(int milliseconds)
        {
            song = FadeOut(song, milliseconds);
        }

        /// <summary>
        /// Plays a song effect from its start, once unless isLooping.
        /// </summary>
        public static void SongEffectPlay(AudioFile file, bool isLooping)
        {
            songEffect = Stop(songEffect);
            songEffect = Play(null, "ME", file, isLooping);
        }

        public static void SongEffectStop()
        {
            songEffect = Stop(songEffect);
        }

        public static void SongEffectFadeOut(int milliseconds)
        {
            songEffect = FadeOut(songEffect, milliseconds);
        }

        public static bool IsSongEffectPlaying
        {
            get { return songEffect != null && songEffect.Instance.State == SoundState.Playing; }
        }

        public static void BackgroundSoundPlay(AudioFile file)
        {
            backgroundSound = Play(backgroundSound, "BGS", file, true);
        }

        public static void BackgroundSoundStop()
        {
            backgroundSound = Stop(backgroundSound);
        }

        public static void BackgroundSoundFadeOut(int milliseconds)
        {
            backgroundSound = FadeOut(backgroundSound, milliseconds);
        }

        /// <summary>
        /// Called once a frame: moves the fades on and lets go of the sounds that have ended.
        /// </summary>
        public static void Update()
        {
            song = UpdateChannel(song);
            songEffect = UpdateChannel(songEffect);
            backgroundSound = UpdateChannel(backgroundSound);

            for (int i = soundEffects.Count - 1; i >= 0; i--)
            {
                if (soundEffects[i].State == SoundState.Stopped)
                {
                    soundEffects[i].Dispose();
                    soundEffects.RemoveAt(i);
                }
            }
        }

        private static Channel Play(Channel channel, string folder, AudioFile file, bool isLooping)
        {
            if (channel != null && channel.Name == file.Name && channel.FadeDuration == 0)
            {
                channel.Volume = file.Volume / 100f;
                channel.Instance.Volume = channel.Volume;
                channel.Instance.Pitch = PitchOf(file);
                return channel;
            }

            Stop(channel);
            SoundEffectInstance instance = CreateInstance(folder, file, isLooping);
            instance.Play();
            return new Channel { Name = file.Name, Instance = instance, Volume = instance.Volume };
        }

        private static Channel Stop(Channel channel)
        {
            if (channel != null)
                channel.Instance.Dispose();
            return null;
        }

        private static Channel FadeOut(Channel channel, int milliseconds)
        {
            if (channel == null)
                return null;
            if (milliseconds <= 0)
                return Stop(channel);

            channel.FadeDuration = milliseconds;
            channel.FadeElapsed = 0;
            return channel;
        }

        private static Channel UpdateChannel(Channel channel)
        {
            if (channel == null)
                return null;

            if (channel.FadeDuration > 0)
            {
                channel.FadeElapsed += FRAME_MILLISECONDS;
                if (channel.FadeElapsed >= channel.FadeDuration)
                    return Stop(channel);
                channel.Instance.Volume = channel.Volume * (1 - channel.FadeElapsed / channel.FadeDuration);
            }

            // A once-played sound that has ended is let go.
            if (channel.Instance.State == SoundState.Stopped)
                return Stop(channel);
            return channel;
        }

        /// <summary>
        /// A new instance of Content/Audio/folder/name.wav at the file's volume and pitch.
        /// </summary>
        private static SoundEffectInstance CreateInstance(string folder, AudioFile file, bool isLooping)
        {
            string path = Path.Combine(Cache.content.RootDirectory, "Audio", folder, file.Name + ".wav");
            SoundEffect sound;
            if (!sounds.TryGetValue(path, out sound))
            {
                sound = SoundEffect.FromFile(path);
                sounds.Add(path, sound);
            }

            SoundEffectInstance instance = sound.CreateInstance();
            instance.IsLooped = isLooping;
            instance.Volume = file.Volume / 100f;
            instance.Pitch = PitchOf(file);
            return instance;
        }

        /// <summary>
        /// Pitch 100 is normal; each halving or doubling is one octave, MonoGame's -1..1 range.
        /// </summary>
        private static float PitchOf(AudioFile file)
        {
            return MathF.Min(1, MathF.Max(-1, MathF.Log2(file.Pitch / 100f)));
        }
    }
}
