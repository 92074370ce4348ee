using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

namespace Spire.Spreadsheet.Forms
{
	/// <summary>
	/// Workbook file load and save (moved here from Spreadsheet.Workbook, .Commands and .PasteAndContextMenu): it reads and writes
	/// through the document library's workbook model, and stays out of the build until load/save
	/// is taken up.
	/// </summary>
	public partial class Spreadsheet : System.Windows.Forms.UserControl
	{
		internal void GroupColumnsByLevel(Worksheet2 worksheet)
		{
			int cnt = worksheet.GetColumns().Count;
			ArrayList groupRangeList = new ArrayList();
			ArrayList groupInfos = new ArrayList();

			for (int i = 0; i <= cnt; i++)
			{
				SpreadColumn columnDimension = worksheet.GetColumns()[i] as SpreadColumn;
				if (columnDimension.GetOutlineLevel() > 0)
				{
					CellRecord groupInfo = new CellRecord();
					groupInfo.ValueA = i;
					groupInfo.ValueB = columnDimension.GetOutlineLevel();
					groupInfo.ValueC = columnDimension.GetOutlineLevel();
					groupInfos.Add(groupInfo);
				}
			}
			groupRangeList = GroupCellRanges(groupInfos);

			ArrayList groups = new ArrayList();
			for (int a = 0; a < groupRangeList.Count; a++)
			{
				if (!groups.Contains(groupRangeList[a]))
				{
					groups.Add(groupRangeList[a]);
					continue;
				}
			}
			groupRangeList = groups;

			for (int a = 0; a < groupRangeList.Count; a++)
			{
				ColumnGroupRange range = (ColumnGroupRange)groupRangeList[a];
				SpreadColumn firstColumnDefinition = worksheet.GetColumns()[range.ValueD - 1] as SpreadColumn;
				worksheet.GroupColumns(range.ValueD - 1, range.ValueE - 1, firstColumnDefinition.GetOutlineLevel(), firstColumnDefinition.IsCollapsed());
			}
		}

		internal void GroupRowsByLevel(Worksheet2 worksheet)
		{
			int cnt = worksheet.GetRowCount();
			ArrayList groupRangeList = new ArrayList();
			ArrayList groupInfos = new ArrayList();

			for (int i = 0; i <= cnt; i++)
			{
				WorksheetRow rowDimension = worksheet.GetRows()[i] as WorksheetRow;
				if (rowDimension.GetOutlineLevel() > 0)
				{
					CellRecord groupInfo = new CellRecord();
					groupInfo.ValueA = i;
					groupInfo.ValueB = rowDimension.GetOutlineLevel();
					groupInfo.ValueC = rowDimension.GetOutlineLevel();
					groupInfos.Add(groupInfo);
				}
			}
			groupRangeList = GroupCellRanges(groupInfos);

			Hashtable groups = new Hashtable();
			for (int a = 0; a < groupRangeList.Count; a++)
			{
				ColumnGroupRange range = (ColumnGroupRange)groupRangeList[a];
				CellLocation key = new CellLocation();
				key.Row = range.ValueD;
				key.Column = range.ValueE;
				if (!groups.ContainsKey(key))
				{
					groups.Add(key, range.ValueF);
					continue;
				}
				if ((int)groups[key] < range.ValueF)
				{
					groups[key] = range.ValueF;
				}
			}

			foreach (DictionaryEntry entry in groups)
			{
				CellLocation range = (CellLocation)entry.Key;
				int level = (int)entry.Value;
				WorksheetRow firstRowDefinition = worksheet.GetRows()[range.Row - 1] as WorksheetRow;
				worksheet.GroupRows(range.Row - 1, range.Column - 1, level, firstRowDefinition.IsCollapsed());
			}
		}

		public void LoadFromFile(System.IO.Stream stream)
		{
			SheetRenderer wb = new SheetRenderer(stream);
			enableAutoCalculate = true;
			LoadWorkbook(wb, true);
		}

		public void LoadFromFile(System.IO.Stream stream, bool forceRefresh)
		{
			SheetRenderer wb = new SheetRenderer(stream);
			enableAutoCalculate = forceRefresh;
			LoadWorkbook(wb, forceRefresh);
		}

