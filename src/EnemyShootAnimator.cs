/*
 * Plays the opponent's side of a shotgun round through animator triggers and timed waits on the
 * inherited _cts token. Each shot picks Left or Right at random, compares it with the bad bullet
 * it was given, and the chosen trigger decides which serialized durations are added up and
 * awaited. The survived self-shot hands back a return wait that is already running, so the caller
 * decides when to await it. Items held under the four anchor transforms are used or destroyed in a
 * fixed order, and item use and card selection go to the strategy's enemy-side methods.
 */
using CardGame.Cards.World;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;

public class EnemyShootAnimator : AbstractShootAnimator
{
    [SerializeField]
    public Transform knifeTarget;

    [SerializeField]
    public Transform substratTarget;

    [SerializeField]
    public Transform fireTarget;

    [SerializeField]
    public Transform phoneTarget;

    /// <summary>
    /// Seconds spent in the react pose before EndReact fires; shared by the damage return and the
    /// survived self-shot return.
    /// </summary>
    [SerializeField]
    private float timeToReturn = 4;

    [SerializeField]
    private float durationReturnAfterGetDamage;

    [SerializeField]
    private float durationUpShotgun;

    [SerializeField]
    private float durationDoShotInSelf;

    [SerializeField]
    private float durationReturnAfterSelfShoot;

    [SerializeField]
    private float durationDontShotInSelf;
    [SerializeField]
    private float durationDoShotInSelfEnd;

    [SerializeField]
    private float durationDontShotInEnemy;

    [SerializeField]
    private float durationDoShotInEnemy;

    [SerializeField]
    private float durationDestroyShotgun;

    /// <summary>
    /// Trigger names are hashed once per instance so SetTrigger takes ints instead of strings.
    /// </summary>
    private readonly int doShot = Animator.StringToHash("DoShotInEnemy");
    private readonly int dontShot = Animator.StringToHash("DontShotInEnemy");
    private readonly int doShotInSelf = Animator.StringToHash("DoShotInSelf");
    private readonly int doShotInSelfEnd = Animator.StringToHash("DoShotInSelfEnd");
    private readonly int dontShotInSelf = Animator.StringToHash("DontShotInSelf");
    private readonly int reactOnShot = Animator.StringToHash("React");
    private readonly int endReactOnShot = Animator.StringToHash("EndReact");

    /// <summary>
    /// Fires React at once. When isReturn is false it finishes there with no EndReact. Otherwise
    /// the whole wait is timeToReturn plus durationReturnAfterGetDamage.
    /// </summary>
    public override async UniTask ReactOnGetDamage(bool isReturn)
    {
        ShotAnimator.SetTrigger(reactOnShot);

        if (isReturn == false)
            return;

        await WaitTimeToReturn(durationReturnAfterGetDamage);
    }

    /// <summary>
    /// Waits timeToReturn, fires EndReact, then waits the given extra time. For example, 4 + 1
    /// gives 5 seconds in all. Cancelling _cts stops either wait with an
    /// OperationCanceledException.
    /// </summary>
    private async UniTask WaitTimeToReturn(float durationAfterEndReact)
    {
        await UniTask.WaitForSeconds(timeToReturn, cancellationToken: _cts.Token);

        ShotAnimator.SetTrigger(endReactOnShot);

        await UniTask.WaitForSeconds(durationAfterEndReact, cancellationToken: _cts.Token);
    }

    /// <summary>
    /// Looks up the player's animator through the G service lookup and starts its damage reaction
    /// without awaiting it. The player returns from the hit only when the stored deathType lacks
    /// the EnemyCanDie flag.
    /// </summary>
    public void CallPlayerAboutShot()
    {
        PlayShootAnimations playShootAnimations = G.GetServise<PlayShootAnimations>();

        Debug.Log((int)deathType);

        playShootAnimations.ReactOnGetDamage((deathType &
                     DeathType.EnemyCanDie) != DeathType.EnemyCanDie).Forget();
    }

    public override void UpItem(IItemUseStrategy strategy, ItemVisual visual)
    {
        strategy.UseItemEnemy(this, visual);
    }

    public override void SelectCard(IItemUseStrategy strategy, CardView card, ItemVisual item)
    {
        strategy.SelectCardEnemy(this, card, item);
    }

    /// <summary>
    /// Order is knife, phone, substrat, fire; only children that are active and carry an
    /// IItemUseVisualizer are used.
    /// </summary>
    public void UseHandedItems()
    {
        UseItem(knifeTarget);
        UseItem(phoneTarget);
        UseItem(substratTarget);
        UseItem(fireTarget);
    }

