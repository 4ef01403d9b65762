/*
 * Callback for an object clicked through the camera raycast.
 */
namespace CamInteractions
{
    public interface IMouseDownInteraction
    {
        void MouseDown();
    }
}
