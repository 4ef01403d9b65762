using System;
using System.Linq;
using System.Threading;
using CardGame.Cards;
using CardGame.Core;
using Cysharp.Threading.Tasks;

/// <summary>
/// Plays the enemy's side a moment after each of its phases starts, through the same calls a
/// player's clicks make, so every rule stays in the states.
/// </summary>
public class EnemyAI
{
    private const float ThinkTime = 0.5f;

    protected readonly IGameData _data;
    protected readonly PlayerEnemy _enemy;
    private readonly ICheckCardBeatService _beatService;
    private CancellationTokenSource _cts;

    protected bool _isAttack;
    private bool _isDeffence;
    private bool _isAddCard;

    public EnemyAI(IGameData data, PlayerEnemy enemy, ICheckCardBeatService beatService)
    {
        _data = data;
        _enemy = enemy;
        _beatService = beatService;
    }

    public virtual void Initialize()
    {
        _cts = new CancellationTokenSource();
        _enemy.OnAttack += OnAttack;
        _enemy.OnDeffence += OnDeffence;
        _enemy.OnAddCard += OnAddCard;
    }

    public virtual void Dispose()
    {
        _enemy.OnAttack -= OnAttack;
        _enemy.OnDeffence -= OnDeffence;
        _enemy.OnAddCard -= OnAddCard;
        _cts?.Cancel();
        _cts?.Dispose();
        _cts = null;
    }

    private void OnAttack(bool isAttack)
    {
        _isAttack = isAttack;
        if (isAttack)
            Act(Attack).Forget();
    }

    private void OnDeffence(bool isDeffence)
    {
        _isDeffence = isDeffence;
        if (isDeffence)
            Act(Deffence).Forget();
    }

    private void OnAddCard(bool isAddCard)
    {
        _isAddCard = isAddCard;
        if (isAddCard)
            Act(AddCard).Forget();
    }

    protected async UniTaskVoid Act(Action action)
    {
        await UniTask.WaitForSeconds(ThinkTime, cancellationToken: _cts.Token);
        action();
    }

    /// <summary>
    /// Leads with the lowest card, non-trumps first, adds its other non-trumps of that value while the
    /// defender can still answer, then ends the attack.
    /// </summary>
    protected virtual void Attack()
    {
        if (!_isAttack)
            return;
        int first = LowestCard(x => true);
        if (first >= 0)
        {
            int value = _enemy.Cards[first].Value;
            _enemy.SelectCard(first);
            for (int i = 0; i < _enemy.Cards.Count; i++)
            {
                ICard card = _enemy.Cards[i];
                if (card != null && card.Value == value && !IsTrump(card) && OpenCards() < _data.DeffencePlayer.CardCount)
                    _enemy.SelectCard(i);
            }
        }
        _enemy.OnSkipTurn?.Invoke();
    }

    /// <summary>
    /// Covers the open table cards in order, each with the lowest card that beats it, and takes the
    /// rest.
    /// </summary>
    private void Deffence()
    {
        if (!_isDeffence)
            return;
        while (_enemy.CardCount > 0)
        {
            int cover = -1;
            foreach (var tableCard in _data.Table.NonBlockAndNonUsedCards.Where(x => x != null))
            {
                cover = LowestCard(x => _beatService.CanBeat(x, tableCard));
                if (cover >= 0)
                    break;
            }
            int count = _enemy.CardCount;
            if (cover < 0)
                break;
            _enemy.SelectCard(cover);
            if (_enemy.CardCount == count)
                break;
        }
        _enemy.OnSkipTurn?.Invoke();
    }

    /// <summary>
    /// Adds the non-trumps whose value is on the table while the defender can still answer them.
    /// </summary>
    private void AddCard()
    {
        if (!_isAddCard)
            return;
        var values = _data.Table.AllCards.Where(x => x != null).Select(x => x.Value).ToHashSet();
        for (int i = 0; i < _enemy.Cards.Count; i++)
        {
            ICard card = _enemy.Cards[i];
            if (card != null && values.Contains(card.Value) && !IsTrump(card) && OpenCards() < _data.DeffencePlayer.CardCount)
                _enemy.SelectCard(i);
        }
        _enemy.OnSkipTurn?.Invoke();
    }

    protected int LowestCard(Func<ICard, bool> condition)
    {
        int best = -1;
        for (int i = 0; i < _enemy.Cards.Count; i++)
        {
            ICard card = _enemy.Cards[i];
            if (card == null || !condition(card))
                continue;
            if (best < 0 || Rank(card) < Rank(_enemy.Cards[best]))
                best = i;
        }
        return best;
    }

    private int Rank(ICard card) => card.Value + (IsTrump(card) ? 100 : 0);

    private bool IsTrump(ICard card) => _data.Trump != null && card.Suit == _data.Trump.Suit;

    private int OpenCards() => _data.Table.NonBlockCards.Count(x => x != null);
}
