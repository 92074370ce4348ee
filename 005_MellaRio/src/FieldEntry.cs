/*
 * Holds one filter field as an identifier, a bit-packed Attributes word and up to two kind/value
 * pairs, and converts it to and from CellValue4. The CellValue4 constructor reads an element
 * collection, a flag set or an expression list into these fields, recording string values, a
 * second value and the flag-set form as Attributes bits. Serialize reads those bits and kinds back
 * to choose how to rebuild a CellValue4. The properties test bits 0, 2, 3 and 4, while ReadFlags
 * unpacks bits 5 and 6 and the number in bits 7 to 15.
 */
using System;

internal class FieldEntry
{
    internal int Identifier;

    internal ushort Attributes;

    internal object Value;

    internal object PrimaryValue;

    /// <summary>
    /// Both kinds start at const_6, and Serialize treats a SecondaryKind still at const_6 as
    /// meaning no second value was read.
    /// </summary>
    internal FilterOperatorKind PrimaryKind = FilterOperatorKind.const_6;

    internal FilterOperatorKind SecondaryKind = FilterOperatorKind.const_6;

    /// <summary>
    /// True when bit 0 is clear; the constructor sets bit 0 when a second element exists or when an
    /// expression list's rhx() returns false.
    /// </summary>
    internal bool IsOptional
    {
        get
        {
            return (this.Attributes & 1) == 0;
        }
    }

    internal bool HasSuffix
    {
        get
        {
            return (this.Attributes & 4) != 0;
        }
    }

    internal bool HasExtension
    {
        get
        {
            return (this.Attributes & 16) != 0;
        }
    }

    internal bool HasMarker
    {
        get
        {
            return (this.Attributes & 8) != 0;
        }
    }

    internal FieldEntry(int A_0)
    {
        this.Identifier = A_0;
    }

    /// <summary>
    /// Unpacks the flag-set form: bits 5 and 6 as booleans and bits 7 to 15 (mask 0xFF80) as a
    /// 9-bit number. For example, Attributes 432 (16 + 32 + (3 &lt;&lt; 7)) yields true, false, 3.
    /// </summary>
    internal void ReadFlags(out bool A_0, out bool A_1, out int A_2)
    {
        A_0 = ((this.Attributes & 32) != 0);
        A_1 = ((this.Attributes & 64) != 0);
        A_2 = ((int)(this.Attributes & 65408) >> 7);
    }

    internal CellValue4 Serialize(ConverterContext A_0)
    {
        CellValue4 result = new CellValue4(A_0, this.Identifier);
        // The flag-set form takes precedence over the kinds, so the packed bits and PrimaryValue
        // alone rebuild the value.
        if (this.HasExtension)
        {
            bool value;
            bool value2;
            int value3;
            this.ReadFlags(out value, out value2, out value3);
            FlagSet2 flags = new FlagSet2(value, value2, value3);
            result.Kind = CellDataType2.const_5;
            result.Value = flags;
            flags.hbt(this.PrimaryValue);
            return result;
        }
        // With no first value, only const_2 (empty) and const_4 (expression list) change the
        // result; any other kind returns it carrying just the identifier.
        if (this.PrimaryValue == null)
        {
            switch (this.PrimaryKind)
            {
                case FilterOperatorKind.const_2:
                    {
                        result.SetEmpty();
                        break;
                    }
                case FilterOperatorKind.const_4:
                    {
                        result.InitExpressionList();
                        break;
                    }
            }
            return result;
        }
        // With one value, a string taken from an element collection (bit 2) is written back as
        // text and anything else as a single expression.
        if (this.SecondaryKind == FilterOperatorKind.const_6)
        {
            if (this.HasSuffix)
            {
                result.SetStringValue(this.PrimaryValue.ToString());
            }
            else
            {
                result.SetExpression(this.PrimaryKind, this.PrimaryValue, false, FilterOperatorKind.const_6, null);
            }
            return result;
        }
        // Both values were strings from an element collection, so each one is written as text: the
        // first, then the second when present.
        if (this.HasSuffix && this.HasMarker)
        {
            result.SetStringValue(this.PrimaryValue.ToString());
            if (this.Value != null)
            {
                result.SetStringValue(this.Value.ToString());
            }
            return result;
        }
        // IsOptional passes the inverse of bit 0, so a two-element source is rebuilt with it
        // false.
        result.SetExpression(this.PrimaryKind, this.PrimaryValue, this.IsOptional, this.SecondaryKind, this.Value);
        return result;
    }

