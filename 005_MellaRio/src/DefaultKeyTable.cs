/// <summary>
/// Holds a record with code 426 and size 64. The constructor sets only the code and the size.
/// InitKeyTable replaces the buffer with a new 64-byte array that holds a fixed byte pattern, and
/// every position it does not set stays zero.
/// </summary>
internal class DefaultKeyTable : BiffRecord3
{
    public DefaultKeyTable()
    {
        SetRecordCode((short)426);
        SetSize(64);
    }

    internal void InitKeyTable()
    {
        buffer = new byte[64];
        buffer[0] = (byte)82;
        buffer[1] = (byte)26;
        buffer[2] = (byte)251;
        buffer[3] = (byte)131;
        buffer[4] = (byte)117;
        buffer[5] = (byte)0;
        buffer[6] = (byte)174;
        buffer[7] = (byte)70;
        buffer[8] = (byte)142;
        buffer[9] = (byte)162;
        buffer[10] = (byte)36;
        buffer[11] = (byte)108;
        buffer[12] = (byte)94;
        buffer[13] = (byte)6;
        buffer[14] = (byte)56;
        buffer[15] = (byte)108;
        buffer[16] = (byte)1;
        buffer[20] = (byte)100;
        buffer[24] = (byte)64;
        buffer[28] = (byte)3;
        buffer[32] = (byte)60;
        buffer[38] = (byte)33;
        buffer[42] = (byte)15;
        buffer[60] = (byte)255;
        buffer[61] = (byte)255;
        buffer[62] = (byte)255;
        buffer[63] = (byte)255;
    }
}
