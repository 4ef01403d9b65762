/*
 * Tests the rules the game's services keep. CheckCardBeatService, UseItemService and
 * GetTargetDamageFromChainService are built directly over hand-made data, and the rest are taken
 * through G.GetServise from a running scene. Idle prepares that scene: a single dialogue floor
 * held for 1000 via timeOnFloor, so no match starts, with both players put into GameData by hand
 * for the services that read them.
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
    /// <summary>The rules the game's services hold, through the services the scene binds.</summary>
    public class ServiceTests
    {
        private static Card Card(int value, SuitType suit) => new Card(null, value, suit);

        /// <summary>A scene whose elevator idles on a dialogue floor, so no match runs.</summary>
        private static Play Idle()
        {
            var play = new Play(() => Assets.Floors = new Floor[] { Assets.DialogueFloor.Set("timeOnFloor", 1000f) });
            play.Data.players = new[] { play.P1, play.P2 };
            return play;
        }

        [Fact]
        public void Beat_SameSuitHigherOrTrumpOverAnotherSuit()
        {
            // The trump suit here is Hearts. The first card passed to CanBeat is the one doing the
            // beating.
            var beat = new CheckCardBeatService(new GameData { Trump = Card(6, SuitType.Hearts) });

            // A higher card of the same suit beats, and a lower one does not. A trump beats a
            // non-trump ace, but a non-trump ace never beats a trump. A card of another non-trump
            // suit does not beat, and a null beater returns false.
            Assert.True(beat.CanBeat(Card(9, SuitType.Spades), Card(8, SuitType.Spades)));
            Assert.False(beat.CanBeat(Card(7, SuitType.Spades), Card(8, SuitType.Spades)));
            Assert.True(beat.CanBeat(Card(6, SuitType.Hearts), Card(14, SuitType.Spades)));
            Assert.False(beat.CanBeat(Card(14, SuitType.Spades), Card(6, SuitType.Hearts)));
            Assert.False(beat.CanBeat(Card(14, SuitType.Clubs), Card(6, SuitType.Spades)));
            Assert.False(beat.CanBeat(null, Card(6, SuitType.Spades)));
        }

        [Fact]
        public void UseItem_EachItemLeadsToItsState()
        {
            var service = new UseItemService();
            var fsm = new FSM();
            // The FSM has no states, so SelectState throws for any item that needs one, and the
            // message names the state type it looked for. An item that selects no state, like the
            // drink, throws nothing, and StateOf returns null.
            string StateOf(Item item) =>
                Record.Exception(() => service.SelectState(fsm, item, WalkState.Attack))?.Message;
            GameHost.Setup();
            var drink = ScriptableObject.CreateInstance<Item>();
            drink.type = ItemType.Drink;

            Assert.Contains("DestroyCard", StateOf(Assets.Lighter));
            Assert.Contains("GetAbillityToCardState", StateOf(Assets.Knife));
            Assert.Contains("GetAbillityToCardState", StateOf(Assets.Bottle));
            Assert.Contains("ResetTrump", StateOf(Assets.Phone));
            Assert.Null(StateOf(drink));
        }

        [Fact]
        public void SwitchPoints_MoveOneCloserAPointAndStopAtTheEnds()
        {
            var play = Idle();
            var data = play.Data;
            // Starts at goal 3 with points 2 and the closers set to match.
            data.goalPoints = 3;
            data.currentPoints = 2;
            Awaiting.Complete(G.GetServise<DoorCloserAnimatior>().SetClosed(2, 1));
            var service = G.GetServise<ISwitchPointService>();
            int Closed() => Enumerable.Range(0, 6).Count(i => GameHost.Find($"DoorCloser{i}").GetComponent<DoorCloserAnimations>().closerState
                                                             == DoorCloserAnimations.CloserState.Close);

            // While player 0 is to move, a win raises the points and a loss lowers them. For
            // player 1 it is the other way round. The points never pass 0 or the goal, whatever
            // the amount: winning 5 from 2 stops at 3, and losing 5 from 3 stops at 0. The closed
            // door count always follows the points.
            Awaiting.Complete(service.CurrentPlayerWin(5));
            Assert.Equal((3, 3), (data.CurrentPoints, Closed()));
            data.currentPlayer = 1;
            Awaiting.Complete(service.CurrentPlayerWin(1), 120);
            Assert.Equal((2, 2), (data.CurrentPoints, Closed()));
            Awaiting.Complete(service.CurrentPlayerLose(5), 120);
            Assert.Equal((3, 3), (data.CurrentPoints, Closed()));
            data.currentPlayer = 0;
            Awaiting.Complete(service.CurrentPlayerLose(5), 120);
            Assert.Equal((0, 0), (data.CurrentPoints, Closed()));
        }

        [Fact]
        public void Damage_IsOnePlusOneForEachChain()
        {
            var upgrades = new GameUpgradesData();
            var damage = new GetTargetDamageFromChainService(upgrades);
            int before = damage.GetTargetDamage();
            upgrades.LoadUpgrade(new Chain(default));
            upgrades.LoadUpgrade(new Chain(default));

            // Damage is 1 with no upgrade, and each Chain adds one: two Chains give 1 + 2 = 3.
            Assert.Equal((1, 3), (before, damage.GetTargetDamage()));
        }

        [Fact]
        public void Kindom_RaisesThreeOfAValueOnceOnlyWhenThePlayerAttacksWithTheUpgrade()
        {
            var play = Idle();
            var data = play.Data;
            // Each card is loaded into P1's hand, given a view subscribed to it, and then moved to
            // the table, so the table rows hold cards with live views.
            var cards = new[] { (9, SuitType.Spades), (9, SuitType.Clubs), (10, SuitType.Spades), (9, SuitType.Diamonds) }
                .Select(x => new Card(Assets.Effects[0], x.Item1, x.Item2));
            foreach (var card in cards)
            {
                int slot = play.P1.LoadCard(card);
                var view = G.GetServise<ICardVisualizer>().CreateCard(play.P1, slot, null, Vector3.zero, Quaternion.identity);
                view.SubscribeOnCard();
                data.table.LoadCard(play.P1.UnloadCard(slot).card, view);
            }
            var service = G.GetServise<IDoCardsKindomService>();
            var upgrades = G.GetServise<GameUpgradesData>();

            // Nothing changes without the Kindom upgrade, and nothing changes with it while player
            // 1 is to move.
            service.TryCompleteKindom();
            Assert.Equal(new[] { 9, 9, 10, 9 }, data.table.Cards.Select(x => x.Value));
            upgrades.LoadUpgrade(new Kindom(default));
            data.currentPlayer = 1;
            service.TryCompleteKindom();
            Assert.Equal(new[] { 9, 9, 10, 9 }, data.table.Cards.Select(x => x.Value));
            data.currentPlayer = 0;
            // With player 0 to move, the three nines are raised to 10 and the ten is left alone.
            // The second call changes nothing more, so exactly three rows are wrapped. Row 0's
            // view shows 10 because it is subscribed to its card.
            service.TryCompleteKindom();
            service.TryCompleteKindom();
            Assert.Equal(new[] { 10, 10, 10, 10 }, data.table.Cards.Select(x => x.Value));
            Assert.Equal(3, data.table.Cards.Count(x => x is CardKindomDecorator));
            Assert.Equal(10, data.table.cardTableDatas[0].cardVisual.Card.Value);
        }

        [Fact]
        public void ThreeOfAKind_GiveAnItemEachWithTheUpgrade()
        {
            var play = Idle();
            // The hand holds one three of a kind (the 7s). Without GetItemsWhenThree it gives no
            // item, and with the upgrade it gives exactly one.
            foreach (var value in new[] { 7, 7, 7, 8, 8, 12 })
                play.P1.LoadCard(Card(value, SuitType.Spades));
            var service = G.GetServise<IDoWhenGetThreeCardsService>();

            Awaiting.Complete(service.DoGetItems(play.P1));
            Assert.Equal(0, play.P1.NotNullItemCount);
            G.GetServise<GameUpgradesData>().LoadUpgrade(new GetItemsWhenThree(default));
            Awaiting.Complete(service.DoGetItems(play.P1));
            Assert.Equal(1, play.P1.NotNullItemCount);
        }
    }
}
