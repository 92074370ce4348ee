/*
 * Builds the byte buffer for one cell record. It sizes hsb as a 42-byte fixed header plus room for
 * the record's formula bytes, value bytes and formula text, then fills the header and appends the
 * variable parts. The cell kind picks the codes stored at bytes 0 and 4. For some kinds the choice
 * also depends on the format or the annotation set, and some kinds store an extra value at byte
 * 16. Index and options go at bytes 8 and 12, a flag byte at 28, and the first four bytes of the
 * formula and value arrays at 30 and 34. Each call replaces hsb with a new array, so nothing from
 * an earlier record is kept.
 */
using System;

internal class RecordSerializer3 : BiffRecordBase
{
    /// <summary>
    /// The constructor only sets hsc. The buffer hsb is created later, by each WriteRecord call.
    /// </summary>
    internal RecordSerializer3()
    {
        this.hsc = 463;
    }

    internal void WriteRecord(CellRecord7 record)
    {
        AnnotationSet annotations;
        byte flags;
        int offset;
        // The 42 bytes are the fixed header. Bytes 0 through 41 are set by index below, and any
        // byte not written stays zero.
        int length = 42;
        CellKind4 kind = record.Result();
        byte[] formulaBytes = record.FormulaBytes();
        byte[] valueBytes = record.ValueBytes();
        string body = record.FormulaBody();
        if (formulaBytes != null)
        {
            length += formulaBytes.Length;
        }
        if (valueBytes != null)
        {
            length += valueBytes.Length;
        }
        // Text takes two bytes per character plus four more, the same four the else branch
        // reserves for the empty marker. For example, body "AB" with 8 formula bytes and no value
        // bytes gives 42 + 8 + 4 + 4 = 58 bytes.
        if (body != null)
        {
            length += 4 + body.Length * 2;
        }
        else
        {
            length += 4;
        }
        this.hsb = new byte[length];
        // Any kind not listed here leaves bytes 0 and 4 at zero. Many kinds share code 2 at byte 0
        // and differ only in the code at byte 4.
        switch (kind)
        {
            case CellKind4.Marker:
            {
                this.hsb[0] = 1;
                this.hsb[4] = 0;
                this.hsb[16] = (byte)ByteConverter.bbkm(record.Kind());
                break;
            }

            case CellKind4.Blank:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 0;
                break;
            }

            case CellKind4.Number:
            {
                this.hsb[0] = 3;
                this.hsb[4] = 2;
                break;
            }

            case CellKind4.Boolean:
            {
                this.hsb[0] = 4;
                this.hsb[4] = 3;
                break;
            }

            case CellKind4.Text:
            {
                this.hsb[0] = 6;
                this.hsb[4] = 4;
                break;
            }

            case CellKind4.Styled:
            {
                this.hsb[0] = 5;
                this.hsb[4] = 5;
                this.hsb[16] = (byte)record.Style().axyn();
                break;
            }

            case CellKind4.Date:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 7;
                break;
            }

