/*
 * Fills a fixed 48-byte record payload (kind 476) with six current-page values read from the given
 * object, each copied in order into its own 8-byte slot at offsets 0, 8, 16, 24, 32 and 40, in
 * machine byte order.
 */
using System;
using System.Text;

internal class CounterSnapshotMessage : SerializableRecord
{
    internal CounterSnapshotMessage(CellFormat11 pageItems)
    {
        this.Kind = 476;
        Payload = new byte[48];

        Array.Copy(BitConverter.GetBytes(pageItems.CurrentPage()), 0, Payload, 0, 8);
        Array.Copy(BitConverter.GetBytes(pageItems.CurrentPageField()), 0, Payload, 8, 8);
        Array.Copy(BitConverter.GetBytes(pageItems.CurrentPageHier()), 0, Payload, 16, 8);
        Array.Copy(BitConverter.GetBytes(pageItems.CurrentPageItem()), 0, Payload, 24, 8);
        Array.Copy(BitConverter.GetBytes(pageItems.CurrentPageHierObj()), 0, Payload, 32, 8);
        Array.Copy(BitConverter.GetBytes(pageItems.CurrentPageObj()), 0, Payload, 40, 8);
    }
}
