// Stand-in for XNA 3.1 audio (XACT AudioEngine/SoundBank/WaveBank/Cue/AudioCategory and SoundEffect): silent.
// Keeps the category volumes and how often each cue was played only. Leaves out real XACT project parsing,
// 3D audio, cue variables, cue state (IsPlaying) and stopping a cue, per-cue categories (every cue counts as
// one of the engine's "Default" category) and sound output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>How a category stops its cues.</summary>
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    /// <summary>XACT engine stand-in: needs its settings file to exist and keeps the category volume table.</summary>
    public class AudioEngine
    {
        internal readonly Dictionary<string, float> Volumes = new Dictionary<string, float>();
        internal readonly Dictionary<string, int> Plays = new Dictionary<string, int>();

        public AudioEngine(string settingsFile)
        {
            if (!File.Exists(settingsFile))
            {
                throw new FileNotFoundException("XACT settings file not found.", settingsFile);
            }
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory(this, name);
        }

        public void Update()
        {
        }
    }

    /// <summary>Named group of cues; its volume goes to the owning engine.</summary>
    public struct AudioCategory
    {
        private readonly AudioEngine engine;
        private readonly string name;

        internal AudioCategory(AudioEngine engine, string name)
        {
            this.engine = engine;
            this.name = name;
        }

        /// <summary>Stops the category's cues: nothing to stop here, as cues are silent and keep no state.</summary>
        public void Stop(AudioStopOptions options)
        {
        }

        public void SetVolume(float volume)
        {
            engine.Volumes[name] = volume;
        }
    }

    /// <summary>Wave bank stand-in: only checks that the file exists.</summary>
    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            if (!File.Exists(nonStreamingWaveBankFilename))
            {
                throw new FileNotFoundException("Wave bank not found.", nonStreamingWaveBankFilename);
            }
        }
    }

    /// <summary>Sound bank stand-in: a plain-text list of cue names, one a line ('#' starts a comment line).</summary>
    public class SoundBank
    {
        private readonly AudioEngine engine;
        private readonly HashSet<string> cueNames;

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            engine = audioEngine;
            cueNames = new HashSet<string>(File.ReadAllLines(filename).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")));
        }

        /// <summary>Returns a new cue; throws ArgumentException for a name the bank lacks.</summary>
        public Cue GetCue(string name)
        {
            if (!cueNames.Contains(name))
            {
                throw new ArgumentException("Cue not found in the sound bank: " + name, "name");
            }
            return new Cue(engine, name);
        }
    }

    /// <summary>A silent cue; Play only counts the play in the engine.</summary>
    public class Cue
    {
        private readonly AudioEngine engine;

        internal Cue(AudioEngine engine, string name)
        {
            this.engine = engine;
            Name = name;
        }

        public string Name { get; private set; }

        public void Play()
        {
            int plays;
            engine.Plays.TryGetValue(Name, out plays);
            engine.Plays[Name] = plays + 1;
        }
    }

    /// <summary>Loaded sound effect (the ContentManager makes it from a .wav); silent.</summary>
    public class SoundEffect
    {
        internal SoundEffect(string path)
        {
        }

        /// <summary>Plays nothing; returns true (played), as 3.1's Play does on success.</summary>
        public bool Play()
        {
            return true;
        }
    }
}
