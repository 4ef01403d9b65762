using UnityEngine;
using Zenject;

/// <summary>
/// Lives in the project context, so the shared input is set up once for every scene and released
/// when the game ends.
/// </summary>
public class InputInitializer : MonoBehaviour
{
    private InputSystem _inputSystem;

    [Inject]
    private void Construct(InputSystem inputSystem)
    {
        _inputSystem = inputSystem;
    }

    private void Awake()
    {
        _inputSystem.Initialize();
        _inputSystem.StartGameControll();
    }

    private void OnDestroy()
    {
        _inputSystem.Dispose();
    }
}
