/*
 * Pairs a ChunkNodeSource with an arbitrary object tag; it has no logic, and a new instance leaves
 * both fields null.
 */
using INT = System.Int32;
using CHAR = System.Char;
using BOOLEAN = System.Boolean;
using BYTE = System.Byte;
using CHAR_POINTER = System.IntPtr;
using CONST_CHAR_POINTER = System.IntPtr;
using INT_POINTER = System.IntPtr;
using VOID = System.Void;

internal class ChunkNode
{
    internal ChunkNodeSource Source;
    internal object Tag;

    public ChunkNode()
    {
    }
}
