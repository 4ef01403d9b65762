/*
 * Builds an input action asset in code instead of loading one. It has three maps: Game for mouse
 * position, WASD, Enter and left click; PC for left click, S and mouse delta; Dialogue for Space.
 * Each action has a single binding. The nested structs are thin views: each holds only the owning
 * BaseInput, hands out its map's actions and enables or disables that whole map. Actions start
 * disabled, so a map gives no input until its view's Enable is called.
 */
using System;
using UnityEngine.InputSystem;

/// <summary>
/// Input actions of the game: the Game, PC and Dialogue maps and their key and mouse bindings.
/// </summary>
public class BaseInput : IDisposable
{
    /// <summary>
    /// Exists only at run time, not as a project asset, so nothing else frees it. Every map and
    /// action below lives inside it.
    /// </summary>
    public InputActionAsset asset { get; }

    private readonly InputActionMap m_Game;
    private readonly InputAction m_Game_MousePos;
    private readonly InputAction m_Game_W;
    private readonly InputAction m_Game_A;
    private readonly InputAction m_Game_S;
    private readonly InputAction m_Game_D;
    private readonly InputAction m_Game_Enter;
    private readonly InputAction m_Game_MouseClick;

    private readonly InputActionMap m_PC;
    private readonly InputAction m_PC_MouseClick;
    private readonly InputAction m_PC_MouseLBMDown;
    private readonly InputAction m_PC_S;
    private readonly InputAction m_PC_MouseDelta;

    private readonly InputActionMap m_Dialogue;
    private readonly InputAction m_Dialogue_Skip;

    public BaseInput()
    {
        asset = UnityEngine.ScriptableObject.CreateInstance<InputActionAsset>();

        m_Game = asset.AddActionMap("Game");
        // MousePos is a Value action, so it reports the pointer position as a Vector2 as it
        // changes. The Button actions trigger on a press of their key or button.
        m_Game_MousePos = m_Game.AddAction("MousePos", InputActionType.Value, "<Mouse>/position");
        m_Game_W = m_Game.AddAction("W", InputActionType.Button, "<Keyboard>/w");
        m_Game_A = m_Game.AddAction("A", InputActionType.Button, "<Keyboard>/a");
        m_Game_S = m_Game.AddAction("S", InputActionType.Button, "<Keyboard>/s");
        m_Game_D = m_Game.AddAction("D", InputActionType.Button, "<Keyboard>/d");
        m_Game_Enter = m_Game.AddAction("Enter", InputActionType.Button, "<Keyboard>/enter");
        m_Game_MouseClick = m_Game.AddAction("MouseClick", InputActionType.Button, "<Mouse>/leftButton");

        m_PC = asset.AddActionMap("PC");
        // MouseClick and MouseLBMDown are both Button actions on the same left button, so they
        // trigger together and the bindings alone don't tell them apart. The Game map binds that
        // button as well.
        m_PC_MouseClick = m_PC.AddAction("MouseClick", InputActionType.Button, "<Mouse>/leftButton");
        m_PC_MouseLBMDown = m_PC.AddAction("MouseLBMDown", InputActionType.Button, "<Mouse>/leftButton");
        m_PC_S = m_PC.AddAction("S", InputActionType.Button, "<Keyboard>/s");
        m_PC_MouseDelta = m_PC.AddAction("MouseDelta", InputActionType.Value, "<Mouse>/delta");

        m_Dialogue = asset.AddActionMap("Dialogue");
        m_Dialogue_Skip = m_Dialogue.AddAction("Skip", InputActionType.Button, "<Keyboard>/space");
    }

    public void Dispose()
    {
        // Object.Destroy is deferred to the end of the current frame, so the asset stays alive
        // until then.
        UnityEngine.Object.Destroy(asset);
    }

    /// <summary>
    /// Each access builds a new view struct that holds no state but the owner, so Game.Enable() and
    /// a later Game.Disable() act on the same map.
    /// </summary>
    public GameActions Game => new GameActions(this);
    public PCActions PC => new PCActions(this);
    public DialogueActions Dialogue => new DialogueActions(this);

    public struct GameActions
    {
        private BaseInput m_Wrapper;
        public GameActions(BaseInput wrapper) { m_Wrapper = wrapper; }
        public InputAction MousePos => m_Wrapper.m_Game_MousePos;
        public InputAction W => m_Wrapper.m_Game_W;
        public InputAction A => m_Wrapper.m_Game_A;
        public InputAction S => m_Wrapper.m_Game_S;
        public InputAction D => m_Wrapper.m_Game_D;
        public InputAction Enter => m_Wrapper.m_Game_Enter;
        public InputAction MouseClick => m_Wrapper.m_Game_MouseClick;
        public void Enable() { m_Wrapper.m_Game.Enable(); }
        public void Disable() { m_Wrapper.m_Game.Disable(); }
    }

    public struct PCActions
    {
        private BaseInput m_Wrapper;
        public PCActions(BaseInput wrapper) { m_Wrapper = wrapper; }
        public InputAction MouseClick => m_Wrapper.m_PC_MouseClick;
        public InputAction MouseLBMDown => m_Wrapper.m_PC_MouseLBMDown;
        public InputAction S => m_Wrapper.m_PC_S;
        public InputAction MouseDelta => m_Wrapper.m_PC_MouseDelta;
        public void Enable() { m_Wrapper.m_PC.Enable(); }
        public void Disable() { m_Wrapper.m_PC.Disable(); }
    }

    public struct DialogueActions
    {
        private BaseInput m_Wrapper;
        public DialogueActions(BaseInput wrapper) { m_Wrapper = wrapper; }
        public InputAction Skip => m_Wrapper.m_Dialogue_Skip;
        public void Enable() { m_Wrapper.m_Dialogue.Enable(); }
        public void Disable() { m_Wrapper.m_Dialogue.Disable(); }
    }
}
