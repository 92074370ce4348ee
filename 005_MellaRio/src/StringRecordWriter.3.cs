/// <summary>
/// Builds a record body of type 147 that is 23 bytes plus two bytes per character of A_0.ᜍ(). Byte
/// 0 is 201, byte 1 holds flag bits 1 and 4, bytes 11-18 are 255, and the text is written from byte
/// 19.
/// </summary>
internal class StringRecordWriter : BaseRecord
{
    internal StringRecordWriter()
        : base()
    {
        this.ᜁ = 147;
    }

    internal void WriteStringRecord(SheetContext3 A_0)
    {
        string loc_1 = A_0.ᜍ();
        int length = 23;
        if (loc_1 != null)
        {
            length += loc_1.Length * 2;
        }

        this.flv = new byte[length];
        int flags = 0;
        if (!A_0.ᝇ().ᜋ())
        {
            flags |= 1;
        }
        if (A_0.ᝆ())
        {
            flags |= 4;
        }

        this.flv[0] = 201;
        this.flv[1] = (byte)flags;
        this.ᜀ(this.flv, 3, A_0.ᜃ());

        for (int index = 11; index <= 18; index++)
        {
            this.flv[index] = 255;
        }

        int offset = 19;
        BiffTextReader.ᜀ(this.flv, ref offset, loc_1);
    }
}
