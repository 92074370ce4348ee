using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MellaRio.Core
{
	/// <summary>Written from the members its implementations declare.</summary>
	public partial interface IXLSRange
	{
		string ErrorValue { get; set; }

		int LastColumn { get; set; }

		int LastRow { get; set; }

		void BorderInside(LineStyleType lineStyle, ExcelColors color);

		string RangeAddress { get; }

		string RangeAddressLocal { get; }

		string RangeGlobalAddress { get; }

		string RangeR1C1Address { get; }

		string RangeR1C1AddressLocal { get; }

		bool BooleanValue { get; set; }

		int Column { get; }

		int ColumnGroupLevel { get; }

		double ColumnWidth { get; set; }

		int Count { get; }

		System.DateTime DateTimeValue { get; set; }

		string NumberText { get; }

		MellaRio.Core.IXLSRange EndCell { get; }

		MellaRio.Core.IXLSRange EntireColumn { get; }

		MellaRio.Core.IXLSRange EntireRow { get; }

		string Formula { get; set; }

		string FormulaR1C1 { get; set; }

		string FormulaArray { get; set; }

		string FormulaArrayR1C1 { get; set; }

		bool IsFormulaHidden { get; set; }

		System.DateTime FormulaDateTime { get; set; }

		bool HasDataValidation { get; }

		bool HasBoolean { get; }

		bool HasDateTime { get; }

		bool HasFormulaBoolValue { get; }

		bool HasFormulaErrorValue { get; }

		bool HasFormulaDateTime { get; }

		bool HasFormulaNumberValue { get; }

		bool HasFormulaStringValue { get; }

		bool HasFormula { get; }

		bool HasFormulaArray { get; }

		bool HasNumber { get; }

		bool HasRichText { get; }

		bool HasString { get; }

		bool HasStyle { get; }

		int IndentLevel { get; set; }

		bool IsBlank { get; }

		bool HasError { get; }

		bool IsGroupedByColumn { get; }

		bool IsGroupedByRow { get; }

		bool IsInitialized { get; }

		double NumberValue { get; set; }

		string NumberFormat { get; set; }

		int Row { get; }

		int RowGroupLevel { get; }

		double RowHeight { get; set; }

		MellaRio.Core.IXLSRange[] Rows { get; }

		MellaRio.Core.IXLSRange[] Columns { get; }

		string CellStyleName { get; set; }

		string Text { get; set; }

		System.TimeSpan TimeSpanValue { get; set; }

		string Value { get; set; }

		string EnvalutedValue { get; }

		object Value2 { get; set; }

		MellaRio.VerticalAlignType VerticalAlignment { get; set; }

		MellaRio.Core.IXLSRange this[int row, int column] { get; set; }

		MellaRio.Core.IXLSRange this[int row, int column, int lastRow, int lastColumn] { get; }

		MellaRio.Core.IXLSRange this[string address] { get; }

		MellaRio.Core.IXLSRange this[string address, bool option] { get; }

		string FormulaStringValue { get; set; }

		double FormulaNumberValue { get; set; }

		bool FormulaBoolValue { get; set; }

		string FormulaErrorValue { get; set; }

		bool HasMerged { get; }

		MellaRio.Core.IXLSRange MergeArea { get; }

		bool IsWrapText { get; set; }

		bool HasExternalFormula { get; }

		MellaRio.IgnoreErrorType IgnoreErrorOptions { get; set; }

		bool? IsStringsPreserved { get; set; }

		MellaRio.Core.IXLSRange Merge(MellaRio.Core.IXLSRange range);

		void BorderAround(MellaRio.LineStyleType lineStyle, MellaRio.ExcelColors excelColor);

	}
}
