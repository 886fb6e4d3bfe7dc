// Stand-in for the Unity engine (not served by NuGet): clips, sources and the listener's spectrum.
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;

namespace UnityEngine {
    public class AudioClip {
        public readonly float[] samples;
        public readonly int frequency;
        public AudioClip(float[] samples, int frequency) { this.samples = samples; this.frequency = frequency; }
    }

    public class AudioSource : Component {
        public readonly List<(AudioClip clip, int frame)> playing = new List<(AudioClip, int)>();

        public void PlayOneShot(AudioClip clip) => playing.Add((clip, Engine.frame));
        public void Stop() => playing.Clear();
    }

    public enum FFTWindow { BlackmanHarris }

    public static class AudioListener {
        // Fills samples with the magnitude spectrum of what the scene's sources play now, over twice as many
        // samples of sound; the window is Blackman-Harris, the only one the scripts ask for.
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) {
            // The channel argument is ignored in this stub, unlike Unity, which takes the spectrum
            // of that channel.
            int size = samples.Length * 2;
            var sound = new Complex[size];
            foreach (var (clip, frame) in Engine.All<AudioSource>().SelectMany(s => s.playing)) {
                int at = (int)((Engine.frame - frame) * Time.deltaTime * clip.frequency);
                for (int k = 0; k < size && at + k < clip.samples.Length; k++) sound[k] += clip.samples[at + k];
            }
            var weights = Window.BlackmanHarris(size);
            for (int k = 0; k < size; k++) sound[k] *= weights[k];
            Fourier.Forward(sound, FourierOptions.NoScaling);
            for (int k = 0; k < samples.Length; k++) samples[k] = (float)(sound[k].Magnitude * 2 / size);
        }
    }
}
