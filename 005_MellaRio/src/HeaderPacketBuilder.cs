using System;


/// <summary>
/// Builds the binary header record of an icon set.
/// </summary>
internal class HeaderPacketBuilder : PacketBase
{
    internal HeaderPacketBuilder()
    {
        RecordType = 465;
    }

    /// <summary>
    /// Fills the record data from the given icon set.
    /// </summary>
    /// <param name="iconSet">The icon set to write.</param>
    internal void BuildHeader(CellGroup iconSet)
    {
        // Six bytes: a 4-byte icon set kind code, a flag byte, and a last byte that stays zero.
        Payload = new byte[6];
        Array.Copy(BitConverter.GetBytes(SpreadsheetRecordMapper.FormatKindCode(iconSet.GetIconSetKind())), 0, Payload, 0, 4);
        // Bit 2 is set when values are hidden and bit 4 when the icon order is reversed.
        if (!iconSet.ShowsValue())
        {
            Payload[4] |= 2;
        }

        if (iconSet.IsReversed())
        {
            Payload[4] |= 4;
        }
    }
}