    internal FieldEntry(CellValue4 A_0)
    {
        this.Identifier = A_0.Index;
        switch (A_0.Kind)
        {
            case CellDataType2.const_3:
                {
                    ElementCollection elements = (ElementCollection)A_0.Value;
                    // A modified collection leaves PrimaryValue null with kind const_2, which
                    // Serialize turns into SetEmpty.
                    if (elements.IsModified)
                    {
                        this.PrimaryKind = FilterOperatorKind.const_2;
                        return;
                    }
                    if (elements.Count > 0)
                    {
                        object obj = elements.awrg(0);
                        if (obj is Element2)
                        {
                            Element2 element = (Element2)obj;
                            this.PrimaryKind = FilterOperatorKind.const_5;
                            // Element2 items are converted through DateConverter3.atxt, using a
                            // setting reached from the cell's context, and the kind becomes
                            // const_5.
                            this.PrimaryValue = DateConverter3.atxt(element.xbk(), A_0.Context.aqav().afqo().lfj().srt().aemp().yuc());
                        }
                        else
                        {
                            this.PrimaryKind = FilterOperatorKind.const_2;
                            this.PrimaryValue = obj;
                            if (obj is string)
                            {
                                // Bit 2 marks the first value as a string, so Serialize can write
                                // it back as text.
                                this.Attributes |= 4;
                            }
                        }
                    }
                    if (elements.Count > 1)
                    {
                        this.Attributes |= 1;
                        object obj = elements.awrg(1);
                        if (obj is Element2)
                        {
                            Element2 element = (Element2)obj;
                            this.SecondaryKind = FilterOperatorKind.const_5;
                            this.Value = DateConverter3.atxt(element.xbk(), A_0.Context.aqav().afqo().lfj().srt().aemp().yuc());
                        }
                        else
                        {
                            this.SecondaryKind = FilterOperatorKind.const_2;
                            this.Value = obj;
                            if (obj is string)
                            {
                                this.Attributes |= 8;
                            }
                        }
                    }
                    break;
                }
            case CellDataType2.const_5:
                {
                    FlagSet2 flags = (FlagSet2)A_0.Value;
                    // This is an assignment, not an OR, so any earlier bits are cleared and bit 4
                    // (value 16) marks the flag-set form.
                    this.Attributes = 16;
                    if (flags.hbu())
                    {
                        this.Attributes |= 32;
                        this.PrimaryKind = FilterOperatorKind.const_5;
                    }
                    else
                    {
                        this.PrimaryKind = FilterOperatorKind.const_0;
                    }
                    if (flags.hbw())
                    {
                        this.Attributes |= 64;
                    }
                    // The number is shifted into bit 7 and up; the ushort cast drops anything past
                    // bit 15, so only its low 9 bits survive.
                    this.Attributes |= (ushort)(flags.hbt() << 7);
                    this.PrimaryValue = flags.hbv();
                    break;
                }
            case CellDataType2.const_1:
                {
                    ExpressionList expressions = (ExpressionList)A_0.Value;
                    // Here bit 0 follows rhx() returning false rather than the element count.
                    if (!expressions.rhx())
                    {
                        this.Attributes |= 1;
                    }
                    if (expressions.Count > 0)
                    {
                        NodePair pair = expressions.rhx(0);
                        this.PrimaryKind = pair.jyp();
                        this.PrimaryValue = pair.jyq();
                    }
                    if (expressions.Count > 1)
                    {
                        NodePair pair = expressions.rhx(1);
                        this.SecondaryKind = pair.jyp();
                        this.Value = pair.jyq();
                    }
                    break;
                }
            // Any other kind keeps only the identifier, with both kinds left at const_6.
            default:
                {
                    break;
                }
        }
    }
}
