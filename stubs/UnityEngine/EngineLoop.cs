// Stand-in for the engine's player loop (UnityEngine). The host steps it frame by frame with a fixed
// deltaTime; it sends the MonoBehaviour messages, resumes coroutines, runs timers, tweens and UniTask
// waits, destroys objects at the end of the frame and loads scenes. One thread, no real clock.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public readonly string name;
        public SceneData(string name) { this.name = name; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public int order { get; }
        public DefaultExecutionOrder(int order) { this.order = order; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal double waitUntil = -1;
        internal bool endOfFrame;
        internal Coroutine waitFor;
    }

    /// <summary>
    /// Brings awaited work that finished on another thread back to the main thread, in the frame loop,
    /// as the engine's synchronization context does.
    /// </summary>
    internal sealed class MainThreadContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> _posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue((d, state));

        /// <summary>Waits, up to a bound, until awaited work on other threads has posted its continuation.</summary>
        public void WaitFor(Func<bool> pending)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // The frame blocks here for up to 10 seconds of real time while externalWaits is above
            // zero and nothing has been posted; Unity's loop never waits for posted work.
            while (pending() && _posted.IsEmpty && clock.Elapsed.TotalSeconds < 10)
                Thread.Sleep(1);
        }

        public void Run()
        {
            while (_posted.TryDequeue(out var work))
            {
                try
                {
                    work.callback(work.state);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        public void Clear() => _posted.Clear();
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is always FrameTime, one sixtieth of a second, times timeScale, so frames
        /// never vary; Unity measures real frame time.
        /// </summary>
        public static float deltaTime => EngineLoop.FrameTime * timeScale;
        public static float time => (float)EngineLoop.time;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal static int frameCount;
        internal static int externalWaits;
        internal static int world;
        internal static double time;
        internal static SceneData activeScene;
        internal static readonly SceneData dontDestroyScene = new SceneData("DontDestroyOnLoad");
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static string pendingScene;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(double at, long order, Action action)> timers = new List<(double, long, Action)>();
        private static long timerOrder;
        private static bool inEndOfFrame;
        private static int suspended;
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        private static readonly MainThreadContext mainThread = new MainThreadContext();

        public static string ActiveSceneName => activeScene?.name;

        public static bool QuitRequested => Application.isQuitting;

        /// <summary>Every object of a loaded scene, the DontDestroyOnLoad ones included.</summary>
        public static IEnumerable<GameObject> LiveObjects() => objects.Where(o => !o.destroyed).ToArray();

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            SynchronizationContext.SetSynchronizationContext(mainThread);
            frameCount++;
            time += Time.deltaTime;
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }

            foreach (var mb in Behaviours())
            {
                if (mb.awoken && mb.enabledCalled && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, with no link to fixedDeltaTime; Unity
            // runs it zero or more times per frame at fixedDeltaTime steps.
            foreach (var mb in Behaviours())
            {
                if (mb.started && mb.enabledCalled && !mb.destroyed)
                    Send(mb, "FixedUpdate");
            }
            // No LateUpdate message is ever sent in this loop, while Unity sends it to enabled
            // scripts after Update each frame.
            foreach (var mb in Behaviours())
            {
                if (mb.started && mb.enabledCalled && !mb.destroyed)
                    Send(mb, "Update");
            }

            ResumeCoroutines(false);
            mainThread.WaitFor(() => externalWaits > 0);
            mainThread.Run();
            RunTimers();
            PlayerLoopHelper.Run(PlayerLoopTiming.Update);
            DOTween.Tick(Time.deltaTime);

            inEndOfFrame = true;
            ResumeCoroutines(true);
            PlayerLoopHelper.Run(PlayerLoopTiming.LastPostLateUpdate);
            inEndOfFrame = false;

            var queue = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var obj in queue)
                DestroyNow(obj);
            objects.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = time + seconds - 1e-6;
            while (time < end)
                Step();
        }

        /// <summary>Unloads every scene, DontDestroyOnLoad included, and clears the loop's state.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent is null)
                    DestroyNow(go);
            }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            timers.Clear();
            mainThread.Clear();
            externalWaits = 0;
            world++;
            PlayerLoopHelper.Clear();
            DOTween.Clear();
            UnityEngine.InputSystem.InputAction.all.Clear();
            activeScene = null;
            pendingScene = null;
            frameCount = 0;
            time = 0;
            Time.timeScale = 1;
            Application.isQuitting = false;
        }

        internal static void LoadSceneNow(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var go in objects.ToArray())
            {
                if (go.sceneData == activeScene && go.transform.parent is null)
                    DestroyNow(go);
            }
            objects.RemoveAll(o => o.destroyed);
            activeScene = new SceneData(name);
            suspended++;
            try
            {
                build();
            }
            finally
            {
                suspended--;
            }
            var roots = objects.Where(o => o.sceneData == activeScene && o.transform.parent is null).ToArray();
            var all = new List<MonoBehaviour>();
            foreach (var root in roots)
                CollectBehaviours(root, all);
            foreach (var mb in all.OrderBy(ExecutionOrder))
                RefreshOne(mb);
        }

        private static int ExecutionOrder(MonoBehaviour mb) =>
            mb.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;

        private static MonoBehaviour[] Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects)
            {
                if (go.destroyed)
                    continue;
                foreach (var c in go.components)
                {
                    if (c is MonoBehaviour mb)
                        list.Add(mb);
                }
            }
            return list.ToArray();
        }

        private static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                    list.Add(mb);
            }
            foreach (Transform child in go.transform)
                CollectBehaviours(child.gameObject, list);
        }

        /// <summary>Calls the method that takes the value, or none when there is no value.</summary>
        internal static bool Send(MonoBehaviour mb, string message, object value = null)
        {
            var method = FindMethod(mb.GetType(), message, value?.GetType());
            if (method == null)
                return false;
            try
            {
                method.Invoke(mb, value == null ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string name, Type parameter)
        {
            if (methods.TryGetValue((type, name, parameter), out var found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, parameter == null ? Type.EmptyTypes : new[] { parameter }, null);
                if (found != null)
                    break;
            }
            methods[(type, name, parameter)] = found;
            return found;
        }

        internal static void SetScene(GameObject go, SceneData scene)
        {
            if (go.sceneData == null && scene != null)
                objects.Add(go);
            else if (go.sceneData != null && scene == null)
                objects.Remove(go);
            go.sceneData = scene;
            foreach (Transform child in go.transform)
                SetScene(child.gameObject, scene);
        }

        /// <summary>Sends Awake, OnEnable and OnDisable to the scripts whose state changed.</summary>
        internal static void Refresh(GameObject root)
        {
            if (suspended > 0)
                return;
            var list = new List<MonoBehaviour>();
            CollectBehaviours(root, list);
            foreach (var mb in list)
                RefreshOne(mb);
        }

        internal static void RefreshOne(MonoBehaviour mb)
        {
            if (suspended > 0 || mb.destroyed)
                return;
            var go = mb.gameObject;
            bool live = go.sceneData != null && !go.destroyed && go.activeInHierarchy;
            if (live)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                    if (mb.destroyed || !go.activeInHierarchy)
                        return;
                }
                if (mb.enabledValue && !mb.enabledCalled)
                {
                    mb.enabledCalled = true;
                    Send(mb, "OnEnable");
                }
                else if (!mb.enabledValue && mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    Send(mb, "OnDisable");
                }
            }
            else
            {
                if (mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    Send(mb, "OnDisable");
                }
                StopCoroutines(mb);
            }
        }

        /// <summary>
        /// OnTransformParentChanged is never sent to the moved object's scripts here; only
        /// OnTransformChildrenChanged reaches the old and new parents, whereas Unity also sends
        /// OnTransformParentChanged.
        /// </summary>
        internal static void OnReparented(Transform t, Transform oldParent, Transform newParent)
        {
            if (newParent != null && t.gameObject.sceneData != newParent.gameObject.sceneData)
                SetScene(t.gameObject, newParent.gameObject.sceneData);
            ChildrenChanged(oldParent);
            ChildrenChanged(newParent);
            Refresh(t.gameObject);
        }

        private static void ChildrenChanged(Transform parent)
        {
            if (parent is null || parent.gameObject.destroyed || suspended > 0)
                return;
            foreach (var c in parent.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabledCalled)
                    Send(mb, "OnTransformChildrenChanged");
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                SetScene(go.transform.root(), dontDestroyScene);
        }

        private static GameObject root(this Transform t)
        {
            while (!(t.parent is null))
                t = t.parent;
            return t.gameObject;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null)
                return;
            if (delay > 0)
                Schedule(delay, () => destroyQueue.Add(obj));
            else
                destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            switch (obj)
            {
                case GameObject go:
                    var parent = go.transform.parent;
                    DestroyTree(go);
                    if (!(parent is null))
                    {
                        parent.children.Remove(go.transform);
                        ChildrenChanged(parent);
                    }
                    break;
                // Destroying a Transform here destroys its whole GameObject; Unity refuses to
                // destroy a Transform component and logs an error.
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                DestroyComponent(c);
            foreach (Transform child in go.transform)
                DestroyTree(child.gameObject);
            go.transform.destroyed = true;
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    Send(mb, "OnDisable");
                }
                if (mb.awoken)
                    Send(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c.destroyed = true;
        }

        internal static void Schedule(float delay, Action action)
        {
            timers.Add((time + delay, timerOrder++, action));
        }

        private static void RunTimers()
        {
            var due = timers.Where(t => t.at <= time + 1e-6).OrderBy(t => t.at).ThenBy(t => t.order).ToArray();
            foreach (var timer in due)
            {
                timers.Remove(timer);
                try
                {
                    timer.action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject.sceneData == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        private static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines)
            {
                if (co.owner == (object)owner)
                    co.done = true;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.endOfFrame != endOfFrame || frameCount < co.resumeFrame)
                    continue;
                if (co.waitUntil >= 0 && time + 1e-6 < co.waitUntil)
                    continue;
                if (co.waitFor != null && !co.waitFor.done)
                    continue;
                Advance(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var routine = co.stack.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (co.done)
                    break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                        co.done = true;
                    continue;
                }
                co.waitUntil = -1;
                co.endOfFrame = false;
                co.waitFor = null;
                co.resumeFrame = frameCount + 1;
                switch (routine.Current)
                {
                    case WaitForSeconds wait:
                        co.waitUntil = time + wait.seconds;
                        break;
                    case WaitForEndOfFrame _:
                        co.endOfFrame = true;
                        co.resumeFrame = inEndOfFrame ? frameCount + 1 : frameCount;
                        break;
                    case Coroutine other:
                        co.waitFor = other;
                        break;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                }
                break;
            }
        }

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = Cloner.CloneTree(source, map);
            Cloner.CopyFields(map);
            clone.name = source.name + "(Clone)";

            SetScene(clone, parent is null ? activeScene : parent.gameObject.sceneData);
            if (!(parent is null))
            {
                clone.transform.parentValue = parent;
                parent.children.Add(clone.transform);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            ChildrenChanged(parent);
            Refresh(clone);
            return (Object)map[original];
        }
    }
}
