/// <summary>
/// Contract for an attempt to complete a kingdom, returning nothing.
/// </summary>
public interface IDoCardsKindomService
{
    void TryCompleteKindom();
}
