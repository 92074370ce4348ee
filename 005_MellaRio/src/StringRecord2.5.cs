/*
 * Serializes a cell's string into record code 371. The record holds the cell's Index as four
 * bytes, then the text written by BiffStringWriter from offset 4 into a buffer of 8 plus two bytes
 * per character.
 */
using System;

internal class StringRecord2 : RecordBase
{
    internal StringRecord2()
    {
        this.RecordCode = 371;
    }
    internal void Serialize(CellValue2 cell)
    {
        string text = (string)cell.Value;
        this.Data = new byte[8 + text.Length * 2];
        Array.Copy(BitConverter.GetBytes(cell.Index), 0, this.Data, 0, 4);
        int sindex = 4;
        BiffStringWriter.Write(this.Data, ref sindex, text);
    }
}
