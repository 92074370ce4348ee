/*
 * Holds one read value with its position and label, and sorts the value into a cell value type
 * when constructed. GetText and GetDisplayText turn the value into text.
 */
using System;
using System.Runtime.CompilerServices;

internal class ReadResult
{
	internal bool enabled = true;

	internal object value;

	internal int position;

	internal string label;

	internal bool isEmpty;

	internal bool isFlagged;

	internal CellValueType valueType;

	internal ReadResult()
	{
	}

	internal ReadResult(object value, int position, string label)
	{
		this.value = value;
		this.position = position;
		this.label = label;
		// A null value or an empty string counts as blank and marks the result empty.
		if (value == null || (value is string && string.IsNullOrEmpty(value as string)))
		{
			valueType = CellValueType.Blank;
			isEmpty = true;
		}
		else
		{
			isEmpty = false;
			switch (Type.GetTypeCode(value.GetType()))
			{
			case TypeCode.DateTime:
				valueType = CellValueType.DateTime;
				break;
			// Decimal and any type code not listed leave valueType at its default.
			case TypeCode.Decimal:
				break;
			case TypeCode.String:
				valueType = CellValueType.String;
				break;
			case TypeCode.Double:
			case TypeCode.Int32:
				valueType = CellValueType.Number;
				break;
			case TypeCode.Boolean:
				valueType = CellValueType.Boolean;
				break;
			}
		}
	}

	[SpecialName]
	internal string GetText()
	{
		if (value == null)
		{
			return "";
		}
		return value.ToString();
	}

	[SpecialName]
	internal string GetDisplayText()
	{
		// The display text starts as "0". Booleans become "1" or "0", and dates and numbers use
		// ToString. A string such as "abc", or an unclassified value, still gives "0".
		string text = "0";
		if (value == null)
		{
			text = "0";
		}
		else
		{
			if (valueType == CellValueType.Boolean)
			{
				if ((bool)value)
				{
					return "1";
				}
				return "0";
			}
			if (valueType == CellValueType.DateTime)
			{
				text = value.ToString();
			}
			else if (valueType == CellValueType.Number)
			{
				text = value.ToString();
			}
		}
		return text;
	}
}
