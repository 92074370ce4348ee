/*
 * Builds a fixed-layout byte record in the inherited foi buffer from a NodeEntry, plus a
 * FallbackWriter when the entry cannot be expressed that way. The NodeEntry overload chooses
 * between two paths. WriteCondition sizes the buffer and writes a header, two operand slots
 * through WriteOperand and an optional UTF-16 text tail. The other path writes a fixed default
 * layout and creates the fallback writer. The ByteSink overload writes whatever the last NodeEntry
 * call prepared: first the base record, then the fallback writer's output if there is one.
 */
using System;
using System.Linq;
using System.Text;

class RecordWriter2 : PacketBase
{
    private FallbackWriter fallbackWriter;

    internal RecordWriter2()
    {
        this.foq(158);
        this.fom(24);
    }

    internal override void __n5feceb66ffc86f38d952786c(ByteSink A_0)
    {
        base.__n5feceb66ffc86f38d952786c(A_0);
        if (this.fallbackWriter != null)
        {
            this.fallbackWriter.__n5feceb66ffc86f38d952786c(A_0);
        }
    }

    internal void __n5feceb66ffc86f38d952786c(NodeEntry A_0)
    {
        // Cleared on every call, so a fallback built for an earlier entry is never written
        // alongside a later one.
        this.fallbackWriter = null;
        switch (A_0.apmu())
        {
            case EntryKind.Single:
            case EntryKind.Custom:
                this.WriteCondition(new CellData3(A_0));
                return;
            case EntryKind.Multiple:
            {
                CellRecord8 record = (CellRecord8)A_0.apmt();
                if (record.Count < 1)
                {
                    this.WriteCondition(new CellData3(A_0));
                    return;
                }
                // Only one or two plain string items without the awcb() flag stay on the condition
                // path; for example, a single numeric item or three strings falls through to the
                // fallback writer.
                switch (record.Count)
                {
                    case 1:
                        if (!record.awcb() && record.awcb(0) is string)
                        {
                            this.WriteCondition(new CellData3(A_0));
                            return;
                        }
                        break;
                    case 2:
                        if (!record.awcb() && record.awcb(0) is string && record.awcb(1) is string)
                        {
                            this.WriteCondition(new CellData3(A_0));
                            return;
                        }
                        break;
                }
                this.fallbackWriter = new FallbackWriter();
                this.fallbackWriter.oht(A_0);
                break;
            }
        }

        // Reached for the fallback case and for any EntryKind the switch does not handle; apart
        // from byte 0, the bytes set here are constants.
        this.foi = new byte[this.fol()];
        this.foi[0] = (byte)A_0.apmv();
        this.foi[2] = 1;
        this.foi[5] = 2;
        this.foi[12] = 40;
        this.foi[13] = 64;
    }

