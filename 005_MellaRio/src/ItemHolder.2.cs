/*
 * Gives ItemHolder a LinkTarget and an integer count, both writable fields.
 */
using System.Runtime;

internal partial class ItemHolder
{
    internal LinkTarget Link;

    /// <summary>
    /// Starts at zero, since no initializer sets it.
    /// </summary>
    internal int Count;
}
