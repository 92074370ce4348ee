/*
 * Builds a 20-byte record of type 4116 with settable fields.
 */
using System;
internal class ProtocolMessage : BaseRecord
{
    internal ProtocolMessage()
    {
        SetTypeId(4116);
        SetLength(20);
        Bytes = new byte[20];
    }
    internal void SetStatusFlag()
    {
        Bytes[16] = 1;
    }
    internal void SetTrailingUInt16(int A_0)
    {
        // Writes bytes 18-19 in host byte order, keeping only the low 16 bits.
        Array.Copy(BitConverter.GetBytes((ushort)A_0), 0, Bytes, 18, 2);
    }
}
