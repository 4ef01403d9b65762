/*
 * Scene-wide info panel reached through a static instance: Awake registers it and hides every
 * child graphic at once, and show and hide calls fade them all in or out over timeToShow seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InfoPrinter : MonoBehaviour
{
    private static InfoPrinter _instance;

    public static InfoPrinter Instance => _instance;

    private Graphic[] _graphics;

    [SerializeField] private float timeToShow = 0.1f;

    [SerializeField] private TMP_Text nameText;

    [SerializeField] private TMP_Text description;

    private void Awake()
    {
        // The last instance to wake replaces any earlier one.
        _instance = this;
        _graphics = GetComponentsInChildren<Graphic>();
        foreach (var graphic in _graphics)
            graphic.DOFade(0, 0);
    }

    public void ShowInfo(string name, string text)
    {
        nameText.text = name;
        description.text = text;
        
        foreach (var graphic in _graphics)
            graphic.DOFade(1, timeToShow);
    }

    public void UnShowInfo()
    {
        foreach (var graphic in _graphics)
            graphic.DOFade(0, timeToShow);
    }
}
