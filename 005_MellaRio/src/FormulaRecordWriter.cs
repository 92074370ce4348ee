/*
 * Serializes a cell group into a record with code 35. The layout is: 2-byte options, 4-byte index,
 * then at offset 6 the name length and at 7 an encoding flag. The name bytes follow from offset 8,
 * then the optional formula bytes. A built-in group writes its single code byte in place of a
 * name.
 */
using System;

internal class FormulaRecordWriter : RecordBase
{
    internal FormulaRecordWriter()
    {
        this.SetCode((short)35);
    }

    internal void WriteRecord(CellGroup group)
    {
        byte[] nameBytes = null;
        if (group.IsBuiltIn)
        {
            nameBytes = new byte[] { (byte)group.BuiltInCode };
        }
        else
        {
            nameBytes = TextHelper.EncodeString(group.Name);
        }
        // For example, a name encoded to 5 bytes plus 10 formula bytes gives 8 + 5 + 10 = 23.
        this.SetSize((short)(8 + nameBytes.Length));
        if (group.FormulaData != null)
        {
            this.SetSize((short)(this.GetSize() + (short)group.FormulaData.Length));
        }
        this.Data = new byte[(int)this.GetSize()];
        Array.Copy(BitConverter.GetBytes(group.Options), 0, this.Data, 0, 2);
        Array.Copy(BitConverter.GetBytes(group.Index), 0, this.Data, 2, 4);
        if (group.IsBuiltIn)
        {
            this.Data[6] = 1;
        }
        else
        {
            this.Data[6] = (byte)group.Name.Length;
            // The flag is 0 when the encoded byte count equals the character count, and 1
            // otherwise.
            this.Data[7] = (byte)(nameBytes.Length == group.Name.Length ? 0 : 1);
        }
        Array.Copy(nameBytes, 0, this.Data, 8, nameBytes.Length);
        if (group.FormulaData != null)
        {
            Array.Copy(group.FormulaData, 0, this.Data, 8 + nameBytes.Length, group.FormulaData.Length);
        }
    }
}
