using MellaRio;
using System;
using System.Data;
using System.IO;

namespace MellaRio.Core
{
	/// <summary>Written from the members its implementations declare: the members whose types stand in the build; those that name types not yet built stay in IWorksheet.cs.</summary>
	internal partial interface IWorksheet
	{
		void SaveToHtml(Stream output);

		bool DisplayPageBreaks { get; set; }

		bool HasOleObjects { get; }

		int Index { get; }

		double DefaultRowHeight { get; set; }

		double DefaultColumnWidth { get; set; }

		int Zoom { get; set; }

		int VerticalSplit { get; set; }

		int HorizontalSplit { get; set; }

		int FirstVisibleRow { get; set; }

		int FirstVisibleColumn { get; set; }

		int ActivePane { get; set; }

		bool IsDisplayZeros { get; set; }

		bool GridLinesVisible { get; set; }

		ExcelColors GridLineColor { get; set; }

		bool RowColumnHeadersVisible { get; set; }

		IHPageBreaks HPageBreaks { get; }

		bool IsStringsPreserved { get; set; }

		bool UseRangesCache { get; set; }

		int TopVisibleRow { get; set; }

		int LeftVisibleColumn { get; set; }

		bool AllocatedRangeIncludesFormatting { get; set; }

		void Clear();

		int InsertArray(string[] array, int firstRow, int firstColumn, bool isVertical);

		int InsertArray(int[] array, int firstRow, int firstColumn, bool isVertical);

		int InsertArray(double[] array, int firstRow, int firstColumn, bool isVertical);

		int InsertArray(DateTime[] array, int firstRow, int firstColumn, bool isVertical);

		void Replace(string oldValue, double newValue);

		void Replace(string oldValue, DateTime newValue);

		void Replace(string oldValue, int[] newValue, bool isVertical);

		void Replace(string oldValue, double[] newValue, bool isVertical);

		void Replace(string oldValue, DataTable table, bool columnHeaders);

		void Replace(string oldValue, DataColumn column, bool columnHeaders);

		ExcelSheetType Type { get; }

		System.Drawing.Image SaveToImage(System.IO.Stream stream, int firstRow, int firstColumn, int lastRow, int lastColumn, System.Drawing.Imaging.EmfType emfType);

	}
}
