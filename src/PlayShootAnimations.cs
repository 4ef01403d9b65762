/*
 * Runs the player's turn with the shotgun. Each step fires an animator trigger and then waits a
 * serialized duration on the inherited _cts token. Between steps it shows a target panel and then
 * a bullet panel, polling until UI calls to DoEnemyChoose and DoBulletChoose set their flags.
 * DoShotWithSelectTarget branches on the chosen target, and its self branch shares PlayShotInSelf
 * with DoShotInSelf. When the enemy is hit, CallEnemyAboutShot stores the enemy's reaction task in
 * waitReturnEnemy, and the shot hands it back for the caller to await.
 */
using CardGame.Cards.World;
using CardGame.Core;
using Cysharp.Threading.Tasks;
using System;
using System.Threading;
using UnityEngine;

public class PlayShootAnimations : AbstractShootAnimator
{
    [SerializeField]
    private GameObject targetChoose;

    [SerializeField]
    private GameObject bulletChoose;

    [SerializeField]
    private float durationUpItem = 0.4f;

    [SerializeField]
    private float durationUseItem = 1f;

    [SerializeField]
    private float durationWhenGetDamage = 1f;

    [SerializeField]
    private Transform itemTarget;

    [Space, SerializeField]
    private float durationToGetShotGun = 2f;

    [Space, SerializeField]
    private float durationToSelectSelf = 1f;
    [SerializeField]
    private float durationToSelectEnemy = 1f;


    [Space, SerializeField]
    private float durationToDoShotSelf = 1f;
    [SerializeField]
    private float durationToReturnAfterSelfShot = 1f;
    [SerializeField]
    private float durationToDontShootSelf = 1f;

    [Space, SerializeField]
    private float durationToDoShotEnemy = 1f;
    [SerializeField]
    private float durationToReturnEnemy = 5f;
    [SerializeField]
    private float durationToDontShootEnemy = 1f;

    [Space, SerializeField]
    private float durationToEndAnimation = 1f;

    [Space, SerializeField]
    private AudioClip spawnShotGunSound;

    private static readonly int _getDamage = Animator.StringToHash("GetDamage");
    private static readonly int _returnAfterDamage = Animator.StringToHash("ReturnAfterDamage");

    public Action OnGetDamage;

    /// <summary>
    /// Set by DoBulletChoose and cleared by WaitSelectBullet before the panel opens.
    /// </summary>
    private bool bulletSelected;

    /// <summary>
    /// Written by DoEnemyChoose: Deffence means the enemy was targeted, Current means the player
    /// chose to shoot themselves.
    /// </summary>
    private PlayerType playerType;
    private bool targetSelected = false;

    /// <summary>
    /// Handed back unchanged by the enemy-hit branch, so CallEnemyAboutShot has to run during the
    /// DoShot wait for it to hold this shot's reaction.
    /// </summary>
    private UniTask waitReturnEnemy;

    public Transform ItemTarget => itemTarget;

    public override void UpItem(IItemUseStrategy strategy, ItemVisual visual)
    {
        strategy.UseItemPlayer(this, visual);
    }

