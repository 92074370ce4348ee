/*
 * Writes a value under a descriptor, optionally with an explicit TypeCode, and returns a
 * FormatPart. It can also read a palette.
 */
using System;

internal interface IRecordWriter
{
	FormatPart Write(ValueDescriptor descriptor, object value);

	FormatPart Write(ValueDescriptor descriptor, TypeCode typeCode, object value);

	ValueTag Encoding{get;}

	ColorValueParser Header{get;}

	void Read(ColorPalette2 palette);
}
