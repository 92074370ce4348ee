/*
 * Packs four fields of a CellRange4 into a 16-byte payload with type code 176, one four-byte slot
 * each in the order aedv, aedw, aedx, aedy.
 */
using System;
class CoordinatesPacket : TaggedPayload
{
    internal CoordinatesPacket(CellRange4 _euu)
    {
        this.typeCode = 176;
        this.payload = new byte[16];
        System.Array.Copy(System.BitConverter.GetBytes(_euu.aedv), 0, this.payload, 0, 4);
        System.Array.Copy(System.BitConverter.GetBytes(_euu.aedw), 0, this.payload, 4, 4);
        System.Array.Copy(System.BitConverter.GetBytes(_euu.aedx), 0, this.payload, 8, 4);
        System.Array.Copy(System.BitConverter.GetBytes(_euu.aedy), 0, this.payload, 12, 4);
    }
}
