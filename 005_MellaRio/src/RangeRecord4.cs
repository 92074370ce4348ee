/*
 * Builds a kind-564 record whose 8-byte payload WriteValue fills from the given color and context.
 */
using MellaRio.Core.Spreadsheet.Shapes;

internal class RangeRecord4 : SerializableRecord
{
    internal RangeRecord4(ColorValue A_0, WorkbookContext3 A_1)
    {
        this.Kind = 564;
        this.Payload = new byte[8];
        this.WriteValue(this.Payload, 0, A_0, 0, A_1);
    }
}
