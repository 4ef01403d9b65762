/*
 * Declares a generic callback that receives the sender and the arguments of a list change.
 */
namespace SplineMesh
{
    public delegate void ListChangeHandler<T>(object sender, ListChangedEventArgs<T> args);

}
