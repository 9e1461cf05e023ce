/*
 * Wraps the XNA MediaPlayer to play the media library's songs in shuffled order and to step
 * forward or back through them, keeping the current artist and song names in a MySong. Assigning
 * MediaSource rebuilds the library from that source, starts a random song and clears isLoading;
 * the constructor instead uses the default library and blank names. Every playback call swallows
 * exceptions, either silently or by writing them to the trace output.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
using System.Diagnostics;
using System;

#endregion
namespace myChristmas
{
    public class Music
    {
        public MediaLibrary MediaLibrary { get; set; }
        public MySong PlayingSong { get; set; }
        public bool isLoading { get; set; }

        public int NumberOfSongs { get; set; }
        public int NumberOfArtists { get; set; }

        MediaSource mediaSource;
        /// <summary>
        /// Order matters: the library is rebuilt before PlayRandomSong reads MediaLibrary.Songs,
        /// and isLoading is cleared only after playback has been started.
        /// </summary>
        public MediaSource MediaSource { get { return mediaSource; } set { mediaSource = value; MediaLibrary = new MediaLibrary(mediaSource); this.PlayRandomSong(); isLoading = false; } }

        System.Threading.ThreadStart ThreadStarter;

        int id; int albumIndex; int songIndex;

        public void LoadSimple()
        {
            isLoading = false;
        }

        private void AddSong(string name, string album, string song, int trackNum, TimeSpan trackDuration, int albumId, int songId)
        {

        }

        public Music()
        {
            this.MediaLibrary = new MediaLibrary();
            this.PlayingSong = new MySong();
            this.PlayingSong.ArtistName = "";
            this.PlayingSong.SongName = "";
        }




        public void Play(int i)
        {
        }

        /// <summary>
        /// Stops current playback, turns shuffle on, queues every song in the library and skips
        /// forward once; any exception is ignored.
        /// </summary>
        public void PlayRandomSong()
        {
            try
            {
                MediaPlayer.Stop();
                MediaPlayer.IsShuffled = true;
                MediaPlayer.Play(MediaLibrary.Songs);
                MediaPlayer.MoveNext();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies names from the queue's active song and uses "Unknown" when the artist or name is
        /// null; an exception stops the update partway, leaving earlier names in place.
        /// </summary>
        void UpdateSongNames()
        {
            try
            {
                if (MediaPlayer.Queue.ActiveSong.Artist != null)
                {
                    this.PlayingSong.ArtistName = MediaPlayer.Queue.ActiveSong.Artist.Name;
                }
                else
                {
                    this.PlayingSong.ArtistName = "Unknown";
                }
                if (MediaPlayer.Queue.ActiveSong.Name != null)
                {
                    this.PlayingSong.SongName = MediaPlayer.Queue.ActiveSong.Name;
                }
                else
                {
                    this.PlayingSong.SongName = "Unknown";
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Moves back only when shuffle is on, which PlayRandomSong sets; otherwise the call does
        /// nothing.
        /// </summary>
        public void PlayPreviousSong()
        {
            try
            {
                if (MediaPlayer.IsShuffled)
                {
                    MediaPlayer.MovePrevious();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error with PlayNextSong: " + e);
            }

        }

        public void PlayNextSong()
        {
            try
            {
                if (MediaPlayer.IsShuffled)
                {
                    MediaPlayer.MoveNext();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error with PlayNextSong: " + e);
            }

        }


    }
}
