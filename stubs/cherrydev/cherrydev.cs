// Stand-in for the cherrydev dialogue package: src/ only names its namespace.
namespace cherrydev
{
    internal static class Namespace { }
}
