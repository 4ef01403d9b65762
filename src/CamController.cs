using System;

/// <summary>
/// Camera position among the CamState values; the player steps it with AddPos and SubtractPos while
/// control is allowed, and the states move it with SetPos.
/// </summary>
public class CamController
{
    private CamState _pos = CamState.Base;
    private bool _canControll = true;

    public CamState Pos => _pos;

    public event Action OnPosChangeStart;
    public event Action OnPosChangeEnd;
    public event Action<bool> OnCanControllChange;

    public void AddPos()
    {
        if (_canControll && _pos < CamState.SelectCard)
            SetPos(_pos + 1);
    }

    public void SubtractPos()
    {
        if (_canControll && _pos > CamState.UsePC)
            SetPos(_pos - 1);
    }

    public void SetPos(CamState pos)
    {
        _pos = pos;
        OnPosChangeStart?.Invoke();
    }

    public void EndTransform()
    {
        OnPosChangeEnd?.Invoke();
    }

    public void SetCanControll(bool canControll)
    {
        _canControll = canControll;
        OnCanControllChange?.Invoke(canControll);
    }
}