    private void WriteCondition(CellData3 A_0)
    {
        int firstError = -1;
        int secondError = -1;
        string firstText = null;
        string secondText = null;

        // Each operand kept as text adds one flag byte plus two bytes per UTF-16 char to the
        // length passed to fom, so "abc" adds 7; error literals add nothing because they are
        // stored as codes in the operand slot.
        if (!A_0.akvv())
        {
            if (A_0.akvo != CellType2.None && A_0.akvr is string)
            {
                firstText = (string)A_0.akvr;
                if (firstText.Length > 0 && firstText[0] == '#')
                {
                    firstError = GetErrorCode(firstText);
                }
                if (firstError == -1)
                {
                    this.fom((short)(this.fol() + 2 * firstText.Length + 1));
                }
            }
            if (A_0.akvp != CellType2.None && A_0.akvq is string)
            {
                secondText = (string)A_0.akvq;
                if (secondText.Length > 0 && secondText[0] == '#')
                {
                    secondError = GetErrorCode(secondText);
                }
                if (secondError == -1)
                {
                    this.fom((short)(this.fol() + 2 * secondText.Length + 1));
                }
            }
        }

        this.foi = new byte[this.fol()];
        this.foi[0] = (byte)A_0.akvm;
        Array.Copy(BitConverter.GetBytes(A_0.akvn), 0, this.foi, 2, 2);

        if (A_0.akvv() && A_0.akvr == null)
        {
            return;
        }

        // With no first value, byte 2 is set to 4, and only Equal or NotEqual sets byte 4; any
        // other comparison leaves it 0.
        if (A_0.akvr == null)
        {
            this.foi[2] = 4;
            switch (A_0.akvo)
            {
                case CellType2.Equal:
                    this.foi[4] = 12;
                    break;
                case CellType2.NotEqual:
                    this.foi[4] = 14;
                    break;
            }
            this.foi[5] = 2;
            return;
        }

        // The operand slots are ten bytes each, covering 4 to 13 and 14 to 23, which is why the
        // text tail starts at 24.
        if (A_0.akvo != CellType2.None)
        {
            this.WriteOperand(4, A_0.akvo, A_0.akvr, firstError);
        }
        if (A_0.akvp != CellType2.None)
        {
            this.WriteOperand(14, A_0.akvp, A_0.akvq, secondError);
        }

        // Each text entry is a flag byte followed by its UTF-16 bytes; for example, a first text
        // "ab" fills 24 to 28 and the second text starts at 29.
        int offset = 24;
        if (firstError == -1 && firstText != null)
        {
            this.foi[24] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(firstText), 0, this.foi, 25, firstText.Length * 2);
            offset += 1 + firstText.Length * 2;
        }
        if (secondError == -1 && secondText != null)
        {
            this.foi[offset] = 1;
            Array.Copy(Encoding.Unicode.GetBytes(secondText), 0, this.foi, offset + 1, secondText.Length * 2);
        }
    }

    /// <summary>
    /// Any other text, including strings starting with '#', returns -1 and is then treated as
    /// ordinary text; "#N/A" gives 42 but "#FOO" gives -1.
    /// </summary>
    private static int GetErrorCode(string text)
    {
        switch (text)
        {
            case "#DIV/0!":
                return 7;
            case "#N/A":
                return 42;
            case "#NAME?":
                return 29;
            case "#NULL!":
                return 0;
            case "#NUM!":
                return 36;
            case "#REF!":
                return 23;
            case "#VALUE!":
                return 15;
        }
        return -1;
    }

    /// <summary>
    /// Byte offset+1 holds the comparison code and byte offset holds a value tag. The tag is 8 for
    /// booleans and error codes, 4 for numbers, which are stored as an 8-byte double at offset+2,
    /// and 6 for strings. For a string, only its length is written here, at offset+6, and its
    /// characters go to the text tail. An int 5 is written as the double 5.0, and value types not
    /// listed leave the tag 0.
    /// </summary>
    private void WriteOperand(int offset, CellType2 type, object value, int errorCode)
    {
        switch (type)
        {
            case CellType2.LessOrEqual:
                this.foi[offset + 1] = 3;
                break;
            case CellType2.Less:
                this.foi[offset + 1] = 1;
                break;
            case CellType2.Equal:
                this.foi[offset + 1] = 2;
                break;
            case CellType2.Greater:
                this.foi[offset + 1] = 4;
                break;
            case CellType2.NotEqual:
                this.foi[offset + 1] = 5;
                break;
            case CellType2.GreaterOrEqual:
                this.foi[offset + 1] = 6;
                break;
        }

        if (errorCode != -1)
        {
            this.foi[offset] = 8;
            this.foi[offset + 2] = (byte)errorCode;
            this.foi[offset + 3] = 1;
            return;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                this.foi[offset] = 8;
                this.foi[offset + 2] = (byte)((bool)value ? 1 : 0);
                break;
            case TypeCode.Int32:
                this.foi[offset] = 4;
                Array.Copy(BitConverter.GetBytes((double)(int)value), 0, this.foi, offset + 2, 8);
                break;
            case TypeCode.Double:
                this.foi[offset] = 4;
                Array.Copy(BitConverter.GetBytes((double)value), 0, this.foi, offset + 2, 8);
                break;
            case TypeCode.String:
                this.foi[offset] = 6;
                this.foi[offset + 6] = (byte)((string)value).Length;
                break;
        }
    }
}
