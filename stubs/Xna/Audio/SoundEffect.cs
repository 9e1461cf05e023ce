// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Audio): SoundEffect and SoundEffectInstance, silent, recording what played.
namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState
    {
        Playing,
        Stopped
    }

    public sealed class SoundEffect
    {
        internal SoundEffect()
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// This stub is silent and only records Name as played, whereas XNA plays the sound.
        /// </summary>
        public bool Play()
        {
            ConsoleController.Played(Name);
            return true;
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance(this);
        }
    }

    public sealed class SoundEffectInstance
    {
        readonly SoundEffect effect;

        internal SoundEffectInstance(SoundEffect effect)
        {
            this.effect = effect;
            State = SoundState.Stopped;
            Volume = 1f;
        }

        public SoundState State { get; private set; }
        public float Volume { get; set; }
        public bool IsLooped { get; set; }

        public void Play()
        {
            if (State == SoundState.Stopped)
                ConsoleController.Played(effect.Name);
            State = SoundState.Playing;
        }

        public void Stop()
        {
            State = SoundState.Stopped;
        }
    }
}
