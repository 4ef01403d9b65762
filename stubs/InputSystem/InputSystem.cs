// Stand-in for the engine's Input System package (UnityEngine.InputSystem): action assets, maps and
// actions bound to keyboard and mouse paths; the host's keyboard and mouse raise them.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public enum InputActionPhase
    {
        Waiting,
        Performed,
        Canceled
    }

    public sealed class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();

        private readonly string _binding;
        private readonly InputActionAsset _asset;

        public bool enabled { get; private set; }

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        internal InputAction(InputActionAsset asset, string binding)
        {
            _asset = asset;
            _binding = binding;
            all.Add(this);
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public struct CallbackContext
        {
            internal InputActionPhase phaseValue;
            internal object value;

            public InputActionPhase phase => phaseValue;

            /// <summary>
            /// A value of another type gives default in this stub, where the Input System throws an
            /// InvalidOperationException.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;
        }

        /// <summary>A control changed: every enabled action bound to its path hears it.</summary>
        internal static void Send(string path, object value, bool actuated)
        {
            foreach (var action in all.ToArray())
            {
                if (!action.enabled || action._binding != path || action._asset == null)
                    continue;
                var context = new CallbackContext
                {
                    phaseValue = actuated ? InputActionPhase.Performed : InputActionPhase.Canceled,
                    value = value
                };
                (actuated ? action.performed : action.canceled)?.Invoke(context);
            }
        }
    }

    public sealed class InputActionMap
    {
        private readonly InputActionAsset _asset;
        private readonly List<InputAction> _actions = new List<InputAction>();

        internal InputActionMap(InputActionAsset asset)
        {
            _asset = asset;
        }

        /// <summary>
        /// The name and type are ignored in this stub, unlike the Input System, which names the
        /// action and uses its type; only the binding path counts here.
        /// </summary>
        public InputAction AddAction(string name, InputActionType type = default, string binding = null)
        {
            var action = new InputAction(_asset, binding);
            _actions.Add(action);
            return action;
        }

        public void Enable() => _actions.ForEach(a => a.Enable());
        public void Disable() => _actions.ForEach(a => a.Disable());
    }

    public class InputActionAsset : ScriptableObject
    {
        /// <summary>
        /// The asset neither keeps nor names the map in this stub, while the Input System adds a
        /// named map to the asset.
        /// </summary>
        public InputActionMap AddActionMap(string name) => new InputActionMap(this);
    }

    public class Vector2Control
    {
        internal Vector2 value;

        public Vector2 ReadValue() => value;
    }

    /// <summary>The host's keyboard: a key is pressed and released.</summary>
    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();

        public void Press(string key)
        {
            string path = "<Keyboard>/" + key.ToLowerInvariant();
            InputAction.Send(path, 1f, true);
            InputAction.Send(path, 0f, false);
        }
    }

    /// <summary>The host's mouse: it is moved to a screen point or by a delta, and clicked.</summary>
    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();

        public Vector2Control position { get; } = new Vector2Control();

        public void WarpCursorPosition(Vector2 screenPosition)
        {
            position.value = screenPosition;
            InputAction.Send("<Mouse>/position", screenPosition, true);
        }

        /// <summary>The mouse moves by the delta, as a locked cursor reports it.</summary>
        public void Move(Vector2 delta) => InputAction.Send("<Mouse>/delta", delta, true);

        public void Click()
        {
            InputAction.Send("<Mouse>/leftButton", 1f, true);
            InputAction.Send("<Mouse>/leftButton", 0f, false);
        }
    }
}
