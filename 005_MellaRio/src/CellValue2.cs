/*
 * Wraps a raw value with a position and a name. The constructor classifies the value's runtime
 * type once into a CellKind6, and the text properties then branch on that stored kind.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellValue2
{

	internal object value;

	internal int index;

	internal string name;

	internal bool isBlank;

	internal bool isCustom;

	internal CellKind6 dataType;

	internal bool isEnabled = true;
	
	internal CellValue2() { }

	internal CellValue2(object data, int position, string text) {
		this.value = data;
		this.index = position;
		this.name = text;
		// A null value or an empty string counts as blank.
		if (data == null || (data is string && string.IsNullOrEmpty(data as string))) {
			this.dataType = CellKind6.Empty;
			this.isBlank = true;
			return;
		}
		this.isBlank = false;
		TypeCode code = Type.GetTypeCode(data.GetType());
		switch (code) {
		case TypeCode.Boolean:
			this.dataType = CellKind6.Logical;
			break;
		// Int32 and Double both map to Double. Any other type code, such as Int64 or Decimal,
		// leaves dataType at its default value and isBlank false.
		case TypeCode.Int32:
		case TypeCode.Double:
			this.dataType = CellKind6.Double;
			break;
		case TypeCode.String:
			this.dataType = CellKind6.String;
			break;
		case TypeCode.DateTime:
			this.dataType = CellKind6.DateTime;
			break;
		}
	}

	internal string Text
	{
		get
		{
			if (this.value == null)
			{
				return "";
			}
			return this.value.ToString();
		}
	}

	internal string DisplayText
	{
		get
		{
			if (this.value == null)
			{
				return RecordTableEnumerator.b("࠷", 14);
			}
			// Only a true Logical value gets its own string. A false Logical breaks out of the
			// switch and shares the final return with null, String and unmatched kinds.
			switch (this.dataType)
			{
				case CellKind6.Logical:
					if ((bool)this.value)
					{
						return RecordTableEnumerator.b("ष", 14);
					}
					break;
				case CellKind6.DateTime:
				case CellKind6.Double:
					return this.value.ToString();
			}
			return RecordTableEnumerator.b("࠷", 14);
		}
	}
}
