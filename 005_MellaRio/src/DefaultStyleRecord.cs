using MellaRio;
using Spire.License;

internal class DefaultStyleRecord : PacketBase
{
    // Initializes the binary record, assigns the record type identifier
    // and sets the record data length.
    public DefaultStyleRecord()
    {
        // Record type 426 with a fixed 64-byte body; InitializeDefaults must fill exactly that
        // many bytes.
        fye((short)426);
        fya((byte)64);
    }

    // Fills the record data with its default contents.
    internal void InitializeDefaults()
    {
        fxw = new byte[64];
        fxw[0] = 82;
        fxw[1] = 26;
        fxw[2] = 251;
        fxw[3] = 131;
        fxw[4] = 117;
        fxw[5] = 0;
        fxw[6] = 174;
        fxw[7] = 70;
        fxw[8] = 142;
        fxw[9] = 162;
        fxw[10] = 36;
        fxw[11] = 108;
        fxw[12] = 94;
        fxw[13] = 6;
        fxw[14] = 56;
        fxw[15] = 108;
        fxw[16] = 1;
        fxw[20] = 100;
        fxw[24] = 64;
        fxw[28] = 3;
        fxw[32] = 60;
        fxw[38] = 33;
        fxw[42] = 15;
        // The last four bytes are all set to 0xFF while the gaps between listed bytes stay zero.
        fxw[60] = byte.MaxValue;
        fxw[61] = byte.MaxValue;
        fxw[62] = byte.MaxValue;
        fxw[63] = byte.MaxValue;
    }
}