		public void LoadFromFile(string fileName)
		{
			LoadFromFile(fileName, true);
		}

		public void LoadFromFile(string fileName, bool forceFresh)
		{
			SheetRenderer wb;
			if (fileName != null && fileName.ToUpper().LastIndexOf(HeaderClickEventHandler.b("", 12)) == fileName.Length - 3)
				wb = new SheetRenderer(fileName, LoadFormat.Default);
			else
				wb = new SheetRenderer(fileName);
			enableAutoCalculate = forceFresh;
			LoadWorkbook(wb, forceFresh);
		}

		/// <summary>
		/// Copies the grid's conditional formats into the file rule: value sets become four-value
		/// records, and each condition becomes a format holding its range, font, formulas, style,
		/// operator and enabled flag.
		/// </summary>
		private void WriteFormats(ConditionalFormatCollection collection, ConditionalRule rule)
		{
			foreach (QuadValues values in collection.GetValueSets())
			{
				global::CellRecord record = default(global::CellRecord);
				record.First = values.GetFirstValue();
				record.Second = values.GetSecondValue();
				record.Third = values.GetThirdValue();
				record.Fourth = values.GetFourthValue();
				rule.AddRecord(record);
			}
			foreach (DataFormatCondition condition in collection.GetConditions())
			{
				RangeInfo range = condition.GetRange();
				CellFont cellFont = condition.GetCellFont();
				string formula1 = condition.GetFormula1();
				string formula2 = condition.GetFormula2();
				// The format is fetched back by the index AddFormat returns, so the style and
				// operator are set on the entry just added.
				int index = rule.AddFormat(range, cellFont, formula1, formula2);
				FormatRule format = rule.GetFormat(index);
				condition.GetStyle();
				format.GetEntry();
				format.SetFormat(StyleCopier.BuildCellFormat(condition.GetStyle(), condition.GetFont()));
				format.SetOperator(condition.GetOperator());
				format.SetEnabled(condition.isEnabled);
			}
		}

		/// <summary>
		/// Builds the grid-side collection from a file rule, the reverse of WriteFormats;
		/// conditions are read before the value sets.
		/// </summary>
		private ConditionalFormatCollection ReadFormats(ConditionalRule rule)
		{
			ConditionalFormatCollection collection = new ConditionalFormatCollection(this);
			for (int i = 0; i < rule.GetFormatCount(); i++)
			{
				FormatRule format = rule.GetFormat(i);
				DataFormatCondition condition = new DataFormatCondition(this);
				condition.SetRange(format.GetRange());
				condition.SetCellFont(format.GetCellFont());
				condition.SetOperator(format.GetOperator());
				condition.SetFormula1(format.GetFormula1());
				condition.SetFormula2(format.GetFormula2());
				condition.isEnabled = format.IsEnabled();
				CellStyle cs = StyleCopier.ConvertToCellStyle(format.GetEntry(), this);
				Utility.Font font = FontConverter.ReadFont(format.GetEntry());
				condition.SetFont(font);
				condition.SetStyle(cs);
				collection.AddCondition(condition);
			}
			for (int i = 0; i < rule.GetRecordCount(); i++)
			{
				global::CellRecord record = rule.GetRecord(i);
				QuadValues dataFormat = new QuadValues(record.First, record.Second, record.Third, record.Fourth);
				collection.AddValues(dataFormat);
			}
			return collection;
		}

