/*
 * Lists the kinds of list change: add, insert, remove and clear.
 */
namespace SplineMesh
{
    public enum ListChangeType {
        Add, Insert, Remove, clear
    }
}