            case CellKind4.Time:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 27;
                break;
            }

            // The four reference kinds share code 8 at byte 4 and store a mode from 0 to 3 at byte
            // 16.
            case CellKind4.Reference:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 8;
                this.hsb[16] = 0;
                break;
            }

            case CellKind4.RelativeReference:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 8;
                this.hsb[16] = 1;
                break;
            }

            case CellKind4.AbsoluteReference:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 8;
                this.hsb[16] = 2;
                break;
            }

            case CellKind4.MixedReference:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 8;
                this.hsb[16] = 3;
                break;
            }

            case CellKind4.Function:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 9;
                break;
            }

            case CellKind4.Array:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 10;
                break;
            }

            case CellKind4.Range:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 11;
                break;
            }

            case CellKind4.Error:
            {
                this.hsb[0] = 2;
                this.hsb[4] = 12;
                break;
            }

            case CellKind4.Formatted:
            {
                CellFormat11 format = record.Format();
                switch (format)
                {
                    case CellFormat11.General:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 15;
                        break;
                    }

                    case CellFormat11.Percent:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 17;
                        break;
                    }

                    case CellFormat11.Currency:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 16;
                        break;
                    }

                    case CellFormat11.Fraction:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 18;
                        break;
                    }

                    case CellFormat11.Scientific:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 24;
                        break;
                    }

                    case CellFormat11.Date:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 19;
                        break;
                    }

                    case CellFormat11.Time:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 20;
                        break;
                    }

                    case CellFormat11.DateTime:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 21;
                        break;
                    }

                    case CellFormat11.Duration:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 23;
                        break;
                    }

                    case CellFormat11.Accounting:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 22;
                        break;
                    }

                    // Any format not listed is written the same way as General, with code 15.
                    default:
                    {
                        this.hsb[0] = 2;
                        this.hsb[4] = 15;
                        break;
                    }
                }
                break;
            }

            case CellKind4.Annotated:
            {
                annotations = record.Annotations();
                // The annotation value fills bytes 16 to 19 in BitConverter's platform byte order.
                System.Array.Copy(System.BitConverter.GetBytes(annotations.mio()), 0, this.hsb, 16, 4);
                // mim and mil together choose one of four codes. When mim is true the code is 29
                // or 25, otherwise 30 or 26, and mil being true picks the larger of each pair.
                if (annotations.mim())
                {
                    this.hsb[0] = 2;
                    this.hsb[4] = annotations.mil() ? (byte)29 : (byte)25;
                }
                else
                {
                    this.hsb[0] = 2;
                    this.hsb[4] = annotations.mil() ? (byte)30 : (byte)26;
                }
                break;
            }
        }
        // These header fields are written after the switch, so every kind gets them, including
        // kinds the switch does not list.
        System.Array.Copy(System.BitConverter.GetBytes(record.Index()), 0, this.hsb, 8, 4);
        System.Array.Copy(System.BitConverter.GetBytes(record.Options()), 0, this.hsb, 12, 4);
        // Bit 2 marks a calculated record, and bits 8 and 16 come from the style. Style() is
        // checked for null here, so a record without a style gets neither style bit.
        flags = 0;
        if (record.IsCalculated())
        {
            flags |= 2;
        }
        if (record.Style() != null && record.Style().axyp())
        {
            flags |= 8;
        }
        if (record.Style() != null && record.Style().axyo())
        {
            flags |= 16;
        }
        this.hsb[28] = flags;
        if (formulaBytes != null)
        {
            // Only the first four bytes of each array go into the header. The full arrays are
            // appended again after the text below.
            System.Array.Copy(formulaBytes, 0, this.hsb, 30, 4);
        }
        if (valueBytes != null)
        {
            System.Array.Copy(valueBytes, 0, this.hsb, 34, 4);
        }
        // The variable part starts right after the fixed header. offset is passed by reference so
        // avfw can move it past the text it writes.
        offset = 42;
        if (body != null)
        {
            BinaryHelper2.avfw(this.hsb, ref offset, body);
        }
        else
        {
            // With no formula text, four 0xFF bytes take the text's place, filling the 4 bytes
            // reserved for this case when the length was computed.
            byte[] emptyMarker = new byte[] { 255, 255, 255, 255 };
            System.Array.Copy(emptyMarker, 0, this.hsb, offset, 4);
            offset += 4;
        }
        // The formula and value arrays follow the text in the same order their sizes were added to
        // length. In the 58-byte example, once the text has used its 8 reserved bytes the formula
        // bytes start at 50 and end exactly at the buffer's end.
        if (formulaBytes != null)
        {
            System.Array.Copy(formulaBytes, 0, this.hsb, offset, formulaBytes.Length);
            offset += formulaBytes.Length;
        }
        if (valueBytes != null)
        {
            System.Array.Copy(valueBytes, 0, this.hsb, offset, valueBytes.Length);
            offset += valueBytes.Length;
        }
    }
}
