/*
 * Editor-created asset holding audio clips, durations, a local position and rotation, and material
 * float bounds as tunable card values.
 */
using UnityEngine;

namespace CardGame.Cards.World
{
    [CreateAssetMenu(fileName = "CardViewConfig", menuName = "Cards/TransformConfig")]
    public class CardTransformConfig : ScriptableObject
    {
        public AudioClip clip;
        public AudioClip useAudio;
        public AudioClip destroyAudio;

        /// <summary>
        /// Initializers are only defaults for new assets; saved assets keep their own serialized
        /// values.
        /// </summary>
        public float distanceForYOnSpawn= 0.2f;
        public float durationForSpawn = 0.2f;
        public float collectDuration = 0.1f;
        public float betweenDuration = 0.05f;
        public float blockCardDuration = 0.2f;
        public float destroyDuration = 0.2f;
        public float destroyParticlesDuration = -0.5f;
        public Vector3 blockCardLocalPos = new Vector3(0.3f, -0.262f, -0.01f);
        public Vector3 blockCardLocalRot = new Vector3(0, 0, -15f);
        public float maxMaterialFloat = 1.2f;
        public float minMaterialFloat = -0.5f;
    }
}
