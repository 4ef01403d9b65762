/*
 * Floor whose visit loads the scene named "WinScene"; leaving it does nothing.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "EndGameFloor", menuName = "Floors/EndGameFloor")]
public class EndGameFloor : Floor
{
    public override void ExitFloor()
    {
    }

    public override void VisitFloor()
    {
        SceneLoader.Instance.LoadScene("WinScene");
    }
}
