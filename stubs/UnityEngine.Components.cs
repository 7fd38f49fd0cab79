// Stand-in for the Unity engine (UnityEngine): the components and assets the game's scripts call:
// sound, particles, animation, GUI textures, cameras, colliders and picking, renderers, Resources.
// Nothing is drawn or heard; what starts is recorded for the host (Engine.SoundsStarted,
// Engine.ParticlesPlayed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        // A blank clip lasts one second of real time.
        float endTime = -1;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public float minDistance { get; set; } = 1;
        public float maxDistance { get; set; } = 500;
        public float dopplerLevel { get; set; } = 1;
        public int priority { get; set; } = 128;

        public bool isPlaying { get { return endTime >= 0 && (loop || Time.realtimeSinceStartup < endTime); } }

        public void Play()
        {
            if (!clip)
                return;
            Engine.SoundsStarted.Add(clip.name);
            endTime = Time.realtimeSinceStartup + 1;
        }

        public void Stop() { endTime = -1; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip)
                Engine.SoundsStarted.Add(clip.name);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float startSpeed { get; set; }
        public float startLifetime { get; set; }
        public float gravityModifier { get; set; }
        public float emissionRate { get; set; }

        public void Play()
        {
            isPlaying = true;
            Engine.ParticlesPlayed.Add(name);
        }

        public void Stop() { isPlaying = false; }
    }

    public enum WrapMode { Default, Once, Loop }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public SendMessageOptions messageOptions;
    }

    public class AnimationClip : Object
    {
        internal List<AnimationEvent> events = new List<AnimationEvent>();

        // Host-only setter: the clip's length in seconds.
        public float length { get; set; } = 1;
        public WrapMode wrapMode { get; set; }

        public void AddEvent(AnimationEvent e) { events.Add(e); }
    }

    public class AnimationState
    {
        internal double time;
        internal bool playing;

        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1;
        public float length { get { return clip.length; } }

        // Grows past 1 on a looping clip, one for each pass.
        public float normalizedTime
        {
            get { return (float)(time / length); }
            set { time = value * (double)length; }
        }

        // Moves on by the seconds given and sends each clip event passed, on every pass of a loop.
        internal void advance(GameObject target, float seconds)
        {
            double from = time, to = time + seconds * speed;
            if (clip.wrapMode == WrapMode.Once && to >= length)
            {
                to = length;
                playing = false;
            }
            time = to;
            foreach (AnimationEvent e in clip.events.ToList())
                for (double at = Math.Floor(from / length) * length + e.time; at <= to; at += length)
                    if (at > from)
                        target.SendMessage(e.functionName, null, e.messageOptions);
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

        public bool isPlaying { get { return states.Any(s => s.playing); } }

        // A looping clip plays from the start; a one-shot clip (WrapMode.Once) waits for Play.
        public void AddClip(AnimationClip clip, string newName)
        {
            states.Add(new AnimationState { name = newName, clip = clip, playing = clip.wrapMode != WrapMode.Once });
        }

        // Plays the clip from its start.
        public bool Play(string name)
        {
            AnimationState state = this[name];
            state.time = 0;
            state.playing = true;
            return true;
        }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }

        internal void advance(float seconds)
        {
            foreach (AnimationState state in states.ToList())
                if (state.playing)
                    state.advance(gameObject, seconds);
        }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset { get; set; }

        // transform.position as a viewport point times the screen size, plus pixelInset.
        public Rect GetScreenRect()
        {
            Vector3 p = transform.position;
            return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
        }

        public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.active; } }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object.
        public static Camera main
        {
            get { return Engine.activeComponents<Camera>().FirstOrDefault(c => c.enabled); }
        }

        // The ray keeps the screen point.
        public Ray ScreenPointToRay(Vector3 position) { return new Ray { origin = position }; }
    }

    public class Collider : Component
    {
        // Host-only: the screen rectangle where this object is drawn.
        public Rect screenRect;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // Hits the active object whose collider's screen rectangle holds the ray's screen point.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit
            {
                collider = Engine.activeComponents<Collider>()
                    .FirstOrDefault(c => c.screenRect.Contains(ray.origin))
            };
            return hitInfo.collider != null;
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The file path.* under the Resources folder beside the program, null when absent; the same
        // path gives the same object.
        public static Object Load(string path)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset))
                return asset;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
            switch (file == null ? null : Path.GetExtension(file))
            {
                case ".wav": asset = new AudioClip { name = name }; break;
                case ".png": asset = new Texture2D(1, 1) { name = name }; break;
                case ".prefab": asset = new GameObject(name, false); break;
            }
            return assets[path] = asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static void UnloadUnusedAssets() { }
    }
}
