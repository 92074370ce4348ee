/*
 * Builds a 12-byte payload with type 512 from a chunk: Checksum.bble of aahx, then aahw, then
 * aahu, four bytes each.
 */
using System;
using System.Text;

class HeaderPacket : TaggedPayload
{
	#region construction functions
    internal HeaderPacket(DataChunk chunk)
    {
        typeCode = 512;
        payload = new byte[12];
        Array.Copy(BitConverter.GetBytes(Checksum.bble(chunk.aahx())), 0, payload, 0, 4);
        Array.Copy(BitConverter.GetBytes(chunk.aahw()), 0, payload, 4, 4);
        Array.Copy(BitConverter.GetBytes(chunk.aahu), 0, payload, 8, 4);
    }
	#endregion
}
