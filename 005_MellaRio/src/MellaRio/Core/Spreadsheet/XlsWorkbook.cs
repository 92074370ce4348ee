using System;
using System.Collections.Generic;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Written from its callers (no file of the fragment holds it under any name): the workbook of the
	/// spreadsheet model. It holds its worksheets (<see cref="InnerWorksheets"/>), knows its file
	/// format and the grid size that format allows, and keeps the flags the readers and writers set.
	/// Only the members whose types the part holds are written.
	/// </summary>
	internal class XlsWorkbook : XlsObject, IWorkbook
	{
		private readonly SheetList worksheets;

		internal XlsWorkbook(object application, object parent, ExcelVersion version)
			: base(application, parent)
		{
			Version = version;
			worksheets = new SheetList(this);
		}

		public ExcelVersion Version { get; set; }

		/// <summary>65,536 rows in the 97-2003 format, 1,048,576 in the later ones.</summary>
		public int MaxRowCount
		{
			get { return Version == ExcelVersion.Version97to2003 ? 65536 : 1048576; }
		}

		/// <summary>256 columns in the 97-2003 format, 16,384 in the later ones.</summary>
		public int MaxColumnCount
		{
			get { return Version == ExcelVersion.Version97to2003 ? 256 : 16384; }
		}

		public bool Loading { get; set; }

		public bool ThrowOnUnknownNames { get; set; }

		/// <summary>False once something changed since the last save.</summary>
		public bool Saved { get; set; }

		/// <summary>The index of the first sheet tab shown.</summary>
		public int DisplayedTab { get; set; }

		public SheetList InnerWorksheets
		{
			get { return worksheets; }
		}

		public void SetChanged()
		{
			Saved = false;
		}

		/// <summary>The worksheets of a workbook, in tab order; each knows its index.</summary>
		internal class SheetList : List<XlsWorksheet>
		{
			private readonly XlsWorkbook book;

			internal SheetList(XlsWorkbook book)
			{
				this.book = book;
			}

			/// <summary>Adds an empty worksheet of that name at the end and returns it.</summary>
			internal XlsWorksheet Add(string name)
			{
				XlsWorksheet sheet = new XlsWorksheet(book, name);
				sheet.Index = Count;
				base.Add(sheet);
				book.SetChanged();
				return sheet;
			}
		}
	}
}
