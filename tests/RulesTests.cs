/*
 * Checks the game's rule objects on their own, without running a match: card decorators, table
 * rows, player card and item slots with their order queue, the point checks in GameData, the CSV
 * dialogue loader, upgrade counting, the FSM and the EventBus. xUnit builds a new instance for
 * each test, so the constructor runs GameHost.Setup before every test. That setup is what makes
 * Assets and Instantiate usable here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Core;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The game's own rules that need no scene.</summary>
    public class RulesTests
    {
        public RulesTests()
        {
            GameHost.Setup();
        }

        /// <summary>
        /// The first constructor argument is left null because these rules do not use it.
        /// </summary>
        private static Card Card(int value, SuitType suit) => new Card(null, value, suit);

        private static CardView View() => UnityEngine.Object.Instantiate(Assets.CardPrefab);

        [Fact]
        public void Decorators_RaiseTheValueWithinTheAceAndCloneWithoutAbilities()
        {
            // Worked through with a Hearts 8: CardAddValueDecorator raises it to 9, which is
            // ValueWithoutConcreteDecorator, and CardKindomDecorator raises it to 10. TrueValue
            // stays 8, and an ace at 14 is not raised past 14.
            var card = Card(8, SuitType.Hearts);
            var kingdom = new CardKindomDecorator(new CardAddValueDecorator(card));
            // The ability is added to the inner card after wrapping, and it is still seen through
            // both decorators. The clone keeps the value 10 but starts with CardAbillity.None.
            card.AddAbillity(CardAbillity.Knifed);
            var clone = kingdom.Clone();

            Assert.Equal((10, 8, 9), (kingdom.Value, kingdom.TrueValue, kingdom.ValueWithoutConcreteDecorator));
            Assert.Equal(14, new CardAddValueDecorator(Card(14, SuitType.Clubs)).Value);
            Assert.True(kingdom.IsHasAbillity(CardAbillity.Knifed));
            Assert.Equal((10, CardAbillity.None), (clone.Value, clone.CardAbillity));
        }

        [Fact]
        public void Table_DestroyingABlockedRowTakesTheBlockAndAnOpenRowShiftsTheRest()
        {
            var table = new CardOnTable();
            var views = new[] { View(), View(), View() };
            var cards = new[] { Card(6, SuitType.Spades), Card(7, SuitType.Clubs), Card(9, SuitType.Spades) };
            // Row 0 is blocked by the Spades 9 and row 1 is marked used. NonBlockAndNonUsedCards
            // then yields a null for each of the two rows.
            table.LoadCard(cards[0], views[0]);
            table.LoadCard(cards[1], views[1]);
            table.BlockCard(0, cards[2], views[2]);
            table.UseCard(1);

            Assert.Equal(new ICard[] { null, null }, table.NonBlockAndNonUsedCards);
            // Destroying a blocked row removes only the block and returns its view, so both attack
            // cards stay. Destroying an open row removes the whole row, and the former row 1 moves
            // to index 0 keeping its isCardUsed flag.
            Assert.Equal(views[2], table.DestroyCard(0));
            Assert.Equal(new[] { cards[0], cards[1] }, table.Cards);
            Assert.Equal(views[0], table.DestroyCard(0));
            Assert.Equal(new[] { cards[1] }, table.Cards);
            Assert.True(table.cardTableDatas[0].isCardUsed);
        }

        [Fact]
        public void Player_SlotsFillUpAndOrdersReachTheTableAfterTheirTurns()
        {
            var player = new Player("Игрок 1", null, null, null);
            // Six loads fill every card slot and six knives fill every item slot, so the next
            // LoadCard returns -1 and the next TryLoadItem returns false.
            for (int i = 0; i < 6; i++)
                player.LoadCard(Card(6 + i, SuitType.Spades));
            var item = Assets.Knife;
            for (int i = 0; i < 6; i++)
                player.TryLoadItem(item);

            Assert.Equal(-1, player.LoadCard(Card(14, SuitType.Spades)));
            Assert.False(player.TryLoadItem(item));
            // Slot 1 holds the Spades 7, the second card loaded (6 + 1). Unloading it frees slot
            // 1, and the next LoadCard goes into that freed slot.
            Assert.Equal(7, player.UnloadCard(1).card.Value);
            Assert.Equal(1, player.LoadCard(Card(14, SuitType.Spades)));

            // Three orders leave NotNullItemCount at 4. After two UpdateTurns and two more orders,
            // every tabled slot holds the knife and the order list is empty.
            player.AddItemInOrder(0);
            player.AddItemInOrder(1);
            player.AddItemInOrder(2);
            Assert.Equal(4, player.NotNullItemCount);
            player.UpdateTurns();
            player.AddItemInOrder(2);
            player.AddItemInOrder(3);
            player.UpdateTurns();

            Assert.All(player.TabledItem, x => Assert.Equal(item, x.item));
            Assert.All(player.OrderedItems, Assert.Null);
        }

        [Fact]
        public void GameData_APlayerCanDieWhenOnePointEndsTheGame()
        {
            var p1 = new Player("Игрок 1", null, null, null);
            var p2 = new PlayerEnemy("Игрок 2", null, null, null);
            var data = new GameData { players = new[] { p1, p2 }, goalPoints = 3 };

            // With goal 3 and points 2, player 0 to move, only the defender can die. At points 1
            // with player 1 to move it is again only the defender, and at goal 4 with points 2
            // neither player can.
            data.currentPoints = 2;
            Assert.Equal((false, true), (data.CurrentPlayerCanDie, data.DeffencePlayerCanDie));
            data.currentPoints = 1;
            data.currentPlayer = 1;
            Assert.Equal((false, true), (data.CurrentPlayerCanDie, data.DeffencePlayerCanDie));
            data.goalPoints = 4;
            data.currentPoints = 2;
            Assert.Equal((false, false), (data.CurrentPlayerCanDie, data.DeffencePlayerCanDie));
        }

        [Fact]
        public void DialogueRepository_ChainsLinesByNextKeyAndMissesUnknownKeys()
        {
            // Writes a TestNpc.csv file of key,next,phrase rows into StreamingAssets/Dialogues.
            // The quoted phrase keeps its inner comma, and the empty next on the second row ends
            // the chain.
            Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "Dialogues"));
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "Dialogues", "TestNpc.csv"),
                "first,second,Hello\nsecond,,\"Well, then\"\nother,,Bye\n");
            var repository = new DialogueRepository();

            // Awaiting.Result waits for the loader, and a key that is not in the file yields null.
            var node = Awaiting.Result(repository.GetDialogue("TestNpc", "first"));

            Assert.Equal(("Hello", "Well, then"), (node.phrase, node.nextNode.phrase));
            Assert.Null(node.nextNode.nextNode);
            Assert.Null(Awaiting.Result(repository.GetDialogue("TestNpc", "missing")));
        }

        [Fact]
        public void UpgradesData_CountsEachTypeOnce()
        {
            var upgrades = new GameUpgradesData();
            // Loading the same type twice counts 2. A type that was never loaded is reported
            // absent, and UpgradeCount throws KeyNotFoundException for it.
            upgrades.LoadUpgrade(new Chain(default));
            upgrades.LoadUpgrade(new Chain(default));

            Assert.Equal(2, upgrades.UpgradeCount<Chain>());
            Assert.False(upgrades.IsContainsUpgrade<Kindom>());
            Assert.Throws<KeyNotFoundException>(() => upgrades.UpgradeCount<Kindom>());
        }

        /// <summary>
        /// A state that writes its enter and exit into a shared log, so the order of calls can be
        /// asserted.
        /// </summary>
        private sealed class Recorded : BaseState
        {
            public readonly List<string> log;
            private readonly string _name;

            public Recorded(List<string> log, string name)
            {
                this.log = log;
                _name = name;
            }

            public override void Enter() => log.Add("enter " + _name);
            public override void Exit() => log.Add("exit " + _name);
        }

        private sealed class Other : BaseState { }

        /// <summary>
        /// States are keyed by type plus an optional tag, so the tagged Recorded sits beside the
        /// plain one. Adding a second untagged Recorded throws ArgumentException, and setting a
        /// type that was never added throws KeyNotFoundException.
        /// </summary>
        [Fact]
        public void Fsm_ExitsTheOldStateBeforeEnteringTheNewAndTagsKeepStatesApart()
        {
            var log = new List<string>();
            var fsm = new FSM();
            fsm.AddState(new Recorded(log, "plain"));
            fsm.AddState(new Recorded(log, "tagged"), "tag");

            // Switching to another state exits the current one first, and StopStates exits
            // whichever state is active.
            fsm.SetState<Recorded>();
            fsm.SetState<Recorded>("tag");
            fsm.StopStates();

            Assert.Equal(new[] { "enter plain", "exit plain", "enter tagged", "exit tagged" }, log);
            Assert.Throws<ArgumentException>(() => fsm.AddState(new Recorded(log, "again")));
            Assert.Throws<KeyNotFoundException>(() => fsm.SetState<Other>());
        }

        [Fact]
        public void EventBus_CallsEverySubscriberUntilTheLastLeaves()
        {
            // Worked through: the first raise calls both handlers (1 + 10 = 11), the second calls
            // only second (21), and the third calls nothing. The final unsubscribe throws
            // KeyNotFoundException, so the key no longer exists once its last subscriber has left.
            var bus = new EventBus();
            int calls = 0;
            Action first = () => calls++;
            Action second = () => calls += 10;
            bus.SubscribeOnAction("Shoot", first);
            bus.SubscribeOnAction("Shoot", second);

            bus.StartAction("Shoot");
            bus.UnsubscribeOnAction("Shoot", first);
            bus.StartAction("Shoot");
            bus.UnsubscribeOnAction("Shoot", second);
            bus.StartAction("Shoot");

            Assert.Equal(21, calls);
            Assert.Throws<KeyNotFoundException>(() => bus.UnsubscribeOnAction("Shoot", first));
        }
    }
}
