/*
 * On Start it waits interval seconds, shrinks the object to zero scale over duration seconds, then
 * destroys it; with the defaults that is 5 + 5 = 10 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class DestroyElementWithScale : MonoBehaviour
{
    [SerializeField] private float interval = 5;
    [SerializeField] private float duration = 5;


    private void Start()
    {
        var sequence = DOTween.Sequence();

        sequence.AppendInterval(interval)
                .Append(transform.DOScale(0, duration))
                .AppendCallback(() =>
                {
                    Destroy(gameObject);
                });
    }
}
