// Stand-in for Zenject: a small reflection container with bindings, factories, [Inject] constructors and
// methods, a parent container, and the scene and project contexts that install and inject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Fields and properties marked with this attribute are never set in this stub; only [Inject]
    /// constructors and methods are used, unlike Zenject, which also injects marked fields and
    /// properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InjectAttribute : Attribute { }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public sealed class BindInfo
    {
        internal Type contract;
        internal Type concrete;
        internal object id;
        internal object instance;
        internal bool hasInstance;
        internal bool fromHierarchy;
        internal bool single;
        internal bool nonLazy;
        internal (Type type, object value)[] arguments = new (Type, object)[0];
        internal Func<object> factory;

        public BindInfo To<TConcrete>()
        {
            concrete = typeof(TConcrete);
            return this;
        }

        public BindInfo WithId(object identifier)
        {
            id = identifier;
            return this;
        }

        public BindInfo FromInstance(object value)
        {
            instance = value;
            hasInstance = true;
            return this;
        }

        public BindInfo FromComponentInHierarchy()
        {
            fromHierarchy = true;
            return this;
        }

        public BindInfo AsSingle()
        {
            single = true;
            return this;
        }

        public BindInfo AsTransient()
        {
            single = false;
            return this;
        }

        public BindInfo NonLazy()
        {
            nonLazy = true;
            return this;
        }

        public BindInfo WithArguments<T1>(T1 arg1) => Arguments((typeof(T1), arg1));

        public BindInfo WithArguments<T1, T2>(T1 arg1, T2 arg2) => Arguments((typeof(T1), arg1), (typeof(T2), arg2));

        public BindInfo WithArguments<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3) => Arguments((typeof(T1), arg1), (typeof(T2), arg2), (typeof(T3), arg3));

        private BindInfo Arguments(params (Type, object)[] args)
        {
            arguments = args;
            return this;
        }
    }

    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly DiContainer _parent;
        private readonly List<BindInfo> _bindings = new List<BindInfo>();
        internal GameObject context;

        public DiContainer(DiContainer parent = null)
        {
            _parent = parent;
        }

        public BindInfo Bind<TContract>() => Add(new BindInfo { contract = typeof(TContract), concrete = typeof(TContract) });

        public BindInfo BindFactory<TValue, TFactory>() where TFactory : PlaceholderFactory<TValue> => BindFactoryOf<TFactory, TValue>();

        public BindInfo BindFactory<TParam1, TValue, TFactory>() where TFactory : PlaceholderFactory<TParam1, TValue> => BindFactoryOf<TFactory, TValue>();

        private BindInfo BindFactoryOf<TFactory, TValue>()
        {
            var info = Add(new BindInfo { contract = typeof(TFactory), concrete = typeof(TFactory) });
            info.factory = () =>
            {
                // The factory is created directly and only given this container, so [Inject]
                // methods on a factory subclass are never called here, unlike Zenject, which
                // injects bound factories like any other type.
                var factory = (PlaceholderFactoryBase<TValue>)Activator.CreateInstance(typeof(TFactory), true);
                factory.container = this;
                return factory;
            };
            return info;
        }

        private BindInfo Add(BindInfo info)
        {
            _bindings.Add(info);
            return info;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T), null);

        public T ResolveId<T>(object id) => (T)Resolve(typeof(T), id);

        public object Resolve(Type type, object id = null)
        {
            if (TryResolve(type, id, out object result))
                return result;
            throw new ZenjectException($"Unable to resolve '{type.Name}'{(id == null ? "" : $" with ID '{id}'")}.");
        }

        private bool TryResolve(Type type, object id, out object result)
        {
            // The first matching binding wins in this stub, so binding a contract twice goes
            // unnoticed, unlike Zenject, where a single Resolve throws when more than one binding
            // matches.
            var info = _bindings.FirstOrDefault(b => b.contract == type && Equals(b.id, id));
            if (info != null)
            {
                result = Provide(info);
                return true;
            }
            result = type == typeof(DiContainer) && id == null ? this : null;
            if (result != null)
                return true;
            return _parent != null && _parent.TryResolve(type, id, out result);
        }

        private object Provide(BindInfo info)
        {
            if (info.hasInstance)
                return info.instance;
            if (info.single && info.instance != null)
                return info.instance;
            object made;
            if (info.factory != null)
                made = info.factory();
            else if (info.fromHierarchy)
                made = FindInHierarchy(info.concrete);
            else
                made = Instantiate(info.concrete, info.arguments);
            if (info.single)
                info.instance = made;
            return made;
        }

        private object FindInHierarchy(Type type)
        {
            foreach (var go in EngineLoop.LiveObjects())
            {
                if (context != null && go.sceneData != context.sceneData)
                    continue;
                var component = go.GetComponent(type);
                if (component != null)
                    return component;
            }
            throw new ZenjectException($"Unable to find component '{type.Name}' in hierarchy.");
        }

        internal void ResolveNonLazy()
        {
            foreach (var info in _bindings.Where(b => b.nonLazy).ToArray())
                Provide(info);
        }

        /// <summary>Builds the type through its [Inject] or fewest-parameter constructor, then injects it.</summary>
        internal object Instantiate(Type type, (Type type, object value)[] args)
        {
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                              ?? constructors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).First();
            var unused = args.ToList();
            var result = constructor.Invoke(Arguments(constructor, unused));
            Inject(result, unused);
            return result;
        }

        public void Inject(object injectable) => Inject(injectable, new List<(Type, object)>());

        private void Inject(object injectable, List<(Type type, object value)> args)
        {
            var types = new List<Type>();
            for (var t = injectable.GetType(); t != null && t != typeof(object); t = t.BaseType)
                types.Insert(0, t);
            foreach (var t in types)
            {
                foreach (var method in t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute))))
                    method.Invoke(injectable, Arguments(method, args));
            }
        }

        private object[] Arguments(MethodBase method, List<(Type type, object value)> args)
        {
            return method.GetParameters().Select(p =>
            {
                int index = args.FindIndex(a => a.type != null && p.ParameterType.IsAssignableFrom(a.type));
                if (index < 0)
                    return Resolve(p.ParameterType);
                var value = args[index].value;
                args.RemoveAt(index);
                return value;
            }).ToArray();
        }
    }

    public abstract class PlaceholderFactoryBase<TValue>
    {
        internal DiContainer container;

        internal TValue Make(params (Type, object)[] args) => (TValue)container.Instantiate(typeof(TValue), args);
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase<TValue>
    {
        public virtual TValue Create() => Make();
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase<TValue>
    {
        public virtual TValue Create(TParam1 param) => Make((typeof(TParam1), param));
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings() { }

        internal static void Install(DiContainer container, IEnumerable<MonoInstaller> installers)
        {
            foreach (var installer in installers)
            {
                installer.Container = container;
                installer.InstallBindings();
            }
            container.ResolveNonLazy();
        }

        internal static void InjectAll(DiContainer container, GameObject root)
        {
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                container.Inject(mb);
        }
    }

    /// <summary>Installs the scene's installers and injects every scene script before their Awake.</summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            Container = new DiContainer(ProjectContext.Instance.Container) { context = gameObject };
            MonoInstaller.Install(Container, Installers);
            foreach (var go in EngineLoop.LiveObjects().Where(o => o.sceneData == gameObject.sceneData && o.transform.parent is null))
                MonoInstaller.InjectAll(Container, go);
        }
    }

    /// <summary>Made once from the "ProjectContext" prefab in Resources; it outlives every scene.</summary>
    public class ProjectContext : MonoBehaviour
    {
        private static ProjectContext _instance;

        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var prefab = Resources.Load<ProjectContext>("ProjectContext");
                    GameObject go;
                    if (prefab != null)
                    {
                        bool active = prefab.gameObject.activeSelf;
                        prefab.gameObject.activeSelfValue = false;
                        go = Object.Instantiate(prefab.gameObject);
                        prefab.gameObject.activeSelfValue = active;
                    }
                    else
                    {
                        go = new GameObject("ProjectContext");
                        go.SetActive(false);
                        go.AddComponent<ProjectContext>();
                    }
                    Object.DontDestroyOnLoad(go);
                    _instance = go.GetComponent<ProjectContext>();
                    _instance.Container = new DiContainer();
                    MonoInstaller.Install(_instance.Container, _instance.Installers);
                    MonoInstaller.InjectAll(_instance.Container, go);
                    go.SetActive(true);
                }
                return _instance;
            }
        }
    }
}
