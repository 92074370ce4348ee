/*
 * Turns text values read from workbook XML into library enums, range addresses, colors and fills
 * for conditional and validation formatting. The filter, validation and comparison parsers share
 * one pattern: the first call builds a string-to-index dictionary and stores it in
 * StringIndexTables, later calls reuse it, and a switch turns the index into an enum value.
 * Unknown text throws ArgumentOutOfRangeException rather than falling back to a default.
 * ReadElementText moves an XmlReader past the whole element it reads, so callers continue from the
 * next sibling. ApplyFill writes either a gradient or a solid fill onto a CellFormat3.
 */
#region References
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
#endregion

#region WorkbookXmlReader
internal partial class WorkbookXmlReader
{
	#region Convert AlertStyle
	private AlertStyleType GetAlertStyle(string sAlertStyle)
	{
		// Null or empty input throws ArgumentNullException before any comparison.
		if(sAlertStyle == null || sAlertStyle == string.Empty)
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 9));

		// Three strings are compared in turn and the first match picks Warning, Info or Stop; no
		// match ends in ArgumentOutOfRangeException.
		if(sAlertStyle == RecordTableEnumerator.GetString("", 9))
			return AlertStyleType.Warning;
		if(sAlertStyle == RecordTableEnumerator.GetString("", 9))
			return AlertStyleType.Info;
		if(sAlertStyle == RecordTableEnumerator.GetString("", 9))
			return AlertStyleType.Stop;

		throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 9));
	}
	#endregion

	#region Get Address
	/// <summary>
	/// Parses space separated range addresses to TAddr values.
	/// </summary>
	/// <param name="sAddresses"></param>
	/// <returns></returns>
	private TAddr[] ParseAddresses(string sAddresses)
	{
		if(sAddresses == null || sAddresses == string.Empty)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 4));
		}

		// Splitting on a single space keeps empty entries, so a doubled, leading or trailing space
		// hands an empty string to ParseAddress, which throws ArgumentNullException.
		string[] saFirstAddress = sAddresses.Split(' ');
		List<TAddr> list = new List<TAddr>();
		
		for(int i = 0; i < saFirstAddress.Length; i++)
		{
			string sAddress = saFirstAddress[i];
			// The result keeps input order, one TAddr per space-separated entry.
			list.Add(ParseAddress(sAddress));
		}

		return list.ToArray();
	}

	private TAddr ParseAddress(string sAddress)
	{
		if(sAddress == null || sAddress == string.Empty)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 3));
		}

		string sColumn = string.Empty, sRow = string.Empty, sLastColumn = string.Empty, sLastRow = string.Empty;
		// A single cell is tried first, then a range; text matching neither yields a
		// default-constructed TAddr instead of an exception.
		if (FormulaUtil.IsCell(sAddress, false, out sRow, out sColumn))
		{
			// Row text is one-based and becomes zero-based, e.g. "5" gives 4; the cell's TAddr
			// repeats the same row and column as first and last.
			int Row = Convert.ToInt32(sRow) - 1, col = DECN.ColumnToInt(sColumn);
			return new TAddr(Row, col, Row, col);
		}
		else if (this.formulaUtil.ParseRange(sAddress, false, out sRow, out sColumn, out sLastRow, out sLastColumn))
		{
			// In the range branch both rows and both columns have 1 subtracted from the parsed
			// values, so row text "3" to "7" becomes rows 2 to 6.
			int firstRow = Convert.ToInt32(sRow) - 1;
			int firstCol = DECN.ColumnToInt(sColumn) - 1;
			int lastRow = Convert.ToInt32(sLastRow) - 1;
			int lastCol = DECN.ColumnToInt(sLastColumn) - 1;
			return new TAddr(firstRow,firstCol, lastRow, lastCol);
		}

		TAddr addr = new TAddr();
		return addr;
	}
	#endregion

	#region Convert FilterConditionType
	private FilterConditionType ParseFilterCondition(string fCondition)
	{
		// Null throws ArgumentOutOfRangeException here, not ArgumentNullException; an empty string
		// is not rejected and goes on to the lookup.
		if(fCondition == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 6));

		// The table is built once and kept in the shared StringIndexTables, so later calls reuse
		// it; its six keys map to indices 0 to 5 in the order the switch below expects.
		if(StringIndexTables.StringIndexTable45 == null)
		{
            Dictionary<string, int> d = new Dictionary<string, int>(6);
            d.Add(RecordTableEnumerator.GetString("", 6), 0);
            d.Add(RecordTableEnumerator.GetString("", 6), 1);
            d.Add(RecordTableEnumerator.GetString("", 6), 2);
            d.Add(RecordTableEnumerator.GetString("", 6), 3);
            d.Add(RecordTableEnumerator.GetString("", 6), 4);
            d.Add(RecordTableEnumerator.GetString("", 6), 5);
            StringIndexTables.StringIndexTable45 = d;
		}

        int v;
		// Text not among the table's keys throws instead of returning a default condition.
		if(!StringIndexTables.StringIndexTable45.TryGetValue(fCondition, out v))
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 6));

		switch (v)
		{
		    case 0:
		        return FilterConditionType.Equal;
		    case 1:
		        return FilterConditionType.Greater;
		    case 2:
		        return FilterConditionType.GreaterOrEqual;
		    case 3:
		        return FilterConditionType.Less;
		    case 4:
		        return FilterConditionType.LessOrEqual;
		    case 5:
		        return FilterConditionType.NotEqual;
		    default:
		        throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 6));
		}
	}
	#endregion

	#region Convert conditional operators

	/// <summary>
	/// Gets validation comparison operator
	/// </summary>
	/// <param name="sOperator"></param>
	/// <returns></returns>
	private ValidationComparisonOperator ParseValidationOperator(
	    string sOperator)
	{
	    if (sOperator == null || sOperator == string.Empty)
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 3));

		// Same lazily built table pattern with eight keys; the index order must match the switch
		// cases below.
		if (StringIndexTables.StringIndexTable44 == null)
		{
            Dictionary<string, int> dict = new Dictionary<string, int>(8);
            dict.Add(RecordTableEnumerator.GetString("", 3), 0);
            dict.Add(RecordTableEnumerator.GetString("", 3), 1);
            dict.Add(RecordTableEnumerator.GetString("", 3), 2);
            dict.Add(RecordTableEnumerator.GetString("", 3), 3);
            dict.Add(RecordTableEnumerator.GetString("", 3), 4);
            dict.Add(RecordTableEnumerator.GetString("", 3), 5);
            dict.Add(RecordTableEnumerator.GetString("", 3), 6);
            dict.Add(RecordTableEnumerator.GetString("", 3), 7);
            StringIndexTables.StringIndexTable44 = dict;
		}

        int v;
		if(!StringIndexTables.StringIndexTable44.TryGetValue(sOperator, out v))
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 3));

		switch (v)
		{
		    case 0:
		        return ValidationComparisonOperator.Between;
		    case 1:
		        return ValidationComparisonOperator.Equal;
		    case 2:
		        return ValidationComparisonOperator.Greater;
		    case 3:
		        return ValidationComparisonOperator.GreaterOrEqual;
		    case 4:
		        return ValidationComparisonOperator.Less;
		    case 5:
		        return ValidationComparisonOperator.LessOrEqual;
		    case 6:
		        return ValidationComparisonOperator.NotBetween;
		    case 7:
		        return ValidationComparisonOperator.NotEqual;
		    default:
		        throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 3));
		}
	}
	#endregion

	#region Convert conditional formats

	/// <summary>
	/// Gets conditional format type
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
    private ConditionalFormatType ParseConditionalFormatType(string type, out bool bCellIs)
    {
        // The flag starts true so every named case reports it; an unmatched type, including null,
        // which a string switch sends to default, clears it while still returning CellValue, so
        // callers must check the flag to tell "cellIs" from an unknown type.
        bCellIs = true;
        switch (type)
        {
            case "cellIs":
                return ConditionalFormatType.CellValue;
            case "colorScale":
                return ConditionalFormatType.ColorScale;
            case "dataBar":
                return ConditionalFormatType.DataBar;
            case "iconSet":
                return ConditionalFormatType.IconSet;
            case "expression":
                return ConditionalFormatType.Formula;
            default:
                bCellIs = false;
                return ConditionalFormatType.CellValue;
        }
    }

	/// <summary>
	/// Gets comparison operator type
	/// </summary>
	/// <param name="op"></param>
	/// <param name="field2Used"></param>
	/// <returns></returns>
    private ComparisonOperatorType ParseComparisonOperator(string op, out bool field2Used)
    {
        // Starts true; only indices 9 to 11 below clear it.
        field2Used = true;
        if (op == null)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 3));

        // Twelve keys are stored, indices 0 to 11, with the switch relying on this exact order.
        if (StringIndexTables.StringIndexTable46 == null)
        {
            Dictionary<string, int> dict = new Dictionary<string, int>(12);
            dict.Add(RecordTableEnumerator.GetString("", 3), 0);
            dict.Add(RecordTableEnumerator.GetString("", 3), 1);
            dict.Add(RecordTableEnumerator.GetString("", 3), 2);
            dict.Add(RecordTableEnumerator.GetString("", 3), 3);
            dict.Add(RecordTableEnumerator.GetString("", 3), 4);
            dict.Add(RecordTableEnumerator.GetString("", 3), 5);
            dict.Add(RecordTableEnumerator.GetString("", 3), 6);
            dict.Add(RecordTableEnumerator.GetString("", 3), 7);
            dict.Add(RecordTableEnumerator.GetString("", 3), 8);
            dict.Add(RecordTableEnumerator.GetString("", 3), 9);
            dict.Add(RecordTableEnumerator.GetString("", 3), 10);
            dict.Add(RecordTableEnumerator.GetString("", 3), 11);
            StringIndexTables.StringIndexTable46 = dict;
        }

        int v;
        if (!StringIndexTables.StringIndexTable46.TryGetValue(op, out v))
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 3));

        switch (v)
        {
            case 0:
                return ComparisonOperatorType.Between;
            case 1:
                return ComparisonOperatorType.Equal;
            case 2:
                return ComparisonOperatorType.Greater;
            case 3:
                return ComparisonOperatorType.GreaterOrEqual;
            case 4:
                return ComparisonOperatorType.Less;
            case 5:
                return ComparisonOperatorType.LessOrEqual;
            case 6:
                return ComparisonOperatorType.None;
            case 7:
                return ComparisonOperatorType.NotBetween;
            case 8:
                return ComparisonOperatorType.NotEqual;
            case 9:
            // Three keys share this result: Between with field2Used false; index 6 alone yields
            // None.
            case 10:
            case 11:
                field2Used = false;
                return ComparisonOperatorType.Between;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 3));
        }
    }
	#endregion

	#region Read Element Text
	private string ReadElementText(XmlReader reader)
	{
		// A self-closing element has no content; Read steps past it so the reader is left after
		// the element.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return string.Empty;
		}

		// Otherwise Read moves to the first child; an immediate EndElement means an element with
		// an empty body.
		reader.Read();
		string text;
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			text = string.Empty;
		}
		else
		{
			// Only the first child's Value is taken; Skip moves past that node and the Skip below
			// moves past the end tag, so every path leaves the reader after the whole element.
			text = reader.Value;
			reader.Skip();
		}

		reader.Skip();
		return text;
	}
	#endregion

	#region Parse CF Values
    internal Color AdjustColor(Color clr, double dPercent)
    {
        // Each channel, alpha included, is multiplied and truncated by the byte cast: R of 200 at
        // 0.5 gives 100, at 0.25 gives 50.
        byte a = (byte)(clr.A * dPercent);
        byte r = (byte)(clr.R * dPercent);
        byte g = (byte)(clr.G * dPercent);
        byte b = (byte)(clr.B * dPercent);

        return Color.FromArgb(a, r, g, b);
    }
	#endregion

	#region Convert String Formula
	private string UnescapeText(string strFormula)
	{
		// The five replacements run in order, each on the previous output, so text produced by one
		// can be matched by a later one; a null argument throws NullReferenceException.
		strFormula = strFormula.Replace(RecordTableEnumerator.GetString("", 4), RecordTableEnumerator.GetString("", 4));
		strFormula = strFormula.Replace(RecordTableEnumerator.GetString("", 4), RecordTableEnumerator.GetString("", 4));
		strFormula = strFormula.Replace(RecordTableEnumerator.GetString("", 4), RecordTableEnumerator.GetString("", 4));
		strFormula = strFormula.Replace(RecordTableEnumerator.GetString("", 4), RecordTableEnumerator.GetString("", 4));
		strFormula = strFormula.Replace(RecordTableEnumerator.GetString("", 4), RecordTableEnumerator.GetString("", 4));
		return strFormula;
	}
	#endregion

	#region Parse CF Data
	public static void ApplyFill(XlsFill xlsFill, CellFormat3 nStyle)
	{
		// A gradient installs a shape fill, copies style and variant, maps the pattern color to
		// the back color and OColor to the fore color, sets the XF fill pattern to 4000, and
		// returns early so UseFill and FillPattern are left as they were.
		if (xlsFill.FillType == ShapeFillType.Gradient)
		{
			nStyle.AddIGradientSupport(new XlsShapeFill((ApplicationImplementation)nStyle.AppImplementation, nStyle, ShapeFillType.Gradient));
			IGradient gradient = nStyle.GetIGradientSupport();
			gradient.GradientStyle = xlsFill.GradientStyle;
			gradient.GradientVariant = xlsFill.GradientVariant;
			gradient.BackColorObject.SetColor(xlsFill.PatternColorObject, true);
			gradient.ForeColorObject.SetColor(xlsFill.OColor, true);
			nStyle.XFRecord.SetFillPattern(4000);
			return;
		}

		// Non-gradient fills turn on UseFill and copy the same two colors as fore and back, plus
		// the pattern.
		nStyle.UseFill = true;
		nStyle.ForeColor.SetColor(xlsFill.OColor, true);
		nStyle.BackColor.SetColor(xlsFill.PatternColorObject, true);
		nStyle.FillPattern = xlsFill.Pattern;
	}
	#endregion

	/// <summary>
	/// Takes a reader, an attribute name, a flag, a default and the current protection, and returns
	/// a SheetProtectionType.
	/// </summary>
	private delegate SheetProtectionType FlagReader(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection);
}
#endregion
