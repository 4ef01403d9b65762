/*
 * Base component for a gun's shot animations. It opens and closes the shotgun through an Animator
 * flag. It plays the shot sound, the particle and a "Shoot" bus action. It also relays the
 * end-of-item and end-of-call signals as events. Subclasses supply the shot sequences, at a chosen
 * target or at self, and the reaction to damage. They can use a cancellation source that lives
 * only while the component is enabled.
 */
using CardGame.Cards.World;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

public abstract class AbstractShootAnimator : MonoBehaviour
{
    [SerializeField] private ParticleSystem shotParticle;
    [SerializeField] private Animator shotAnimator;
    [SerializeField] private AudioClip shootClip;

    /// <summary>
    /// Parameter names are hashed once and shared by every instance, so each SetBool call skips the
    /// string lookup.
    /// </summary>
    private static readonly int openShotgun = Animator.StringToHash("IsOpen");
    private static readonly int destroyShotgun = Animator.StringToHash("IsDestroy");

    public Animator shotgun;
    public System.Action<bool> OnDoShot;

    protected DeathType deathType;
    protected BulletType selectedBullet;
    protected BulletType badBullet;
    /// <summary>
    /// Created in OnEnable and cancelled, disposed and set to null in OnDisable, so subclasses can
    /// read its token only while the component is enabled.
    /// </summary>
    protected CancellationTokenSource _cts;

    public Animator ShotAnimator => shotAnimator;

    public event System.Action<bool> OnEndAnimate;
    public event System.Action<bool> OnSelectTarget;
    public event System.Action OnEndUseItem;
    public event System.Action OnEndCall;

    public BulletType BadBullet => badBullet;

    private void OnEnable()
    {
        _cts = new CancellationTokenSource();
    }

    private void OnDisable()
    {
        _cts.Cancel();
        _cts.Dispose();
        _cts = null;
    }

    public void CallEndUseitem()
    {
        OnEndUseItem?.Invoke();
    }
    public void CallEndCall()
    {
        OnEndCall?.Invoke();
    }

    public abstract UniTask ReactOnGetDamage(bool isReturn);
    /// <summary>
    /// The last element of each result tuple is a further task that the caller can await apart from
    /// the first result.
    /// </summary>
    public abstract UniTask<(PlayerType, bool, UniTask)> DoShotWithSelectTarget(BulletType badBullet, DeathType deathType);
    public abstract UniTask<(bool, UniTask)> DoShotInSelf(BulletType badBullet, bool isCanDead);


    public void OpenShotgun()
    {
        shotgun.SetBool(openShotgun, true);
    }

    public void CloseShotgun()
    {
        shotgun.SetBool(openShotgun, false);
    }

    public virtual void UpItem(IItemUseStrategy strategy, ItemVisual visual)
    {
    }

    public virtual void SelectCard(IItemUseStrategy strategy, CardView card, ItemVisual item)
    {
    }

    public void OnShootEffect()
    {
        AudioEffectUnilites.SpawnAudio(shootClip);
        shotParticle.Play();
        // Listeners subscribed to the "Shoot" action, such as ReactOnShot, run their reaction from
        // this call.
        EventBus.Instance.StartAction("Shoot");
    }

}
