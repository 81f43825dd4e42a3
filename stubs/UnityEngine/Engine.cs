// Stand-in for the Unity player loop. Not a Unity API: this is the host's side of the engine stand-in.
// It keeps the scene's objects, builds scenes with the builders the host registers, runs frames
// (Awake, Start, Update, coroutines, tweens, LateUpdate, trigger and collision messages), holds
// keys down for a frame, and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool loading;
        internal static int? pendingScene;

        /// <summary>While true, new GameObjects are assets (prefabs): outside the scene, never awoken.</summary>
        public static bool buildingAssets;
        /// <summary>Every Debug.LogError and every exception a script threw.</summary>
        public static readonly List<string> errors = new List<string>();
        public static int sceneIndex = -1;
        public static int frameCount;
        public static double time;

        public static void RegisterScene(int index, Action builder) { scenes[index] = builder; }

        public static void RegisterPrefab(string name, Object prefab) { resources[name] = prefab; }

        public static IEnumerable<GameObject> SceneObjects { get { return objects.ToList(); } }

        /// <summary>The fields Unity's serializer keeps: public ones and [SerializeField] privates.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        /// <summary>Destroys the current scene's objects, builds scene i, then wakes what is active.</summary>
        public static void LoadScene(int index)
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) go.DestroyTree();
            routines.Clear();
            sceneIndex = index;
            loading = true;
            // A scene index with no registered builder throws KeyNotFoundException here, after the
            // old scene has already been destroyed, whereas Unity's SceneManager.LoadScene logs an
            // error and keeps the current scene.
            try { scenes[index](); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) AwakeTree(go);
        }

        public static void PressKey(KeyCode key) { pressed.Add(key); }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            if (pendingScene.HasValue) LoadScene(pendingScene.Value);
            frameCount++;
            time += Time.deltaTime;
            keysDown = new HashSet<KeyCode>(pressed);
            pressed.Clear();
            PhotonNetwork.DeliverPending();
            Physics.Step();
            List<MonoBehaviour> live = Behaviours(true);
            foreach (MonoBehaviour mb in live)
            {
                if (!Live(mb)) continue;
                if (!mb.started)
                {
                    mb.started = true;
                    Message(mb, "Start");
                }
                Message(mb, "Update");
            }
            foreach (Routine r in routines.ToList()) if (routines.Contains(r)) Resume(r);
            DG.Tweening.DOTween.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in live) if (Live(mb)) Message(mb, "LateUpdate");
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) go.DestroyTree();
            objects.Clear();
            routines.Clear();
            pressed.Clear();
            keysDown.Clear();
            errors.Clear();
            buildingAssets = false;
            pendingScene = null;
            sceneIndex = -1;
            frameCount = 0;
            time = 0;
            Time.timeScale = 1f;
            PlayerPrefs.DeleteAll();
            AudioListener.volume = 1f;
            QualitySettings.SetQualityLevel(0);
            Physics.Reset();
            PhotonNetwork.Reset();
            DG.Tweening.DOTween.Reset();
            UnityEngine.Advertisements.Advertisement.Reset();
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        /// <summary>The behaviours of the scene's active objects, in creation order.</summary>
        internal static List<MonoBehaviour> Behaviours(bool enabledOnly)
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>())
                        if (!enabledOnly || mb.enabled) list.Add(mb);
            return list;
        }

        internal static void TryAwake(MonoBehaviour mb)
        {
            if (loading || mb.awoken || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Message(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (loading || go.isAsset || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) TryAwake(mb);
            foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds a method by name, private ones too; argCount -1 takes any count of 0 or 1.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (argCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argCount));
            return methods[key] = found;
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m != null) Call(mb, m, args.Length == 0 ? null : args);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + target.GetType().Name + "." + m.Name + "\n" + e.InnerException.StackTrace);
                return null;
            }
        }

        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int afterFrame;
            public double until;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("No coroutine runs on " + owner.name + " while it is hidden");
                return null;
            }
            Routine r = new Routine { owner = owner, name = name, body = body };
            routines.Add(r);
            Resume(r);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            routines.RemoveAll(r => r.owner == owner && (name == null || r.name == name));
        }

        static void Resume(Routine r)
        {
            if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
            {
                routines.Remove(r);
                return;
            }
            if (frameCount <= r.afterFrame || time < r.until - 1e-6) return;
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " in coroutine " + r.name + "\n" + e.StackTrace);
                more = false;
            }
            if (!more)
            {
                routines.Remove(r);
                return;
            }
            r.afterFrame = frameCount;
            // Only WaitForSeconds is waited out. Any other yielded value, including a Coroutine
            // from a nested StartCoroutine or WaitForEndOfFrame, resumes on the next frame,
            // whereas Unity waits for a yielded Coroutine to finish and resumes WaitForEndOfFrame
            // at the end of the same frame.
            r.until = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
        }
    }
}
