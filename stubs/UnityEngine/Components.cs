// Stands in for the Unity engine's camera, animator, audio and light components. Nothing is drawn
// or heard: each keeps what it was told, so a host can read it back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;

        public Ray ViewportPointToRay(Vector3 pos)
        {
            float h = MathF.Tan(fieldOfView * MathF.PI / 360f);
            var local = new Vector3((pos.x - 0.5f) * 2f * h * aspect, (pos.y - 0.5f) * 2f * h, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The controller's layer names, in order; the host gives them.
        /// </summary>
        public List<string> layerNames = new List<string> { "Base Layer" };

        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public int GetLayerIndex(string layerName) => layerNames.IndexOf(layerName);

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex >= 0 && layerIndex < layerNames.Count) weights[layerIndex] = weight;
        }

        public float GetLayerWeight(int layerIndex) => weights.TryGetValue(layerIndex, out float weight) ? weight : 0f;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;

        /// <summary>
        /// Every clip that this source played, in order.
        /// </summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        // Clips have no length here, so a source plays until it is stopped.
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            played.Add(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) played.Add(clip);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }
}
