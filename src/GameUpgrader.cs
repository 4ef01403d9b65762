/*
 * Runs one upgrade-selection round: it draws upgrades from the repository, has the trader animator
 * present them as card views under the target parent, waits for a click, records the choice in
 * GameUpgradesData, then plays the chosen card's use animation, applies the upgrade, and removes
 * all cards and the trader. Each offered upgrade's OnSelectUpgrade event writes the shared
 * _selectedUpgrade field that the wait polls.
 */
using System.Threading;
using CamInteractions;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

public class GameUpgrader
{
    private GameUpgradeRepository _upgradeRepository;
    
    private Transform _parent;

    private CancellationTokenSource _cts;

    private GameUpgradesData _gameUpgradesData;

    [Inject]
    public GameUpgrader(GameUpgradeRepository upgradeRepository, Transform cardTarget,GameUpgradesData gameUpgradesData, CancellationTokenSource cts)
    {
        _cts = cts;
        _gameUpgradesData = gameUpgradesData;
        _parent = cardTarget;
        _upgradeRepository = upgradeRepository;
    }

    private GameUpgrade _selectedUpgrade;

    public async UniTask StartUpgrade(int itemsCount, GameTraderAnimator gameTraderAnimator)
    {
        var upgrades = _upgradeRepository.GetUpgrades(itemsCount);

        var upgradesAndView = await gameTraderAnimator.SelectCard(upgrades);

        foreach (var upradeAndView in upgradesAndView)
        {
            upradeAndView.Item2.transform.parent = _parent;
            upradeAndView.Item1.OnSelectUpgrade += OnSelectUpgrade;
        }

        // Reset so a choice left from an earlier round can't end this wait at once.
        _selectedUpgrade = null;

        // Polled each Update; cancelling the injected token ends the round here, before anything
        // is recorded.
        await UniTask.WaitUntil(() => _selectedUpgrade != null,PlayerLoopTiming.Update,_cts.Token);

        GameUpgradeView selectedUpgradeView = null;
        UniTask viewDestoyTask = default;

        _gameUpgradesData.LoadUpgrade(_selectedUpgrade);

        foreach (var upradeAndView in upgradesAndView)
        {
            // Detached from every offered upgrade so later clicks can't change the choice.
            upradeAndView.Item1.OnSelectUpgrade -= OnSelectUpgrade;
            if (_selectedUpgrade == upradeAndView.Item1)
            {
                selectedUpgradeView = upradeAndView.Item2;
                viewDestoyTask = upradeAndView.Item2.UseCard();
                continue;
            }

            upradeAndView.Item2.DestroyCard().Forget();
        }

        if(selectedUpgradeView != null)
        {
            await viewDestoyTask;

            _selectedUpgrade.UseUpgrade();

            await selectedUpgradeView.DestroyCard();
        }

        await gameTraderAnimator.UnshowTrader();
        Debug.Log("End");
    }

    private void OnSelectUpgrade(GameUpgrade upgrade) => _selectedUpgrade = upgrade;
}
