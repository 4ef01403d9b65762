/*
 * Plays whole rounds through the host's scenes. Each test builds a Play, optionally with a setup
 * lambda that rewrites Assets, a seed or a start scene. It then drives input with Until, Press,
 * Click and ClickCard and checks game data or scene objects. OnlyEffect narrows the effect list so
 * any effect drawn from it is of one type.
 */
using System.Collections.Generic;
using System.Linq;
using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Core;
using CardGame.States;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The branches the jobs rest on, played through the host's scenes.</summary>
    public class BranchTests
    {
        private static void OnlyEffect(CardEffectType type) => Assets.Effects = Assets.Effects.Where(x => x.effectType == type).ToArray();

        /// <summary>The enemy attacks and the player takes it.</summary>
        private static void TakeEnemyAttack(Play play)
        {
            play.PassTurn();
            // Enter is pressed only once defending is allowed and an enemy card lies on the table,
            // so the key takes that attack.
            play.Until(() => play.CanDefend && play.Data.table.CardCount > 0);
            play.Press("enter");
        }

        /// <summary>Orders the item and uses it on the attack, after playing the card in the given slot.</summary>
        private static void UseItem(Play play, Item item, int? playedCard = null)
        {
            play.Until(() => play.Started);
            // The order is placed only after Started. The optional card click comes before the
            // item click, and the one-second wait lets the item's use play out.
            play.Order(item);
            play.Until(() => play.CanAttack);
            if (playedCard.HasValue)
                play.ClickCard(playedCard.Value);
            play.Click("TestItem");
            play.Wait(1);
        }

        [Fact]
        public void Loss_AtTheLastPointLoadsTheLoseScene()
        {
            var play = new Play(() =>
            {
                OnlyEffect(CardEffectType.KillYourSelf);
                Assets.Floors = new Floor[] { Assets.GameFloor };
                // With one point left and KillYourSelf as the only effect, a bad shell must end
                // the run on the lose scene.
                Assets.GameFloor.currentPoints = 1;
            });

            TakeEnemyAttack(play);
            play.PickShell(bad: true);
            play.Until(() => play.Scene == "LoseScene");
        }

        [Fact]
        public void Blank_KeepsThePoints()
        {
            var play = new Play(() => OnlyEffect(CardEffectType.KillYourSelf));

            TakeEnemyAttack(play);
            play.PickShell(bad: false);
            play.Until(() => play.State is UseEffectState || play.State is ClearCardOnTableState);

            // The run is expected to start at 2 points, and a blank shell leaves them unchanged.
            Assert.Equal(2, play.Data.CurrentPoints);
        }

        [Fact]
        public void AddItem_GivesTheAttackerTheOneItemShown()
        {
            var play = new Play(() => OnlyEffect(CardEffectType.AddItem));
            play.Until(() => play.CanAttack);
            // Items are counted before the attack, so the new item must sit at index items, right
            // after the existing ones, and carry the sprite shown on Monitor3.
            int items = play.P1.NotNullItemCount;

            play.AttackUnbeaten();
            play.Until(() => GameHost.Find("Monitor3/Face/ItemIcon") != null);
            string shown = Play.Find<UnityEngine.UI.Image>("Monitor3/Face/ItemIcon").sprite.name;
            play.Until(() => GameHost.Find("Monitor3/Face/TrailGhost(Clone)") != null);
            play.Until(() => play.State is ClearCardOnTableState);

            Assert.Equal(items + 1, play.P1.NotNullItemCount);
            Assert.Equal(shown, play.P1.Items[items].sprite.name);
        }

        [Fact]
        public void Substrated_CardReturnsToItsOwnerWhenTheTableIsCleared()
        {
            var play = new Play();
            play.Until(() => play.CanAttack);
            var card = play.P1.Cards[0];
            // The ability is added straight onto the hand card. After the table is cleared, the
            // card must be back in player 1's hand without the ability, and its visual must point
            // at it again.
            card.AddAbillity(CardAbillity.Substrated);

            play.ClickCard(card);
            play.Press("enter");
            play.Until(() => play.CanAddCards);
            play.Press("enter");
            play.Until(() => play.State is ClearCardOnTableState);
            play.Wait(0.1f);

            Assert.Contains(card, play.P1.Cards);
            Assert.False(card.IsHasAbillity(CardAbillity.Substrated));
            Assert.Equal(card, play.P1.CardsAndVisuals.First(x => x.Item1 == card).Item2.Card);
        }

        [Fact]
        public void Knife_MarksTheChosenCardAndTheAttackGoesOn()
        {
            var play = new Play();
            UseItem(play, Assets.Knife, playedCard: 0);
            // After the knife, the next card click picks its target. Slot 1 must gain Knifed and a
            // Knifed child on its visual, and the attack must then go on to defence.
            var card = play.P1.Cards[1];

            play.ClickCard(card);
            play.Until(() => play.CanAttack);

            Assert.True(card.IsHasAbillity(CardAbillity.Knifed));
            Assert.NotNull(GameHost.Find(GameHost.PathOf(play.P1.CardsAndVisuals[1].Item2.transform) + "/Knifed"));
            play.Press("enter");
            play.Until(() => play.State is PlayerDeffenceState);
        }

        [Fact]
        public void AddedCard_IsDefendedWhenAnItemWasUsedAfterIt()
        {
            var play = new Play();
            play.Until(() => play.Started);
            play.Order(Assets.Knife);
            play.Until(() => play.CanAttack);
            // Needs two hand cards of equal value so the second can be added; First throws if this
            // deal holds no pair.
            var pair = play.P1.Cards.GroupBy(x => x.Value).First(x => x.Count() > 1).ToArray();
            play.ClickCard(pair[0]);
            play.Press("enter");
            play.Until(() => play.CanAddCards);

            play.ClickCard(pair[1]);
            play.Click("TestItem");
            play.Wait(1);
            play.ClickCard(play.P1.Cards.First(x => x != null));
            play.Until(() => play.CanAddCards);
            play.Press("enter");
            play.Until(() => play.State is PlayerDeffenceState || play.State is UseEffectState);

            // The added card must still be defended, so the wait has to end in the defence state,
            // not the effect state.
            Assert.IsType<PlayerDeffenceState>(play.State);
        }

        [Fact]
        public void Phone_MakesTheChosenCardsSuitTheTrump()
        {
            var play = new Play();
            UseItem(play, Assets.Phone);
            // A card off the trump suit is chosen so the swap shows. The click waits for the
            // prompt line, and Monitor1 must then show the new trump's suit sprite.
            var card = play.P1.Cards.First(x => x.Suit != play.Data.Trump.Suit);
            play.Until(() => play.Lines.Contains("Выбирай нужную масть"));

            play.ClickCard(card);
            play.Until(() => play.CanAttack);
            play.Wait(1);

            Assert.Equal(card, play.Data.Trump);
            Assert.Equal(Play.SuitSprite(card.Suit), Play.Find<UnityEngine.UI.Image>("Monitor1/Image").sprite.name);
        }

        [Fact]
        public void Lighter_BurnsATableCardWithoutRefill()
        {
            var play = new Play();
            UseItem(play, Assets.Lighter, playedCard: 0);

            play.Click("CardTarget/0");
            play.Until(() => play.CanAttack);

            // The table is left empty and the hand stays at 5: six dealt, one played, none drawn
            // back.
            Assert.Equal(0, play.Data.table.CardCount);
            Assert.Equal(5, play.P1.CardCount);
        }

        [Fact]
        public void EmptyHand_StartsANewRound()
        {
            var play = new Play();
            play.Until(() => play.CanAttack);
            var trump = play.Data.Trump;
            play.ClickCard(0);
            play.Press("enter");
            play.Until(() => play.CanAddCards);
            // Emptying the enemy's hand before passing ends the round; the next round must deal
            // six each with a different trump card.
            play.P2.DestroyCards();
            play.Press("enter");
            play.Until(() => play.State is StartRoundState);
            play.Until(() => play.State is PlayerWalkState);

            Assert.NotSame(trump, play.Data.Trump);
            Assert.Equal((6, 6), (play.P1.CardCount, play.P2.CardCount));
        }

        [Fact]
        public void CardSharper_DealsThreeOfTheTopValueOnTheFirstTurn()
        {
            var play = new Play(seed: 2);
            play.Until(() => play.State is StartRoundState);
            G.GetServise<GameUpgradesData>().LoadUpgrade(new CardSharper(default));
            int top = -1;
            // The upgrade is loaded during round start. While that state holds a 35-card deck, the
            // value of its last entry is recorded as top, and the first hand must hold three cards
            // of that value.
            play.Until(() =>
            {
                if (play.State is StartRoundState && play.Data.cards?.Count == 35)
                    top = play.Data.cards[34].Value;
                return play.CanAttack;
            });

            Assert.Equal(3, play.P1.Cards.Count(x => x.Value == top));
        }

        [Fact]
        public void CardMasking_RaisesTwoCardsOfTheDeck()
        {
            // No moves are made: the deck service is read directly, and the upgrade must wrap two
            // of its cards in CardAddValueDecorator.
            new Play(() => Assets.Floors = new Floor[] { Assets.DialogueFloor });
            var deck = G.GetServise<SceneCardsData>();

            G.GetServise<CardMasking>().UseUpgrade();

            Assert.Equal(2, deck.GetCards().Count(x => x is CardAddValueDecorator));
        }

        [Fact]
        public void WinScene_EnterGoesToTheMenuWhoseQuitButtonQuits()
        {
            var play = new Play(scene: "WinScene");

            // Enter must load the main menu within 0.1 seconds, and that menu's Quit button must
            // set EngineLoop.QuitRequested.
            play.Press("enter");
            play.Wait(0.1f);
            Assert.Equal("MainMenu", play.Scene);
            play.Button("Canvas/Quit");

            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
