/*
 * Builds a 7-byte packet with code 586 from a defined name. Its layout depends on the block's
 * kind.
 */
using System;

internal class PointPacket : PacketBase
{
    internal PointPacket(CellBlock3 block, DefinedName name)
    {
        code = 586;
        data = new byte[7];
        // A block of kind None writes the name index and the sheet index. Any other kind writes
        // the name index and sets byte 6 to 1.
        if (block.GetKind() == BlockKind.None)
        {
            Array.Copy(BitConverter.GetBytes(name.GetIndex()), 0, data, 0, 2);
            Array.Copy(BitConverter.GetBytes(name.GetSheetIndex()), 0, data, 2, 2);
            return;
        }
        Array.Copy(BitConverter.GetBytes(name.GetIndex()), 0, data, 0, 2);
        data[6] = 1;
    }
}
