using System.Linq;
using UnityEngine;

namespace SplineMesh
{
    /// <summary>
    /// Utility class containing helpers to manage Unity runtime objects, components and assets.
    /// </summary>
    public static class UOUtility
    {
        /// <summary>
        /// Creates a <see cref="GameObject"/> and sets its parent. Prefer this to set the parent at construction AND hierarchical levels.
        /// </summary>
        /// <param name="name">The name of the <see cref="GameObject"/> to create.</param>
        /// <param name="parent">The <see cref="GameObject"/> to set as parent.</param>
        /// <param name="components">An array that contains all components types that the <see cref="GameObject"/> must contains at creation.</param>
        /// <returns></returns>
        public static GameObject Create(string name, GameObject parent, params System.Type[] components)
        {
            // The parent is assigned first in the initializer, then the local position, scale and
            // rotation are reset. The object sits at the parent's origin whatever the parent's
            // transform. A null parent throws on parent.transform.
            return new GameObject(name, components)
            {
                transform =
                {
                    parent = parent.transform,
                    localPosition = Vector3.zero,
                    localScale = Vector3.one,
                    localRotation = Quaternion.identity
                }
            };
        }

        /// <summary>
        /// Instantiates a prefab to a destination. Prefer this to set the parent at instantiation AND hierarchical levels.
        /// </summary>
        /// <param name="prefab">The <see cref="GameObject"/> to instantiate.</param>
        /// <param name="parent">The <see cref="Transform"/> to set as parent.</param>
        /// <returns></returns>
        public static GameObject Instantiate(GameObject prefab, Transform parent)
        {
            // The three resets discard the prefab's own local position, rotation and scale,
            // placing the copy at the parent's origin.
            GameObject result = GameObject.Instantiate(prefab, parent);
            result.transform.localPosition = Vector3.zero;
            result.transform.localRotation = Quaternion.identity;
            result.transform.localScale = Vector3.one;
            return result;
        }

        /// <summary>
        /// Destroy a given <see cref="GameObject"/>. This method checks <see cref="Application.isPlaying"/> to call <see cref="GameObject.Destroy(UnityEngine.Object)"/> 
        /// or <see cref="GameObject.DestroyImmediate(UnityEngine.Object)"/>.
        /// </summary>
        /// <param name="go">The <see cref="GameObject"/> to destroy.</param>
        public static void Destroy(GameObject go)
        {
            // Destroy is deferred to the end of the frame and is not allowed outside play mode, so
            // the editor path uses DestroyImmediate.
            if (Application.isPlaying)
                GameObject.Destroy(go);
            else GameObject.DestroyImmediate(go);
        }
        /// <summary>
        /// Destroy a given <see cref="Component"/>. This method checks <see cref="Application.isPlaying"/> to call <see cref="GameObject.Destroy(UnityEngine.Object)"/> 
        /// or <see cref="GameObject.DestroyImmediate(UnityEngine.Object)"/>.
        /// </summary>
        /// <param name="comp">The <see cref="Component"/> to destroy.</param>
        public static void Destroy(Component comp)
        {
            if (Application.isPlaying)
                GameObject.Destroy(comp);
            else GameObject.DestroyImmediate(comp);
        }

        /// <summary>
        /// Destroy all children of a <see cref="GameObject"/>.
        /// </summary>
        /// <param name="go">The parent object.</param>
        public static void DestroyChildren(GameObject go)
        {
            // Children are copied to a list first, so the loop never walks a hierarchy it is
            // changing. In play mode the children remain until the frame ends.
            foreach (Transform child in go.transform.Cast<Transform>().ToList())
                Destroy(child.gameObject);
        }
    }

}
