using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Written from its callers: what every sheet of a workbook has (its name, its place among the
	/// tabs, its workbook, whether it is shown, and whether it changed since the last save).
	/// </summary>
	internal class XlsWorksheetBase : XlsObject
	{
		private readonly XlsWorkbook book;

		internal XlsWorksheetBase(XlsWorkbook book, string name)
			: base(book != null ? book.Application : null, book)
		{
			this.book = book;
			Name = name;
		}

		public string Name { get; set; }

		/// <summary>The zero-based position among the workbook's sheets.</summary>
		public int Index { get; set; }

		public string CodeName { get; set; }

		public WorksheetVisibility Visibility { get; set; }

		public bool IsSaved { get; set; }

		/// <summary>Whether the sheet's contents are protected.</summary>
		public bool ProtectContents { get; set; }

		public XlsWorkbook ParentWorkbook
		{
			get { return book; }
		}

		public IWorkbook Workbook
		{
			get { return book; }
		}

		public ExcelVersion Version
		{
			get { return book.Version; }
		}
	}
}
