/*
 * Wraps a value with its index and name and classifies it once, in the constructor, into a
 * StepKind that FormattedValue later uses to choose its text.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;

internal class TypedValue
{
	internal object Value;

	internal int Index;

	internal bool IsValid = true;

	internal string Name;

	internal bool IsNull;

	internal bool IsDefault;

	internal StepKind ValueKind;

	internal TypedValue()
	{
	}

	internal TypedValue(object value, int index, string name)
	{
		Value = value;
		Index = index;
		Name = name;
		// Null and empty strings both count as Empty with IsNull set; Int32 and Double become
		// Number, and other type codes such as Int64 or Decimal leave ValueKind at its default.
		if (value == null)
		{
			ValueKind = StepKind.Empty;
			IsNull = true;
			return;
		}
		if (value is string && string.IsNullOrEmpty(value as string))
		{
			ValueKind = StepKind.Empty;
			IsNull = true;
			return;
		}
		IsNull = false;
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.Boolean:
			ValueKind = StepKind.Boolean;
			break;
		case TypeCode.Int32:
		case TypeCode.Double:
			ValueKind = StepKind.Number;
			break;
		case TypeCode.DateTime:
			ValueKind = StepKind.DateTime;
			break;
		case TypeCode.String:
			ValueKind = StepKind.String;
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string TextValue()
	{
		if (Value == null)
		{
			return "";
		}
		return Value.ToString();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string FormattedValue()
	{
		string result = RecordTableEnumerator.b("", 13);
		if (Value == null)
		{
			return RecordTableEnumerator.b("", 13);
		}
		// Boolean picks between two results of RecordTableEnumerator.b by its value; String and
		// other kinds keep the initial result.
		switch (ValueKind)
		{
		case StepKind.Boolean:
			if ((bool)Value)
			{
				return RecordTableEnumerator.b("", 13);
			}
			result = RecordTableEnumerator.b("", 13);
			break;
		case StepKind.Number:
			result = Value.ToString();
			break;
		case StepKind.DateTime:
			result = Value.ToString();
			break;
		}
		return result;
	}
}
