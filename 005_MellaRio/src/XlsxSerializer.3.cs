/*
 * Serializes worksheet conditional formatting to XML and maps filter and comparison enums to their
 * names. WriteConditionalFormats writes one wrapper element for a collection and passes each entry
 * to WriteConditionalFormat. That method writes the rule element and its formulas, then hands data
 * bars, icon sets and color scales to their own writers, which all write threshold points through
 * WriteConditionValue. Two counters are passed by reference through the whole chain, so rule
 * numbering continues across every collection written with the same variables.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XlsxSerializer
{
	/// <summary>
	/// Maps each of the six filter comparison kinds to its name; any other enum value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private string GetFilterConditionName(MellaRio.FilterConditionType A_0)
	{
		switch(A_0)
		{
			case MellaRio.FilterConditionType.Less:
				return string.Empty;
			case MellaRio.FilterConditionType.Equal:
				return string.Empty;
			case MellaRio.FilterConditionType.LessOrEqual:
				return string.Empty;
			case MellaRio.FilterConditionType.Greater:
				return string.Empty;
			case MellaRio.FilterConditionType.NotEqual:
				return string.Empty;
			case MellaRio.FilterConditionType.GreaterOrEqual:
				return string.Empty;
			default:
				throw new System.ArgumentOutOfRangeException(string.Empty);
		}
	}

	/// <summary>
	/// Chooses a value for ᜀ from whether ᜃ() and ᜄ() are zero: both zero gives 3, only ᜃ() zero
	/// gives 2, only ᜄ() zero gives 1. When both are nonzero, ᜀ is not called. The result is
	/// whatever ᜆ() returns afterwards.
	/// </summary>
	private ushort GetRecordPosition(RecordStream A_0)
	{
		if(A_0 != null)
		{
			if(A_0.ᜃ() == 0)
			{
				if(A_0.ᜄ() == 0)
				{
					A_0.ᜀ(3);
				}
				else
				{
					A_0.ᜀ(2);
				}
			}
			else if(A_0.ᜄ() == 0)
			{
				A_0.ᜀ(1);
			}
		}
		return A_0.ᜆ();
	}

	/// <summary>
	/// Returns the text form of the condition's value, chosen by its DataType; an unlisted data
	/// type throws.
	/// </summary>
	private string GetFilterValueText(MellaRio.Core.IAutoFilterCondition A_0)
	{
		double num;
		switch(A_0.DataType)
		{
			case MellaRio.FilterDataType.FloatingPoint:
				num = A_0.Double;
				// Uses the default double ToString, with no format or culture given.
				return num.ToString();
			case MellaRio.FilterDataType.String:
				return A_0.String;
			case MellaRio.FilterDataType.Boolean:
				if(A_0.Boolean)
				{
					return string.Empty;
				}
				return string.Empty;
			case MellaRio.FilterDataType.ErrorCode:
				// The error code's integer value is the index into ErrorCodeToName.
				return MellaRio.Core.Spreadsheet.FormulaUtil.ErrorCodeToName[(int)A_0.ErrorCode];
			default:
				throw new System.ArgumentOutOfRangeException(string.Empty);
		}
	}

	/// <summary>
	/// Writes nothing when the collection is empty. A_3 and A_4 are counters owned by the caller;
	/// each nested call advances them, and the caller sees the final values.
	/// </summary>
	private void WriteConditionalFormats(System.Xml.XmlWriter A_0, System.Xml.XmlWriter A_1, MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats A_2, ref int A_3, ref int A_4)
	{
		if(A_0 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		if(A_1 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		if(A_2 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		int count = A_2.Count;
		if(count == 0)
		{
			return;
		}
		A_0.WriteStartElement(string.Empty);
		// Joins all cell ranges of the collection into one attribute value.
		string value = string.Join(string.Empty, A_2.CellsList);
		WriteStringAttributeIfChanged(A_0, string.Empty, value, null);
		for(int i = 0; i < count; i++)
		{
			// An entry that is not a sprἜ becomes null here, and WriteConditionalFormat then
			// throws ArgumentNullException.
			sprἜ conditionalFormat = A_2[i] as sprἜ;
			this.WriteConditionalFormat(A_0, A_1, conditionalFormat, ref A_3, ref A_4);
		}
		A_0.WriteEndElement();
	}

	/// <summary>
	/// A_1 is a second writer that receives the format's font, border or pattern styling. A_3
	/// counts the rules that have such styling, and A_4 counts every rule.
	/// </summary>
	private void WriteConditionalFormat(System.Xml.XmlWriter A_0, System.Xml.XmlWriter A_1, sprἜ A_2, ref int A_3, ref int A_4)
	{
		if(A_0 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		if(A_1 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		if(A_2 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		MellaRio.ConditionalFormatType formatType = A_2.FormatType;
		A_0.WriteStartElement(string.Empty);
		A_0.WriteAttributeString(string.Empty, this.GetFormatTypeName(A_2.FormatType));
		// Writes the styling to A_1 only when at least one of the three parts is present. The
		// current A_3 is written before it is incremented: starting from 0, three styled rules get
		// 0, 1 and 2, and A_3 ends at 3.
		if(A_2.IsFontFormatPresent || A_2.IsBorderFormatPresent || A_2.IsPatternFormatPresent)
		{
			this.WriteConditionalFormat(A_1, A_2, null);
			WriteIntAttribute(A_0, string.Empty, A_3, int.MinValue);
			A_3++;
		}
		// Only cell-value rules carry a comparison operator.
		if(formatType == MellaRio.ConditionalFormatType.CellValue)
		{
			WriteStringAttributeIfChanged(A_0, string.Empty, this.GetOperatorName(A_2.Operator), string.Empty);
		}
		// Every rule gets the next A_4 value, styled or not.
		WriteIntAttribute(A_0, string.Empty, A_4, int.MinValue);
		A_4++;
		// The double cast through object is checked at run time and throws InvalidCastException if
		// the rule is not an XlsConditionalFormat.
		MellaRio.Core.Spreadsheet.XlsConditionalFormat format = (MellaRio.Core.Spreadsheet.XlsConditionalFormat)(object)A_2;
		// Each formula element is written only for a non-null, non-empty formula. The boolean
		// passed to ᜀ is true for the first formula and false for the second.
		if(A_2.FirstFormula != null && A_2.FirstFormula != string.Empty)
		{
			string value = format.ᜀ(this.formulaUtil, true);
			A_0.WriteElementString(string.Empty, value);
		}
		if(A_2.SecondFormula != null && A_2.SecondFormula != string.Empty)
		{
			string value2 = format.ᜀ(this.formulaUtil, false);
			A_0.WriteElementString(string.Empty, value2);
		}
		// Cell-value and formula rules add no nested element.
		switch(formatType)
		{
			case MellaRio.ConditionalFormatType.DataBar:
				this.WriteDataBar(A_0, A_2.DataBar.Wrapped);
				break;
			case MellaRio.ConditionalFormatType.IconSet:
				this.WriteIconSet(A_0, A_2.IconSet.Wrapped);
				break;
			case MellaRio.ConditionalFormatType.ColorScale:
				this.WriteColorScale(A_0, (MellaRio.Core.IColorScale)A_2.ColorScale.Wrapped);
				break;
		}
		A_0.WriteEndElement();
	}

	private void WriteColorScale(System.Xml.XmlWriter A_0, MellaRio.Core.IColorScale A_1)
	{
		if(A_0 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		if(A_1 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		// All condition values are written first, then all colors, in the same index order, so the
		// nth color belongs to the nth criterion.
		A_0.WriteStartElement(string.Empty);
		System.Collections.Generic.IList<MellaRio.Core.IColorConditionValue> criteria = A_1.Criteria;
		for(int i = 0; i < criteria.Count; i++)
		{
			this.WriteConditionValue(A_0, (MellaRio.IConditionValue)criteria[i]);
		}
		for(int j = 0; j < criteria.Count; j++)
		{
			this.WriteRgbColor(A_0, string.Empty, (MellaRio.OColor)criteria[j].FormatColor);
		}
		A_0.WriteEndElement();
	}

	private void WriteIconSet(System.Xml.XmlWriter A_0, MellaRio.Core.IIconSet A_1)
	{
		if(A_0 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		if(A_1 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		A_0.WriteStartElement(string.Empty);
		// The icon set's name is looked up by the integer value of its IconSet enum.
		A_0.WriteAttributeString(string.Empty, ConditionalFormatNames.ᜥ[(int)A_1.IconSet]);
		WriteBoolAttribute(A_0, string.Empty, A_1.PercentileValues, false);
		WriteBoolAttribute(A_0, string.Empty, A_1.IsReverseOrder, false);
		// ShowIconOnly is negated before writing, and true is passed as the default.
		WriteBoolAttribute(A_0, string.Empty, !A_1.ShowIconOnly, true);
		System.Collections.Generic.IList<MellaRio.IConditionValue> iconCriteria = A_1.IconCriteria;
		for(int i = 0; i < iconCriteria.Count; i++)
		{
			this.WriteConditionValue(A_0, iconCriteria[i]);
		}
		A_0.WriteEndElement();
	}

	private void WriteDataBar(System.Xml.XmlWriter A_0, MellaRio.Core.IDataBar A_1)
	{
		if(A_0 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		if(A_1 == null)
		{
			throw new System.ArgumentNullException(string.Empty);
		}
		A_0.WriteStartElement(string.Empty);
		WriteIntAttribute(A_0, string.Empty, A_1.PercentMin, 10);
		WriteIntAttribute(A_0, string.Empty, A_1.PercentMax, 90);
		WriteBoolAttribute(A_0, string.Empty, A_1.ShowValue, true);
		// Writes the minimum point, then the maximum point, then the bar color.
		this.WriteConditionValue(A_0, A_1.MinPoint);
		this.WriteConditionValue(A_0, A_1.MaxPoint);
		this.WriteRgbColor(A_0, string.Empty, (MellaRio.OColor)A_1.BarColor);
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Only the writer is checked; the element's type name is looked up by the integer value of
	/// A_1.Type.
	/// </summary>
	private void WriteConditionValue(System.Xml.XmlWriter A_0, MellaRio.IConditionValue A_1)
	{
		if(A_0 != null)
		{
			A_0.WriteStartElement(string.Empty);
			int num = (int)A_1.Type;
			string value = ConditionalFormatNames.ᜤ[num];
			A_0.WriteAttributeString(string.Empty, value);
			A_0.WriteAttributeString(string.Empty, A_1.Value);
			A_0.WriteEndElement();
			return;
		}
		throw new System.ArgumentNullException(string.Empty);
	}

	/// <summary>
	/// Maps each comparison operator, including None, to its name; any other value throws.
	/// </summary>
	private string GetOperatorName(MellaRio.ComparisonOperatorType A_0)
	{
		switch(A_0)
		{
			case MellaRio.ComparisonOperatorType.None:
				return string.Empty;
			case MellaRio.ComparisonOperatorType.Between:
				return string.Empty;
			case MellaRio.ComparisonOperatorType.NotBetween:
				return string.Empty;
			case MellaRio.ComparisonOperatorType.Equal:
				return string.Empty;
			case MellaRio.ComparisonOperatorType.NotEqual:
				return string.Empty;
			case MellaRio.ComparisonOperatorType.Greater:
				return string.Empty;
			case MellaRio.ComparisonOperatorType.Less:
				return string.Empty;
			case MellaRio.ComparisonOperatorType.GreaterOrEqual:
				return string.Empty;
			case MellaRio.ComparisonOperatorType.LessOrEqual:
				return string.Empty;
			default:
				throw new System.ArgumentOutOfRangeException(string.Empty);
		}
	}

	/// <summary>
	/// Maps the five rule kinds to the type attribute written by WriteConditionalFormat; any other
	/// value throws.
	/// </summary>
	private string GetFormatTypeName(MellaRio.ConditionalFormatType A_0)
	{
		switch(A_0)
		{
			case MellaRio.ConditionalFormatType.CellValue:
				return string.Empty;
			case MellaRio.ConditionalFormatType.Formula:
				return string.Empty;
			case MellaRio.ConditionalFormatType.DataBar:
				return string.Empty;
			case MellaRio.ConditionalFormatType.IconSet:
				return string.Empty;
			case MellaRio.ConditionalFormatType.ColorScale:
				return string.Empty;
			default:
				throw new System.ArgumentOutOfRangeException(string.Empty);
		}
	}
}
