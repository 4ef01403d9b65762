using System;

namespace SplineMesh
{
    /// <summary>
    /// Arguments of a list change notification for elements of type T.
    /// </summary>
    public class ListChangedEventArgs<T> : EventArgs
    {
    }
}