    private void UseItem(Transform target)
    {
        int count = target.childCount;

        for (int i = 0; i < count; i++)
        {
            Transform child = target.GetChild(i);

            if (child.gameObject.activeInHierarchy && child.TryGetComponent(out IItemUseVisualizer visual))
                visual.UseItem();
        }
    }

    public void DestroyHandedItems()
    {
        DestroyHandedItem(knifeTarget);
        DestroyHandedItem(phoneTarget);
        DestroyHandedItem(substratTarget);
        DestroyHandedItem(fireTarget);
    }

    /// <summary>
    /// Walks children from last to first. Destroy only takes effect at the end of the frame, so
    /// childCount and the indices stay valid during the loop.
    /// </summary>
    private void DestroyHandedItem(Transform target)
    {
        for (int i = target.childCount - 1; i >= 0; i--)
            Destroy(target.GetChild(i).gameObject);
    }

    /// <summary>
    /// Random.Range(0, 2) with ints yields 0 or 1, so each side has an even chance. The target is
    /// always PlayerType.Deffence, and the returned task has already finished. playersCanDeath is
    /// kept for CallPlayerAboutShot.
    /// </summary>
    public override async UniTask<(PlayerType, bool, UniTask)> DoShotWithSelectTarget(BulletType badBullet, DeathType playersCanDeath)
    {
        selectedBullet = Random.Range(0, 2) == 0 ? BulletType.Left : BulletType.Right;
        this.badBullet = badBullet;
        bool isSelectBadBullet = badBullet == selectedBullet;
        deathType = playersCanDeath;

        // Hit and miss differ only in the middle segment. For example, up 1 + shot 2 + destroy 0.5
        // awaits 3.5 seconds.
        if (isSelectBadBullet)
            await WaitAnimation(doShot, durationUpShotgun + durationDoShotInEnemy + durationDestroyShotgun, _cts);
        else
            await WaitAnimation(dontShot, durationUpShotgun + durationDontShotInEnemy + durationDestroyShotgun, _cts);

        return (PlayerType.Deffence, isSelectBadBullet, UniTask.WaitForSeconds(0));
    }

    public override async UniTask<(bool, UniTask)> DoShotInSelf(BulletType badBullet, bool isCanDead)
    {
        this.badBullet = badBullet;
        selectedBullet = Random.Range(0, 2) == 0 ? BulletType.Left : BulletType.Right;
        bool isBadBullet = badBullet == selectedBullet;

        UniTask waitReturn = await PlayShotSelf(isBadBullet, isCanDead, _cts);

        return (isBadBullet, waitReturn);
    }

    /// <summary>
    /// Has three outcomes. If the bad bullet is picked and dying is allowed, it plays
    /// DoShotInSelfEnd and hands back a finished wait. If the bad bullet is picked and dying is not
    /// allowed, it plays DoShotInSelf and hands back the still-running WaitTimeToReturn. On a blank
    /// it plays DontShotInSelf and hands back a finished wait.
    /// </summary>
    private async UniTask<UniTask> PlayShotSelf(bool isSelectBad, bool isCanDead, CancellationTokenSource cts)
    {
        if (isSelectBad)
        {
            if (isCanDead)
            {
                await WaitAnimation(doShotInSelfEnd, durationUpShotgun + durationDoShotInSelfEnd, _cts);
                return UniTask.WaitForSeconds(0);
            }

            await WaitAnimation(doShotInSelf, durationUpShotgun + durationDoShotInSelf, _cts);

            // The return delay includes durationDestroyShotgun because the gun is put away during
            // this survived-shot return.
            return WaitTimeToReturn(durationReturnAfterSelfShoot + durationDestroyShotgun);
        }

        ShotAnimator.SetTrigger(dontShotInSelf);
        await WaitAnimation(dontShotInSelf, durationUpShotgun + durationDontShotInSelf + durationDestroyShotgun, _cts);

        return UniTask.WaitForSeconds(0);
    }

    /// <summary>
    /// Sets the trigger first and then holds for the whole summed time, so callers see the
    /// animation as a single await.
    /// </summary>
    private async UniTask WaitAnimation(int animId, float time, CancellationTokenSource cts)
    {
        ShotAnimator.SetTrigger(animId);
        await UniTask.WaitForSeconds(time, cancellationToken: cts.Token);
    }
}
