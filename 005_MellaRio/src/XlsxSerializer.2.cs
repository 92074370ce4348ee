/*
 * Writes worksheet data validations and autofilters as XML elements through an XmlWriter.
 * WriteDataValidations writes one element per validation through WriteDataValidation, whose enum
 * values are turned into attribute text by the three Format helpers. WriteAutoFilters visits each
 * filtered column, and WriteAutoFilter then chooses one of three forms: a top-10 filter, a
 * named-value filter or custom filters. Each attribute helper gets a default value along with the
 * actual value. Formula text comes from the shared formulaUtil field.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

internal partial class XlsxSerializer
{
	/// <summary>
	/// Emits a dataValidations element only when the collection has items, so null or empty input
	/// writes nothing. A null writer throws even then. The count attribute is the collection's
	/// count, and items are written in index order.
	/// </summary>
	private void WriteDataValidations(XmlWriter writer, XlsDataValidationCollection validations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (validations != null && validations.Count != 0)
		{
			writer.WriteStartElement("dataValidations");
			int count = validations.Count;
			WriteIntAttribute(writer, "count", count, 0);
			WriteBoolAttribute(writer, "disablePrompts", validations.IsPromptBoxVisible, false);
			// xWindow and yWindow are written only when the prompt box position is fixed.
			if (validations.IsPromptBoxPositionFixed)
			{
				WriteIntAttribute(writer, "xWindow", validations.PromptBoxVPosition, 0);
				WriteIntAttribute(writer, "yWindow", validations.PromptBoxHPosition, 0);
			}
			for (int i = 0; i < count; i++)
			{
				WriteDataValidation(writer, validations[i]);
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Builds one dataValidation element. The type, errorStyle and operator attributes are written
	/// only when their values differ from Any, Stop and Between. Both formulas are fetched first
	/// through formulaUtil: true selects the first formula and false the second.
	/// </summary>
	private void WriteDataValidation(XmlWriter writer, XlsValidation validation)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (validation == null)
		{
			throw new ArgumentNullException("validation");
		}
		CellDataType allowType = validation.AllowType;
		string firstSecondFormula = validation.GetFirstSecondFormula(formulaUtil, true);
		string text = validation.GetFirstSecondFormula(formulaUtil, false);
		AlertStyleType alertStyle = validation.AlertStyle;
		ValidationComparisonOperator compareOperator = validation.CompareOperator;
		writer.WriteStartElement("dataValidation");
		if (allowType != CellDataType.Any)
		{
			writer.WriteAttributeString("type", FormatCellDataType(allowType));
		}
		if (alertStyle != AlertStyleType.Stop)
		{
			writer.WriteAttributeString("errorStyle", FormatAlertStyle(alertStyle));
		}
		if (compareOperator != ValidationComparisonOperator.Between)
		{
			writer.WriteAttributeString("operator", FormatComparisonOperator(compareOperator));
		}
		WriteBoolAttribute(writer, "allowBlank", validation.IgnoreBlank, false);
		WriteBoolAttribute(writer, "showDropDown", validation.IsSuppressDropDownArrow, false);
		WriteBoolAttribute(writer, "showInputMessage", validation.ShowInput, false);
		WriteBoolAttribute(writer, "showErrorMessage", validation.ShowError, false);
		WriteStringAttributeIfChanged(writer, "errorTitle", validation.ErrorTitle, string.Empty);
		WriteStringAttributeIfChanged(writer, "error", validation.ErrorMessage, string.Empty);
		WriteStringAttributeIfChanged(writer, "promptTitle", validation.InputTitle, string.Empty);
		WriteStringAttributeIfChanged(writer, "prompt", validation.InputMessage, string.Empty);
		// sqref joins the ranges with single spaces, so the ranges "A1:A5" and "C2" give "A1:A5
		// C2".
		string str = string.Join(" ", validation.DVRanges);
		WriteStringAttributeIfChanged(writer, "sqref", str, null);
		// A null or empty formula writes no element. NUL characters in the formula text become
		// commas before it is written.
		if (firstSecondFormula != null && firstSecondFormula != string.Empty)
		{
			firstSecondFormula = firstSecondFormula.Replace('\0', ',');
			writer.WriteElementString("formula1", firstSecondFormula);
		}
		if (text != null && text != string.Empty)
		{
			text = text.Replace('\0', ',');
			writer.WriteElementString("formula2", text);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// User and Formula both map to "custom". Any maps to "none", though WriteDataValidation never
	/// passes it. A value not listed throws ArgumentOutOfRangeException.
	/// </summary>
	private string FormatCellDataType(CellDataType dataType)
	{
		switch (dataType)
		{
		case CellDataType.Any:
			return "none";
		case CellDataType.Integer:
			return "whole";
		case CellDataType.Decimal:
			return "decimal";
		case CellDataType.User:
			return "custom";
		case CellDataType.Date:
			return "date";
		case CellDataType.Time:
			return "time";
		case CellDataType.TextLength:
			return "textLength";
		case CellDataType.Formula:
			return "custom";
		default:
			throw new ArgumentOutOfRangeException("dataType");
		}
	}

	/// <summary>
	/// Info becomes "information", and an unknown value throws ArgumentOutOfRangeException.
	/// </summary>
	private string FormatAlertStyle(AlertStyleType alertStyle)
	{
		switch (alertStyle)
		{
		case AlertStyleType.Stop:
			return "stop";
		case AlertStyleType.Warning:
			return "warning";
		case AlertStyleType.Info:
			return "information";
		default:
			throw new ArgumentOutOfRangeException("alertStyle");
		}
	}

	/// <summary>
	/// Greater and Less names gain "Than" in the output, so GreaterOrEqual becomes
	/// "greaterThanOrEqual". An unknown value throws.
	/// </summary>
	private string FormatComparisonOperator(ValidationComparisonOperator comparisonOperator)
	{
		switch (comparisonOperator)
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
			throw new ArgumentOutOfRangeException("comparisonOperator");
		}
	}

	/// <summary>
	/// ref is the local address of the filter range. The as cast gives null for any range that is
	/// not an XlsRange, and reading the property then throws. Every item is cast to XlsAutoFilter,
	/// and a column that is not filtered writes nothing.
	/// </summary>
	public void WriteAutoFilters(XmlWriter writer, IAutoFilters autoFilters)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (autoFilters != null && autoFilters.Count != 0)
		{
			writer.WriteStartElement("autoFilter");
			writer.WriteAttributeString("ref", (autoFilters.Range as XlsRange).RangeAddressLocal);
			for (int i = 0; i < autoFilters.Count; i++)
			{
				XlsAutoFilter filter = (XlsAutoFilter)autoFilters[i];
				if (filter.IsFiltered)
				{
					WriteAutoFilter(writer, filter);
				}
			}
			writer.WriteEndElement();
		}
	}

	private void WriteAutoFilter(XmlWriter writer, XlsAutoFilter autoFilter)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (autoFilter == null)
		{
			throw new ArgumentNullException("autoFilter");
		}
		writer.WriteStartElement("filterColumn");
		// colId is zero-based, so a filter with Index 3 writes colId 2.
		WriteIntAttribute(writer, "colId", autoFilter.Index - 1, -1);
		// A top-10 filter is checked first, then the simple conditions, and anything else falls
		// through to custom filters.
		if (autoFilter.IsTop10Items)
		{
			WriteTop10Filter(writer, autoFilter);
		}
		else if (autoFilter.IsSimple1 || autoFilter.IsSimple2)
		{
			// A condition that is absent stays null, and WriteNamedValue skips it.
			string firstValue = null;
			string secondValue = null;
			if (autoFilter.HasFirstCondition)
			{
				firstValue = autoFilter.FirstCondition.String;
			}
			if (autoFilter.HasSecondCondition)
			{
				secondValue = autoFilter.SecondCondition.String;
			}
			WriteNamedValue(writer, firstValue, secondValue);
		}
		else
		{
			WriteCustomFilters(writer, autoFilter);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when both values are null. Otherwise it wraps one value element for each
	/// non-null value, the first before the second.
	/// </summary>
	private void WriteNamedValue(XmlWriter writer, string firstValue, string secondValue)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (firstValue != null || secondValue != null)
		{
			writer.WriteStartElement("filterColumn");
			if (firstValue != null)
			{
				WriteValueElement(writer, firstValue);
			}
			if (secondValue != null)
			{
				WriteValueElement(writer, secondValue);
			}
			writer.WriteEndElement();
		}
	}

	private void WriteValueElement(XmlWriter writer, string value)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartElement("filters");
		writer.WriteAttributeString("blank", value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// filterVal is always read from the first condition's Double, whatever the other settings are.
	/// </summary>
	private void WriteTop10Filter(XmlWriter writer, XlsAutoFilter autoFilter)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (autoFilter == null)
		{
			throw new ArgumentNullException("autoFilter");
		}
		writer.WriteStartElement("top10");
		WriteBoolAttribute(writer, "top", autoFilter.ShowTopItem, true);
		WriteBoolAttribute(writer, "percent", autoFilter.IsTop10Percent, false);
		WriteIntAttribute(writer, "val", autoFilter.Top10Items, -1);
		WriteDoubleAttribute(writer, "filterVal", autoFilter.FirstCondition.Double, -1.0);
		writer.WriteEndElement();
	}

	/// <summary>
	/// At most two customFilter children are written, the first condition before the second, and
	/// each only when it is present.
	/// </summary>
	private void WriteCustomFilters(XmlWriter writer, XlsAutoFilter autoFilter)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (autoFilter == null)
		{
			throw new ArgumentNullException("autoFilter");
		}
		writer.WriteStartElement("customFilters");
		WriteBoolAttribute(writer, "and", autoFilter.IsAnd, false);
		if (autoFilter.HasFirstCondition)
		{
			WriteCustomFilter(writer, autoFilter.FirstCondition);
		}
		if (autoFilter.HasSecondCondition)
		{
			WriteCustomFilter(writer, autoFilter.SecondCondition);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The operator name and the value text come from GetFilterConditionName and
	/// GetFilterValueText. The defaults passed are "equal" for the operator and an empty string for
	/// the value.
	/// </summary>
	private void WriteCustomFilter(XmlWriter writer, IAutoFilterCondition condition)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (condition == null)
		{
			throw new ArgumentNullException("condition");
		}
		writer.WriteStartElement("customFilter");
		string text = GetFilterConditionName(condition.ConditionOperator);
		WriteStringAttributeIfChanged(writer, "operator", text, "equal");
		string text2 = GetFilterValueText(condition);
		WriteStringAttributeIfChanged(writer, "val", text2, string.Empty);
		writer.WriteEndElement();
	}
}
