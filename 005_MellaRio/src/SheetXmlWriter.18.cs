/*
 * Writes a sheet's data validation rules and its auto filter as XML elements. SerializeValidation
 * writes one element per rule: it turns the type, alert style and comparison operator into text
 * with the three ToString overloads, adds the flags, texts, range list and up to two formula
 * children, then closes the element. Serialize writes the autoFilter element with its range
 * reference, then hands each filter column, and the extra keyed collection when it is present, to
 * other Serialize overloads before closing.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Linq;
using System.Xml;

internal partial class SheetXmlWriter
{
	/// <summary>
	/// Both arguments are checked before anything is written, so a null never leaves a half-opened
	/// element behind.
	/// </summary>
	private void SerializeValidation(XmlWriter writer, XlsValidation validation)
	{
		var dv = validation;
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (dv == null)
			throw new ArgumentNullException("validation");
		writer.WriteStartElement("dataValidation");
		CellDataType allowType = dv.AllowType;
		// Any, Stop and Between are the defaults, so those values add no attribute to the element.
		if (allowType != CellDataType.Any)
			writer.WriteAttributeString("dataValidation", ToString(allowType));
		AlertStyleType alertStyle = dv.AlertStyle;
		if (alertStyle != AlertStyleType.Stop)
			writer.WriteAttributeString("dataValidation", ToString(alertStyle));
		ValidationComparisonOperator compareOperator = dv.CompareOperator;
		if (compareOperator != ValidationComparisonOperator.Between)
			writer.WriteAttributeString("dataValidation", ToString(compareOperator));
		// Each flag is passed with false as its default value.
		SerializeValue(writer, "dataValidation", dv.IgnoreBlank, false);
		SerializeValue(writer, "dataValidation", dv.IsSuppressDropDownArrow, false);
		SerializeValue(writer, "dataValidation", dv.ShowInput, false);
		SerializeValue(writer, "dataValidation", dv.ShowError, false);
		WriteStringAttribute(writer, "dataValidation", dv.ErrorTitle, string.Empty);
		WriteStringAttribute(writer, "dataValidation", dv.ErrorMessage, string.Empty);
		WriteStringAttribute(writer, "dataValidation", dv.InputTitle, string.Empty);
		WriteStringAttribute(writer, "dataValidation", dv.InputMessage, string.Empty);
		// All of the rule's ranges are joined into one string and written as a single attribute.
		string sqref = string.Join("dataValidation", dv.DVRanges);
		WriteStringAttribute(writer, "dataValidation", sqref, null);
		// The true argument selects the first formula and false selects the second; both are
		// resolved through aidp.
		string formula1 = dv.GetFirstSecondFormula(aidp, true);
		string formula2 = dv.GetFirstSecondFormula(aidp, false);
		// A null or empty formula writes no child, so a rule with one formula gets one child
		// element.
		if (formula1 != null && formula1 != string.Empty)
		{
			// Null characters become commas, so the text "1\02\03" is written as "1,2,3".
			formula1 = formula1.Replace('\0', ',');
			writer.WriteElementString("dataValidation", formula1);
		}
		if (formula2 != null && formula2 != string.Empty)
		{
			formula2 = formula2.Replace('\0', ',');
			writer.WriteElementString("dataValidation", formula2);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// User is written as "list" and Formula as "custom"; a value outside the eight cases throws.
	/// </summary>
	private string ToString(CellDataType type)
	{
		switch (type)
		{
			case CellDataType.Any:
				return "none";
			case CellDataType.Integer:
				return "whole";
			case CellDataType.Decimal:
				return "decimal";
			case CellDataType.User:
				return "list";
			case CellDataType.Date:
				return "date";
			case CellDataType.Time:
				return "time";
			case CellDataType.TextLength:
				return "textLength";
			case CellDataType.Formula:
				return "custom";
			default:
				throw new ArgumentOutOfRangeException("type");
		}
	}

	/// <summary>
	/// Info is written as "information"; any other unlisted value throws.
	/// </summary>
	private string ToString(AlertStyleType style)
	{
		switch (style)
		{
			case AlertStyleType.Stop:
				return "stop";
			case AlertStyleType.Warning:
				return "warning";
			case AlertStyleType.Info:
				return "information";
			default:
				throw new ArgumentOutOfRangeException("style");
		}
	}

	/// <summary>
	/// Greater is written as "greaterThan"; a value outside the eight cases throws.
	/// </summary>
	private string ToString(ValidationComparisonOperator op)
	{
		switch (op)
		{
			case ValidationComparisonOperator.Between:
				return "between";
			case ValidationComparisonOperator.NotBetween:
				return "notBetween";
			case ValidationComparisonOperator.Equal:
				return "equal";
			case ValidationComparisonOperator.NotEqual:
				return "notEqual";
			case ValidationComparisonOperator.Greater:
				return "greaterThan";
			case ValidationComparisonOperator.Less:
				return "lessThan";
			case ValidationComparisonOperator.GreaterOrEqual:
				return "greaterThanOrEqual";
			case ValidationComparisonOperator.LessOrEqual:
				return "lessThanOrEqual";
			default:
				throw new ArgumentOutOfRangeException("op");
		}
	}

	public void Serialize(XmlWriter xWriter, IAutoFilters autoFilters)
	{
		// The cast comes before the null check, so a null argument is still cast to null and the
		// method returns at the check below.
		XlsAutoFiltersCollection xlsAutoFiltersCollection = (XlsAutoFiltersCollection)autoFilters;
		if (xWriter == null)
		{
			throw new ArgumentNullException("writer");
		}
		// A null collection, zero filters or a missing range all return before the start tag, so
		// no empty autoFilter element is written.
		if (autoFilters == null)
		{
			return;
		}
		if (autoFilters.Count == 0)
		{
			return;
		}
		if (autoFilters.Range == null)
		{
			return;
		}
		xWriter.WriteStartElement("autoFilter");
		xWriter.WriteAttributeString("ref", (autoFilters.Range as XlsRange).RangeAddressLocal);
		FilterColumnSet afees = xlsAutoFiltersCollection.FilterColumns;
		if (afees != null && afees.Count > 0)
		{
			// Columns are written in index order, each one fetched with akmv.
			for (int i = 0; i < afees.Count; i++)
			{
				FilterColumn filterColumn = afees.akmv(i);
				Serialize(xWriter, filterColumn);
			}
		}
		// The keyed collection is written only when it has at least one key, and its worksheet is
		// passed along with it.
		if (xlsAutoFiltersCollection.ov != null && xlsAutoFiltersCollection.ov.Keys.Count > 0)
		{
			Serialize(xWriter, xlsAutoFiltersCollection.ov, (XlsWorksheet)xlsAutoFiltersCollection.Worksheet);
		}
		xWriter.WriteEndElement();
	}
}
