/*
 * Callback for an object the camera pointer stops hovering.
 */
namespace CamInteractions
{
    public interface IInteractorExit
    {
        void OnPointerExit();
    }
}
