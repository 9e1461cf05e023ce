// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Media): this machine's songs and a media player that keeps state but sounds nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    public enum MediaSourceType
    {
        LocalDevice
    }

    public sealed class Artist
    {
        internal Artist() { }

        public string Name { get; internal set; }
    }

    public sealed class Song
    {
        internal Song() { }

        public string Name { get; internal set; }
        public Artist Artist { get; internal set; }
    }

    public sealed class SongCollection : ReadOnlyCollection<Song>
    {
        internal SongCollection(IList<Song> songs) : base(songs) { }
    }

    public sealed class MediaQueue
    {
        internal List<Song> Songs = new List<Song>();

        public int Count { get { return Songs.Count; } }
        public int ActiveSongIndex { get; internal set; }
        public Song ActiveSong { get { return Count == 0 ? null : Songs[ActiveSongIndex]; } }
    }

    public sealed class MediaSource
    {
        static readonly IList<MediaSource> sources = new List<MediaSource> { new MediaSource() }.AsReadOnly();

        MediaSource() { }

        public string Name { get { return Environment.MachineName; } }
        public MediaSourceType MediaSourceType { get { return MediaSourceType.LocalDevice; } }

        public static IList<MediaSource> GetAvailableMediaSources()
        {
            return sources;
        }
    }

    public sealed class MediaLibrary : IDisposable
    {
        static readonly string[] audio = { ".mp3", ".wma", ".wav", ".ogg", ".m4a" };

        public MediaLibrary() : this(MediaSource.GetAvailableMediaSources()[0]) { }

        public MediaLibrary(MediaSource mediaSource)
        {
            // Songs come from the files in the folder named by XNA_MUSIC_FOLDER that have one of
            // the listed extensions, ordered by path. Each song gets only a Name. XNA instead
            // lists the device's own media library.
            string folder = Environment.GetEnvironmentVariable("XNA_MUSIC_FOLDER");
            IEnumerable<string> files = string.IsNullOrEmpty(folder) || !Directory.Exists(folder) ? new string[0] : Directory.GetFiles(folder);
            Songs = new SongCollection(files.Where(f => audio.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f)
                .Select(f => new Song { Name = Path.GetFileNameWithoutExtension(f) }).ToList());
        }

        public SongCollection Songs { get; private set; }

        public void Dispose() { }
    }

    public static class MediaPlayer
    {
        static readonly MediaQueue queue = new MediaQueue();
        static readonly Random random = new Random();
        static MediaState state;

        public static event EventHandler ActiveSongChanged;

        public static MediaQueue Queue { get { return queue; } }
        public static MediaState State { get { return state; } }
        public static float Volume { get; set; } = 1f;
        public static bool IsShuffled { get; set; }

        public static void Play(Song song)
        {
            Start(new List<Song> { song });
        }

        public static void Play(SongCollection songs)
        {
            if (songs.Count == 0)
            {
                throw new ArgumentException("The collection holds no songs.", "songs");
            }
            List<Song> order;
            lock (random)
            {
                order = IsShuffled ? songs.OrderBy(s => random.Next()).ToList() : songs.ToList();
            }
            Start(order);
        }

        static void Start(List<Song> order)
        {
            lock (queue)
            {
                queue.Songs = order;
                queue.ActiveSongIndex = 0;
                state = MediaState.Playing;
            }
            Changed();
        }

        public static void MoveNext()
        {
            Move(1);
        }

        public static void MovePrevious()
        {
            Move(-1);
        }

        static void Move(int step)
        {
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    return;
                }
                queue.ActiveSongIndex = (queue.ActiveSongIndex + step + queue.Count) % queue.Count;
            }
            Changed();
        }

        static void Changed()
        {
            GamerServicesComponent.Post(() =>
            {
                EventHandler handler = ActiveSongChanged;
                if (handler != null)
                {
                    handler(null, EventArgs.Empty);
                }
            });
        }

        public static void Stop()
        {
            state = MediaState.Stopped;
        }

        public static void Pause()
        {
            if (state == MediaState.Playing)
            {
                state = MediaState.Paused;
            }
        }

        public static void Resume()
        {
            if (state == MediaState.Paused)
            {
                state = MediaState.Playing;
            }
        }

        internal static string Describe()
        {
            Song song = queue.ActiveSong;
            return state == MediaState.Playing && song != null ? song.Name : null;
        }
    }
}
