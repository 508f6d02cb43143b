/*
 * Loads the sounds and songs that Scenes.xml lists from Content/Sounds, one a load step, and plays
 * them: single sounds at once, a list of sounds one after another, one song at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Lordator.XNAEngine.Sounds
{
    public static class SoundsProvider
    {
        #region Fields and properties
        /// <summary>
        /// Name to loaded asset; the value stays null from AddSound or AddSong until LoadStep loads
        /// it.
        /// </summary>
        private static readonly Dictionary<string, SoundEffect> _sounds = new Dictionary<string, SoundEffect>();
        private static readonly Dictionary<string, Song> _songs = new Dictionary<string, Song>();
        private static readonly List<SoundEffectInstance> _playing = new List<SoundEffectInstance>();
        private static readonly Queue<string> _queue = new Queue<string>();
        /// <summary>
        /// Instance of the list sound now playing; PlaySounds and StopAllSounds stop it, and Update
        /// drops it once it has stopped.
        /// </summary>
        private static SoundEffectInstance _queued;

        public static bool IsMusicEnabled { get; set; }
        public static bool IsSoundEnabled { get; set; } = true;
        public static bool IsMuted { get; set; }

        public static bool IsLoaded
        {
            // True when nothing has been registered, since All holds on an empty collection.
            get { return _sounds.Values.All(s => s != null) && _songs.Values.All(s => s != null); }
        }

        /// <summary>
        /// The sound of a PlaySounds list that plays now.
        /// </summary>
        internal static string QueuedSound { get; private set; }
        #endregion

        #region Public methods
        public static void AddSound(string name)
        {
            // Adding a name that is already loaded sets it back to null, so LoadStep loads it
            // again.
            _sounds[name] = null;
        }

        public static void AddSong(string name)
        {
            _songs[name] = null;
        }

        public static void LoadStep(ContentManager content)
        {
            // One asset per call, with all sounds before any song. A default pair has a null Key,
            // which is how "nothing left" is detected.
            var sound = _sounds.FirstOrDefault(s => s.Value == null).Key;
            if (sound != null)
            {
                _sounds[sound] = content.Load<SoundEffect>("Sounds/" + sound);
                return;
            }
            var song = _songs.FirstOrDefault(s => s.Value == null).Key;
            if (song != null)
                _songs[song] = content.Load<Song>("Sounds/" + song);
        }

        public static void PlaySound(string name)
        {
            var instance = Play(name);
            // A sound that cannot play gives null and is not tracked. This happens when sound is
            // off or muted, or the name is unknown or not loaded yet.
            if (instance != null) _playing.Add(instance);
        }

        /// <summary>
        /// Plays the sounds one after another, in place of a list that plays now.
        /// </summary>
        public static void PlaySounds(List<string> names)
        {
            // Only the previous list is cancelled: its current sound stops and its remaining names
            // are dropped. Sounds from PlaySound keep playing.
            _queued?.Stop();
            _queued = null;
            QueuedSound = null;
            _queue.Clear();
            foreach (var name in names)
                _queue.Enqueue(name);
            Update();
        }

        public static void PlaySong(string name)
        {
            Song song;
            // Needs music on, not muted, and a registered name. The song loops until PlaySong or
            // StopAllSounds changes it.
            if (!IsMusicEnabled || IsMuted || name == null || !_songs.TryGetValue(name, out song)) return;
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(song);
        }

        public static void StopAllSounds()
        {
            foreach (var instance in _playing)
                instance.Stop();
            _playing.Clear();
            _queued?.Stop();
            _queued = null;
            QueuedSound = null;
            _queue.Clear();
            MediaPlayer.Stop();
        }

        /// <summary>
        /// Starts the next sound of the list once the one before has ended.
        /// </summary>
        public static void Update()
        {
            _playing.RemoveAll(i => i.State == SoundState.Stopped);
            // A list sound that has not stopped, even one that is paused, holds back the next one.
            if (_queued != null && _queued.State != SoundState.Stopped) return;
            _queued = null;
            QueuedSound = null;
            // Names that do not play are skipped in the same call. With sound off, a whole list
            // like "a", "b" drains at once; QueuedSound is left at "b" until the next Update
            // clears it.
            while (_queued == null && _queue.Count > 0)
            {
                QueuedSound = _queue.Dequeue();
                _queued = Play(QueuedSound);
            }
        }
        #endregion

        private static SoundEffectInstance Play(string name)
        {
            SoundEffect sound;
            if (!IsSoundEnabled || IsMuted || name == null || !_sounds.TryGetValue(name, out sound) || sound == null)
                return null;
            // A new instance on every call, so the same sound can overlap itself.
            var instance = sound.CreateInstance();
            instance.Play();
            return instance;
        }
    }
}
