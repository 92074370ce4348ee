    /*
     * Serializes a worksheet's data validation and autofilter settings as XML through an
     * XmlWriter. WriteDataValidation writes one element per validation and calls the three
     * name-mapping methods to turn enum values into attribute text. It skips any attribute whose
     * value equals the default it was given. WriteAutoFilter writes one element for the filter
     * range, hands each filter column to WriteFilterColumn and any extended filters to
     * WriteAutoFilterExtensions. Every element and attribute name is built at run time by
     * RecordTableEnumerator.DecodeString, using an integer key local to each method. On normal
     * return, each element these methods start has been closed again.
     */
    using System;
    using System.Xml;
    using MellaRio.Core;
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Charts;
    using MellaRio.AppDomain;
    using MellaRio.Core.Collections;
    using MellaRio.Core.Spreadsheet.Shapes;
    using System.Drawing.Imaging;
    using MellaRio.Collections;
    using MellaRio.Core.Spreadsheet.Collections;
    using MellaRio.Core.Spreadsheet.Entities;
    using MellaRio.Core.ConditionalFormatting;
    using MellaRio.Core.Spreadsheet.Queries;
    using MellaRio.Core.Spreadsheet.Shapes.Charts;
    using MellaRio.AppDomain.OPC;
    using MellaRio.Core.Spreadsheet.PivotCommon;
    using MellaRio.Core.Spreadsheet.AutoFilter;
    using MellaRio.Core.Spreadsheet.Shapes.Camera;
    using MellaRio.Core.Spreadsheet.Shapes.Gradient;
    using MellaRio.Core.Spreadsheet.Shapes.Preset;
    using MellaRio.Core.Spreadsheet.Shapes.Reflection;
    using MellaRio.Core.Spreadsheet.Shapes.Glow;
    using MellaRio.Core.Spreadsheet.Shapes.Bevel;
    using MellaRio.Core.Spreadsheet.DataValidation;
    using MellaRio.Core.Spreadsheet.Collections.Shapes;
    using MellaRio.Core.Spreadsheet.HtmlConverter;
    using MellaRio.Core.Spreadsheet.Shapes.Drawing;
    using MellaRio.Core.Spreadsheet.Buttons;
    using MellaRio.Core.Spreadsheet.CustomWidget;
    using MellaRio.Core.Java;
    using MellaRio.Core.Spreadsheet.Charts.TrendLine;
    using MellaRio.Collections.Shapes;
    using MellaRio.Charts.TrendLine;
    using MellaRio.Charts;
    using MellaRio.Charts.Converter;
    using MellaRio.Core.Spreadsheet.Charts.Converter;
    using MellaRio.Core.Spreadsheet.Charts.Legends;
    using MellaRio.Core.Spreadsheet.Charts.Converter.Outline;
    using MellaRio.Core.Spreadsheet.Analysis.Linear;
    using MellaRio.Core.Spreadsheet.Analysis;
    using MellaRio.Core.Spreadsheet.PivotCommon.Fields;
    using MellaRio.Core.Spreadsheet.Charts.Sparkline;
    using MellaRio.Core.Chart;
    using MellaRio.Core.Spreadsheet.Shapes.Effect;
    using MellaRio.Core.Spreadsheet.Slicers;
    using MellaRio.Collections.Slicers;
    using MellaRio.Core.Spreadsheet.Base;
    using MellaRio.Base;
    using MellaRio.Core.Spreadsheet.PivotTables;
    using MellaRio.Core.Spreadsheet.MissingReferenceInfo;
    using MellaRio.Core.Spreadsheet.FormatConverter;
    using MellaRio.Core.Spreadsheet.PivotTables.DataSources.Excel;
    using MellaRio.Core.Spreadsheet.PivotTables.DataSources.Database;
    using MellaRio.Core.Spreadsheet.PivotTables.DataSources.Trem;
    using MellaRio.Core.Spreadsheet.Sheet;
    using MellaRio.Core.Spreadsheet.Slicers.PivotTable;
internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Writes one validation as a single element: optional attributes first, then up to two formula
	/// child elements. Attributes must all come before the child elements, because an XmlWriter
	/// cannot add attributes to an element once content has been written.
	/// </summary>
	private void WriteDataValidation(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsValidation validation)
	{
		// This key is passed with every DecodeString call in this method, so the names it produces
		// depend on it.
		int key = 4;
		// Both arguments are checked before anything is written, so a null argument leaves the
		// writer untouched.
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("öūāūôôøœö", key));
		}
		if (validation == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŖĤěăĩťĭĳ", key));
		}
		// From here until WriteEndElement, every write lands inside this element.
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ÌāÒĥêĭěĩ", key));
		// The three enum attributes follow the same rule: Any, Stop and Between are never written,
		// so a reader must treat an absent attribute as that value.
		MellaRio.CellDataType allowType = validation.AllowType;
		// For example, AllowType Integer reaches GetAllowTypeName and its mapped name is written,
		// while Any writes nothing.
		if (allowType != MellaRio.CellDataType.Any)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ĄăåöêĻęĬĽ", key), this.GetAllowTypeName(allowType));
		}
		MellaRio.AlertStyleType alertStyle = validation.AlertStyle;
		// Only Warning or Info get past this check, because Stop is left implicit.
		if (alertStyle != MellaRio.AlertStyleType.Stop)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ǾăåöĻĵĭ", key), this.GetAlertStyleName(alertStyle));
		}
		MellaRio.ValidationComparisonOperator compareOperator = validation.CompareOperator;
		// Only operators other than Between reach GetOperatorName from here.
		if (compareOperator != MellaRio.ValidationComparisonOperator.Between)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("yĊěăĩťĭĳ", key), this.GetOperatorName(compareOperator));
		}
		// Each flag goes through the helper with false as the default to compare against.
		WriteBoolAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("Fí÷ö÷ôö", key), validation.IgnoreBlank, false);
		WriteBoolAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("Šàøçâõçıé", key), validation.IsSuppressDropDownArrow, false);
		WriteBoolAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŎêçăàæūġĬıé", key), validation.ShowInput, false);
		WriteBoolAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ōéįĎæāĦøŠ", key), validation.ShowError, false);
		// The four text attributes are compared against string.Empty rather than null.
		WriteStringAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("żúĸÚąöďÜŔÒĽ", key), validation.ErrorTitle, string.Empty);
		WriteStringAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ũĥă÷Ôôóá÷úē", key), validation.ErrorMessage, string.Empty);
		WriteStringAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŗĖêăĩźđŐĭÔÁŘøŊĆ", key), validation.InputTitle, string.Empty);
		WriteStringAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŋģČĢĥöăÑŒņą", key), validation.InputMessage, string.Empty);
		// The validated ranges are joined into one attribute value with a decoded separator. An
		// empty DVRanges list gives an empty string.
		string ranges = string.Join(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŵũĴĦĨũ", key), validation.DVRanges);
		// Here the default passed is null, not string.Empty, so an empty joined range string is
		// compared against null.
		WriteStringAttributeIfChanged(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ÎøĹĪžöĚĔÓąöďÜŅô", key), ranges, null);
		// The same lookup is called twice, differing only in the boolean flag. It uses this
		// writer's formulaUtil field to produce the formula text.
		string firstFormula = validation.GetFirstSecondFormula(formulaUtil, true);
		string secondFormula = validation.GetFirstSecondFormula(formulaUtil, false);
		// A null or empty first formula writes no child element. This check does not depend on
		// whether the second formula is present.
		if (firstFormula != null && firstFormula != string.Empty)
		{
			// Each NUL character is turned into a comma before writing. An XmlWriter that checks
			// characters would reject NUL, since it is not a legal XML character.
			firstFormula = firstFormula.Replace('\0', ',');
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ĚĹĞêćĜÐ", key), firstFormula);
		}
		// The second formula follows the same rule and is always written after the first, so
		// element order is fixed.
		if (secondFormula != null && secondFormula != string.Empty)
		{
			secondFormula = secondFormula.Replace('\0', ',');
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ĩăąŚĞöćĖÒă", key), secondFormula);
		}
		// Closes the validation element opened above. Attributes and children written so far
		// belong to it.
		writer.WriteEndElement();
	}
	/// <summary>
	/// Maps each CellDataType member listed in the switch to a fixed decoded name, using its own
	/// key.
	/// </summary>
	private string GetAllowTypeName(MellaRio.CellDataType allowType)
	{
		int key = 17;
		switch (allowType)
		{
			case MellaRio.CellDataType.Any:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŏħİſĿ", key);
			case MellaRio.CellDataType.Integer:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŵŖŬİŶşų", key);
			case MellaRio.CellDataType.Decimal:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ļîõėĤūķ", key);
			case MellaRio.CellDataType.User:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("đŏŔńŰ", key);
			case MellaRio.CellDataType.Date:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ţŠş÷Ľİņ", key);
			case MellaRio.CellDataType.Time:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ĈĵĮĿąö", key);
			case MellaRio.CellDataType.TextLength:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("üńöñăďúą", key);
			case MellaRio.CellDataType.Formula:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ČăðåĂĎõ", key);
		}
		// Any value with no case, such as an integer cast to CellDataType outside the listed
		// members, ends here with ArgumentOutOfRangeException instead of writing a name.
		throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŢýâăãęõġòāñľÑôļÉ", key));
	}
	/// <summary>
	/// Maps the three listed alert styles to decoded names, using a different key from the other
	/// mappers.
	/// </summary>
	private string GetAlertStyleName(MellaRio.AlertStyleType alertStyle)
	{
		int key = 2;
		switch (alertStyle)
		{
			case MellaRio.AlertStyleType.Stop:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ìľĿņ÷ď", key);
			case MellaRio.AlertStyleType.Warning:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ĸĭŇķêĭčė÷", key);
			case MellaRio.AlertStyleType.Info:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ĆĿķĺă", key);
		}
		// An alert style outside Stop, Warning and Info throws instead of falling back to a
		// default name.
		throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŮŦŝŦűŰáťŋŲşũŔÉ", key));
	}
	/// <summary>
	/// Maps each of the eight listed comparison operators to a decoded name. Any other value throws
	/// below.
	/// </summary>
	private string GetOperatorName(MellaRio.ValidationComparisonOperator compareOperator)
	{
		int key = 11;
		switch (compareOperator)
		{
			case MellaRio.ValidationComparisonOperator.Between:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԒԼԾԥԪԼ", key);
			case MellaRio.ValidationComparisonOperator.NotBetween:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԒԼԾԥԪԼĽԿԢԭԵԩԿԽ", key);
			case MellaRio.ValidationComparisonOperator.Equal:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԑԤԪԿԢÞ", key);
			case MellaRio.ValidationComparisonOperator.NotEqual:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԼԯȀĽȁԿԢԭԵԩԿԽ", key);
			case MellaRio.ValidationComparisonOperator.Greater:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԔԿԢԭԵԪԱԪԹ", key);
			case MellaRio.ValidationComparisonOperator.Less:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԑԢԱԽ", key);
			case MellaRio.ValidationComparisonOperator.GreaterOrEqual:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԡԱԶԪԨԻԶԫԤԭԟԬ", key);
			case MellaRio.ValidationComparisonOperator.LessOrEqual:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԹԩԶԪԨԻԶԫԤԭԟԬ", key);
		}
		throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ĐŻÝÞĜàÒŝŭśŬ", key));
	}
	/// <summary>
	/// Writes the worksheet's autofilter as one element holding the range attribute, the column
	/// entries in index order, then any extension data.
	/// </summary>
	public void WriteAutoFilter(System.Xml.XmlWriter writer, MellaRio.Core.IAutoFilters autoFilters)
	{
		int key = 11;
		// Only a null writer throws. Every other unusable input returns without writing.
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ƘĎļĿļĹĸĊĘ", key));
		}
		// A null collection, an empty one, or one without a range writes nothing at all, not even
		// an empty element.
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
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ŃõņŚ÷ŝôśŚ", key));
		// The range address comes from casting Range with as, so Range must be an XlsRange here.
		// Any other implementation yields null, and reading RangeAddressLocal would throw.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ăĶĹĥģďĎ", key), (autoFilters.Range as MellaRio.Core.Spreadsheet.XlsRange).RangeAddressLocal);
		// The same as-cast requirement holds: the rest of the method reads FilterColumns,
		// ExtendedFilters and Worksheet from the concrete collection type.
		MellaRio.Core.Spreadsheet.Collections.XlsAutoFiltersCollection filters = autoFilters as MellaRio.Core.Spreadsheet.Collections.XlsAutoFiltersCollection;
		FilterColumnList columns = filters.FilterColumns;
		if (columns != null && columns.Count > 0)
		{
			// Columns are written in list order, from index 0 to Count - 1, each as a child of the
			// autofilter element.
			for (int index = 0; index < columns.Count; index++)
			{
				MellaRio.Core.Spreadsheet.AutoFilter.FilterColumn column = columns.GetColumn(index);
				WriteFilterColumn(writer, column);
			}
		}
		// Extensions are written only when the map has at least one key, and always after every
		// filter column. The worksheet is passed cast to XlsWorksheet.
		if (filters.ExtendedFilters != null && filters.ExtendedFilters.Keys.Count > 0)
		{
			WriteAutoFilterExtensions(writer, filters.ExtendedFilters, (MellaRio.Core.Spreadsheet.XlsWorksheet) filters.Worksheet);
		}
		// Closes the autofilter element, so columns and extensions both stay inside it.
		writer.WriteEndElement();
	}
}
