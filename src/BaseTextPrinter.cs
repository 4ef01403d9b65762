/*
 * Prints a line into a TMP label one character at a time, showing the face object and playing the
 * voice source while typing. It then waits for a skip press before hiding. Skip presses arrive
 * through InputSystem.OnSkipDialogue, which is subscribed only while this component is enabled.
 * Dialogue control is taken on entry and returned in finally.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using TMPro;
using UnityEngine;
using Zenject;

public class BaseTextPrinter : MonoBehaviour, ITextPrinter
{
    [SerializeField] private TMP_Text output;
    [SerializeField] private GameObject face;
    [SerializeField] private float timeBetweenText;
    [SerializeField] private AudioSource source;

    private bool _isPrintText = false;
    private bool _isSkipped = false;

    private InputSystem _input;

    [Inject]
    private void Construct(InputSystem inputSystem)
    {
        _input = inputSystem;
    }

    private void OnEnable()
    {
        _input.OnSkipDialogue += OnInput;
    }

    private void OnDisable()
    {
        _input.OnSkipDialogue -= OnInput;
    }

    public void OnInput(bool isDown)
    {
        if (isDown == false)
            return;

        _isSkipped = true;
    }

    public async UniTask Print(string text, CancellationTokenSource cts)
    {
        // A Print call made while another is running returns at once, and its text is never shown.
        if (_isPrintText == false)
        {
            face.SetActive(true);
            _isPrintText = true;

            _input.StartDialogueControll();
        
            source.Play();

            try
            {
                string resultText = "";

                foreach (char item in text)
                {
                    // Builds the visible prefix: "Hi" shows "H", then "Hi", one timeBetweenText
                    // apart.
                    resultText += item;
                    output.text = resultText;

                    await UniTask.WaitForSeconds(timeBetweenText, cancellationToken: cts.Token);
                }
                
                source.Stop();

                // Reset before waiting, so a skip pressed during typing does not close the line;
                // only a press after the text is complete counts.
                _isSkipped = false;
                await UniTask.WaitUntil(() => _isSkipped, cancellationToken: cts.Token);
                _isSkipped = false;
            }
            finally
            {
                // Runs on cancel too, so control, the face and the next Print are not left blocked.
                _input.ReturnControll();

                _isPrintText = false;

                face.SetActive(false);
            }
        }
    }
}
