/*
 * Fills an 18-byte payload whose bytes 14-17 hold the table's count.
 */
using System;
internal class CountRecord : RecordBase
{
    internal CountRecord()
    {
        this.gjb = 573;
    }
    internal void WriteCount(StringTable table)
    {
        this.gja = new byte[18];
        Array.Copy(BitConverter.GetBytes(table.Count), 0, this.gja, 14, 4);
    }
}
