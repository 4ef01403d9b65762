/// <summary>
/// Named camera states: using the PC, at the PC, base view, card selection.
/// </summary>
public enum CamState
{
    UsePC,
    OnPC,
    Base,
    SelectCard
}
