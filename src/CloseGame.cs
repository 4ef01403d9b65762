/*
 * Exposes Close, which quits the running application through Application.Quit.
 */
using UnityEngine;

public class CloseGame : MonoBehaviour
{
    public void Close()
    {
        Application.Quit();
    }
}
