/*
 * Attribute placed on a record class's fields to describe each field's layout: its offset, its
 * size (or, for a bit field, the bit position), whether it is signed, and its kind taken from a
 * TFieldType. The shorter constructors fill in defaults, and CompareTo orders attributes through a
 * FieldComparer.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[AttributeUsage(AttributeTargets.Field)]
internal class RecordFieldAttribute : Attribute, IComparable
{
    private int fieldIndex;

    private int fieldSize;

    private bool isBit;

    private bool isString;

    private bool isString16Bit;

    private bool isOemString;

    private bool isOemString16Bit;

    private bool isFloat;

    private bool isSigned;

    public int FieldIndex()
    {
        return fieldIndex;
    }

    public int FieldSize()
    {
        return fieldSize;
    }

    // The field's offset, and for a bit field the bit's position (held as its size), under the names
    // the field comparers call.
    public int GetPosition()
    {
        return fieldIndex;
    }

    public int GetBitPosition()
    {
        return fieldSize;
    }

    public bool IsBit()
    {
        return isBit;
    }

    public bool IsSigned()
    {
        return isSigned;
    }

    public bool IsString()
    {
        return isString;
    }

    public bool IsString16Bit()
    {
        return isString16Bit;
    }

    public bool IsFloat()
    {
        return isFloat;
    }

    public bool IsOemString()
    {
        return isOemString;
    }

    public bool IsOemString16Bit()
    {
        return isOemString16Bit;
    }

    public RecordFieldAttribute(int fieldIndex, int fieldSize, bool isSigned, TFieldType fieldType)
    {
        this.fieldIndex = fieldIndex;
        this.fieldSize = fieldSize;
        this.isSigned = isSigned;
        // Each flag is true only for its matching TFieldType, so at most one is set; Integer, or
        // any other type, leaves all six false.
        isBit = fieldType == TFieldType.Bit;
        isString = fieldType == TFieldType.String;
        isString16Bit = fieldType == TFieldType.String16Bit;
        isOemString = fieldType == TFieldType.OEMString;
        isOemString16Bit = fieldType == TFieldType.OEMString16Bit;
        isFloat = fieldType == TFieldType.Float;
    }

    public RecordFieldAttribute(int fieldIndex, int fieldSize, bool isSigned)
        : this(fieldIndex, fieldSize, isSigned, TFieldType.Integer)
    {
    }

    public RecordFieldAttribute(int fieldIndex, int fieldSize, TFieldType fieldType)
        : this(fieldIndex, fieldSize, false, fieldType)
    {
    }

    /// <summary>
    /// Size defaults to 0 here, and isSigned to false; the other shorter overloads default the type
    /// to Integer and isSigned to false.
    /// </summary>
    public RecordFieldAttribute(int fieldIndex, TFieldType fieldType)
        : this(fieldIndex, 0, false, fieldType)
    {
    }

    public RecordFieldAttribute(int fieldIndex, int fieldSize)
        : this(fieldIndex, fieldSize, false)
    {
    }

    public int CompareTo(object obj)
    {
        FieldComparer comparer = new FieldComparer();
        // An argument that is not a RecordFieldAttribute, including null, reaches the comparer as
        // null.
        RecordFieldAttribute other = obj as RecordFieldAttribute;
        return comparer.Compare(this, other);
    }
}
