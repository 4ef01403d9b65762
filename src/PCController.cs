using UnityEngine;

/// <summary>
/// The in-game computer's virtual cursor: gives Cursour its cursor, camera and sensitivity, and turns
/// its input on and off.
/// </summary>
public class PCController
{
    private Cursour _cursour;
    private bool _isActive;

    public PCController(Cursour cursour, RectTransform cursor, Camera cam, float sens)
    {
        _cursour = cursour;
        _cursour.LoadData(cursor, cam, sens);
    }

    public void Initialize()
    {
        if (_isActive)
            return;
        _isActive = true;
        _cursour.Initialize();
    }

    public void Disable()
    {
        if (!_isActive)
            return;
        _isActive = false;
        _cursour.Disable();
    }
}
