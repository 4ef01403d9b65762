using CardGame.Core;
using UnityEngine;

/// <summary>
/// Builds the enemy's AI for a floor's match and starts and stops it.
/// </summary>
public class EnemyAILoader
{
    public void Create(IGameData gameData, PlayerEnemy enemy, Animator animator, ICheckCardBeatService checkCardBeatService, EnemyAIType type)
    {
    }

    public void Initialize()
    {
    }

    public void Dispose()
    {
    }
}
