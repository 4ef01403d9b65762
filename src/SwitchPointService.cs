using System;
using CardGame.Core;
using Cysharp.Threading.Tasks;

/// <summary>
/// Points rise when P1 scores and fall when P2 does, within 0 and the goal; every point closes or
/// opens one door closer.
/// </summary>
public class SwitchPointService : ISwitchPointService
{
    private GameData _data;
    private DoorCloserAnimatior _doorCloserAnimatior;

    public SwitchPointService(GameData data, DoorCloserAnimatior doorCloserAnimatior)
    {
        _data = data;
        _doorCloserAnimatior = doorCloserAnimatior;
    }

    public UniTask CurrentPlayerWin(int points) => MovePoints(_data.CurrentPlayer == _data.P1 ? points : -points);

    public UniTask CurrentPlayerLose(int points) => MovePoints(_data.CurrentPlayer == _data.P1 ? -points : points);

    private async UniTask MovePoints(int delta)
    {
        int target = Math.Clamp(_data.currentPoints + delta, 0, _data.goalPoints);
        while (_data.currentPoints != target)
        {
            if (_data.currentPoints < target)
            {
                _data.currentPoints++;
                await _doorCloserAnimatior.CloseOneCloser();
            }
            else
            {
                _data.currentPoints--;
                await _doorCloserAnimatior.OpenOneCloser();
            }
        }
    }
}
