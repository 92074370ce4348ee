/*
 * Text and number function helpers that evaluate a RecordNode's child expressions through xgw
 * against the current cell and turn the results into formula values. Null argument values become a
 * default ("" or 0.0), and ErrorValue results are either passed through or produced when input
 * cannot be converted. FormatChineseNumber picks one of three digit-to-text converters by a format
 * code, and two of those cache their regex match evaluator in a field on first use.
 */
using System;
using System.Text.RegularExpressions;

internal partial class FormulaEvaluator4
{
	private object ApplyTextCase(RecordNode node, Cell4 cell, bool toUpper)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object obj = xgw(argument, cell);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		// ToUpper and ToLower use the current culture, so non-ASCII letters follow its casing
		// rules.
		if (toUpper)
		{
			return obj.ToString().ToUpper();
		}
		return obj.ToString().ToLower();
	}

	private object TrimArrayCells(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object obj = xgw(argument, cell);
		if (obj == null)
		{
			return "";
		}
		if (obj is ErrorValue)
		{
			return obj;
		}
		// Array results are trimmed cell by cell on the array CopyJaggedArray returns; null rows
		// and null cells stay as they are, and every other cell becomes a string, so numbers come
		// back as text.
		if (obj is object[][])
		{
			object[][] rows = ArrayHelper2.CopyJaggedArray((object[][])obj);
			for (int i = 0; i < rows.Length; i++)
			{
				object[] row = rows[i];
				if (row == null)
				{
					continue;
				}
				for (int j = 0; j < row.Length; j++)
				{
					object item = row[j];
					if (item != null)
					{
						row[j] = item.ToString().Trim();
					}
				}
			}
			return rows;
		}
		// Scalars go through amjs first, and only a non-error result is cast to string for
		// CollapseSpaces.
		obj = ValueConverter.amjs(obj);
		if (!(obj is ErrorValue))
		{
			return TextByteHelper.CollapseSpaces((string)obj);
		}
		return obj;
	}

	private object ParseNumericArgument(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object obj = xgw(argument, cell);
		if (obj == null)
		{
			return 0.0;
		}
		// Booleans are rejected, and numbers and other non-strings are returned unchanged; only
		// strings are parsed.
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return ErrorValue.Value;
		}
		if (typeCode != TypeCode.String)
		{
			return obj;
		}
		string text = obj.ToString().Replace("\0", (string)null);
		if (text == null || text == "")
		{
			return ErrorValue.Value;
		}
		// bbka handing back a string is treated as a failed parse.
		obj = NameValidator.bbka(text, true);
		if (obj is string)
		{
			return ErrorValue.Value;
		}
		return obj;
	}

	private object ParseFormattedNumber(RecordNode node, Cell4 cell)
	{
		RecordNode argument = (RecordNode)node.Children[0];
		object obj = xgw(argument, cell);
		if (obj == null)
		{
			return 0.0;
		}
		object obj2 = null;
		string text = string.Empty;
		// Only the first character of the optional separator arguments is used, and a missing or
		// empty one falls back to the first character of the current culture's separator.
		if (node.Children.Count >= 2)
		{
			obj2 = xgw((RecordNode)node.Children[1], cell);
			if (obj2 != null)
			{
				text = obj2.ToString();
				if (text.Length > 1)
				{
					text = text[0].ToString();
				}
			}
		}
		if (string.IsNullOrEmpty(text))
		{
			text = CultureHelper3.GetCurrentCulture().NumberFormat.NumberDecimalSeparator[0].ToString();
		}
		object obj3 = null;
		string text2 = string.Empty;
		if (node.Children.Count >= 3)
		{
			obj3 = xgw((RecordNode)node.Children[2], cell);
			if (obj3 != null)
			{
				text2 = obj3.ToString();
				if (text2.Length > 1)
				{
					text2 = text2[0].ToString();
				}
			}
		}
		if (string.IsNullOrEmpty(text2))
		{
			text2 = CultureHelper3.GetCurrentCulture().NumberFormat.NumberGroupSeparator[0].ToString();
		}
		switch (Type.GetTypeCode(obj.GetType()))
		{
		case TypeCode.Empty:
		case TypeCode.Object:
		case TypeCode.DBNull:
		case TypeCode.Boolean:
		case TypeCode.Char:
		case TypeCode.Byte:
		case TypeCode.DateTime:
			return ErrorValue.Value;
		// Byte, Char, DateTime and Boolean inputs give an error, while other numeric types pass
		// through unparsed.
		case TypeCode.String:
			break;
		default:
			return obj;
		}
		string value = obj.ToString().Replace("\0", (string)null);
		// Unlike ParseNumericArgument, an empty string here gives 0.0 rather than an error.
		if (string.IsNullOrEmpty(value))
		{
			return 0.0;
		}
		// More than one decimal separator is an error.
		if (value.IndexOf(text) != value.LastIndexOf(text))
		{
			return ErrorValue.Value;
		}
		// With "." and ",", "1.2,3" has the decimal point at 1 and the last comma at 3, so it
		// returns an error.
		if (value.IndexOf(text) < value.LastIndexOf(text2))
		{
			return ErrorValue.Value;
		}
		// Group separators are dropped before parsing, so "1,234.5" becomes "1234.5".
		value = value.Replace(text2, "");
		int num = 0;
		if (value.EndsWith("\0"))
		{
			int start = value.IndexOf("\0");
			for (int i = start; i < value.Length; i++)
			{
				if (value[i] != '%')
				{
					return ErrorValue.Value;
				}
			}
			num = value.Length - start;
			value = value.Replace("\0", "");
		}
		obj = NameValidator.bbka(value, true);
		if (obj is string)
		{
			return ErrorValue.Value;
		}
		if (!(obj is double))
		{
			return obj;
		}
		if (num > 0)
		{
			return (double)obj / Math.Pow(100.0, num);
		}
		return obj;
	}

	private object FormatChineseNumber(RecordNode node, Cell4 cell)
	{
		string result = "";
		RecordNode argument = (RecordNode)node.Children[0];
		object obj = xgw(argument, cell);
		RecordNode formatArgument = (RecordNode)node.Children[1];
		if (argument == null)
		{
			return "";
		}
		object obj2 = xgw(formatArgument, cell);
		int format = 1;
		// A format that does not parse leaves 0 from TryParse, so no case matches and "" is
		// returned.
		int.TryParse(obj2.ToString(), out format);
		double num = 0.0;
		double.TryParse(obj.ToString(), out num);
		switch (format)
		{
		case 1:
			// The cast truncates toward zero, so 12.7 is converted as 12.
			result = ToChineseGroupedText((long)num);
			break;
		case 2:
			result = ToChineseIntegerText((long)num);
			break;
		case 3:
			result = ToChineseDigits((long)num);
			break;
		}
		return result;
	}

	private string ToChineseIntegerText(long A)
	{
		// Padding to at least twelve digits gives three four-digit chunks for the evaluator, for
		// example 5 becomes "000000000005".
		string num = A.ToString("000000000000");
		string text = Regex.Replace(num, "(\\d+)", "$1");
		string val = text;
		if (integerEvaluator == null)
		{
			integerEvaluator = DecodeTokenFirst;
		}
		return Regex.Replace(val, "\\d{1,4}", integerEvaluator);
	}

	private string ToChineseGroupedText(long A)
	{
		// Padding is to at least three digits and chunks are taken left to right, so 12345 is
		// handed over as "1234" and "5".
		string num = A.ToString("000");
		string text = Regex.Replace(num, "(\\d+)", "$1");
		string val = text;
		if (digitEvaluator == null)
		{
			digitEvaluator = DecodeTokenSecond;
		}
		return Regex.Replace(val, "\\d{1,4}", digitEvaluator);
	}

	private string ToChineseDigits(long A)
	{
		// Each ASCII digit is mapped to a Chinese numeral and other characters such as '-' are
		// kept, so 205 becomes "二○五".
		char[] array = A.ToString().ToCharArray();
		for (int i = 0; i < array.Length; i++)
		{
			switch (array[i])
			{
			default:
				continue;
			case '0':
				array[i] = '○';
				break;
			case '1':
				array[i] = '一';
				break;
			case '2':
				array[i] = '二';
				break;
			case '3':
				array[i] = '三';
				break;
			case '4':
				array[i] = '四';
				break;
			case '5':
				array[i] = '五';
				break;
			case '6':
				array[i] = '六';
				break;
			case '7':
				array[i] = '七';
				break;
			case '8':
				array[i] = '八';
				break;
			case '9':
				array[i] = '九';
				break;
			}
		}
		return new string(array);
	}
}
