using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

namespace Spire.Spreadsheet.Forms
{
	public partial class Spreadsheet : System.Windows.Forms.UserControl
	{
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
		public void BeginUpdate()
		{
			CaptureSelection(true);
		}
		/// <summary>
		/// Stores the active cell's style and format while an update is running; an active cell
		/// outside the sheet leaves nothing stored and range selection off.
		/// </summary>
		private void CaptureSelection(bool editable)
		{
			isRangeSelecting = false;
			CellAdressInfo address = sheet.GetActiveCellAddress();
			if (address.Row > sheet.GetRowCount() - 1)
			{
				return;
			}
			if (address.Column <= sheet.GetColumnCount() - 1)
			{
				activeStyle = sheet.GetCellStyle(address.Row, address.Column);
				activeRange = sheet.GetCellFormat(address.Row, address.Column);
				isRangeSelecting = true;
				allowEdit = editable;
			}
		}
		/// <summary>
		/// Clears what BeginUpdate stored and turns editing back on, whether or not anything was
		/// stored.
		/// </summary>
		public void EndUpdate()
		{
			activeStyle = null;
			activeRange = null;
			isRangeSelecting = false;
			allowEdit = true;
		}
		/// <summary>
		/// Displays the Find Form.
		/// </summary>
		public void ShowFindDialog()
		{
			OpenFindDialog(true);
		}
		/// <summary>
		/// Displays the Replace Form.
		/// </summary>
		public void ShowReplaceDialog()
		{
			OpenFindDialog(false);
		}
		/// <summary>
		/// Find and replace share one dialog; findMode picks which page opens.
		/// </summary>
		private void OpenFindDialog(bool findMode)
		{
			// An edit in progress must be committed first; if it cannot be, no dialog opens.
			if (!TryEndCellEdit())
			{
				return;
			}
			if (IsDesignMode)
			{
				// An open dialog already in the requested mode just gets focus; one in the other
				// mode is closed and replaced.
				if (displayScaler.isFindMode == findMode)
				{
					displayScaler.Focus();
					return;
				}
				displayScaler.Close();
			}
			displayScaler = new FindReplaceDialog(this, findMode);
			Control control = this;
			// Walks up to the nearest Form to own the dialog, so it stays above it; with no Form,
			// Owner stays null.
			do
			{
				control = control.Parent;
			}
			while (!(control is Form) && control != null);
			// Centres the dialog over the control, then converts that point to screen coordinates.
			int left = this.Left + (Width - displayScaler.Width) / 2;
			int top = Top + (Height - displayScaler.Height) / 2;
			Point point = PointToScreen(new Point(left, top));
			displayScaler.Owner = control as Form;
			displayScaler.Left = point.X;
			displayScaler.Top = point.Y;
			displayScaler.Show();
			displayScaler.Focus();
		}
		/// <summary>
		/// Copies the active range of cells in the worksheet to the Clipboard.
		/// </summary>
		public void Copy()
		{
			CopySelection(true);
		}
		/// <summary>
		/// Moves the active range of cells in the worksheet to the Clipboard.
		/// </summary>
		public void Cut()
		{
			CopySelection(false);
		}
	}
}
