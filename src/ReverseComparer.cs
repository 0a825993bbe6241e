using System.Collections.Generic;

/// <summary>
/// The reverse of the default order.
/// </summary>
public class ReverseComparer<T> : IComparer<T>
{
    public int Compare(T x, T y)
    {
        return Comparer<T>.Default.Compare(y, x);
    }
}
