// Stand-in for the Unity engine (UnityEngine): a plain host for the game's scripts with only the
// members they call: objects, components, transforms, the lifecycle and one frame. Members marked
// "host-only" are not Unity's: a host program (the example, the tests) runs the scene with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object o) { Engine.destroyed.Add(o); }

        // Copies a GameObject and its children; the copy is named "<name>(Clone)".
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only the name, tag, transform values, active flag and children are copied, never any
            // other component, whereas Unity clones every component; passing anything but a
            // GameObject throws InvalidCastException here.
            GameObject copy = copyOf((GameObject)original, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject copyOf(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Transform child in original.transform)
                copyOf(child.gameObject, copy.transform);
            copy.active = original.active;
            return copy;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool isActive = true;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        // An asset (a loaded prefab) is not part of the scene.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            if (inScene)
                Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        // Becoming active awakes the components that wait for it.
        public bool active
        {
            get { return isActive; }
            set
            {
                isActive = value;
                if (value && Engine.loaded)
                    foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                        Engine.awake(b);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform)
                child.gameObject.SetActiveRecursively(state);
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault(c => c);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && Engine.objects.Contains(this))
            {
                Engine.behaviours.Add(behaviour);
                if (Engine.loaded && isActive)
                    Engine.awake(behaviour);
            }
            return component;
        }

        // Calls the method on every MonoBehaviour of this object that has it, of any access.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is ignored, so a missing receiver passes silently even with
            // RequireReceiver, where Unity logs an error.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = Engine.method(b.GetType(), methodName);
                if (method != null)
                    Engine.invoke(method, b, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        // "/A/B" from a root, "A/B" from any object named A, a plain name anywhere; active objects only.
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] path = name.TrimStart('/').Split('/', 2);
            foreach (GameObject o in Engine.objects.ToList())
            {
                if (!o.isActive || o.name != path[0] || (fromRoot && o.transform.parent != null))
                    continue;
                Transform found = path.Length == 1 ? o.transform : o.transform.Find(path[1]);
                if (found != null && found.gameObject.isActive)
                    return found.gameObject;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.objects.Where(o => o.isActive && o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform { get { return gameObject.transform; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Animation animation { get { return gameObject.animation; } }
        public GUITexture guiTexture { get { return gameObject.guiTexture; } }
        public Renderer renderer { get { return gameObject.renderer; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing this calls no OnEnable or OnDisable, unlike Unity; running only skips Start and
        /// Update while it is false.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine to its first yield now, the rest in the frames to come.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (Engine.step(c))
                Engine.coroutines.Add(c);
            return c;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Vector3 position
        {
            // The world position is the parent's plus the local one, with the parent's rotation
            // and scale not applied, whereas Unity rotates and scales the local offset by the
            // parent.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 eulerAngles
        {
            get { return parentTransform == null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles; }
            set { localEulerAngles = parentTransform == null ? value : value - parentTransform.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            // Only the angles kept by Quaternion.Euler are read, so a Quaternion set up through
            // its x, y, z and w fields counts as no rotation here, unlike Unity.
            set { eulerAngles = value.euler; }
        }

        public Quaternion localRotation { get { return Quaternion.Euler(localEulerAngles); } }

        // Keeps the world position and angles.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position, e = eulerAngles;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                position = p;
                eulerAngles = e;
            }
        }

        // A path relative to this transform; inactive children are found too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public Transform GetChild(int index) { return children[index]; }
        public int GetChildCount() { return children.Count; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void Rotate(Vector3 eulerAngles) { localEulerAngles += eulerAngles; }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        /// <summary>
        /// The offset is added to localPosition without turning it by the object's rotation,
        /// whereas Unity's Translate moves along the object's own axes by default.
        /// </summary>
        public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }

        // Sets the angles that face the target.
        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            float toDegrees = 180 / MathF.PI;
            eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * toDegrees,
                MathF.Atan2(d.x, d.z) * toDegrees, 0);
        }
    }

    // Host-only: the scene, one frame, touches, the end of the scene and the record of what was heard
    // and seen.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyed = new List<Object>();
        internal static bool loaded;
        static int frameCount;
        static Touch[] nextTouches = new Touch[0];
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Host-only: clip names started and particle systems played, in order.
        public static List<string> SoundsStarted = new List<string>();
        public static List<string> ParticlesPlayed = new List<string>();

        // Host-only: every object of the scene, active or not.
        public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }

        // Host-only: the touches of the next frame.
        public static void Touch(params Touch[] touches) { nextTouches = touches; }

        // Host-only: one frame of the given seconds.
        public static void Frame(float seconds)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;
            Input.touches = nextTouches;
            nextTouches = new Touch[0];
            if (!loaded)
            {
                loaded = true;
                for (int i = 0; i < behaviours.Count; i++)
                    if (behaviours[i].gameObject.active)
                        awake(behaviours[i]);
            }
            List<MonoBehaviour> now = behaviours.ToList();
            foreach (MonoBehaviour b in now)
                if (running(b) && !b.started)
                {
                    b.started = true;
                    call(b, "Start");
                }
            foreach (MonoBehaviour b in now)
                if (running(b) && b.started)
                    call(b, "Update");
            // Only a destroyed owner ends a routine, so coroutines keep running on inactive
            // objects, whereas Unity stops them when the GameObject is deactivated.
            foreach (Coroutine c in coroutines.ToList())
                if (!c.owner)
                    coroutines.Remove(c);
                else if (frameCount >= c.resumeFrame && Time.time >= c.resumeTime && !step(c))
                    coroutines.Remove(c);
            foreach (Animation a in activeComponents<Animation>())
                a.advance(Time.deltaTime);
            List<Object> due = destroyed.ToList();
            destroyed.Clear();
            foreach (Object o in due)
                destroy(o);
            Input.touches = new Touch[0];
        }

        // Host-only: destroys every object, calling OnDestroy, and starts the clock anew.
        public static void EndScene()
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
                destroy(o);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyed.Clear();
            loaded = false;
            Time.time = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            SoundsStarted.Clear();
            ParticlesPlayed.Clear();
        }

        // The components of that type on active objects, in the order made.
        internal static List<T> activeComponents<T>() where T : Component
        {
            return objects.Where(o => o.active).SelectMany(o => o.components).OfType<T>().ToList();
        }

        static bool running(MonoBehaviour b)
        {
            return b && b.awoken && b.enabled && b.gameObject.active;
        }

        internal static void awake(MonoBehaviour b)
        {
            if (b.awoken)
                return;
            b.awoken = true;
            call(b, "Awake");
        }

        // Runs a coroutine to its next yield; false once it has ended.
        internal static bool step(Coroutine c)
        {
            if (!c.routine.MoveNext())
                return false;
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeFrame = frameCount + 1;
            // Any yielded value other than WaitForSeconds, a Coroutine included, resumes the next
            // frame, whereas Unity waits for a yielded Coroutine to finish.
            c.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
            return true;
        }

        static void destroy(Object o)
        {
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform)
                    destroy(child.gameObject);
                foreach (Component c in go.components.ToList())
                    destroy(c);
                go.transform.parent = null;
                objects.Remove(go);
            }
            else if (o is Component c && !c.destroyed)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b)
                {
                    behaviours.Remove(b);
                    if (b.awoken)
                        call(b, "OnDestroy");
                }
            }
            o.destroyed = true;
        }

        /// <summary>
        /// The only messages this host ever calls through here are Awake, Start, Update and
        /// OnDestroy; Unity also calls OnEnable, OnDisable, LateUpdate, FixedUpdate and others.
        /// </summary>
        static void call(MonoBehaviour b, string name)
        {
            MethodInfo m = method(b.GetType(), name);
            if (m != null)
                invoke(m, b, null);
        }

        // A method of the type or its base classes, of any access; the most derived one wins.
        internal static MethodInfo method(Type type, string name)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        internal static object invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
