/*
 * State machine whose states are keyed by runtime type plus a tag, so one state class can be
 * registered several times under different tags. AddState links each state back to this machine,
 * SetState exits the current state before entering the new one, and Update forwards to the active
 * state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using UnityEngine;

public class FSM
{
    private BaseState _currentState;
    private Dictionary<(Type, string), BaseState> _states = new();

    public void AddState(BaseState state)
    {
        state.fsm = this;
        // Dictionary.Add throws if the same type is added twice with the same tag.
        _states.Add((state.GetType(), ""), state);
    }
    public void AddState(BaseState state, string tag)
    {
        state.fsm = this;
        _states.Add((state.GetType(), tag), state);
    }

    public void SetState<T>() where T : BaseState
    {
        _currentState?.Exit();
        // Lookup uses the exact type T with an empty tag; if it is missing, this throws after the
        // old state has already exited.
        _currentState = _states[(typeof(T), "")];
        _currentState?.Enter();
    }
    public void StopStates()
    {
        _currentState?.Exit();
        _currentState = null;
    }
    public void SetState<T>(string tag) where T : BaseState
    {
        _currentState?.Exit();
        _currentState = _states[(typeof(T), tag)];
        _currentState?.Enter();
    }
    public void Update()
    {
        _currentState?.Update();
    }
}
