// Stand-in for the Addressables package (UnityEngine.AddressableAssets, UnityEngine.ResourceManagement):
// assets registered by key load or instantiate asynchronously, completing on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus
    {
        None,
        Succeeded,
        Failed
    }

    internal sealed class AsyncOperation<TObject>
    {
        public TObject result;
        public AsyncOperationStatus status;
        public Exception exception;
        public Action<AsyncOperationHandle<TObject>> completed;
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal AsyncOperation<TObject> operation;

        public TObject Result => operation == null ? default : operation.result;
        public AsyncOperationStatus Status => operation?.status ?? AsyncOperationStatus.None;
        public bool IsDone => Status != AsyncOperationStatus.None;
        public Exception OperationException => operation?.exception;
        public bool IsValid() => operation != null;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add
            {
                if (IsDone)
                    value(this);
                else
                    operation.completed += value;
            }
            remove => operation.completed -= value;
        }

        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    internal static class Namespace { }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<object, Object> catalog = new Dictionary<object, Object>();
        private static readonly HashSet<GameObject> instances = new HashSet<GameObject>();

        /// <summary>What the project's addressable groups hold, by key; the host fills it.</summary>
        public static void Register(object key, Object asset) => catalog[key] = asset;

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) =>
            Complete<TObject>(key, asset => asset is TObject t ? t : asset is GameObject go ? go.GetComponent<TObject>() : default);

        /// <summary>
        /// instantiateInWorldSpace and trackHandle are ignored here, whereas Addressables passes
        /// instantiateInWorldSpace on to the instantiation.
        /// </summary>
        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false, bool trackHandle = true) =>
            Complete<GameObject>(key, asset => Track(Object.Instantiate((GameObject)asset, parent)));

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null, bool trackHandle = true) =>
            Complete<GameObject>(key, asset => Track(Object.Instantiate((GameObject)asset, position, rotation, parent)));

        private static GameObject Track(GameObject instance)
        {
            instances.Add(instance);
            return instance;
        }

        private static AsyncOperationHandle<TObject> Complete<TObject>(object key, Func<Object, TObject> make)
        {
            var operation = new AsyncOperation<TObject>();
            var handle = new AsyncOperationHandle<TObject> { operation = operation };
            EngineLoop.Schedule(Time.deltaTime, () =>
            {
                if (catalog.TryGetValue(key, out var asset))
                {
                    operation.result = make(asset);
                    operation.status = AsyncOperationStatus.Succeeded;
                }
                else
                {
                    // A missing key fails here with a KeyNotFoundException, where Addressables
                    // sets an InvalidKeyException as the operation's exception.
                    operation.exception = new KeyNotFoundException($"InvalidKeyException: No Location found for Key={key}");
                    operation.status = AsyncOperationStatus.Failed;
                    Debug.LogError(operation.exception.Message);
                }
                operation.completed?.Invoke(handle);
            });
            return handle;
        }

        /// <summary>Releasing an instance made by InstantiateAsync destroys it; loaded assets stay shared.</summary>
        public static void Release<TObject>(TObject obj)
        {
            if (obj is GameObject go && instances.Remove(go))
                Object.Destroy(go);
        }

        /// <summary>
        /// Does nothing here. In Addressables, releasing a handle drops the reference count of what
        /// it loaded and can unload it.
        /// </summary>
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }

        public static bool ReleaseInstance(GameObject instance)
        {
            if (!instances.Remove(instance))
                return false;
            Object.Destroy(instance);
            return true;
        }
    }
}
