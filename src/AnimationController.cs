/*
 * Turns WASD presses into camera position steps, and locks or unlocks camera control as game
 * states start and end. Zenject injects the game, camera, input and PC controllers. Initialize
 * must be called before any handler can fire, and Dispose removes the same handlers. When a camera
 * move starts, the animator's StatePos integer is set from the camera position. When the move
 * ends, PC input is switched on only at UsePC.
 */
using System;
using UnityEngine;
using Zenject;

public class AnimationController : MonoBehaviour, IDisposable
{
    [SerializeField] private Animator animator;
    [SerializeField] private AudioSource source;

    private InputSystem _inputSystem;
    private CamController _controller;
    private CardGame.Core.GameController _gameController;
    private PCController _pCController;

    /// <summary>
    /// Zenject calls this before Initialize, and every handler below dereferences these fields.
    /// </summary>
    [Inject]
    private void Constuct(CardGame.Core.GameController gameController, CamController camController, InputSystem inputSystem, PCController pCController)
    {
        _inputSystem = inputSystem;
        _controller = camController;
        _gameController = gameController;
        _pCController = pCController;
    }

    public void Initialize()
    {
        _inputSystem.OnW += TransformW;
        _inputSystem.OnA += TransformA;
        _inputSystem.OnS += TransformS;
        _inputSystem.OnD += TransformD;

        _gameController.GameData.OnStartState += StateStart;
        _gameController.GameData.OnEndState += StateEnd;

        _controller.OnPosChangeStart += StartTransform;
        _controller.OnPosChangeEnd += EndTransform;
        _controller.OnCanControllChange += ControllChanged;
    }

    public void Dispose()
    {
        _inputSystem.OnW -= TransformW;
        _inputSystem.OnA -= TransformA;
        _inputSystem.OnS -= TransformS;
        _inputSystem.OnD -= TransformD;

        _gameController.GameData.OnStartState -= StateStart;
        _gameController.GameData.OnEndState -= StateEnd;

        _controller.OnPosChangeStart -= StartTransform;
        _controller.OnPosChangeEnd -= EndTransform;
        _controller.OnCanControllChange -= ControllChanged;
    }


    /// <summary>
    /// Key releases (isDowned false) are ignored here, as in the other three key handlers. W steps
    /// forward from Base and back from OnPC, and does nothing at other positions.
    /// </summary>
    private void TransformW(bool isDowned)
    {
        if (!isDowned)
            return;

        if (_controller.Pos == CamState.Base)
        {
            AddPos();
        }
        else if (_controller.Pos == CamState.OnPC)
        {
            SubtractPos();
        }
    }

    private void TransformA(bool isDowned)
    {
        if (!isDowned)
            return;
        if (_controller.Pos == CamState.Base)
            SubtractPos();
    }

    /// <summary>
    /// S steps down from SelectCard and up from Base or UsePC, so the same key moves in opposite
    /// directions depending on the current position.
    /// </summary>
    private void TransformS(bool isDowned)
    {
        if (!isDowned)
            return;

        if (_controller.Pos == CamState.SelectCard)
        {
            SubtractPos();
        }
        else if (_controller.Pos == CamState.Base || _controller.Pos == CamState.UsePC)
        {
            AddPos();
        }
    }

    private void TransformD(bool isDowned)
    {
        if (!isDowned)
            return;

        if (_controller.Pos == CamState.OnPC)
            AddPos();
    }


    /// <summary>
    /// Whenever control is granted, the camera is first snapped back to Base.
    /// </summary>
    private void ControllChanged(bool isControlled)
    {
        if (isControlled)
            _controller?.SetPos(CamState.Base);
    }

    /// <summary>
    /// The enum's integer value is written to the animator, so the StatePos conditions in the
    /// Animator must match CamState's numeric values. The camera is told the transform has ended
    /// right away, not when the animation clip finishes.
    /// </summary>
    private void StartTransform()
    {
        animator.SetInteger("StatePos", (int)_controller.Pos);
        _controller.EndTransform();
    }

    /// <summary>
    /// PC input is active only while the camera rests at UsePC and is disabled at every other
    /// position.
    /// </summary>
    private void EndTransform()
    {
        if (_controller.Pos == CamState.UsePC)
        {
            _pCController.Initialize();
        }
        else
        {
            _pCController.Disable();
        }
    }

    /// <summary>
    /// Each step plays the move sound before the camera changes position.
    /// </summary>
    public void AddPos()
    {
        source.Play();
        _controller.AddPos();
    }

    public void SubtractPos()
    {
        source.Play();
        _controller.SubtractPos();
    }

    private void StateStart(BaseState state)
    {
        // The current player is read at state start. The camera unlocks for the local player's
        // walk and add-card states, and for the defence state only while the enemy is the current
        // player.
        bool isEnemy = _gameController.GameData.CurrentPlayer is CardGame.Core.PlayerEnemy;

        switch (state)
        {
            case CardGame.States.StartGameState _:
                LockCam();
                break;
            case CardGame.States.PlayerWalkState _:
                if (!isEnemy)
                    UnlockCam();
                break;
            case CardGame.States.PlayerDeffenceState _:
                if (isEnemy)
                    UnlockCam();
                break;
            case CardGame.States.PlayerAddCardState _:
                if (!isEnemy)
                {
                    UnlockCam();
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This mirrors StateStart: each state that unlocked the camera locks it again under the same
    /// isEnemy test, EndGameState unlocks it, and other states return unchanged.
    /// </summary>
    private void StateEnd(BaseState state)
    {
        // EndGameState ends after the game data is cleaned, so it has no current player to read.
        bool isEnemy = state is not CardGame.States.EndGameState && _gameController.GameData.CurrentPlayer is CardGame.Core.PlayerEnemy;
        switch (state)
        {
            case CardGame.States.EndGameState _:
                UnlockCam();

                break;
            case CardGame.States.PlayerWalkState _:
                if(!isEnemy)
                    LockCam();
                break;
            case CardGame.States.PlayerDeffenceState _:
                if(isEnemy)
                    LockCam();
                break;
            case CardGame.States.PlayerAddCardState _:
                if(!isEnemy)
                    LockCam();
                break;
            default:
                return;
        }
    }

    public void UnlockCam()
    {
        _controller.SetCanControll(true);
    }

    /// <summary>
    /// The sound plays only if the camera actually has to move back to Base. Control is then turned
    /// off, so input cannot move it until UnlockCam.
    /// </summary>
    public void LockCam()
    {
        if (_controller.Pos != CamState.Base)
            source.Play();
        _controller.SetPos(CamState.Base);
        _controller.SetCanControll(false);
    }
}
