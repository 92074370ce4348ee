/*
 * Builds a kind-369 record whose five-byte payload holds the first four bytes of a value's
 * Position, then a 1/0 flag byte.
 */
using System;

internal class FlagRecord2 : SerializableRecord
{
    internal FlagRecord2()
    {
        this.Kind = 369;
    }
    internal void FillFlagBytes(DynamicValue A_0)
    {
        this.Payload = new byte[5];
        Array.Copy(BitConverter.GetBytes(A_0.Position), 0, this.Payload, 0, 4);
        this.Payload[4] = (((bool)A_0.Payload) ? ((byte)1) : ((byte)0));
    }
}