		private Stream ToMetafile(CellPictureObject picture)
		{
			MemoryStream memoryStream = new MemoryStream();
			Bitmap bitmap = null;
			Graphics graphics = null;
			IntPtr hdc = IntPtr.Zero;
			Image clipboardImage = picture.GetImage();
			Metafile metafile = null;
			try
			{
				bitmap = new Bitmap(1, 1);
				graphics = Graphics.FromImage(bitmap);
				hdc = graphics.GetHdc();
				Size size = clipboardImage.Size;
				// The metafile takes its reference resolution from the 1x1 bitmap's device context
				// and its frame from the picture size in pixels, so the EMF records the image at
				// its own pixel dimensions.
				metafile = new Metafile(memoryStream, hdc, new RectangleF(0f, 0f, (float)size.Width, (float)size.Height), MetafileFrameUnit.Pixel, EmfType.EmfOnly);
				Graphics graphics2 = Graphics.FromImage(metafile);
				graphics2.Clear(Color.Empty);
				graphics2.DrawImage(clipboardImage, new Point(0, 0));
				graphics2.Dispose();
				// Rewinds so the caller reads the EMF from the start; the stream is returned open
				// and is owned by the caller.
				memoryStream.Seek(0L, SeekOrigin.Begin);
			}
			finally
			{
				// Disposing the metafile first flushes its records into the stream before the
				// device context it was created on is released.
				if (metafile != null)
				{
					metafile.Dispose();
				}
				// The HDC must go back to its Graphics before that Graphics is disposed; releasing
				// it later would fail.
				if (hdc != IntPtr.Zero)
				{
					graphics.ReleaseHdc(hdc);
				}
				if (graphics != null)
				{
					graphics.Dispose();
				}
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
			}
			return memoryStream;
		}

		private void WriteStyle(SheetRenderer renderer, ref CachedEntry entry, CellStyle style, System.Drawing.Font font, Color fontColor, ref int paletteIndex)
		{
			// A negative palette index means the palette has run out, so fixed palette slots stand
			// in for the font, fill and background colours.
			if (paletteIndex < 0)
			{
				entry.GetFont().SetColor(renderer.GetPalette()[55]);
			}
			else
			{
				if (!renderer.HasColor(fontColor))
				{
					// Colours missing from the palette take the next slot downward, so each new
					// colour lowers paletteIndex by one; once it passes zero, later colours fall
					// back to the fixed slots.
					renderer.SetPaletteColor(fontColor, --paletteIndex);
				}
				entry.GetFont().SetColor(fontColor);
			}
			entry.GetFont().SetBold(font.Bold);
			entry.GetFont().SetItalic(font.Italic);
			entry.SetLocked(style.Readonly);
			entry.SetWrapText(style.WrapText);
			entry.SetRotation(style.Rotation);
			entry.SetFormatIndex(style.BuiltInFormatIndex);
			// A custom number format string is written only when no built-in format index is set,
			// so a built-in index always wins.
			if (style.BuiltInFormatIndex == 0 && style.NumberFormat != null)
			{
				entry.SetNumberFormat(style.NumberFormat);
			}
			entry.SetFillPattern((FillPattern)style.PatternStyle);
			if (paletteIndex < 0)
			{
				entry.SetForegroundColor(renderer.GetPalette()[54]);
			}
			else
			{
				if (!renderer.HasColor(style.ForegroundColor))
				{
					renderer.SetPaletteColor(style.ForegroundColor, --paletteIndex);
				}
				Color foregroundColor = style.ForegroundColor;
				// An empty or white foreground leaves the pattern from PatternStyle; any other
				// colour forces a solid fill over it.
				if (!foregroundColor.IsEmpty && style.ForegroundColor != Color.White)
				{
					entry.SetForegroundColor(style.ForegroundColor);
					entry.SetFillPattern(FillPattern.Solid);
				}
			}
			if (paletteIndex < 0)
			{
				entry.SetBackgroundColor(renderer.GetPalette()[53]);
			}
			else
			{
				if (!renderer.HasColor(style.BackgroundColor))
				{
					renderer.SetPaletteColor(style.BackgroundColor, --paletteIndex);
				}
				entry.SetBackgroundColor(style.BackgroundColor);
			}
			if (font.Underline)
			{
				entry.GetFont().SetUnderline(ColorMode.Single);
			}
			else
			{
				entry.GetFont().SetUnderline(ColorMode.None);
			}
			entry.GetFont().SetStrikeout(font.Strikeout);
			entry.GetFont().SetName(font.Name);
			// The size is truncated to a whole point, so 10.5 is stored as 10.
			entry.GetFont().SetSize((short)font.Size);
			entry.SetIndent(style.Indent);
			if (style.HorizontalAlignment == HorizontalAlignmentType.Left)
			{
				entry.SetHorizontalAlignment(AlignmentCode.Left);
			}
			else if (style.HorizontalAlignment == HorizontalAlignmentType.Centred)
			{
				entry.SetHorizontalAlignment(AlignmentCode.Center);
			}
			else if (style.HorizontalAlignment == HorizontalAlignmentType.Right)
			{
				entry.SetHorizontalAlignment(AlignmentCode.Right);
			}
			else
			{
				entry.SetHorizontalAlignment(AlignmentCode.General);
			}
			if (style.VerticalAlignment == VerticalAlignmentType.Top)
			{
				entry.SetVerticalAlignment(AlignmentCode.Top);
			}
			else if (style.VerticalAlignment == VerticalAlignmentType.Centred)
			{
				entry.SetVerticalAlignment(AlignmentCode.Center);
			}
			else if (style.VerticalAlignment == VerticalAlignmentType.Bottom)
			{
				entry.SetVerticalAlignment(AlignmentCode.Bottom);
			}
			else
			{
				entry.SetVerticalAlignment(AlignmentCode.General);
			}
			entry.GetBorders().Get(BorderIndex.Left).SetColor(style.GetBorderColor(BorderType.Left));
			entry.GetBorders().Get(BorderIndex.Left).SetLineType(style.GetBorderLineType(BorderType.Left));
			entry.GetBorders().Get(BorderIndex.Right).SetColor(style.GetBorderColor(BorderType.Right));
			entry.GetBorders().Get(BorderIndex.Right).SetLineType(style.GetBorderLineType(BorderType.Right));
			entry.GetBorders().Get(BorderIndex.Top).SetColor(style.GetBorderColor(BorderType.Top));
			entry.GetBorders().Get(BorderIndex.Top).SetLineType(style.GetBorderLineType(BorderType.Top));
			entry.GetBorders().Get(BorderIndex.Bottom).SetColor(style.GetBorderColor(BorderType.Bottom));
			entry.GetBorders().Get(BorderIndex.Bottom).SetLineType(style.GetBorderLineType(BorderType.Bottom));
			entry.GetBorders().Get(BorderIndex.DiagonalDown).SetColor(style.GetBorderColor(BorderType.DiagonalDown));
			entry.GetBorders().Get(BorderIndex.DiagonalDown).SetLineType(style.GetBorderLineType(BorderType.DiagonalDown));
			entry.GetBorders().Get(BorderIndex.DiagonalUp).SetColor(style.GetBorderColor(BorderType.DiagonalUp));
			entry.GetBorders().Get(BorderIndex.DiagonalUp).SetLineType(style.GetBorderLineType(BorderType.DiagonalUp));
		}

