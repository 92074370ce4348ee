/*
 * Sizes the code-461 payload as 12 bytes plus 16 per azte entry, puts aztp() at offset 0 and
 * writes the entries from offset 8.
 */
#region

using System;

#endregion

internal partial class EntryListPacket : PacketBase
{
    internal EntryListPacket()
    {
        hqq = 461;
    }

    internal void WriteEntries(CellRun run)
    {
        int num = 0;
        // For example, 3 entries give 12 + 48 = 60 bytes.
        num = 12 + run.azte.Count * 16;
        hqp = new byte[num];

        Array.Copy(BitConverter.GetBytes(run.aztp()), 0, hqp, 0, 4);

        ByteWriter.atyn(run.azte, hqp, 8);
    }
}
