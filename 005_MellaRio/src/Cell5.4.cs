/*
 * Classifies a cell's stored value and turns it into display, plain or width-fitted text, or into
 * a scaled number, by resolving a CellFormat14 through the workbook's zqv() format collection.
 * Most paths start from UnwrappedValue, which looks through a CellData3 wrapper to its afzt field
 * and replaces an ErrorValue with its akcy text. A format is chosen by the style's apce() pattern
 * string when that is non-empty, otherwise by its numeric apcb() id. Each caller then reads the
 * resulting FormatResult2 in its own way, so changing the format selection affects every text
 * method at once.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class Cell5
{
	/// <summary>
	/// Null is Blank, Int32 and Double become DateTime when the style's apch() is true, strings
	/// become RichText when TextHelper.yha accepts them, ErrorValue maps to Text, CellData3 to
	/// Formula, and any other type falls back to Blank.
	/// </summary>
	[SpecialName]
	internal CellKind6 GetValueKind()
	{
		if (Value == null)
		{
			return CellKind6.Blank;
		}
		// ErrorValue and CellData3 have codes outside this switch, so they reach the type checks
		// after it.
		TypeCode typeCode = Type.GetTypeCode(Value.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			return CellKind6.Boolean;
		case TypeCode.Int32:
			if (!BuildFormula().apch())
			{
				return CellKind6.Integer;
			}
			return CellKind6.DateTime;
		case TypeCode.Double:
			if (!BuildFormula().apch())
			{
				return CellKind6.Number;
			}
			return CellKind6.DateTime;
		case TypeCode.DateTime:
			return CellKind6.DateTime;
		case TypeCode.String:
			if (!TextHelper.yha((string)Value))
			{
				return CellKind6.Text;
			}
			return CellKind6.RichText;
		}
		if (Value is ErrorValue)
		{
			return CellKind6.Text;
		}
		if (Value is CellData3)
		{
			return CellKind6.Formula;
		}
		return CellKind6.Blank;
	}

	/// <summary>
	/// A CellData3 wrapping an ErrorValue is not unwrapped here, so it yields -1 like a null or
	/// ordinary value.
	/// </summary>
	[SpecialName]
	internal int GetErrorIndex()
	{
		if (Value is ErrorValue)
		{
			return ((ErrorValue)Value).akda;
		}
		return -1;
	}

	[SpecialName]
	public string Address()
	{
		return AddressParser.avfc(this.Row, (int)this.Column);
	}

	/// <summary>
	/// Only a CellData3 whose afzt is a string accepted by TextHelper.yha returns true; a null or
	/// non-string afzt returns false.
	/// </summary>
	[SpecialName]
	public bool HasText()
	{
		if (!this.HasContent())
		{
			return false;
		}
		// If Value is not a CellData3 at this point, this cast throws InvalidCastException.
		CellData3 data = (CellData3)Value;
		object obj = data.afzt;
		if (obj == null)
		{
			return false;
		}
		if (!(obj is string))
		{
			return false;
		}
		return TextHelper.yha((string)obj);
	}

	[SpecialName]
	public string DisplayText()
	{
		if (Value == null)
		{
			return "";
		}
		object obj = UnwrappedValue();
		if (obj == null)
		{
			return "";
		}
		if (obj is string)
		{
			return (string)obj;
		}
		CellStyle4 style = BuildFormula();
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		CellFormat14 format = null;
		// Same choice as ResolveFormat: a non-empty apce() pattern goes to oha, otherwise the
		// apcb() id goes to ohb.
		if (style.apce() == null || style.apce() == "")
		{
			format = Workbook().lmv().afmz().zqv().ohb(style.apcb());
		}
		else
		{
			format = Workbook().lmv().afmz().zqv().oha(style.apce(), true);
		}
		FormatResult2 result = format.__n5feceb66ffc86f38d952786c(Workbook().lmv().afmz().zqv()
			.ohk(), typeCode, obj);
		// When afvk() is true the formatted text is discarded and a fixed string from
		// RecordTableEnumerator.b is returned.
		if (result.afvk())
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
		}
		int count = result.afvn();
		if (count > 0)
		{
			// Walks from the last index down and uses only the first index for which afvn(index)
			// is true.
			for (int index = count - 1; index > -1; index--)
			{
				if (!result.afvn(index))
				{
					continue;
				}
				char[] array = result.afvi();
				// With no buffer, the inserted character alone is the result.
				if (array == null)
				{
					char c = result.afvq(index);
					return c.ToString();
				}
				// Inserts afvq(index) into the afvi() buffer at offset afvi(index), shifting the
				// tail right; e.g. buffer "12.5", position 2 and char 'x' give "12x.5".
				char[] array2 = new char[array.Length + 1];
				int position = result.afvi(index);
				Array.Copy(array, array2, position);
				array2[position] = result.afvq(index);
				Array.Copy(array, position, array2, position + 1, array.Length - position);
				return new string(array2);
			}
		}
		// Reached when count is 0 or no index qualifies.
		return result.afvm();
	}

	/// <summary>
	/// A null style falls back to BuildFormula(), so callers can pass null for the cell's own
	/// style.
	/// </summary>
	internal CellFormat14 ResolveFormat(CellStyle4 style)
	{
		CellStyle4 obj = style;
		if (obj == null)
		{
			obj = BuildFormula();
		}
		if (obj.apce() == null || obj.apce() == "")
		{
			return Workbook().lmv().afmz().zqv().ohb(obj.apcb());
		}
		return Workbook().lmv().afmz().zqv().oha(obj.apce(), true);
	}

	internal CellFormat14 DefaultFormat()
	{
		return this.ResolveFormat(null);
	}

	/// <summary>
	/// A null unwrapped value returns an empty FormatResult2 without resolving any format.
	/// </summary>
	internal FormatResult2 Evaluate(ValueContext context, CellStyle4 style)
	{
		object obj = UnwrappedValue();
		if (obj == null)
		{
			return new FormatResult2();
		}
		CellFormat14 format = this.ResolveFormat(style);
		return format.__n5feceb66ffc86f38d952786c(context, obj);
	}

	internal FormatResult2 EvaluateDefault(ValueContext context)
	{
		return this.Evaluate(context, null);
	}

	/// <summary>
	/// Int32 is widened to double and DateTime is converted to a double by AddressParser.avfc with
	/// the workbook's zpp() setting before scaling; other types, such as strings, are returned
	/// unchanged.
	/// </summary>
	internal object ConvertedValue()
	{
		object obj = this.UnwrappedValue();
		if (obj == null)
		{
			return null;
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Int32:
			return this.ScaleByFormat((double)(int)obj);
		case TypeCode.Double:
			return this.ScaleByFormat((double)obj);
		case TypeCode.DateTime:
			return this.ScaleByFormat(AddressParser.avfc((DateTime)obj, this.Workbook().lmv().afmz().zpp()));
		default:
			return obj;
		}
	}

	/// <summary>
	/// Unlike ResolveFormat, an empty pattern with apcb() of 0 does no lookup and returns the value
	/// unscaled.
	/// </summary>
	private double ScaleByFormat(double value)
	{
		CellStyle4 obj = BuildFormula();
		if (obj.apce() != null && obj.apce() != "")
		{
			return this.ApplyScale(Workbook().lmv().afmz().zqv().oha(obj.apce(), true), value);
		}
		if (obj.apcb() != 0)
		{
			return this.ApplyScale(Workbook().lmv().afmz().zqv().ohb(obj.apcb()), value);
		}
		return value;
	}

	private double ApplyScale(CellFormat14 format, double value)
	{
		// Only Number, Percent and Scientific formats (through FormatSection.jxu) and Mapped
		// formats (through ValueMapper) change the value; every other kind passes it through.
		switch (format.GetValueType())
		{
		default:
			return value;
		case ValueKind2.Number:
		case ValueKind2.Percent:
		case ValueKind2.Scientific:
			return ((FormatSection)format).jxu(value);
		case ValueKind2.Mapped:
			return ((ValueMapper)(object)format).__n5feceb66ffc86f38d952786c(value);
		}
	}

	/// <summary>
	/// The column's agqd value picks the SpacingRule: up to 11 it is used with true, above 11 it is
	/// clamped to 11 with false; e.g. 8 gives SpacingRule(8, true), 20 gives SpacingRule(11,
	/// false).
	/// </summary>
	internal string ToPlainText()
	{
		object obj = this.UnwrappedValue();
		if (obj == null)
		{
			return "";
		}
		ValueContext context = new ValueContext();
		int spacing = (int)this.workbook.agqd((int)this.Column);
		if (spacing <= 11)
		{
			context.aoro((INameLookup)new SpacingRule(spacing, true));
		}
		else
		{
			context.aoro((INameLookup)new SpacingRule(11, false));
		}
		FormatResult2 result = null;
		// Doubles and ints use the ohl() parser with this spacing context and an explicit
		// TypeCode; any other value uses DefaultFormat with the ohk() context, so the spacing rule
		// applies only to numbers.
		if (obj is double)
		{
			result = ((TokenParserBase)Workbook().lmv().afmz().zqv().ohl()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, obj);
		}
		else if (obj is int)
		{
			result = ((TokenParserBase)Workbook().lmv().afmz().zqv().ohl()).__n5feceb66ffc86f38d952786c(context, TypeCode.Int32, obj);
		}
		else
		{
			result = this.DefaultFormat().__n5feceb66ffc86f38d952786c(Workbook().lmv().afmz().zqv().ohk(), obj);
		}
		return result.afvn(1, false);
	}

	/// <summary>
	/// When afvk() is true, digits above 1 still go through afvn(digits, padded) and smaller counts
	/// get a fixed string; otherwise a non-negative count uses afvn and a negative one returns
	/// afvm().
	/// </summary>
	internal string FormatNumber(int digits, bool padded)
	{
		object obj = this.UnwrappedValue();
		if (obj == null)
		{
			return "";
		}
		FormatVisitor visitor = Workbook().lmv().afmz().zqv();
		FormatResult2 result = DefaultFormat().__n5feceb66ffc86f38d952786c(visitor.ohk(), obj);
		if (result.afvk())
		{
			if (digits > 1)
			{
				return result.afvn(digits, padded);
			}
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
		if (digits >= 0)
		{
			return result.afvn(digits, padded);
		}
		return result.afvm();
	}

	[SpecialName]
	internal object UnwrappedValue()
	{
		object obj = this.Value;
		if (obj is CellData3)
		{
			obj = ((CellData3)obj).afzt;
		}
		if (obj is ErrorValue)
		{
			return ((ErrorValue)obj).akcy;
		}
		return obj;
	}

	/// <summary>
	/// One PatternRule bound to this cell serves both as the context's lookup and as the width
	/// measurer below.
	/// </summary>
	[SpecialName]
	public string RenderPattern()
	{
		object obj = this.UnwrappedValue();
		if (obj == null)
		{
			return "";
		}
		Workbook().lmv().afmz().zqv();
		ValueContext context = new ValueContext();
		PatternRule rule = new PatternRule(this);
		context.aoro((INameLookup)rule);
		FormatResult2 result = this.DefaultFormat().__n5feceb66ffc86f38d952786c(context, obj);
		if (!result.afvk())
		{
			// The first index, counting down, that passes afvn(index) and gets a positive width
			// from the rule decides the rendering; if none does, width 0 is used.
			for (int index = result.afvn() - 1; index > -1; index--)
			{
				if (!result.afvn(index))
				{
					continue;
				}
				int width = rule.__n5feceb66ffc86f38d952786c(result.afvm(), result.afvq(index));
				if (width > 0)
				{
					return result.afvn(width, true);
				}
			}
			return result.afvn(0, true);
		}
		CellStyle4 style = BuildFormula();
		// When afvk() is true, an apbx() of 90 defers to FormatText; otherwise the rule's count
		// for '#' gives that many '#' characters, or empty below 1.
		if (style != null && style.apbx() == 90)
		{
			return this.FormatText();
		}
		int count = rule.__n5feceb66ffc86f38d952786c((string)null, '#');
		if (count >= 1)
		{
			return new string('#', count);
		}
		return "";
	}

	/// <summary>
	/// Unlike UnwrappedValue, this returns empty for a CellData3 whose afzt is null before any type
	/// dispatch.
	/// </summary>
	[SpecialName]
	private string FormatText()
	{
		CellStyle4 style = BuildFormula();
		if (Value == null)
		{
			return "";
		}
		object obj = Value;
		if (obj is CellData3)
		{
			obj = ((CellData3)obj).afzt;
			if (obj == null)
			{
				return "";
			}
		}
		if (obj is ErrorValue)
		{
			return ((ErrorValue)obj).akcy;
		}
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		string text = null;
		if (typeCode == TypeCode.Boolean)
		{
			if (!(bool)obj)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
			}
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		}
		if (typeCode == TypeCode.Int32)
		{
			if (!style.apch())
			{
				text = this.FormatValue(style, obj);
				if (text != null)
				{
					return text;
				}
				int number = (int)obj;
				return number.ToString();
			}
			// Date-flagged ints are converted to DateTime only when non-negative; negative ones
			// return a fixed string.
			if ((int)obj >= 0)
			{
				obj = AddressParser.avfc((double)(int)obj, this.workbook.agqe().tby().afmz().zpp());
				// A null from FormatValue means no formatted text, so the default ToString is
				// used.
				text = this.FormatValue(style, obj);
				if (text != null)
				{
					return text;
				}
				return ((DateTime)obj).ToString();
			}
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			if (!style.apch())
			{
				text = this.FormatValue(style, obj);
				if (text != null)
				{
					return text;
				}
				double number = (double)obj;
				return number.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			}
			// Same rule as for ints: a negative date-flagged double gets a fixed string instead of
			// a date.
			if (!((double)obj < 0.0))
			{
				obj = AddressParser.avfc((double)obj, this.workbook.agqe().tby().afmz().zpp());
				text = this.FormatValue(style, obj);
				if (text != null)
				{
					return text;
				}
				return ((DateTime)obj).ToString();
			}
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
		case TypeCode.DateTime:
			text = this.FormatValue(style, obj);
			if (text != null)
			{
				return text;
			}
			return ((DateTime)obj).ToString();
		case TypeCode.String:
		{
			// Strings change only when the pattern has at least four ';' sections: for "a;b;c;d",
			// sections[3] is "d", split by SplitHelper.aeda, and its first part becomes the result
			// after the replacements; fewer sections or an empty first part return the string
			// unchanged.
			if (style.apce() == null || !(style.apce() != ""))
			{
				return (string)obj;
			}
			string pattern = style.apce();
			char[] separator = new char[1] { ';' };
			string[] sections = pattern.Split(separator);
			if (sections.Length < 4)
			{
				return (string)obj;
			}
			CounterSource source = style.apbb().tby().afmz();
			object[] parts = SplitHelper.aeda(sections[3], source.zqw(), source.znu);
			string section = (string)parts[0];
			if (section == null || !(section != ""))
			{
				return (string)obj;
			}
			return section.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), "").Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), "")
				.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), (string)obj);
		}
		default:
			return "";
		}
	}

	/// <summary>
	/// The cast truncates toward zero, so 3.9 gives 3 and -3.9 gives -3; values outside Int32
	/// range, and NaN since both comparisons fail, throw SpreadsheetException with
	/// ErrorCode.Overflow.
	/// </summary>
	[SpecialName]
	public int ToInt32()
	{
		double number = DoubleValue();
		if (number <= 2147483647.0 && number >= -2147483648.0)
		{
			return (int)number;
		}
		throw new SpreadsheetException(ErrorCode.Overflow, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
	}
}
