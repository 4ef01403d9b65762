/// <summary>
/// Serializable choice between the base enemy behaviour and one using items.
/// </summary>
[System.Serializable]
public enum EnemyAIType
{
    Base,
    WithItems
}
