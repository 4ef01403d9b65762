/*
 * Callback for an object the camera pointer starts hovering.
 */
namespace CamInteractions
{
    public interface IInteractorEnter
    {
        void OnPointerEnter();
    }
}
