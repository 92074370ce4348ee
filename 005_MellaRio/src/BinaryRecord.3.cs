internal partial class BinaryRecord
{
    /// <summary>
    /// When null, WriteTo emits a zero length and no body.
    /// </summary>
    protected byte[] Payload;
    protected int RecordId;

    protected BinaryRecord()
    {
    }

    internal BinaryRecord(int recordId)
    {
        this.RecordId = recordId;
    }

    /// <summary>
    /// The payload is the 4 bytes of BitConverter.GetBytes, so its length varint is 4.
    /// </summary>
    internal BinaryRecord(int recordId, int value)
    {
        this.RecordId = recordId;
        this.Payload = System.BitConverter.GetBytes(value);
    }

    /// <summary>
    /// The header is the id varint followed by the payload length varint. With no payload it writes
    /// one byte past the id; the array starts zeroed, so that byte reads as a zero length.
    /// </summary>
    internal void WriteTo(System.IO.Stream output)
    {
        byte[] header = new byte[8];
        int offset = 0;
        this.WriteVarInt(header, ref offset, this.RecordId);
        if (this.Payload != null)
        {
            this.WriteVarInt(header, ref offset, this.Payload.Length);
            output.Write(header, 0, offset);
            output.Write(this.Payload, 0, this.Payload.Length);
        }
        else
        {
            output.Write(header, 0, offset + 1);
        }
    }

    /// <summary>
    /// Base-128, lowest 7 bits first, with bit 128 meaning another byte follows: 300 gives 44 | 128
    /// = 172, then 2, advancing offset by 2.
    /// </summary>
    private void WriteVarInt(byte[] buffer, ref int offset, int value)
    {
        int current = value % 128;
        int rest = value / 128;
        while (rest > 0)
        {
            current |= 128;
            buffer[offset] = (byte)current;
            offset++;
            current = rest % 128;
            rest /= 128;
        }
        buffer[offset] = (byte)current;
        offset++;
    }

    /// <summary>
    /// Empty colors leave the buffer untouched; otherwise type 2 goes at offset and R, G, B, A at
    /// offset+4 to +7.
    /// </summary>
    protected void WriteColor(byte[] buffer, int offset, System.Drawing.Color color)
    {
        if (color.IsEmpty)
        {
            return;
        }
        buffer[offset] = 2;
        buffer[offset + 4] = color.R;
        buffer[offset + 5] = color.G;
        buffer[offset + 6] = color.B;
        buffer[offset + 7] = color.A;
    }

    /// <summary>
    /// Non-indexed specs resolve RGB against a fresh Workbook2, not a caller's, split into red,
    /// green and blue bytes with alpha fixed at 255.
    /// </summary>
    internal void WriteReference(byte[] buffer, int offset, BorderSpec spec, int index)
    {
        if (spec.IsIndexed())
        {
            buffer[offset] = 1;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, buffer, offset + 1, 2);
            return;
        }
        buffer[offset] = 4;
        Workbook2 workbook = new Workbook2();
        int rgb = spec.GetRgb(workbook);
        buffer[offset + 4] = (byte)((rgb & 16711680) >> 16);
        buffer[offset + 5] = (byte)((rgb & 65280) >> 8);
        buffer[offset + 6] = (byte)(rgb & 255);
        buffer[offset + 7] = byte.MaxValue;
    }

    internal void WriteNumber(byte[] buffer, int offset, BorderSpec spec, int index, Workbook2 workbook)
    {
        if (spec.IsIndexed())
        {
            buffer[offset] = 1;
            System.Array.Copy(System.BitConverter.GetBytes((ushort)index), 0, buffer, offset + 1, 2);
            return;
        }

        // The type byte is GetTypeCode shifted left once, with the low bit set except for Rgb:
        // Theme gives (3 << 1) + 1 = 7, Rgb gives 4.
        if (spec.GetProperty() == BorderProperty.Rgb)
        {
            buffer[offset] = (byte)(this.GetTypeCode(spec.GetProperty()) << 1);
        }
        else
        {
            buffer[offset] = (byte)((this.GetTypeCode(spec.GetProperty()) << 1) + 1);
        }

        buffer[offset + 1] = (byte)spec.GetIndex();
        // Tint is multiplied by 32767 and truncated to a short, so 0.5 becomes 16383.
        System.Array.Copy(System.BitConverter.GetBytes((short)(spec.GetTint() * 32767.0)), 0, buffer, offset + 2, 2);
        int rgb = spec.GetRgb(workbook);
        buffer[offset + 4] = (byte)((rgb & 16711680) >> 16);
        buffer[offset + 5] = (byte)((rgb & 65280) >> 8);
        buffer[offset + 6] = (byte)(rgb & 255);
        buffer[offset + 7] = byte.MaxValue;
    }

    /// <summary>
    /// Unlisted properties fall back to 4, the same code as Default.
    /// </summary>
    internal byte GetTypeCode(BorderProperty property)
    {
        switch (property)
        {
            case BorderProperty.Automatic:
                return 0;
            case BorderProperty.Default:
                return 4;
            case BorderProperty.Rgb:
                return 2;
            case BorderProperty.Indexed:
                return 1;
            case BorderProperty.Theme:
                return 3;
        }
        return 4;
    }
}
