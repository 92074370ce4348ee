internal partial class CountPacket : PacketBase {
    internal CountPacket(WorksheetRecord worksheet) {
        hqq = 394;
        hqp = new byte[8];
        // The cell-value count, as four bytes, fills both halves of the eight-byte buffer;
        // GetCellValuesCore is called again for each half.
        System.Array.Copy(System.BitConverter.GetBytes(worksheet.GetCellValuesCore().Count), 0, hqp, 0, 4);
        System.Array.Copy(System.BitConverter.GetBytes(worksheet.GetCellValuesCore().Count), 0, hqp, 4, 4);
    }
}
