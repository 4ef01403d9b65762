using CardGame.Core;
using UnityEngine;

/// <summary>
/// Builds the enemy's AI for a floor's match and starts and stops it.
/// </summary>
public class EnemyAILoader
{
    private EnemyAI _ai;

    public void Create(IGameData gameData, PlayerEnemy enemy, Animator animator, ICheckCardBeatService checkCardBeatService, EnemyAIType type)
    {
        _ai = type == EnemyAIType.WithItems
            ? new EnemyAIWithItems(gameData, enemy, checkCardBeatService)
            : new EnemyAI(gameData, enemy, checkCardBeatService);
    }

    public void Initialize()
    {
        _ai.Initialize();
    }

    public void Dispose()
    {
        _ai?.Dispose();
        _ai = null;
    }
}
