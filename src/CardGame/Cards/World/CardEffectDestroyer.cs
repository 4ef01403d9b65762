/*
 * Starts and stops a visual effect and can remove its GameObject after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

namespace CardGame.Cards.World
{

    public class CardEffectDestroyer : MonoBehaviour
    {
        [SerializeField] private VisualEffect effect;

        public void Play()
        {
            effect.Play();
        }

        public void Stop()
        {
            effect.Stop();
        }

        /// <summary>
        /// Waits the given seconds in a coroutine, then destroys the whole GameObject, not just
        /// this component.
        /// </summary>
        public void Destroy(float time)
        {
            StartCoroutine(WaitToDestroy(time));
        }

        private IEnumerator WaitToDestroy(float time)
        {
            yield return new WaitForSeconds(time);
            Destroy(gameObject);
        }
    }
}
