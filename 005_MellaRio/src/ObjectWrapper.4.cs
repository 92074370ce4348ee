/*
 * Wraps a value as a CellFormat7, taking a BufferSource as its container.
 */
using MellaRio;
using MellaRio.Core;
using System.Data.OleDb;

internal class ObjectWrapper : CellFormat7
{
    /// <summary>
    /// The source is cast to ParentContainer before it reaches the base constructor.
    /// </summary>
    internal ObjectWrapper(BufferSource source, object value) : base((ParentContainer)source, value)
{
}
}
