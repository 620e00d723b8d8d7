// Stand-in for the Unity engine (UnityEngine): the frame loop, scene loading, cloning, coroutines
// and the small static services (Time, Debug, PlayerPrefs, Application, Screen, Resources).
// Written for this project from the scripts' calls; Unity itself cannot be had here. EngineHost is
// the host's side: the start program and the tests register scenes and run frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferDepth;
        static string pendingScene;

        /// <summary>Where Debug.Log lines go as they happen (the start program prints them).</summary>
        public static Action<string> LogSink;
        /// <summary>Every line logged since the last Reset, and the errors and exceptions among them.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static string CurrentScene { get; private set; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Builds the named scene now: its Awakes run once the whole scene stands.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keptOnLoad && !go.destroyed)
                {
                    DestroyNow(go);
                }
            }
            objects.RemoveAll(g => g.destroyed);
            deferDepth++;
            try
            {
                scenes[name]();
            }
            finally
            {
                deferDepth--;
            }
            CurrentScene = name;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Refresh(go);
                }
            }
        }

        /// <summary>Marks a built object as an asset (a prefab): it is not in the scene and never runs.</summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            TransformOf(obj).root.gameObject.isAsset = true;
            return obj;
        }

        /// <summary>Runs game time in frames of 1/fps seconds.</summary>
        public static void Run(float seconds, int fps = 60)
        {
            int frames = (int)Math.Round(seconds * fps);
            for (int i = 0; i < frames; i++)
            {
                Step(1f / fps);
            }
        }

        /// <summary>One frame: Start, Update, tweens, coroutines, LateUpdate, end of frame, destroys, scene load.</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.live)
                    {
                        live.Add(mb);
                    }
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.live && mb.started)
                {
                    Call(mb, "Update");
                }
            }
            DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            RunCoroutines(false);
            foreach (MonoBehaviour mb in live)
            {
                if (mb.live && mb.started)
                {
                    Call(mb, "LateUpdate");
                }
            }
            RunCoroutines(true);

            foreach (Object o in destroyQueue.ToArray())
            {
                DestroyNow(o);
            }
            destroyQueue.Clear();
            objects.RemoveAll(g => g.destroyed);
            coroutines.RemoveAll(c => c.done);

            if (pendingScene != null)
            {
                LoadScene(pendingScene);
            }
        }

        /// <summary>Ends everything: objects, tweens, coroutines, saved prefs, time and logs.</summary>
        public static void Reset()
        {
            DG.Tweening.DOTween.Clear();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.destroyed)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            CurrentScene = null;
            PlayerPrefs.values.Clear();
            PlayerPrefs.file = null;
            Time.timeScale = 1;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            AudioListener.volume = 1;
            Application.targetFrameRate = -1;
            Lines.Clear();
            Errors.Clear();
        }

        /// <summary>Live objects of this scene and the kept ones (not assets, not destroyed).</summary>
        public static List<GameObject> LiveObjects()
        {
            return objects.FindAll(go => !go.destroyed && !go.transform.root.gameObject.isAsset);
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void RequestScene(string name)
        {
            if (scenes.ContainsKey(name))
            {
                pendingScene = name;
            }
            else
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
        }

        internal static Transform TransformOf(Object o)
        {
            return o is GameObject go ? go.transform : ((Component)o).transform;
        }

        internal static void Log(string line, bool error)
        {
            Lines.Add(line);
            if (error)
            {
                Errors.Add(line);
            }
            LogSink?.Invoke(line);
        }

        /// <summary>
        /// Brings the scripts under go up to date with its state: Awake once when first active in
        /// the scene, then OnEnable / OnDisable as they start or stop running.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (deferDepth > 0 || go.destroyed)
            {
                return;
            }
            bool inScene = !go.transform.root.gameObject.isAsset;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    bool active = inScene && go.activeInHierarchy;
                    if (active && !mb.awoken)
                    {
                        mb.awoken = true;
                        Call(mb, "Awake");
                    }
                    bool live = active && mb.awoken && mb.enabled && !mb.destroyed;
                    if (live != mb.live)
                    {
                        mb.live = live;
                        Call(mb, live ? "OnEnable" : "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        static MethodInfo Method(Type type, string name, bool withArgument)
        {
            if (!methods.TryGetValue((type, name + withArgument), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0))
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[(type, name + withArgument)] = found;
            }
            return found;
        }

        /// <summary>Calls a script's message (Awake, Update...); an exception is logged and the frame goes on, as in Unity.</summary>
        static void Call(MonoBehaviour mb, string name)
        {
            Invoke(mb, Method(mb.GetType(), name, false), null);
        }

        internal static void CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = Method(mb.GetType(), name, true);
            if (m != null)
            {
                Invoke(mb, m, new[] { value });
            }
            else
            {
                Invoke(mb, Method(mb.GetType(), name, false), null);
            }
        }

        static void Invoke(object target, MethodInfo m, object[] args)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live)
                {
                    mb.live = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            Advance(co, false);
            if (!co.done)
            {
                coroutines.Add(co);
            }
            return co;
        }

        static void Advance(Coroutine co, bool endOfFrame)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return;
            }
            co.waitingFor = co.routine.Current;
            co.frame = Time.frameCount;
            co.atEndOfFrame = endOfFrame;
            if (co.waitingFor is WaitForSeconds wait)
            {
                co.resumeAt = Time.time + wait.seconds;
            }
        }

        /// <summary>
        /// WaitForSeconds on scaled time, WaitForEndOfFrame at this frame's end, a custom yield
        /// instruction until it stops waiting, another coroutine until it ends, anything else one
        /// frame. A coroutine stops with its behaviour.
        /// </summary>
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                // A coroutine here stops only once its owner is destroyed. Unity also stops a
                // behaviour's coroutines when its GameObject is deactivated, but here such a
                // coroutine keeps running.
                if (co.owner == null)
                {
                    co.done = true;
                    continue;
                }
                object w = co.waitingFor;
                bool nextFrame = co.frame < Time.frameCount;
                bool ready;
                if (w is WaitForEndOfFrame)
                {
                    ready = endOfFrame && (nextFrame || !co.atEndOfFrame);
                }
                else if (endOfFrame || !nextFrame)
                {
                    ready = false;
                }
                else if (w is WaitForSeconds)
                {
                    ready = Time.time >= co.resumeAt;
                }
                else if (w is CustomYieldInstruction custom)
                {
                    ready = !custom.keepWaiting;
                }
                else if (w is Coroutine other)
                {
                    ready = other.done;
                }
                else
                {
                    ready = true;
                }
                if (ready)
                {
                    Advance(co, endOfFrame);
                }
            }
        }

        /// <summary>
        /// Clones the whole hierarchy. Fields are copied as Unity serializes them (public or
        /// [SerializeField]; all fields of the engine's own components), references into the
        /// original hierarchy point at the clones, and Awake runs once the clone stands.
        /// </summary>
        internal static T Clone<T>(T original) where T : Object
        {
            GameObject source = TransformOf(original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            deferDepth++;
            GameObject clone;
            try
            {
                clone = CloneTree(source.transform, map).gameObject;
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
            }
            finally
            {
                deferDepth--;
            }
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            Refresh(clone);
            return (T)map[original];
        }

        static Transform CloneTree(Transform source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.isActive = source.gameObject.isActive;
            go.tag = source.gameObject.tag;
            Transform t = go.transform;
            t.localPosition = source.localPosition;
            t.localScale = source.localScale;
            t.localRotation = source.localRotation;
            if (source is RectTransform rect)
            {
                ((RectTransform)t).sizeDelta = rect.sizeDelta;
            }
            map[source.gameObject] = go;
            map[source] = t;
            foreach (Component c in source.gameObject.components)
            {
                if (!(c is Transform))
                {
                    Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                }
            }
            foreach (Transform child in source.children)
            {
                Transform childCopy = CloneTree(child, map);
                childCopy.parentTransform = t;
                t.children.Add(childCopy);
            }
            return t;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                bool engineOwn = t.Namespace == "UnityEngine" || t.Namespace == "UnityEngine.UI";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
                    if (!f.IsInitOnly && (engineOwn || serialized))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // Delegate fields are handed to the clone as the same delegate. Unity does not
            // serialize plain delegates, so its clone keeps the field's default value instead.
            if (value == null || value is string || value is Delegate)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : o;
            }
            Type type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            // A reference that is not an array, generic list or [Serializable] type (a Dictionary,
            // for one) ends up shared by the original and the clone. Unity does not serialize such
            // fields, so its clone gets a fresh value from the field initializer.
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Log(message + string.Empty, false); }
        /// <summary>
        /// Unlike Unity's console, which marks errors by their log type rather than by their text,
        /// the line is stored with an "Error: " prefix.
        /// </summary>
        public static void LogError(object message) { EngineHost.Log("Error: " + message, true); }
        public static void LogException(Exception e) { EngineHost.Log("Exception: " + e, true); }
    }

    /// <summary>Saved settings, kept in memory, and in the host's file (one KEY=value a line) once it names one.</summary>
    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>();
        internal static string file;

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static IReadOnlyDictionary<string, int> Saved { get { return values; } }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // Each SetInt rewrites the whole file at once. Unity writes PlayerPrefs to disk only
            // on Save or when the application quits. Before KeepIn names a file, the values live
            // in memory only and end with the process.
            if (file != null)
            {
                System.IO.File.WriteAllLines(file, values.Select(kv => kv.Key + "=" + kv.Value));
            }
        }

        /// <summary>The host's part: reads the values a former launch left in that file and keeps writing there.</summary>
        public static void KeepIn(string path)
        {
            file = path;
            if (System.IO.File.Exists(path))
            {
                foreach (string line in System.IO.File.ReadAllLines(path))
                {
                    int at = line.LastIndexOf('=');
                    if (at > 0 && int.TryParse(line.Substring(at + 1), out int v))
                    {
                        values[line.Substring(0, at)] = v;
                    }
                }
            }
        }
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Never the editor here, so no purchase is granted by an editor shortcut.</summary>
        public static bool isEditor { get { return false; } }

        /// <summary>From the machine's locale (LANG): Chinese for zh, else English.</summary>
        public static SystemLanguage systemLanguage
        {
            // Unity reports the device language from its full list of languages. This stub gives
            // only Chinese (for any "zh" UI culture, with no simplified or traditional split) or
            // English for every other locale.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.Chinese : SystemLanguage.English; }
        }

        /// <summary>Reloads a scene the host registered at the end of this frame; an unknown name is an error.</summary>
        public static void LoadLevel(string name)
        {
            EngineHost.RequestScene(name);
        }

        /// <summary>
        /// Unity hands the URL to the system to open it. This stub opens nothing and only logs the
        /// line.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[url] opened " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here and never follows a window or device, unlike Unity, which reports
        /// the current screen's size.
        /// </summary>
        public static int width { get { return 1242; } }
        public static int height { get { return 2280; } }
    }

    public static class Resources
    {
        /// <summary>Missing art: a blank placeholder asset named by its path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Unity's Resources.Load returns null when nothing is stored at the path. This stub
            // never does: it always makes a new blank asset named by the path, so every call gives
            // a different object. For a component type, that asset gets the component added.
            GameObject go = new GameObject(path);
            go.isAsset = true;
            if (typeof(T) == typeof(GameObject))
            {
                return go as T;
            }
            return go.GetComponent<T>() ?? (T)(Object)go.AddComponent(typeof(T));
        }
    }
}
