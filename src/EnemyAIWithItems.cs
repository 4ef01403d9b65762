using CardGame.Core;

/// <summary>
/// Also orders its items and uses the tabled ones at the start of its attack, then picks the cards
/// the items ask for.
/// </summary>
public class EnemyAIWithItems : EnemyAI
{
    private GetAbillityItem _abillityItem;

    public EnemyAIWithItems(IGameData data, PlayerEnemy enemy, ICheckCardBeatService beatService) : base(data, enemy, beatService)
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        _enemy.OnSelectCardForEffect += OnSelectCardForEffect;
        _enemy.OnSelectCardForDestroy += OnSelectCardForDestroy;
    }

    public override void Dispose()
    {
        base.Dispose();
        _enemy.OnSelectCardForEffect -= OnSelectCardForEffect;
        _enemy.OnSelectCardForDestroy -= OnSelectCardForDestroy;
    }

    protected override void Attack()
    {
        if (!_isAttack)
            return;
        _enemy.LoadOrderItem();
        for (int i = 0; i < _enemy.TabledItem.Length; i++)
        {
            ItemsUser tabled = _enemy.TabledItem[i];
            if (tabled == null || tabled.visual == null)
                continue;
            _abillityItem = tabled.item as GetAbillityItem;
            if (_abillityItem != null && LowestCard(x => !x.IsHasAbillity(_abillityItem.CardAbillity)) < 0)
                continue;
            _enemy.SelectItem(i);
            // The item's state has taken over; the attack comes back to this AI when it ends.
            if (!_isAttack)
                return;
        }
        base.Attack();
    }

    private void OnSelectCardForEffect() => Act(() => _enemy.SelectCard(LowestCard(x => !x.IsHasAbillity(_abillityItem.CardAbillity)))).Forget();

    private void OnSelectCardForDestroy() => Act(() => _enemy.SelectCard(LowestCard(x => true))).Forget();
}
