/*
 * Ends the game by comparing current points with the goal on entry. A loss loads the lose scene at
 * once. A win destroys the table's card views, P2's items in slots 0 and 1 and both players'
 * hands, then resets the game data. Once the animation time has passed in Update, a win also
 * starts the elevator's floor-end sequence, and either outcome stops the state machine.
 */
using System;
using Cysharp.Threading.Tasks;
using CardGame.Cards;
using CardGame.Cards.World;
using CardGame.Core;
using DG.Tweening;
using Zenject;
using Object = UnityEngine.Object;


namespace CardGame.States
{
    public class EndGameState : BaseState
    {

        float _currentTime;
        float _animationTime;
        GameData _data;
        bool _isWin;
        ElevatorCycle _elevatorCycle;

        public EndGameState(GameData data, ElevatorCycle elevator, float animationTime)
        {
            _data = data;
            _elevatorCycle = elevator;
            _animationTime = animationTime;
        }

        public override void Enter()
        {
            _data.CallOnStartState(this);
            // Reaching the goal exactly counts as a win: 10 of 10 points wins, and 9 of 10 loses.
            _isWin = _data.CurrentPoints >= _data.GoalPoints;
            if (_isWin)
                PlayWin();
            else
                PlayLose();
            _currentTime = 0f;
        }

        public override void Update()
        {
            _currentTime += UnityEngine.Time.deltaTime;
            if (_currentTime > _animationTime)
            {
                // Only the win path starts FloorEnded; the lose path already requested its scene
                // load in Enter.
                if(_isWin)
                _elevatorCycle.FloorEnded().Forget();
                fsm.StopStates();
            }
        }

        public override void Exit()
        {
            _data.CallOnEndState(this);
            base.Exit();
        }

        
        void PlayLose()
        {
            SceneLoader.Instance.LoadScene("LoseScene");
        }

        void PlayWin()
        {

            foreach ((CardView DeffenceCard, CardView CurrentCard) pair in _data.table.AllCardVisuals)
            {
                if (pair.CurrentCard != null)
                {
                    pair.CurrentCard.transform.parent = null;
                    pair.CurrentCard.DestroyCard().Forget();
                }
                pair.DeffenceCard.DestroyCard().Forget();
            }


            // DestroyItem can return null for a slot, so a visual is destroyed only when an item
            // comes back.
            ItemsUser item = _data.P2.DestroyItem(0);
            if (item != null)
                Object.Destroy(item.visual.gameObject);
            item = _data.P2.DestroyItem(1);
            if (item != null)
                Object.Destroy(item.visual.gameObject);

            _data.P1.DestroyCards();
            _data.P2.DestroyCards();

            // Runs last because the loop above reads the table from this data.
            _data.CleanGameData();
        }


        public class Factory : PlaceholderFactory<float, EndGameState>
        {

        }
    }
}
