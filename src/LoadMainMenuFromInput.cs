/*
 * Loads the MainMenu scene when the injected InputSystem raises OnEnter in its pressed state, and
 * listens only while the component is enabled.
 */
using Zenject;
using UnityEngine;

public class LoadMainMenuFromInput : MonoBehaviour
{
    private InputSystem _inputSystem;

    [Inject]
    private void Construct(InputSystem inputSystem)
    {
        _inputSystem = inputSystem;
    }

    private void OnEnable()
    {
        _inputSystem.OnEnter += LoadMainMenu;
    }

    private void OnDisable()
    {
        _inputSystem.OnEnter -= LoadMainMenu;
    }

    private void LoadMainMenu(bool isDowned)
    {
        // Calls that are not presses are ignored, so a single press triggers one load.
        if (isDowned)
            SceneLoader.Instance.LoadScene("MainMenu");
    }
}
