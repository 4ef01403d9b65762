/*
 * Shows its label and text in the shared InfoPrinter panel while the pointer is over the object,
 * and fades the panel out on exit.
 */
using CamInteractions;
using UnityEngine;
using UnityEngine.Events;

public class InformationFIgure : MonoBehaviour, IInteractorEnter, IInteractorExit
{
    [SerializeField][TextArea] private string text;

    [SerializeField] private string label;

    public void OnPointerEnter()
    {
        InfoPrinter.Instance.ShowInfo(label, text);
    }

    public void OnPointerExit()
    {
        InfoPrinter.Instance.UnShowInfo();
    }
}
