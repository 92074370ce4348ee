using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Written from its callers (no file of the fragment holds it under any name): the workbook of the
	/// spreadsheet model. It holds its worksheets (<see cref="InnerWorksheets"/>), knows its file
	/// format and the grid size that format allows, and keeps the flags the readers and writers set.
	/// Only the members whose types the part holds are written.
	/// </summary>
	internal partial class XlsWorkbook : XlsObject, IWorkbook
	{
		/// <summary>The BIFF8 default palette: the eight fixed colours (0-7), then the 56 entries
		/// (8-63) a file may redefine.</summary>
		internal static readonly Color[] DefaultPalette = CreateDefaultPalette();

		private readonly SheetList worksheets;
		private readonly List<Color> palette = new List<Color>(DefaultPalette);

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

		/// <summary>This workbook's palette, the default one until a file or caller changes it.</summary>
		public List<Color> InnerPalette
		{
			get { return palette; }
		}

		public Color[] Palette
		{
			get { return palette.ToArray(); }
		}

		/// <summary>The palette entry's colour; entries past the palette (the system colours, none)
		/// have none.</summary>
		public Color GetPaletteColor(ExcelColors color)
		{
			int index = (int)color;
			return index >= 0 && index < palette.Count ? palette[index] : Color.Empty;
		}

		internal static Color GetDefaultPaletteColor(ExcelColors color)
		{
			int index = (int)color;
			return index >= 0 && index < DefaultPalette.Length ? DefaultPalette[index] : Color.Empty;
		}

		private static Color[] CreateDefaultPalette()
		{
			int[] rgb =
			{
				0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
				0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
				0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
				0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
				0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
				0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
				0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
				0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
			};
			Color[] colors = new Color[rgb.Length];
			for (int i = 0; i < rgb.Length; i++)
			{
				colors[i] = Color.FromArgb(255, (rgb[i] >> 16) & 0xFF, (rgb[i] >> 8) & 0xFF, rgb[i] & 0xFF);
			}
			return colors;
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
