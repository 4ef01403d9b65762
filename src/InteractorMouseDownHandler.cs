/*
 * Logs each mouse-down and relays it to the OnClick listeners wired in the inspector.
 */
using CamInteractions;
using UnityEngine;
using UnityEngine.Events;

public class InteractorMouseDownHandler : MonoBehaviour, IMouseDownInteraction
{
    public UnityEvent OnClick;
    
    public void MouseDown()
    {
        Debug.Log("Clicked");
        OnClick?.Invoke();
    }
}
