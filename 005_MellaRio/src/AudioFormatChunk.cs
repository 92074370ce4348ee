/// <summary>
/// Writes a 12-byte record of kind 485: a width derived from a style measure scaled by tcl(), its
/// whole-unit form, the integer part of agqe(), a flag byte and two single-byte values.
/// </summary>
internal class AudioFormatChunk : SerializableRecord
{
    internal AudioFormatChunk(Worksheet2 worksheet, WorkbookContext3 context)
    {
        Kind = 485;
        Payload = new byte[12];
        // Example: with ardo() 8 and tcl() 7, (56 + 5) * 256 / 7 truncates to 2230.
        int width = (int)((worksheet.loi().Styles().ardo() * context.afos().tcl() + 5.0) * 256.0 / context.afos().tcl());
        System.Array.Copy(System.BitConverter.GetBytes(width), 0, Payload, 0, 4);
        // Integer division of the same sum, so 61 / 7 gives 8; only the low 2 bytes are stored.
        int pixels = (int)(worksheet.loi().Styles().ardo() * context.afos().tcl() + 5.0) / context.afos().tcl();
        System.Array.Copy(System.BitConverter.GetBytes(pixels), 0, Payload, 4, 2);
        System.Array.Copy(System.BitConverter.GetBytes((int)worksheet.loi().agqe()), 0, Payload, 6, 2);
        byte flags = 0;
        if (worksheet.loi().agqe() == 0.0)
        {
            // 0x2 marks a zero agqe(); byte 9 stays zero.
            flags |= 0x2;
        }
        Payload[8] = flags;
        Payload[10] = worksheet.loi().ThemeIndex();
        Payload[11] = worksheet.loi().OutlineLevel();
    }
}
