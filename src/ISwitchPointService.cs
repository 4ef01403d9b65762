/*
 * Contract awaiting a point change when the current player wins or loses.
 */
using Cysharp.Threading.Tasks;

public interface ISwitchPointService
{
    UniTask CurrentPlayerWin(int points);
    UniTask CurrentPlayerLose(int points);
}
