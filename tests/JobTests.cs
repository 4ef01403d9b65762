/*
 * Runs whole-game scenarios in the host's scenes the way a player would. Each test builds a Play,
 * and can pass a lambda that narrows Assets (effects, floors, items) so the run is a known floor
 * sequence. It then drives input through Press, Click, Button, Point and ClickCard and lets time
 * pass with Wait. Until is the synchronisation point: every step that depends on an asynchronous
 * state change waits on a condition over play.State, play.Data or the scene. Results are read back
 * by scene path through Play.Find, Play.Text, GameHost.Find and GameHost.Show, and several tests
 * also require play.Errors to stay empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CardGame.Cards;
using CardGame.Core;
using CardGame.States;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>One test a job, driven through the host's scenes as a person plays.</summary>
    public class JobTests
    {
        [Fact]
        public void Start_SetsTheSceneGoing()
        {
            var play = new Play();

            // Building a Play must by itself leave an ElevatorAnimController mid-transition.
            // FindAnyObjectByType returns the first live one, so the scene must contain at least
            // one.
            Assert.True(Object.FindAnyObjectByType<ElevatorAnimController>().isInTransition);
            Assert.Empty(play.Errors);
        }

        [Fact]
        public void Elevator_AfterAWonMatchGoesOnToTheNextFloorsAndTheLastLoadsTheWinScene()
        {
            // Every test that calls ShootEnemy uses this same single-entry Effects[1] list. Here
            // the floors are tutorial, dialogue and end, in that order.
            var play = new Play(() =>
            {
                Assets.Effects = new[] { Assets.Effects[1] };
                Assets.Floors = new Floor[] { Assets.TutorialFloor, Assets.DialogueFloor, Assets.EndFloor };
            });
            var visited = new List<Floor>();
            var exited = new List<Floor>();
            // The handlers are attached before the first shot so that every floor event of the run
            // is recorded.
            var cycle = G.GetServise<ElevatorCycle>();
            cycle.OnVisitFloor += visited.Add;
            cycle.OnExitFloor += exited.Add;

            var camera = G.GetServise<CamController>();

            play.ShootEnemy();
            play.Until(() => play.Scene == "WinScene");

            // All three floors must be visited in order, but only the first two are exited: the
            // end floor leads to WinScene instead of an exit event.
            Assert.Equal(Assets.Floors, visited);
            Assert.Equal(new Floor[] { Assets.TutorialFloor, Assets.DialogueFloor }, exited);
            Assert.Empty(play.Errors);
            // From WinScene, enter and the Canvas/Play button start a fresh game. Pressing w 0.1 s
            // after that must leave the camera read earlier at CamState.Base.
            play.Press("enter");
            play.Wait(0.1f);
            play.Button("Canvas/Play");
            play.Wait(0.1f);
            play.Press("w");
            Assert.Equal(CamState.Base, camera.Pos);
        }

        [Fact]
        public void TutorialFloor_SpawnsTheEnemyThatGreetsAndStartsTheMatch()
        {
            var play = new Play();

            // Started only turns true after the greeting dialogue, so both lines are already in
            // play.Lines when the assertions run.
            play.Until(() => play.Started);

            Assert.Equal("TutorialEnemy(Clone)", play.P2.Animator.name);
            Assert.Equal(new[] { "Привет. Садись за стол.", "Сыграем в дурака. Ставка - жизнь." }, play.Lines);
            // The tutorial match is played to 3 points and starts at 2. The lamp pattern in the
            // next test comes from these two numbers.
            Assert.Equal((3, 2), (play.Data.GoalPoints, play.Data.CurrentPoints));
        }

        [Fact]
        public void Match_DealsAttacksDefendsClearsAndPassesTheTurn()
        {
            var play = new Play();
            play.Until(() => play.CanAttack);
            var trump = play.Data.Trump;
            var card = play.P1.Cards[0];

            // Lamps encode the points. With GoalPoints 3 and CurrentPoints 2, lamps 0 and 1 are
            // LampOn, lamp 2 is LampOff, and the three beyond the goal are LampInactive.
            Assert.Equal(new[] { "LampOn", "LampOn", "LampOff", "LampInactive", "LampInactive", "LampInactive" }, Lamps());
            // The Monitor1 image must show the sprite that Play.SuitSprite maps the trump suit to.
            Assert.Equal(Play.SuitSprite(trump.Suit), Play.Find<UnityEngine.UI.Image>("Monitor1/Image").sprite.name);
            Assert.Equal((6, 6, 23), (play.P1.CardCount, play.P2.CardCount, play.Data.cards.Count));

            // Clicking hand slot 0 must move that exact card into table row 0.
            play.ClickCard(0);
            Assert.Equal(card, play.Data.table.Cards[0]);
            play.Press("enter");
            play.Until(() => play.CanAddCards);
            // After enter ends the attack, the enemy has blocked. CanBeat takes the beating card
            // first, so this checks that row 0's block beats the attack card.
            Assert.True(G.GetServise<ICheckCardBeatService>().CanBeat(play.Data.table.cardTableDatas[0].blockCard, card));
            // The second enter ends the turn. The wait holds until P2 is the one walking.
            play.Press("enter");
            play.Until(() => play.State is PlayerWalkState && play.Data.CurrentPlayer == play.P2);

            // Clearing the table empties every row, and both hands are refilled back to six cards.
            Assert.Equal(0, play.Data.table.CardCount);
            Assert.Equal((6, 6), (play.P1.CardCount, play.P2.CardCount));

            // Toggling the view's GameObject off and on and then calling UpdateCard must still
            // leave the Suit child showing the card's suit. The ?.name makes a missing sprite fail
            // as a mismatch rather than throw.
            var view = play.P1.CardsAndVisuals[0].Item2;
            view.gameObject.SetActive(false);
            view.gameObject.SetActive(true);
            view.UpdateCard();
            play.Wait(0.1f);
            Assert.Equal(Play.SuitSprite(view.Card.Suit), Play.Find<UnityEngine.UI.Image>(GameHost.PathOf(view.transform) + "/Suit").sprite?.name);
        }

        [Fact]
        public void Effects_TheAttackerShootsTheChosenTargetAndThePointsMove()
        {
            var play = new Play(() =>
            {
                Assets.Effects = new[] { Assets.Effects[1] };
                Assets.Floors = new Floor[] { Assets.GameFloor };
            });

            // GameFloor's first line must be in Lines once the table is being cleared after the
            // shot. The points must have moved to 3.
            play.ShootEnemy();
            play.Until(() => play.State is ClearCardOnTableState);

            Assert.Equal("Ещё один пассажир.", play.Lines[0]);
            Assert.Equal(3, play.Data.CurrentPoints);
            // Four active lamps with three lit means the goal here is 4 and the current points are
            // 3.
            Assert.Equal(new[] { "LampOn", "LampOn", "LampOn", "LampOff", "LampInactive", "LampInactive" }, Lamps());
        }

        [Fact]
        public void Items_OrderedOnTheComputerTheLighterReachesTheTableAndBurnsAHandCard()
        {
            // Only the lighter is on offer, so Items/1 has nothing to order, and only Items/0
            // creates an order.
            var play = new Play(() => Assets.Items = new[] { Assets.Lighter });
            play.Until(() => play.CanAttack);

            // a turns the camera to the computer. The clicks order the item, and s and d bring the
            // view back. The Orders/0 icon sprite carries the item's name.
            play.Press("a");
            play.Press("w");
            play.Click("Items/1");
            Assert.All(play.P1.OrderedItems, Assert.Null);
            play.Click("Items/0");
            play.Press("s");
            play.Press("d");
            Assert.Equal("Зажигалка", Play.Find<UnityEngine.UI.Image>("Orders/0/Icon").sprite.name);
            // Orders only reach the table after turns pass. The wait holds until P1 is defending
            // with the lighter in tabled slot 0.
            play.PassTurn();
            play.Until(() => play.CanDefend && play.P1.TabledItem[0] != null);
            // The card to burn and the deck size are captured before the item is used, because
            // both change afterwards.
            var burnt = play.P1.Cards[2];
            int deck = play.Data.cards.Count;

            // Clicking TestItem uses the tabled lighter and enters DestroyCard. The one-second
            // wait lets that state become ready before the hand card is clicked.
            play.Click("TestItem");
            play.Until(() => play.State is DestroyCard);
            play.Wait(1);
            play.ClickCard(burnt);
            play.Until(() => play.CanDefend);

            // The burnt card is gone and the hand is back at six. The deck has shrunk by two, and
            // the lighter's table slot is free again.
            Assert.DoesNotContain(burnt, play.P1.Cards);
            Assert.Equal(6, play.P1.CardCount);
            Assert.Equal(deck - 2, play.Data.cards.Count);
            Assert.Null(play.P1.TabledItem[0]);
        }

        [Fact]
        public void EnemyAI_TheGamblerOrdersItsItemAndUsesItOnACardOnItsTurn()
        {
            var play = new Play(() =>
            {
                Assets.Items = new[] { Assets.Knife };
                Assets.Effects = new[] { Assets.Effects[2] };
                Assets.Floors = new Floor[] { Assets.ItemsGameFloor };
            });

            // Until re-evaluates this lambda on every step, so it both plays the human side and
            // reports when to stop. It passes every attack, presses enter against any cards on the
            // table, and stops once the enemy is in GetAbillityToCardState.
            play.Until(() =>
            {
                if (play.CanAttack)
                    play.PassTurn();
                if (play.CanDefend && play.Data.table.CardCount > 0)
                    play.Press("enter");
                return play.State is GetAbillityToCardState;
            });
            play.Until(() => play.State is PlayerWalkState);

            // Once play returns to PlayerWalkState, it is still P2's turn. One of its cards must
            // carry Knifed, and all of its tabled item slots must be empty because the knife was
            // used.
            Assert.Equal(play.P2, play.Data.CurrentPlayer);
            Assert.Contains(play.P2.Cards, x => x != null && x.IsHasAbillity(CardAbillity.Knifed));
            Assert.All(play.P2.TabledItem, Assert.Null);
        }

        [Fact]
        public void Trader_AfterAWonMatchTheClickedUpgradeIsAppliedInTheNextMatch()
        {
            var play = new Play(() =>
            {
                Assets.Effects = new[] { Assets.Effects[1] };
                Assets.Floors = new Floor[] { Assets.TutorialFloor, Assets.TraderFloor, Assets.ItemsGameFloor, Assets.EndFloor };
            }, seed: 2);
            play.ShootEnemy();
            // The trader is ready once UpgradeTarget has three children. The two-second wait lets
            // their Name texts fill in before one is picked by name.
            play.Until(() => GameHost.Find("UpgradeTarget")?.transform.childCount == 3);
            play.Wait(2);

            // Finds the offered child whose Name text matches and clicks it by its scene path.
            play.Click(GameHost.PathOf(GameHost.Find("UpgradeTarget").transform.Cast<Transform>().First(x => Play.Text(GameHost.PathOf(x) + "/Name") == "Цепь")));
            // The next match is recognised by its players being set and by its goal of 4.
            play.Until(() => play.Data.players != null && play.Data.GoalPoints == 4);
            play.ShootEnemy();
            play.Until(() => play.State is EndGameState);

            // With the Chain bought, one shot in this match must bring CurrentPoints to the goal
            // of 4, and the run then ends in WinScene.
            Assert.Equal(4, play.Data.CurrentPoints);
            play.Until(() => play.Scene == "WinScene");
        }

        [Fact]
        public void Dialogue_IsTypedAndEachLineWaitsForTheSkipKey()
        {
            // SkipDialogues is turned off so that lines really type out and wait for the space
            // key.
            var play = new Play { SkipDialogues = false };
            // Cancelling the token 0.05 s into a dialogue must clear the shown text.
            var cancelled = new CancellationTokenSource();
            DialogueManager.Instance.StartDialogue(new DialogueNode { phrase = "Стоп" }, cancelled).Forget();
            play.Wait(0.05f);
            cancelled.Cancel();
            play.Wait(0.05f);
            Assert.Null(play.Dialogue);
            // A short phrase is fully shown within 0.5 s, and space closes it.
            DialogueManager.Instance.StartDialogue(new DialogueNode { phrase = "Дальше" }, new CancellationTokenSource()).Forget();
            play.Wait(0.5f);
            Assert.Equal("Дальше", play.Dialogue);
            play.Press("space");

            // The text is captured as soon as more than three characters are shown. It must be a
            // proper prefix of the greeting, which proves the line is typed character by character
            // and complete after three seconds.
            play.Until(() => play.Dialogue?.Length > 3);
            string typing = play.Dialogue;
            play.Wait(3);

            Assert.StartsWith(typing, "Привет. Садись за стол.");
            Assert.NotEqual("Привет. Садись за стол.", typing);
            Assert.Equal("Привет. Садись за стол.", play.Dialogue);
            // Each space press advances to the next line, and after the last line the dialogue
            // closes.
            play.Press("space");
            play.Wait(2);
            Assert.Equal("Сыграем в дурака. Ставка - жизнь.", play.Dialogue);
            play.Press("space");
            play.Wait(0.5f);
            Assert.Null(play.Dialogue);
        }

        [Fact]
        public void Camera_MovesWithTheKeysWhileUnlockedAndHoverShowsTheInfo()
        {
            var play = new Play();
            var positions = new List<string>();
            // These keys are pressed before the match starts, while the camera still follows them.
            // The sequence goes w to SelectCard, s back to Base, a to OnPC and d back to Base.
            foreach (var key in new[] { "w", "s", "a", "d" })
            {
                play.Press(key);
                positions.Add(ShownCamera());
            }
            // Once StartGameState is reached, w no longer moves the camera. Hovering Poster fades
            // in the InfoPanel with the poster's name at full alpha.
            play.Until(() => play.State is StartGameState);
            play.Press("w");
            play.Point("Poster");
            play.Wait(0.5f);

            Assert.Equal(new[] { "SelectCard", "Base", "OnPC", "Base" }, positions);
            Assert.Equal("Base", ShownCamera());
            Assert.Equal("Правила", Play.Text("InfoPanel/Name"));
            Assert.Equal(1, Play.Find<TMPro.TMP_Text>("InfoPanel/Name").alpha);
        }

        [Fact]
        public void LoseScene_TauntsAndEnterGoesToTheMenuWhoseButtonStartsTheGame()
        {
            var play = new Play(scene: "LoseScene");
            // The Skip prompt reaching alpha 1 marks the taunt as fully shown.
            play.Until(() => Play.Find<TMPro.TMP_Text>("Canvas/Skip").alpha == 1);

            // The taunt is chosen among these texts, so the test accepts any one of them.
            Assert.Contains(Play.Text("Canvas/Taunt"), new[] { "СДАЙСЯ", "НЕУДАЧА", "УЗНАЁШЬ МЕСТО?", "ОТДОХНИ", "ЛИФТ БЕСКОНЕЧЕН?", "ЭТО РАЙ",
                "МОЖЕШЬ ЛИ ТЫ ШЕВЕЛИТЬСЯ?", "КОНТРОЛИРУЕШЬ ЛИ ТЫ СЕБЯ?", "ВЕЧНОСТЬ ПАХНЕТ НЕФТЬЮ" });
            play.Press("enter");
            play.Wait(0.1f);
            Assert.Equal("MainMenu", play.Scene);
            play.Button("Canvas/Play");
            play.Wait(0.1f);
            Assert.Equal(Scenes.Game, play.Scene);
        }

        [Fact]
        public void ShotReaction_FlashesTheExposureAndSettles()
        {
            var play = new Play();
            // The first component of the Volume's shared profile must be ColorAdjustments, or this
            // cast throws.
            var colour = (UnityEngine.Rendering.Universal.ColorAdjustments)Object.FindAnyObjectByType<UnityEngine.Rendering.Volume>().sharedProfile.components[0];

            // Raising Shoot on the bus must push postExposure above 7 within 0.1 s and bring it
            // back to exactly 0 within 3.6 s.
            EventBus.Instance.StartAction("Shoot");
            play.Wait(0.1f);
            Assert.True(colour.postExposure.value > 7);
            play.Wait(3.5f);
            Assert.Equal(0f, colour.postExposure.value);
        }

        /// <summary>
        /// GameHost.Show returns one line per field. Single throws unless exactly one line starts
        /// with the eight-character "camera: " prefix, and Substring(8) drops that prefix.
        /// </summary>
        private static string ShownCamera() => GameHost.Show().Split('\n').Single(x => x.StartsWith("camera: ")).Substring(8);

        /// <summary>
        /// Reads the material name of each lamp from DoorCloser0 to DoorCloser5 in index order, so
        /// the arrays compare lamp by lamp.
        /// </summary>
        private static string[] Lamps() =>
            Enumerable.Range(0, 6).Select(i => GameHost.Find($"DoorCloser{i}/Lamp").GetComponent<Renderer>().material.name).ToArray();
    }
}