        private BorderLineStyle ToBorderLineStyle(DashStyle dashStyle, float width)
        {
            int weight = (int)width;
            switch (dashStyle)
            {
                case DashStyle.Solid:
                    if (weight == 0 || weight == 1)
                        return BorderLineStyle.Thin;
                    if (weight == 2)
                        return BorderLineStyle.Medium;
                    if (weight == 3)
                        return BorderLineStyle.Thick;
                    break;
                case DashStyle.Dash:
                    if (weight == 0 || weight == 1)
                        return BorderLineStyle.Dashed;
                    if (weight == 2)
                        return BorderLineStyle.MediumDashed;
                    break;
                case DashStyle.Dot:
                    if (weight == 0 || weight == 1)
                        return BorderLineStyle.Dotted;
                    if (weight == 2)
                        return BorderLineStyle.MediumDashed;
                    break;
                case DashStyle.DashDot:
                    if (weight == 0 || weight == 1)
                        return BorderLineStyle.DashDot;
                    if (weight == 2)
                        return BorderLineStyle.MediumDashDot;
                    break;
                case DashStyle.DashDotDot:
                    if (weight == 0 || weight == 1)
                        return BorderLineStyle.DashDotDot;
                    if (weight == 2)
                        return BorderLineStyle.MediumDashDotDot;
                    break;
            }
            return BorderLineStyle.None;
        }

	}
}
