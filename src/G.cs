using Zenject;

/// <summary>
/// Service lookup for code that is not injected, such as floor assets and animation events.
/// </summary>
public static class G
{
    private static DiContainer _container;

    public static void Load(DiContainer container)
    {
        _container = container;
    }

    public static T GetServise<T>() => _container.Resolve<T>();

    public static T GetServise<T>(string id) => _container.ResolveId<T>(id);
}
