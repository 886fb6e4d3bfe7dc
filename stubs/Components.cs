// Stand-in for the Unity engine (not served by NuGet): the components, physics and camera that the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Renderer : Component {
        /// <summary>
        /// Instantiate's copies share this Material with the original, so a colour set on one shows
        /// on both, unlike Unity, where renderer.material gives each renderer its own.
        /// </summary>
        public Material material = new Material();
    }

    public class Material {
        public Color color;
    }

    public class Collider : Component { }

    public class TextMesh : Component {
        public string text;
    }

    public class Texture2D { }

    public enum ParticleSystemSimulationSpace { Local, World }

    public class ParticleSystem : Component {
        public float emissionRate;
        public ParticleSystemSimulationSpace simulationSpace;
    }

    // Clips are placeholders that move nothing: the scene gives each one's length in seconds.
    public class Animation : Component {
        public readonly Dictionary<string, float> clips = new Dictionary<string, float>();
        readonly Dictionary<string, int> started = new Dictionary<string, int>();

        public void Play(string clip) => started[clip] = Engine.frame;
        public bool IsPlaying(string clip) => started.TryGetValue(clip, out int frame) && (Engine.frame - frame) * Time.deltaTime < clips[clip];
    }

    // The screen is 800 x 600 pixels, 40 to a world unit, centred on the camera, which looks along +z.
    public class Camera : Component {
        /// <summary>
        /// With no object tagged MainCamera in the scene this throws, unlike Unity, which gives
        /// null.
        /// </summary>
        public static Camera main => (Camera)GameObject.FindGameObjectWithTag("MainCamera").GetComponent(typeof(Camera));
        public static Camera mainCamera => main;

        public Ray ScreenPointToRay(Vector3 point) =>
            new Ray(transform.position + new Vector3((point.x - 400) / 40, (point.y - 300) / 40, 0), new Vector3(0, 0, 1));
    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit {
        public Transform transform;
    }

    public class Collision {
        public Transform transform;
    }

    public static class Physics {
        // The nearest enabled collider box (position +/- scale/2) that the ray enters.
        public static bool Raycast(Ray ray, out RaycastHit hit) {
            hit = default;
            float nearest = float.MaxValue;
            foreach (var collider in Engine.All<Collider>().Where(c => c.enabled)) {
                float enter = 0, exit = float.MaxValue;
                for (int k = 0; k < 3; k++) {
                    float from = ray.origin[k], step = ray.direction[k];
                    float low = collider.transform.position[k] - collider.transform.localScale[k] / 2;
                    float high = low + collider.transform.localScale[k];
                    if (step == 0) {
                        if (from < low || from > high) exit = -1;
                        continue;
                    }
                    enter = Math.Max(enter, Math.Min((low - from) / step, (high - from) / step));
                    exit = Math.Min(exit, Math.Max((low - from) / step, (high - from) / step));
                }
                if (enter <= exit && enter < nearest) {
                    nearest = enter;
                    hit.transform = collider.transform;
                }
            }
            return nearest < float.MaxValue;
        }
    }
}
