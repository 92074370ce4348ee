using System;
using MellaRio.Core.Parser.Biff_Records;

// The record classes mark where a field lies in a record's data under several names (FieldLayout,
// BiffField, FieldPosition, Field); each is RecordFieldAttribute, the fullest of them, under another name.

internal sealed class FieldLayoutAttribute : RecordFieldAttribute
{
	public FieldLayoutAttribute(int fieldIndex, int fieldSize) : base(fieldIndex, fieldSize) { }
	public FieldLayoutAttribute(int fieldIndex, int fieldSize, bool isSigned) : base(fieldIndex, fieldSize, isSigned) { }
	public FieldLayoutAttribute(int fieldIndex, TFieldType fieldType) : base(fieldIndex, fieldType) { }
	public FieldLayoutAttribute(int fieldIndex, int fieldSize, TFieldType fieldType) : base(fieldIndex, fieldSize, fieldType) { }
}

internal sealed class BiffFieldAttribute : RecordFieldAttribute
{
	public BiffFieldAttribute(int fieldIndex, int fieldSize) : base(fieldIndex, fieldSize) { }
	public BiffFieldAttribute(int fieldIndex, int fieldSize, bool isSigned) : base(fieldIndex, fieldSize, isSigned) { }
	public BiffFieldAttribute(int fieldIndex, TFieldType fieldType) : base(fieldIndex, fieldType) { }
	public BiffFieldAttribute(int fieldIndex, int fieldSize, TFieldType fieldType) : base(fieldIndex, fieldSize, fieldType) { }
}

internal sealed class FieldPositionAttribute : RecordFieldAttribute
{
	public FieldPositionAttribute(int fieldIndex, int fieldSize) : base(fieldIndex, fieldSize) { }
	public FieldPositionAttribute(int fieldIndex, int fieldSize, bool isSigned) : base(fieldIndex, fieldSize, isSigned) { }
	public FieldPositionAttribute(int fieldIndex, TFieldType fieldType) : base(fieldIndex, fieldType) { }
	public FieldPositionAttribute(int fieldIndex, int fieldSize, TFieldType fieldType) : base(fieldIndex, fieldSize, fieldType) { }
}

internal sealed class FieldAttribute : RecordFieldAttribute
{
	public FieldAttribute(int fieldIndex, int fieldSize) : base(fieldIndex, fieldSize) { }
	public FieldAttribute(int fieldIndex, int fieldSize, bool isSigned) : base(fieldIndex, fieldSize, isSigned) { }
	public FieldAttribute(int fieldIndex, TFieldType fieldType) : base(fieldIndex, fieldType) { }
	public FieldAttribute(int fieldIndex, int fieldSize, TFieldType fieldType) : base(fieldIndex, fieldSize, fieldType) { }
}
