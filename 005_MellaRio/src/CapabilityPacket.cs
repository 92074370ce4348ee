/*
 * Builds a fixed 66-byte payload under type code 535 from a capability source. Bytes 0–1 hold
 * qkr()'s value. Sixteen one-byte flags then sit four bytes apart at offsets 2 through 62, and
 * each is set to 1 when its test on the source holds; the bytes between them stay zero.
 */
using System;
using System.Text;

class CapabilityPacket : TaggedPayload
{
    internal CapabilityPacket(CapabilitySource A_0)
    {
        typeCode = 535;
        payload = new byte[66];
        // Only the first two bytes of BitConverter's output are copied, which on a little-endian
        // machine keeps the low 16 bits.
        Array.Copy(BitConverter.GetBytes(A_0.qkr()), 0, (Array)this.payload, 0, 2);
        // This flag is inverted: it is set when qkq() is false.
        if (!A_0.qkq())
            this.payload[2] = (byte) 1;
        if (A_0.qkt())
            this.payload[6] = (byte) 1;
        if (A_0.qku())
            this.payload[10] = (byte) 1;
        if (A_0.qkb())
            this.payload[14] = (byte) 1;
        if (A_0.qkf())
            this.payload[18] = (byte) 1;
        if (A_0.qjs())
            this.payload[22] = (byte) 1;
        if (A_0.qkk())
            this.payload[26] = (byte) 1;
        if (A_0.qkn())
            this.payload[30] = (byte) 1;
        if (A_0.qjw())
            this.payload[34] = (byte) 1;
        if (A_0.qjr())
            this.payload[38] = (byte) 1;
        if (A_0.qjq())
            this.payload[42] = (byte) 1;
        if (A_0.qkg())
            this.payload[46] = (byte) 1;
        if (A_0.qkj())
            this.payload[50] = (byte) 1;
        if (A_0.qjx())
            this.payload[54] = (byte) 1;
        if (A_0.qko())
            this.payload[58] = (byte) 1;
        if (A_0.qkx())
            this.payload[62] = (byte) 1;
    }
}
