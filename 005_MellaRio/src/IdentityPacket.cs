/*
 * Type code 169 with an 8-byte payload built by WriteIdentity: the first four bytes of
 * Checksum.bble(abem()), then those of abel().
 */
using System;
using System.Text;

class IdentityPacket : TaggedPayload
{
    internal IdentityPacket()
        : base()
    {
        this.typeCode = 169;
    }
    internal void WriteIdentity(ErrorCell A_0)
    {
        this.payload = new byte[8];
        Array.Copy((Array)BitConverter.GetBytes(Checksum.bble(A_0.abem())), 0, (Array)this.payload, 0, 4);
        Array.Copy((Array)BitConverter.GetBytes(A_0.abel()), 0, (Array)this.payload, 4, 4);
    }
}
