/*
 * Re-raises the BaseInput actions as plain C# events: buttons report true when performed and false
 * when canceled, and pointer actions forward their Vector2. Game, PC and dialogue modes each
 * enable one action map, and starting any mode first runs the previous mode's stop callback, which
 * disables that map and, for game and PC, records how to restart it. Initialize must run before
 * any event fires, and Dispose unsubscribes and disposes the asset.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

public class InputSystem
{
    private BaseInput input = new BaseInput();

    /// <summary>
    /// Undoes the active mode; null before any start and after StopControll.
    /// </summary>
    private Action _stopCallback;
    /// <summary>
    /// Set only by game and PC stops, so returning from dialogue restarts the mode that was stopped
    /// to enter it.
    /// </summary>
    private Action _returnCallback;

    #region actions

    public event Action<bool> OnW;
    public event Action<bool> OnA;
    public event Action<bool> OnS;
    public event Action<bool> OnD;
    public event Action<bool> OnEnter;
    public event Action<bool> OnSkipDialogue;
    public event Action<bool> OnMouseClick;
    public event Action<bool> OnMouseClickPC;
    public event Action<bool> OnMouseLBMDownPC;
    
    public event Action<Vector2>OnMousePosition;
    public event Action<Vector2>OnMouseDelta;

    #endregion
    
    #region events to GameController

    /// <summary>
    /// True when game mode starts, false whenever any mode's stop callback runs.
    /// </summary>
    public event Action<bool> OnPerformGameControll;

    #endregion
    
    public void Initialize()
    {
        input.Game.MousePos.performed += OnMousePositionAction;
        
        input.Game.W.performed += OnWAction;
        // Subscribing to both performed and canceled lets listeners track press and release.
        input.Game.W.canceled += OnWAction;

        input.Game.A.performed += OnAAction;
        input.Game.A.canceled += OnAAction;

        input.Game.S.performed += OnSAction;
        input.Game.S.canceled += OnSAction;

        input.Game.D.performed += OnDAction;
        input.Game.D.canceled += OnDAction;

        input.Game.Enter.performed += OnEnterAction;
        input.Game.Enter.canceled += OnEnterAction;

        input.Game.MouseClick.performed += OnMouseClickAction;
        input.Game.MouseClick.canceled += OnMouseClickAction;
        
        input.PC.MouseClick.performed += OnMouseClickPCAction;
        input.PC.MouseClick.canceled += OnMouseClickPCAction;

        input.PC.MouseLBMDown.performed += OnMouseLBMDownPCAction;
        input.PC.MouseLBMDown.canceled += OnMouseLBMDownPCAction;

        // The PC map's S feeds the same OnS event as the game map's S.
        input.PC.S.performed += OnSAction;
        input.PC.S.canceled += OnSAction;

        // Delta also forwards canceled, whose value reads as zero, so listeners learn the mouse
        // stopped; position forwards only performed values.
        input.PC.MouseDelta.performed += OnMouseDeltaAction;
        input.PC.MouseDelta.canceled += OnMouseDeltaAction;

        input.Dialogue.Skip.performed += OnSkipDialogueAction;
        input.Dialogue.Skip.canceled += OnSkipDialogueAction;
    }

    public void Dispose()
    {
        input.Game.MousePos.performed -= OnMousePositionAction;
        
        input.Game.W.performed -= OnWAction;
        input.Game.W.canceled -= OnWAction;

        input.Game.A.performed -= OnAAction;
        input.Game.A.canceled -= OnAAction;

        input.Game.S.performed -= OnSAction;
        input.Game.S.canceled -= OnSAction;

        input.Game.D.performed -= OnDAction;
        input.Game.D.canceled -= OnDAction;

        input.Game.Enter.performed -= OnEnterAction;
        input.Game.Enter.canceled -= OnEnterAction;

        input.Game.MouseClick.performed -= OnMouseClickAction;
        input.Game.MouseClick.canceled -= OnMouseClickAction;

        input.PC.MouseDelta.performed -= OnMouseDeltaAction;
        input.PC.MouseDelta.canceled -= OnMouseDeltaAction;

        input.PC.MouseLBMDown.performed -= OnMouseLBMDownPCAction;
        input.PC.MouseLBMDown.canceled -= OnMouseLBMDownPCAction;

        input.PC.S.performed -= OnSAction;
        input.PC.S.canceled -= OnSAction;

        input.PC.MouseClick.performed -= OnMouseClickPCAction;
        input.PC.MouseClick.canceled -= OnMouseClickPCAction;

        input.Dialogue.Skip.performed -= OnSkipDialogueAction;
        input.Dialogue.Skip.canceled -= OnSkipDialogueAction;

        // Handlers come off before the asset is disposed.
        input.Dispose();
    }

    public void StartGameControll()
    {
        // Stopping the previous mode first keeps a single map enabled and records its restart.
        _stopCallback?.Invoke();
        
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        input.Game.Enable();

        _stopCallback = () =>
        {
            input.Game.Disable();

            // Recorded at stop time, so after switching away ReturnControll can restart game mode.
            _returnCallback = StartGameControll;
            OnPerformGameControll?.Invoke(false);
        };

        // Only game mode announces its start; PC and dialogue starts raise nothing.
        OnPerformGameControll?.Invoke(true);
    }

    public void StartPCControll()
    {
        _stopCallback?.Invoke();

        // PC mode hides and locks the cursor; its stop callback frees it again.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        input.PC.Enable();

        _stopCallback = () =>
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            input.PC.Disable();

            _returnCallback = StartPCControll;
            OnPerformGameControll?.Invoke(false);
        };
    }

    public void StartDialogueControll()
    {
        _stopCallback?.Invoke();

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        input.Dialogue.Enable();

        _stopCallback = () =>
        {
            input.Dialogue.Disable();

            OnPerformGameControll?.Invoke(false);
        };
    }

    /// <summary>
    /// Runs the current stop, which may set the return target, then restarts that target; e.g.
    /// after game then dialogue, this disables dialogue and re-enables the game map.
    /// </summary>
    public void ReturnControll()
    {
        _stopCallback?.Invoke();
        _returnCallback?.Invoke();
    }

    /// <summary>
    /// Needs an active mode, and clears the stop so the next start has nothing to undo.
    /// </summary>
    public void StopControll()
    {
        _stopCallback();
        _stopCallback = null;
    }

    public void OnMousePositionAction(InputAction.CallbackContext context) => OnMousePosition?.Invoke(context.ReadValue<Vector2>());

    /// <summary>
    /// E.g. pressing W raises OnW(true) and releasing it OnW(false).
    /// </summary>
    public void OnWAction(InputAction.CallbackContext context) => OnW?.Invoke(context.phase == InputActionPhase.Performed);

    public void OnAAction(InputAction.CallbackContext context) => OnA?.Invoke(context.phase == InputActionPhase.Performed);

    public void OnSAction(InputAction.CallbackContext context) => OnS?.Invoke(context.phase == InputActionPhase.Performed);

    public void OnDAction(InputAction.CallbackContext context) => OnD?.Invoke(context.phase == InputActionPhase.Performed);
    public void OnEnterAction(InputAction.CallbackContext context) => OnEnter?.Invoke(context.phase == InputActionPhase.Performed);

    public void OnMouseClickAction(InputAction.CallbackContext context) => OnMouseClick?.Invoke(context.phase == InputActionPhase.Performed);

    public void OnMouseClickPCAction(InputAction.CallbackContext context) => OnMouseClickPC?.Invoke(context.phase == InputActionPhase.Performed);

    public void OnSkipDialogueAction(InputAction.CallbackContext context) => OnSkipDialogue?.Invoke(context.phase == InputActionPhase.Performed);

    public void OnMouseLBMDownPCAction(InputAction.CallbackContext context) => OnMouseLBMDownPC?.Invoke(context.phase == InputActionPhase.Performed);

    public void OnMouseDeltaAction(InputAction.CallbackContext context) => OnMouseDelta?.Invoke(context.ReadValue<Vector2>());
}
