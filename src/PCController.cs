using UnityEngine;

/// <summary>
/// The in-game computer's virtual cursor: gives Cursour its cursor, camera and sensitivity, and turns
/// the PC input and its cursor on and off.
/// </summary>
public class PCController
{
    private Cursour _cursour;
    private InputSystem _inputSystem;
    private bool _isActive;

    public PCController(Cursour cursour, InputSystem inputSystem, RectTransform cursor, Camera cam, float sens)
    {
        _cursour = cursour;
        _inputSystem = inputSystem;
        _cursour.LoadData(cursor, cam, sens);
    }

    public void Initialize()
    {
        if (_isActive)
            return;
        _isActive = true;
        _inputSystem.StartPCControll();
        _cursour.Initialize();
    }

    /// <summary>
    /// Game control comes back through StartGameControll: ReturnControll from the PC mode would
    /// restart the PC mode.
    /// </summary>
    public void Disable()
    {
        if (!_isActive)
            return;
        _isActive = false;
        _cursour.Disable();
        _inputSystem.StartGameControll();
    }
}
