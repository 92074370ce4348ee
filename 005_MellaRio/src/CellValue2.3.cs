/*
 * Wraps one cell value with an index and label. The constructor classifies the value once by its
 * runtime type, setting a kind and a blank flag that GetText and GetDisplayText later read.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using System;

internal partial class CellValue2
{
	internal object value;

	internal int index;

	internal string label;

	internal bool IsVisible = true;

	internal bool IsBlank;

	internal bool IsError;

	internal ValueKind6 kind;

	internal CellValue2()
	{
	}

	internal CellValue2(object _val, int _len, string _fmt)
	{
		this.value = _val;
		this.index = _len;
		this.label = _fmt;
		// Null and the empty string both end as Null kind with IsBlank set.
		if (_val == null)
		{
			this.kind = ValueKind6.Null;
			this.IsBlank = true;
			return;
		}
		TypeCode typeCode = Type.GetTypeCode(_val.GetType());
		switch (typeCode)
		{
		case TypeCode.DateTime:
		{
			this.kind = ValueKind6.Date;
			return;
		}
		case TypeCode.Boolean:
		{
			this.kind = ValueKind6.Boolean;
			return;
		}
		// Only Int32 and Double count as numbers. Other numeric types, such as Int64 or Decimal,
		// hit the default branch and keep the default kind with IsBlank false.
		case TypeCode.Int32:
		case TypeCode.Double:
		{
			this.kind = ValueKind6.Number;
			return;
		}
		default:
		{
			if (typeCode != TypeCode.String)
			{
				return;
			}
			if (!string.IsNullOrEmpty(_val as string))
			{
				this.IsBlank = false;
				this.kind = ValueKind6.String;
				return;
			}
			this.kind = ValueKind6.Null;
			this.IsBlank = true;
			return;
		}
		}
	}

	internal string GetText()
	{
		if (this.value == null)
		{
			return "";
		}
		return this.value.ToString();
	}

	internal string GetDisplayText()
	{
		string text = RecordTableEnumerator.b("⤘", 14);
		if (this.value == null)
		{
			return RecordTableEnumerator.b("⤘", 14);
		}
		// A true value maps to its own encoded string, while false returns the same string as
		// null.
		if (this.kind == ValueKind6.Boolean)
		{
			if ((bool)this.value)
			{
				return RecordTableEnumerator.b("⠘", 14);
			}
			return RecordTableEnumerator.b("⤘", 14);
		}
		if (this.kind == ValueKind6.Date)
		{
			text = this.value.ToString();
		}
		else if (this.kind == ValueKind6.Number)
		{
			text = this.value.ToString();
		}
		// String kind falls through to the initial encoded text, not to the value itself.
		return text;
	}
}
