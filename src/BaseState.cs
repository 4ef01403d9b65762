/// <summary>
/// Base for FSM states; Enter, Exit and Update do nothing unless overridden.
/// </summary>
public abstract class BaseState
{
    public FSM fsm;
    public virtual void Enter() {}
    public virtual void Exit() {}
    public virtual void Update() {}
}
