/// <summary>
/// Contract returning a target damage amount as an integer.
/// </summary>
public interface IGetTargetDamageFromChainService
{
    int GetTargetDamage();
}
