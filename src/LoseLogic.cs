/*
 * Runs the lose screen. After timeBeforeTextFade seconds, one of randomTexts is picked at random
 * and fades in. It stays for textDuration seconds, and then the skip prompt fades in. Pressing
 * Enter loads targetScene at any point, because Skip is subscribed from OnEnable and not after the
 * prompt appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using Zenject;

public class LoseLogic : MonoBehaviour
{
    [SerializeField] Material postMat;

    [SerializeField] TMP_Text text;

    [SerializeField] TMP_Text skipText;

    [SerializeField] float timeBeforeTextFade;

    [SerializeField] float textFadeTime;

    [SerializeField] float textDuration;

    [SerializeField] string targetScene;

    InputSystem _input;

    string[] randomTexts = new string[]
    {
"СДАЙСЯ",
"НЕУДАЧА",
"УЗНАЁШЬ МЕСТО?",
"ОТДОХНИ",
"ЛИФТ БЕСКОНЕЧЕН?",
"ЭТО РАЙ",
"МОЖЕШЬ ЛИ ТЫ ШЕВЕЛИТЬСЯ?",
"КОНТРОЛИРУЕШЬ ЛИ ТЫ СЕБЯ?",
"ВЕЧНОСТЬ ПАХНЕТ НЕФТЬЮ"
    };

    [Inject]
    void Construct(InputSystem inputSystem)
    {
        _input = inputSystem;
    }


    /// <summary>
    /// Relies on Construct having injected _input first; the handler is removed again in OnDisable.
    /// </summary>
    void OnEnable()
    {
        _input.OnEnter += Skip;
    }

    void OnDisable()
    {
        _input.OnEnter -= Skip;
    }

    public void Start()
    {
        text.alpha = 0;
        skipText.alpha = 0;

        StartCoroutine(Wait());
    }

    /// <summary>
    /// Only the press (isDowned true) loads the scene; release events are ignored.
    /// </summary>
    void Skip(bool isDowned)
    {
        if (isDowned)
        {
            SceneLoader.Instance.LoadScene(targetScene);
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(timeBeforeTextFade);

        text.text = randomTexts[Random.Range(0, randomTexts.Length)];

        yield return text.DOFade(1, textFadeTime).WaitForCompletion();

        yield return new WaitForSeconds(textDuration);

        skipText.DOFade(1, textFadeTime);
    }
}
