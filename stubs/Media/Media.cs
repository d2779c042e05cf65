// Stand-in for XNA 3.1 media playback (Song, MediaPlayer, MediaState): silent; MediaPlayer keeps its state.
// Leaves out the media library, queues, visualisation and sound output; a song never ends by itself.
namespace Microsoft.Xna.Framework.Media
{
    /// <summary>Playback state of the media player.</summary>
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }

    /// <summary>A song loaded by the ContentManager from a .wav.</summary>
    public sealed class Song
    {
        internal Song(string path)
        {
        }
    }

    /// <summary>Silent music player that keeps state, volume and repeat flag.</summary>
    public static class MediaPlayer
    {
        static MediaPlayer()
        {
            Volume = 1f;
        }

        public static MediaState State { get; private set; }

        public static bool IsRepeating { get; set; }

        public static float Volume { get; set; }

        public static void Play(Song song)
        {
            State = MediaState.Playing;
        }

        public static void Pause()
        {
            if (State == MediaState.Playing)
            {
                State = MediaState.Paused;
            }
        }

        public static void Resume()
        {
            if (State == MediaState.Paused)
            {
                State = MediaState.Playing;
            }
        }

        public static void Stop()
        {
            State = MediaState.Stopped;
        }
    }
}
