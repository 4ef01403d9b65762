using System;
using System.Collections.Generic;
using System.Linq;
using CardGame.Cards;
using CardGame.Core;
using CardGame.States;
using Host;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Tests
{
    /// <summary>
    /// Plays the game through the host as a person would: loads the game scene, runs frames, presses
    /// keys and clicks; every dialogue line is skipped with space unless told otherwise.
    /// </summary>
    public sealed class Play
    {
        private static Play current;

        public readonly List<string> Log = new List<string>();
        public readonly List<string> Errors = new List<string>();
        public readonly List<string> Lines = new List<string>();
        public readonly List<BaseState> States = new List<BaseState>();
        public bool SkipDialogues = true;
        private string _line;

        static Play()
        {
            Application.logMessageReceived += (message, stackTrace, type) => current?.Record(message, type);
        }

        /// <summary>The setup runs after the assets exist and before the scene loads.</summary>
        public Play(Action setup = null, int seed = 1, string scene = Scenes.Game)
        {
            current = this;
            GameHost.Setup(seed);
            setup?.Invoke();
            GameHost.Load(scene);
            if (scene == Scenes.Game)
                Data.OnStartState += States.Add;
        }

        private void Record(string message, LogType type)
        {
            Log.Add(message);
            if (type == LogType.Error || type == LogType.Exception)
                Errors.Add(message);
        }

        public GameData Data => G.GetServise<GameData>();
        public Player P1 => G.GetServise<Player>();
        public PlayerEnemy P2 => G.GetServise<PlayerEnemy>();
        public BaseState State => States.LastOrDefault();
        public string Scene => EngineLoop.ActiveSceneName;
        public bool Started => Data.players != null;

        public static T Find<T>(string path) where T : Component => GameHost.Find(path)?.GetComponent<T>();

        public static string Text(string path) => Find<TMP_Text>(path)?.text;

        public string Dialogue => GameHost.Find("HUD/Dialogue/Face") != null ? Text("HUD/Dialogue/Face/Line") : null;

        /// <summary>Runs frames until the condition holds; fails after the timeout in game seconds.</summary>
        public void Until(Func<bool> condition, float timeout = 120)
        {
            float end = Time.time + timeout;
            while (!condition())
            {
                if (Time.time > end)
                    throw new TimeoutException($"Not reached in {timeout} s; state {State?.GetType().Name}; last: {string.Join(" | ", Log.Skip(Log.Count - 8))}");
                Step();
            }
        }

        public void Wait(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end)
                Step();
        }

        private void Step()
        {
            if (SkipDialogues && _line != null)
                Keyboard.current.Press("space");
            EngineLoop.Step();
            string line = Dialogue;
            if (_line != null && (line == null || !line.StartsWith(_line)))
                Lines.Add(_line);
            _line = line;
        }

        /// <summary>The player's attack has begun and takes clicks.</summary>
        public bool CanAttack => State is PlayerWalkState && Data.CurrentPlayer == P1 && P1.OnSkipTurn != null;

        public bool CanDefend => State is PlayerDeffenceState && Data.DeffencePlayer == P1 && P1.OnSkipTurn != null;

        public bool CanAddCards => State is PlayerAddCardState && Data.CurrentPlayer == P1 && P1.OnSkipTurn != null;

        /// <summary>Clicks the card in the player's hand slot, where the hand shows it.</summary>
        public void ClickCard(int slot) => Assert(GameHost.Click(GameHost.PathOf(P1.CardsAndVisuals[slot].Item2.transform)), "card");

        public void ClickCard(ICard card) => ClickCard(Slot(P1, card));

        /// <summary>The sheet's sprite that shows the suit.</summary>
        public static string SuitSprite(SuitType suit) => "Suits_" + new[] { 0, 1, 3, 2 }[(int)suit];

        public static int Slot(Player player, ICard card) => player.Cards.ToList().IndexOf(card);

        public void Click(string path) => Assert(GameHost.Click(path), path);

        public void Point(string path) => Assert(GameHost.Point(path), path);

        public void Button(string path) => Assert(GameHost.Button(path), path);

        public void Press(string key) => GameHost.Press(key);

        /// <summary>A card of the player's hand that no card of the other's beats, if there is one.</summary>
        public ICard Unbeatable(Player attacker, Player defender)
        {
            var beat = G.GetServise<ICheckCardBeatService>();
            return attacker.Cards.FirstOrDefault(a => a != null && !defender.Cards.Any(d => beat.CanBeat(d, a)));
        }

        /// <summary>Attacks with a card the enemy covers and adds nothing, so the enemy attacks next.</summary>
        public void PassTurn()
        {
            Until(() => CanAttack);
            var beat = G.GetServise<ICheckCardBeatService>();
            ClickCard(P1.Cards.FirstOrDefault(a => a != null && P2.Cards.Any(d => beat.CanBeat(d, a))) ?? P1.Cards.First(x => x != null));
            Press("enter");
            Until(() => CanAddCards || Data.CurrentPlayer == P2);
            if (CanAddCards)
                Press("enter");
        }

        /// <summary>The player attacks with a card the enemy cannot beat and lets it stand.</summary>
        public void AttackUnbeaten()
        {
            Until(() => CanAttack);
            ClickCard(Unbeatable(P1, P2));
            Press("enter");
            Until(() => CanAddCards);
            Press("enter");
        }

        public void PickShell(bool bad)
        {
            Until(() => GameHost.Find("BulletChoose") != null);
            bool left = P1.Animator.BadBullet == BulletType.Left;
            Button(left == bad ? "LeftShell" : "RightShell");
        }

        /// <summary>An attack that stands, whose ChooseWhoNeedDead effect the player turns on the enemy.</summary>
        public void ShootEnemy()
        {
            AttackUnbeaten();
            Until(() => GameHost.Find("TargetChoose") != null);
            Button("ShootEnemy");
            PickShell(bad: true);
        }

        /// <summary>Gives the player an item that reaches the table at the next deal.</summary>
        public void Order(Item item)
        {
            P1.TryLoadItem(item);
            P1.AddItemInOrder(P1.Items.ToList().IndexOf(item));
        }

        private static void Assert(bool done, string what)
        {
            if (!done)
                throw new InvalidOperationException($"Nothing active to click: {what}");
        }
    }
}
