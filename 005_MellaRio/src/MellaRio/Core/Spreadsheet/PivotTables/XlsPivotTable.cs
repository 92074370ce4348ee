using System.Collections.Generic;
using System.IO;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
	/// <summary>
	/// Written from its callers (no file of the part holds it under any name): a pivot table of a
	/// worksheet, as the pivot table readers fill it and the writers save it. It keeps the table's
	/// name, its cache index, its layout and style settings, the row and column item streams and the
	/// elements the readers preserve unparsed by tag. A new table starts with the values the writers
	/// leave out as defaults. Only the members whose types the part holds are written.
	/// </summary>
	internal class XlsPivotTable : IPivotTable
	{
		private readonly XlsWorksheet worksheet;
		private readonly Dictionary<string, Stream> preservedElements = new Dictionary<string, Stream>();
		private readonly List<int> colFieldsOrder = new List<int>();

		/// <summary>Creates the table of a sheet; callers hand in the sheet's application object first.</summary>
		internal XlsPivotTable(object application, object sheet)
		{
			worksheet = sheet as XlsWorksheet;
			Name = string.Empty;
			CustomTableStyleName = string.Empty;
			ExtLst = new Dictionary<string, object>();
			EnableDrilldown = true;
			DisplayFieldCaptions = true;
			IsRowGrand = true;
			IsColumnGrand = true;
			ShowColumnGrand = true;
			ShowDrillIndicators = true;
			ShowRowStripes = true;
			ShowColStripes = true;
			FirstHeaderRow = -1;
			FirstDataRow = -1;
			FirstDataCol = -1;
		}

		public XlsWorksheet Worksheet { get { return worksheet; } }
		public XlsWorkbook Workbook { get { return worksheet == null ? null : worksheet.ParentWorkbook; } }

		public string Name { get; set; }
		public int CacheIndex { get; set; }
		public string CustomTableStyleName { get; set; }

		// Layout.
		public bool ShowDataFieldInRow { get; set; }
		public bool IsHideValueRow { get; set; }
		public bool EnableDrilldown { get; set; }
		public bool EnableWizard { get; set; }
		public bool ShowDrillIndicators { get; set; }
		public bool DisplayFieldCaptions { get; set; }
		public bool IsRowGrand { get; set; }
		public bool IsColumnGrand { get; set; }
		public bool ShowColumnGrand { get; set; }
		public bool RepeatItemsOnEachPrintedPage { get; set; }
		public int RowsPerPage { get; set; }
		public int ColumnsPerPage { get; set; }
		public int FirstHeaderRow { get; set; }
		public int FirstDataRow { get; set; }
		public int FirstDataCol { get; set; }
		public List<int> ColFieldsOrder { get { return colFieldsOrder; } }

		// What empty and error cells show.
		public string NullString { get; set; }
		public bool DisplayNullString { get; set; }
		public string ErrorString { get; set; }
		public bool DisplayErrorString { get; set; }

		// Style information.
		public bool ShowRowHeaderStyle { get; set; }
		public bool ShowColHeaderStyle { get; set; }
		public bool ShowRowStripes { get; set; }
		public bool ShowColStripes { get; set; }
		public bool ShowLastCol { get; set; }

		/// <summary>The rowItems and colItems elements, kept as read.</summary>
		public Stream RowItemsStream { get; set; }
		public Stream ColumnItemsStream { get; set; }

		/// <summary>The elements kept unparsed, by their tag, written back as they were read.</summary>
		public Dictionary<string, Stream> PreservedElements { get { return preservedElements; } }

		/// <summary>The extension list's values by their tag.</summary>
		public Dictionary<string, object> ExtLst { get; set; }
	}
}
