/*
 * Defines empty Start and Update callbacks, so attaching it changes nothing.
 */
using UnityEngine;

public class WiggleSotgun : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
