/*
 * Drives the trader's animations around an upgrade choice. SelectCard triggers the upgrade
 * animation, waits, spawns one view per upgrade in order under the card target, and returns each
 * upgrade paired with its view. UnshowTrader triggers the hide animation and completes after the
 * configured duration.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class GameTraderAnimator : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private Transform _cardTarget;
    [SerializeField] private float timeToSpawnCards;
    [SerializeField] private float timeUnselectCards;
    [SerializeField] private float durationToUnshowTrader;

    public async UniTask<(GameUpgrade, GameUpgradeView)[]> SelectCard(GameUpgrade[] gameUpgrades)
    {
        _animator.SetTrigger("GetUpgrade");
        await UniTask.WaitForSeconds(timeToSpawnCards);
        // Created before the loop, so this timer runs while the cards spawn. For example, 1 s of
        // spawning with timeUnselectCards at 2 s leaves about 1 s more to wait.
        var wait = UniTask.WaitForSeconds(timeUnselectCards);
        (GameUpgrade, GameUpgradeView)[] res = new (GameUpgrade, GameUpgradeView)[gameUpgrades.Length];
        for (int i = 0; i < gameUpgrades.Length; i++)
        {
            res[i] = (gameUpgrades[i], await gameUpgrades[i].CreateUpgradeCard(_cardTarget, Vector3.zero, Quaternion.identity));
        }
        await wait;
        return res;
    }
    public UniTask UnshowTrader()
    {
        _animator.SetTrigger("UnShow");
        return UniTask.WaitForSeconds(durationToUnshowTrader);
    }
}
