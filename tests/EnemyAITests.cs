/*
 * Tests the enemy AI without the game states. The constructor builds GameData with a human player
 * holding six diamonds, the enemy, and hearts as trump, then subscribes to the enemy's events.
 * Each card the AI selects goes through Play, which unloads it and lays it on the table, or blocks
 * with it in defence. Item ids and skips are recorded. Start loads the hand, then creates and
 * initializes the AI through the loader.
 */
using System.Collections.Generic;
using System.Linq;
using CardGame.Cards;
using CardGame.Core;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The enemy's AI answers its events through the calls a player's clicks make. Here the table takes
    /// what it plays as the states would.
    /// </summary>
    public class EnemyAITests
    {
        private readonly GameData _data;
        private readonly PlayerEnemy _enemy;
        private readonly EnemyAILoader _loader = new EnemyAILoader();
        private readonly List<ICard> _played = new List<ICard>();
        private readonly List<int> _items = new List<int>();
        private bool _skipped;

        public EnemyAITests()
        {
            GameHost.Setup();
            var player = new Player("Игрок 1", null, null, null);
            _enemy = new PlayerEnemy("Игрок 2", null, null, null);
            _data = new GameData { players = new Player[] { player, _enemy }, Trump = Card(6, SuitType.Hearts) };
            for (int i = 0; i < 6; i++)
                player.LoadCard(Card(6 + i, SuitType.Diamonds));
            _enemy.OnSelectCard += Play;
            _enemy.OnSelectItem += _items.Add;
            _enemy.OnSkipTurn += () => _skipped = true;
        }

        private static Card Card(int value, SuitType suit) => new Card(null, value, suit);

        private void Play(int slot)
        {
            var card = _enemy.UnloadCard(slot).card;
            _played.Add(card);
            // open is the first uncovered table card the played card can beat; it is used only
            // when blocking.
            var open = _data.table.NonBlockAndNonUsedCards.ToList().FindIndex(x => x != null && new CheckCardBeatService(_data).CanBeat(card, x));
            if (_data.walkState == WalkState.Deffence)
                _data.table.BlockCard(open, card, Object.Instantiate(Assets.CardPrefab));
            else
                _data.table.LoadCard(card, Object.Instantiate(Assets.CardPrefab));
        }

        private void Start(EnemyAIType type, params Card[] hand)
        {
            foreach (var card in hand)
                _enemy.LoadCard(card);
            _loader.Create(_data, _enemy, null, new CheckCardBeatService(_data), type);
            _loader.Initialize();
        }

        [Fact]
        public void Attack_LeadsWithTheLowestNonTrumpAndItsPairThenSkips()
        {
            // Hearts are trump, so both hearts are held back. 7 is the lowest remaining value, so
            // 7 of clubs leads and 7 of spades joins as its pair, while 9 of spades stays; then
            // the AI skips.
            Start(EnemyAIType.Base, Card(9, SuitType.Spades), Card(6, SuitType.Hearts), Card(7, SuitType.Clubs), Card(7, SuitType.Spades), Card(7, SuitType.Hearts));

            _enemy.CallAttack(true);
            EngineLoop.Run(1);

            Assert.Equal(new[] { "7 Clubs", "7 Spades" }, _played.Select(x => $"{x.Value} {x.Suit}"));
            Assert.True(_skipped);
        }

        [Fact]
        public void Deffence_CoversWhatItCanWithTheLowestBeaterAndSkips()
        {
            _data.table.LoadCard(Card(8, SuitType.Spades), Object.Instantiate(Assets.CardPrefab));
            _data.table.LoadCard(Card(14, SuitType.Clubs), Object.Instantiate(Assets.CardPrefab));
            _data.walkState = WalkState.Deffence;
            // 9 of spades is the lowest spade above 8 of spades. Nothing in hand is a higher club
            // or a heart to beat 14 of clubs, so slot 1 stays open.
            Start(EnemyAIType.Base, Card(13, SuitType.Spades), Card(9, SuitType.Spades), Card(7, SuitType.Diamonds));

            _enemy.CallDeffence(true);
            EngineLoop.Run(1);

            Assert.Equal(new[] { "9 Spades" }, _played.Select(x => $"{x.Value} {x.Suit}"));
            Assert.Null(_data.table.cardTableDatas[1].blockCard);
            Assert.True(_skipped);
        }

        [Fact]
        public void AddCard_AddsOnlyNonTrumpsWhoseValueIsOnTheTable()
        {
            _data.table.LoadCard(Card(8, SuitType.Spades), Object.Instantiate(Assets.CardPrefab));
            _data.table.BlockCard(0, Card(10, SuitType.Spades), Object.Instantiate(Assets.CardPrefab));
            // The table holds values 8 and 10. 8 of hearts is trump and 12 is not on the table, so
            // only 8 of clubs and 10 of diamonds go.
            Start(EnemyAIType.Base, Card(8, SuitType.Clubs), Card(10, SuitType.Diamonds), Card(8, SuitType.Hearts), Card(12, SuitType.Clubs));

            _enemy.CallAddCard(true);
            EngineLoop.Run(1);

            Assert.Equal(new[] { "8 Clubs", "10 Diamonds" }, _played.Select(x => $"{x.Value} {x.Suit}"));
            Assert.True(_skipped);
        }

        [Fact]
        public void WithItems_OrdersUsesATabledItemAndPicksACardWithoutItsAbility()
        {
            var knifed = Card(6, SuitType.Clubs);
            knifed.AddAbillity(CardAbillity.Knifed);
            Start(EnemyAIType.WithItems, knifed, Card(9, SuitType.Spades), Card(7, SuitType.Spades));
            _enemy.TryLoadItem(Assets.Lighter);
            _enemy.TabledItem[1] = new ItemsUser(Assets.Knife) { visual = Object.Instantiate(Assets.Knife.prefab) };
            // This handler is added after the constructor's, so the item id is recorded first. The
            // attack is then called off and the AI is asked for an effect target; it must take 7
            // of spades over the knifed 6 of clubs.
            _enemy.OnSelectItem += id =>
            {
                _enemy.CallAttack(false);
                _enemy.OnSelectCardForEffect();
            };

            _enemy.CallAttack(true);
            EngineLoop.Run(2);

            // The ordered Lighter must be the first ordered item, and the knife in tabled slot 1
            // must be the item used.
            Assert.Equal(Assets.Lighter, _enemy.OrderedItems[0].item);
            Assert.Equal(new[] { 1 }, _items);
            Assert.Equal(new[] { "7 Spades" }, _played.Select(x => $"{x.Value} {x.Suit}"));
            Assert.False(_skipped);
        }

        [Fact]
        public void Dispose_LeavesNoHandlerBehind()
        {
            Start(EnemyAIType.WithItems, Card(9, SuitType.Spades));
            _loader.Dispose();

            _enemy.CallAttack(true);
            _enemy.CallDeffence(true);
            // This event may have no handler after Dispose, so it is invoked through ?.
            _enemy.OnSelectCardForDestroy?.Invoke();
            EngineLoop.Run(1);

            Assert.Empty(_played);
            Assert.False(_skipped);
        }
    }
}
