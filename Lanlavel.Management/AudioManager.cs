/*
 * Loads a fixed set of sound effects and one song through a ContentManager and plays them at
 * volumes clamped to 0..1. ConfigureSounds must run first, because it creates the dictionaries,
 * the one-shot list and the looping rain instance that every other member reads. One-shot effects
 * are tracked in a shared list and disposed later, while rain is a single reused instance that
 * repeated fade calls ramp up or down. Music goes through the static MediaPlayer, which
 * RemoveAllSounds pauses and SetBackgroundMusic resumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using Lanlavel.Core;

namespace Lanlavel.Management
{
    public static class AudioManager
    {
        private static Dictionary<SoundEffectType, SoundEffect> _sounds;
        private static Dictionary<SongType, Song> _songs;
        /// <summary>
        /// One-shot instances still owned here; stopped ones are disposed at the next
        /// PlayOneShotSound call, the rest by RemoveAllSounds.
        /// </summary>
        private static List<SoundEffectInstance> _audioPile;
        /// <summary>
        /// Kept out of _audioPile, so neither pruning nor RemoveAllSounds disposes it.
        /// </summary>
        private static SoundEffectInstance _rain;
        private static float _soundEffectVolume;
        private static float _musicVolume;

        public static float SoundEffectVolume
        {
            get { return _soundEffectVolume; }
            // Clamped, so 1.4 stores 1. This reaches only one-shots created later and the rain
            // fade target, not instances already playing.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }
                _soundEffectVolume = value;
            }
        }

        public static float MusicVolume
        {
            get { return _musicVolume; }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                if (value > 1)
                {
                    value = 1;
                }
                _musicVolume = value;
                // Unlike effect volume, this is pushed to MediaPlayer at once.
                MediaPlayer.Volume = _musicVolume;
            }
        }

        public static void ConfigureSounds(ContentManager contentManager)
        {
            _soundEffectVolume = 1;
            _musicVolume = 1;
            MediaPlayer.Volume = _musicVolume;
            MediaPlayer.IsRepeating = true;
            _audioPile = new List<SoundEffectInstance>();
            _sounds = new Dictionary<SoundEffectType, SoundEffect>
            {
                {SoundEffectType.Pop, contentManager.Load<SoundEffect>("Sounds/Pop")},
                {SoundEffectType.Rain, contentManager.Load<SoundEffect>("Sounds/Rain")},
                {SoundEffectType.Thunder, contentManager.Load<SoundEffect>("Sounds/Thunder")}
            };
            _songs = new Dictionary<SongType, Song>
            {
                {SongType.BackgroundMusic, contentManager.Load<Song>("Sounds/Sam Rivers")}
            };
            // Built once here; the fade methods then restart and reuse this same instance.
            _rain = _sounds.Where(s => s.Key == SoundEffectType.Rain).First().Value.CreateInstance();
            _rain.IsLooped = true;
        }

        public static void PlayOneShotSound(SoundEffectType audioType)
        {
            // Stopped instances are collected first because the list can't be changed while it is
            // being enumerated.
            var deadSoundEffectInstances = _audioPile
                    .Where(soundEffectInstance =>
                        soundEffectInstance.State == SoundState.Stopped)
                    .ToList();

            foreach (var deadSoundEffectInstance in deadSoundEffectInstances)
            {
                _audioPile.Remove(deadSoundEffectInstance);
                deadSoundEffectInstance.Dispose();
            }
            deadSoundEffectInstances.Clear();

            // Throws KeyNotFoundException for a type not loaded in ConfigureSounds.
            var soundEffectInstance = _sounds[audioType].CreateInstance();
            soundEffectInstance.Volume = _soundEffectVolume;
            soundEffectInstance.Play();

            _audioPile.Add(soundEffectInstance);
        }

        public static void PlayRainWithFade()
        {
            // A stopped rain restarts silent so that it fades in instead of jumping to full
            // volume.
            if (_rain.State != SoundState.Playing)
            {
                _rain.Volume = 0.0f;
                _rain.Play();
            }

            // Each call closes 0.3% of the gap to the target. Rising from 0 toward 1, it reads
            // 0.003 after one call and about 0.5 after roughly 231 calls.
            _rain.Volume = MathHelper.Lerp(_rain.Volume, _soundEffectVolume, 0.003f);
        }

        public static void StopRainWithFade()
        {
            // Each call keeps 95% of the volume, so from 1 it drops below 0.001 after about 135
            // calls, and the next call stops it.
            if (_rain.State == SoundState.Playing && _rain.Volume < 0.001)
            {
                _rain.Stop();
            }

            _rain.Volume = MathHelper.Lerp(_rain.Volume, 0, 0.05f);
        }

        public static void RemoveAllSounds()
        {
            // Pausing rather than stopping lets SetBackgroundMusic resume the same song.
            MediaPlayer.Pause();
            var soundsClone = _audioPile.ToList();
            foreach (var sound in soundsClone)
            {
                _audioPile.Remove(sound);
            }
            foreach (var sound in soundsClone)
            {
                sound.Dispose();
            }
            soundsClone.Clear();
        }

        public static void SetBackgroundMusic(SongType songType)
        {
            // A paused player resumes whatever songType is passed; a new song starts only when it
            // isn't paused.
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
                return;
            }

            MediaPlayer.Play(_songs[songType]);
        }
    }
}
