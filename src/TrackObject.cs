/*
 * Copies the tracked object's world position and rotation on every physics step, so it follows at
 * the fixed timestep rather than once per rendered frame.
 */
using UnityEngine;

public class TrackObject : MonoBehaviour
{
    [SerializeField] private Transform trackedObject;


    private void FixedUpdate()
    {
        this.transform.position = trackedObject.position;
        this.transform.rotation = trackedObject.rotation;
    }


}
