/*
 * Tests whether a world point is in front of Camera.current and strictly inside its viewport;
 * points on the edges count as off screen.
 */
using UnityEngine;

namespace SplineMesh
{
    public static class CameraUtility
    {
        public static bool IsOnScreen(Vector3 position)
        {
            Vector3 vp = Camera.current.WorldToViewportPoint(position);
            return vp.z > 0 && vp.x > 0 && vp.y > 0 && vp.x < 1 && vp.y < 1;
        }
    }
}
