/*
 * Formats a value into a FormatResult, optionally by a given TypeCode; also exposes mode, options
 * and Configure.
 */
using System;
using System.Runtime.CompilerServices;

internal interface IRecordFormatter
{
	FormatResult FormatRecord(FormatArgs args, object value);

	FormatResult FormatRecordAs(FormatArgs args, TypeCode typeCode, object value);

	[SpecialName]
	FormatPartKind GetMode();

	[SpecialName]
	Container GetOptions();

	void Configure(FormatSettings2 settings);
}
