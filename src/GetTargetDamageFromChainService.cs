/// <summary>
/// A kill is worth one point and one more for every Chain upgrade taken.
/// </summary>
public class GetTargetDamageFromChainService : IGetTargetDamageFromChainService
{
    private GameUpgradesData _upgrades;

    public GetTargetDamageFromChainService(GameUpgradesData upgrades)
    {
        _upgrades = upgrades;
    }

    public int GetTargetDamage()
    {
        return _upgrades.IsContainsUpgrade<Chain>() ? 1 + _upgrades.UpgradeCount<Chain>() : 1;
    }
}
