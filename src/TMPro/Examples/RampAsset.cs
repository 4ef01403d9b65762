/*
 * Holds settings for a colour ramp: a gradient, a size, a direction flag and whether to overwrite
 * an existing result.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace TMPro.Examples
{
    [CreateAssetMenu]
    public class RampAsset : ScriptableObject
    {
        public bool up;
        public Gradient gradient = new Gradient();
        public int size = 16;
        public bool overwriteExisting = true;
    }
}
