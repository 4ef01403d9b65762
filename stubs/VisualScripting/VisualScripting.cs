// Stand-in for the engine's Visual Scripting package: src/ only names its namespace.
namespace Unity.VisualScripting
{
    internal static class Namespace { }
}
