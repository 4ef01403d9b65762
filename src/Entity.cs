/*
 * ScriptableObject asset base carrying only a name, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Item", menuName = "Scriptable Objects/Item")]
public class Entity : ScriptableObject
{
    public string Name;
}