    public override void SelectCard(IItemUseStrategy strategy, CardView card, ItemVisual item)
    {
        strategy.SelectCardPlayer(this, card, item);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the forward loop still visits every child at
    /// a stable index.
    /// </summary>
    public void DestroyItemInHand() 
    {
        for (int i = 0; i < itemTarget.childCount; i++)
            Destroy(itemTarget.GetChild(i).gameObject);
    }

    /// <summary>
    /// Returns the chosen target, whether the bad bullet was picked, and a task to await for the
    /// enemy's return (finished in every other branch).
    /// </summary>
    public override async UniTask<(PlayerType, bool, UniTask)> DoShotWithSelectTarget(BulletType badBullet, DeathType deathType)
    {
        this.badBullet = badBullet;
        Debug.Log($"BadIs = {badBullet}");
        this.deathType = deathType;

        AudioEffectUnilites.SpawnAudio(spawnShotGunSound);
        await WaitAnimation("SelectShot", durationToGetShotGun, _cts);
        // Cleared before the panel is shown so an earlier click cannot skip the wait.
        targetSelected = false;
        targetChoose.SetActive(true);

        // Polls every frame until DoEnemyChoose runs; cancelling _cts ends the wait with an
        // exception.
        await UniTask.WaitUntil(() => targetSelected, cancellationToken: _cts.Token);

        targetChoose.SetActive(false);

        if (playerType == PlayerType.Deffence)
        {
            await WaitAnimation("SelectEnemy", durationToSelectEnemy, _cts);
            await WaitSelectBullet();

            if (selectedBullet == badBullet)
            {
                await WaitAnimation("DoShot", durationToDoShotEnemy + durationToEndAnimation, _cts);

                return (playerType, true, waitReturnEnemy);
            }
            else
            {
                await WaitAnimation("NotShoot", durationToDontShootEnemy + durationToEndAnimation, _cts);

                return (playerType, false, UniTask.WaitForSeconds(0));
            }
        }
        else
        {
            await WaitAnimation("SelectSelf", durationToSelectSelf, _cts);
            // Self-death is allowed only when deathType has the SelfCanDie bit. The bool that
            // comes back is whether the bad bullet was picked, not whether the player died.
            bool isDie = await PlayShotInSelf(badBullet, (deathType & DeathType.SelfCanDie) ==
                DeathType.SelfCanDie);

            return (playerType, isDie, UniTask.WaitForSeconds(0));
        }
    }

    /// <summary>
    /// The enemy gets isReturn false when deathType has EnemyCanDie. For example, a value holding
    /// only SelfCanDie makes the enemy react and then return.
    /// </summary>
    public void CallEnemyAboutShot()
    {
        Debug.Log((int)deathType);

        waitReturnEnemy = G.GetServise<PlayerEnemy>().Animator.ReactOnGetDamage((deathType &
                     DeathType.EnemyCanDie) != DeathType.EnemyCanDie);
    }

    /// <summary>
    /// Plays GetDamage. When returning, it waits durationWhenGetDamage and then fires
    /// ReturnAfterDamage. This wait takes no cancellation token.
    /// </summary>
    public override async UniTask ReactOnGetDamage(bool isReturn)
    {
        ShotAnimator.SetTrigger(_getDamage);

        if (isReturn == false)
            return;

        await UniTask.WaitForSeconds(durationWhenGetDamage);

        ShotAnimator.SetTrigger(_returnAfterDamage);
    }

    /// <summary>
    /// A single Shot trigger covers picking up the gun and aiming at self. With the defaults it
    /// waits 2 + 1 = 3 seconds before the bullet choice.
    /// </summary>
    public override async UniTask<(bool, UniTask)> DoShotInSelf(BulletType badBullet, bool isCanDead)
    {
        this.badBullet = badBullet;
        Debug.Log($"BadIs = {badBullet}");

        AudioEffectUnilites.SpawnAudio(spawnShotGunSound);

        await WaitAnimation("Shot", durationToGetShotGun + durationToSelectSelf, _cts);
        bool isSelectedNonBlank = await PlayShotInSelf(badBullet, isCanDead);

        return (isSelectedNonBlank, UniTask.WaitForSeconds(0));
    }

    /// <summary>
    /// If the bad bullet is picked and death is allowed, it returns right after DoShot, skipping
    /// the end wait. If the bad bullet is picked and death is not allowed, it waits the damage
    /// time, plays ReturnAfterDamage, then the end wait; with the defaults that is 1+1+1+1 = 4
    /// seconds. On a blank it plays NotShoot and then the end wait.
    /// </summary>
    private async UniTask<bool> PlayShotInSelf(BulletType badBullet, bool isCanDead)
    {
        await WaitSelectBullet();

        bool isSelectedNonBlank = selectedBullet == badBullet;

        if (isSelectedNonBlank)
        {
            await WaitAnimation("DoShot", durationToDoShotSelf, _cts);

            if (isCanDead)
                return true;

            await UniTask.WaitForSeconds(durationWhenGetDamage, cancellationToken: _cts.Token);

            await WaitAnimation(_returnAfterDamage, durationToReturnAfterSelfShot, _cts);
        }
        else
        {
            await WaitAnimation("NotShoot", durationToDontShootSelf, _cts);
        }

        await UniTask.WaitForSeconds(durationToEndAnimation, cancellationToken: _cts.Token);
        return isSelectedNonBlank;
    }

    /// <summary>
    /// Opens the bullet panel and polls until DoBulletChoose sets the flag, then hides the panel
    /// again.
    /// </summary>
    private async UniTask WaitSelectBullet()
    {
        bulletSelected = false;
        bulletChoose.SetActive(true);

        await UniTask.WaitUntil(() => bulletSelected, cancellationToken: _cts.Token);

        bulletChoose.SetActive(false);
    }

    private async UniTask WaitAnimation(int animId, float time, CancellationTokenSource cts)
    {
        ShotAnimator.SetTrigger(animId);
        await UniTask.WaitForSeconds(time, cancellationToken: cts.Token);
    }

    /// <summary>
    /// The string overload lets the inline trigger names be passed directly; Unity hashes the name
    /// on each call.
    /// </summary>
    private async UniTask WaitAnimation(string animId, float time, CancellationTokenSource cts)
    {
        ShotAnimator.SetTrigger(animId);
        await UniTask.WaitForSeconds(time, cancellationToken: cts.Token);
    }

    /// <summary>
    /// UI callback that picks the target; it releases the poll in DoShotWithSelectTarget.
    /// </summary>
    public void DoEnemyChoose(bool isEnemy)
    {
        playerType = isEnemy ? PlayerType.Deffence : PlayerType.Current;
        targetSelected = true;
    }

    /// <summary>
    /// UI callback that picks the bullet; it releases the poll in WaitSelectBullet.
    /// </summary>
    public void DoBulletChoose(bool isLeft)
    {
        selectedBullet = isLeft ? BulletType.Left : BulletType.Right;
        bulletSelected = true;
    }
}
