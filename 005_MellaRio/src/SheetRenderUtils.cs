/*
 * Static helpers for turning a worksheet into pages or images. They map fill styles to GDI+
 * hatches, test drawing items against cell ranges, and measure text with a cell font to fit text
 * and fill runs into column widths. They also pick cell styles, borders and font colours, work out
 * print scale and paper size from the page setup, and parse cell, row, column and table references
 * into Bounds2 rectangles. The methods keep no per-call state; the only shared state is the two
 * static Regex fields. The text-fitting helpers all rest on MeasureTextWidth, ComputeScaledSizes
 * combines GetPrintScaleFactors with SumColumnWidths and SumRowHeights, and SplitReferenceList
 * hands each item to ParseCellReference, which falls back to ParseRangeReference.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// Every member is static, so callers use the class without creating an instance.
/// </summary>
internal class SheetRenderUtils
{
	/// <summary>
	/// Built once, when the class is first used, from the pattern string returned for key 7; all
	/// callers share this one instance.
	/// </summary>
	internal static Regex CellRegex = new Regex(RecordTableEnumerator.b("", 7));

	internal static Regex RangeRegex = new Regex(RecordTableEnumerator.b("", 7));

	/// <summary>
	/// The table is fixed, and each listed FillStyle gets the closest available HatchStyle. Any
	/// FillStyle value not listed falls through to HatchStyle.Horizontal, so adding a new fill
	/// style needs its own case here or it will draw as horizontal lines.
	/// </summary>
	internal static HatchStyle ToHatchStyle(FillStyle fillStyle)
	{
		switch (fillStyle)
		{
		case FillStyle.Gray50:
			return HatchStyle.Percent50;
		case FillStyle.Gray75:
			return HatchStyle.Percent70;
		case FillStyle.Gray25:
			return HatchStyle.Percent25;
		case FillStyle.HorizontalStripe:
			return HatchStyle.DarkHorizontal;
		case FillStyle.VerticalStripe:
			return HatchStyle.DarkVertical;
		case FillStyle.ReverseDiagonalStripe:
			return HatchStyle.DarkDownwardDiagonal;
		case FillStyle.DiagonalStripe:
			return HatchStyle.DarkUpwardDiagonal;
		case FillStyle.DiagonalCrosshatch:
			return HatchStyle.SmallCheckerBoard;
		case FillStyle.ThickDiagonalCrosshatch:
			return HatchStyle.Trellis;
		case FillStyle.ThinHorizontalStripe:
			return HatchStyle.LightHorizontal;
		case FillStyle.ThinVerticalStripe:
			return HatchStyle.LightVertical;
		case FillStyle.ThinReverseDiagonalStripe:
			return HatchStyle.LightDownwardDiagonal;
		case FillStyle.ThinDiagonalStripe:
			return HatchStyle.LightUpwardDiagonal;
		case FillStyle.ThinHorizontalCrosshatch:
			return HatchStyle.SmallGrid;
		case FillStyle.ThinDiagonalCrosshatch:
			return HatchStyle.Percent30;
		case FillStyle.Gray12:
			return HatchStyle.Percent20;
		case FillStyle.Gray6:
			return HatchStyle.Percent10;
		default:
			return HatchStyle.Horizontal;
		}
	}

	/// <summary>
	/// The shape must belong to the requested sheet, which is checked through the kny().fub().ljz()
	/// chain. After that it is compared with the range as two inclusive cell rectangles. X is the
	/// column and Y is the row, and the +1 turns an inclusive last index into a count. For example,
	/// a shape over columns 2..4 becomes Rectangle(2, y, 3, h), which reaches x = 5, so a range
	/// that starts at column 4 overlaps it and the method returns true.
	/// </summary>
	internal static bool IntersectsSheetRange(DrawingItem shape, Bounds2 range, int sheetIndex)
	{
		if (sheetIndex != shape.kny().fub().ljz())
		{
			return false;
		}
		// koa/kod are the shape's first and last column, and kob/koc its first and last row, the
		// same fields HasCellAt compares against row and column.
		Rectangle shapeRect = new Rectangle(shape.koa(), shape.kob(), shape.kod() - shape.koa() + 1, shape.koc() - shape.kob() + 1);
		Rectangle rangeRect = new Rectangle(range.adfh, range.adff, range.adfi - range.adfh + 1, range.adfg - range.adff + 1);
		return shapeRect.IntersectsWith(rangeRect);
	}

	/// <summary>
	/// Works like IntersectsSheetRange, but first rejects shapes that cannot be visible. Those are
	/// shapes whose start row or column is past the end, and shapes whose area is zero. It then
	/// compares against a SheetRect, whose ammi/ammk give the column span and ammh/ammj the row
	/// span.
	/// </summary>
	internal static bool ShapeIntersectsRange(DrawingItem shape, SheetRect range, int sheetIndex)
	{
		if (sheetIndex != shape.kny().fub().ljz())
		{
			return false;
		}
		if (shape.kob() > shape.koc() || shape.koa() > shape.kod())
		{
			return false;
		}
		// A ClipNode's size is read through alle().rge() instead of fxc(). A width or height of
		// exactly zero on either path counts as nothing to draw.
		if (shape.kny() is ClipNode)
		{
			ClipNode clip = (ClipNode)shape.kny();
			if (clip.alle().rge().fvp() * clip.alle().rge().fvu() == 0)
			{
				return false;
			}
		}
		else
		{
			SizeF size = shape.kny().fxc();
			if (size.Width * size.Height == 0f)
			{
				return false;
			}
		}
		Rectangle shapeRect = new Rectangle(shape.koa(), shape.kob(), shape.kod() - shape.koa() + 1, shape.koc() - shape.kob() + 1);
		Rectangle rangeRect = new Rectangle(range.ammi, range.ammh, range.ammk - range.ammi + 1, range.ammj - range.ammh + 1);
		return shapeRect.IntersectsWith(rangeRect);
	}

	/// <summary>
	/// Pulls the padding or fill run out of the fourth ';' section of the cell's number format and
	/// returns it as a Fill fragment in the given font. It returns null when the format is empty,
	/// contains '/', has fewer than four sections, or yields no characters. The scan goes right to
	/// left and stops before index 0, so the first character is never taken as a candidate itself.
	/// </summary>
	internal static TextFragment ParseWildcardPattern(int width, CellComment style, CellContent font, out bool repeat)
	{
		repeat = false;
		string format = style.anyz();
		if (format == null || format == "")
		{
			return null;
		}
		if (format.IndexOf('/') != -1)
		{
			return null;
		}
		string[] sections = format.Split(';');
		if (sections.Length < 4)
		{
			return null;
		}
		char[] chars = sections[3].ToCharArray();
		StringBuilder sb = new StringBuilder();
		int index = chars.Length - 1;
		// Each step handles one case. A '?' is collected. A character after '_' is collected, and
		// the underscore is skipped by the extra decrement. A character after '*' sets repeat and
		// rebuilds the run from the start of the section. Any other character stops the scan. For
		// example, "@_)" gives ")": ')' is preceded by '_', so ')' is appended and the index drops
		// past the underscore.
		while (index > 0)
		{
			if (chars[index] == '?')
			{
				sb.Append(chars[index]);
			}
			else
			{
				char previous = chars[index - 1];
				if (previous == '*')
				{
					repeat = true;
					sb = new StringBuilder();
					// The rebuild walks from the start up to just before the '*'. It keeps '?'
					// characters, and for '_' it appends the underscore and skips the character
					// after it. The first other character ends the walk by jumping j to index.
					for (int j = 0; j < index - 1; j++)
					{
						char current = chars[j];
						if (current == '?')
						{
							sb.Append(chars[j]);
						}
						else if (current == '_')
						{
							sb.Append(chars[j++]);
						}
						else
						{
							j = index;
						}
					}
				}
				else if (previous != '_')
				{
					index = 0;
				}
				else
				{
					sb.Append(chars[index--]);
				}
			}
			index--;
		}
		// Repeat can already be true here even when the collected run is empty and null is
		// returned, so callers should check the fragment before acting on repeat.
		if (sb.Length == 0)
		{
			return null;
		}
		return new TextFragment
		{
			rsf = font,
			rse = sb.ToString(),
			rsh = RunKind.Fill
		};
	}

	/// <summary>
	/// Same right-to-left padding scan as ParseWildcardPattern, but the section is chosen by the
	/// sign of value rather than always the fourth. Formats containing '/' or '*' return null
	/// before any section is chosen.
	/// </summary>
	internal static TextFragment ParseScaledWildcardPattern(double value, int width, CellComment style, CellContent font, out bool repeat)
	{
		repeat = false;
		string format = style.anyz();
		if (format == null || format == "")
		{
			return null;
		}
		if (format.IndexOf('/') != -1)
		{
			return null;
		}
		if (format.IndexOf('*') != -1)
		{
			return null;
		}
		string[] sections = format.Split(';');
		char[] chars = null;
		// Section choice follows the number-format sign rules. A lone section covers every value.
		// With two sections, zero goes with the positive one. With three or more, zero gets the
		// third. For example, "0_);(0)" with value 5 scans "0_)" and returns ")", while value -5
		// scans "(0)", stops at once on ')' after '0', and returns null.
		if (sections.Length == 1)
		{
			chars = format.ToCharArray();
		}
		else if (sections.Length == 2)
		{
			if (value >= 0d)
			{
				chars = sections[0].ToCharArray();
			}
			else
			{
				chars = sections[1].ToCharArray();
			}
		}
		else if (sections.Length >= 3)
		{
			if (value > 0d)
			{
				chars = sections[0].ToCharArray();
			}
			else if (value < 0d)
			{
				chars = sections[1].ToCharArray();
			}
			else
			{
				chars = sections[2].ToCharArray();
			}
		}
		StringBuilder sb = new StringBuilder();
		int index = chars.Length - 1;
		while (index > 0)
		{
			if (chars[index] == '?')
			{
				sb.Append(chars[index]);
			}
			else
			{
				char previous = chars[index - 1];
				if (previous == '*')
				{
					repeat = true;
					sb = new StringBuilder();
					for (int j = 0; j < index - 1; j++)
					{
						char current = chars[j];
						if (current == '?')
						{
							sb.Append(chars[j]);
						}
						else if (current == '_')
						{
							sb.Append(chars[j++]);
						}
						else
						{
							j = index;
						}
					}
				}
				else if (previous != '_')
				{
					index = 0;
				}
				else
				{
					sb.Append(chars[index--]);
				}
			}
			index--;
		}
		if (sb.Length == 0)
		{
			return null;
		}
		return new TextFragment
		{
			rsf = font,
			rse = sb.ToString(),
			rsh = RunKind.Fill
		};
	}

	/// <summary>
	/// Pixels divided by dpi give inches, and times 72 gives points, rounded to two decimals. For
	/// example, 100 px at 96 dpi gives 100/96*72 = 75.0.
	/// </summary>
	internal static double ToPoints(double dpi, double pixels)
	{
		return Math.Round(pixels / dpi * 72.0, 2);
	}

	/// <summary>
	/// Does not break lines. Text that fits within width pixels at scale 1.0 comes back unchanged.
	/// Text that is too wide is replaced entirely by as many copies of fillChar as fit. A null font
	/// skips measuring and returns the text as is.
	/// </summary>
	internal static string WrapTextToWidth(int width, string text, char fillChar, CellContent font)
	{
		if (font == null)
		{
			return text;
		}
		if (MeasureTextWidth(text, font, 1.0) <= width)
		{
			return text;
		}
		return RepeatCharToWidth(width, fillChar, font);
	}

	/// <summary>
	/// The count comes from integer division, so any partial character is dropped. For example,
	/// width 50 with a fill character measuring 7 px gives 7 copies (49 px). A character that
	/// measures 0 px makes the division throw DivideByZeroException.
	/// </summary>
	internal static string RepeatCharToWidth(int width, char fillChar, CellContent font)
	{
		StringBuilder stringBuilder = new StringBuilder();
		int charWidth = MeasureTextWidth(fillChar.ToString(), font, 1.0);
		int count = width / charWidth;
		for (int i = 0; i < count; i++)
		{
			stringBuilder.Append(fillChar);
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Splits text at the character count that fits in width pixels, starting from textWidth, the
	/// caller's measured width of the whole string. The defaults say "all of it fits", and they are
	/// kept when textWidth is within 2 px of width.
	/// </summary>
	internal static void SplitTextToWidth(int width, string text, int textWidth, CellContent font, out string firstPart, out string restPart, out int firstWidth)
	{
		firstPart = text;
		restPart = null;
		int count = 0;
		firstWidth = textWidth;
		if (Math.Abs(textWidth - width) > 2)
		{
			// The first guess assumes every character has the average width. One correction then
			// converts the pixels left over (or overrun) after measuring the prefix back into
			// characters. For example, 20 characters measuring 200 px with width 95 give 10 px per
			// character and a guess of 9. If the 9-character prefix measures 85 px, the remaining
			// 10 px adds 1, so firstPart is 10 characters and restPart the other 10.
			double charWidth = (double)textWidth / (double)text.Length;
			count = (int)(width / charWidth);
			if (text.Length < count)
			{
				return;
			}
			if (count < 0)
			{
				return;
			}
			firstPart = text.Substring(0, count);
			firstWidth = MeasureTextWidth(firstPart, font, 1.0);
			int remaining = width - firstWidth;
			int step = (int)(remaining / charWidth);
			if (step != 0)
			{
				count += step;
				// If the correction pushes past the end, the whole text is treated as fitting and
				// no rest is returned.
				if (count > text.Length)
				{
					firstPart = text;
					firstWidth = textWidth;
					return;
				}
				firstPart = text.Substring(0, count);
				firstWidth = MeasureTextWidth(firstPart, font, 1.0);
			}
			if (count < text.Length)
			{
				restPart = text.Substring(count, text.Length - count);
			}
		}
	}

	/// <summary>
	/// Picks the style that applies to a cell position, most specific first. The cell's own style
	/// comes first, taken through tro with the given bounds. Next is the row's style, but only if
	/// the row record exists (vjb returns -1 when it does not) and its ajci flag is set. Then the
	/// column's style under the same rule with xby. Last is the table default, and if that is null
	/// the caller's defaultStyle.
	/// </summary>
	internal static CellComment ResolveBorderStyle(BlockTable table, Cell2 cell, int row, int column, CellComment defaultStyle, SheetRect range)
	{
		if (cell != null)
		{
			return cell.tro(range.ammh, range.ammi, range.ammj, range.ammk);
		}
		int index = table.afqt().vjb(row);
		if (index != -1)
		{
			Row2 rowInfo = table.afqt().vix(index);
			if (rowInfo.ajci())
			{
				return rowInfo.ajbx();
			}
		}
		index = table.Cells().apyd(column);
		if (index != -1)
		{
			Cursor columnInfo = table.Cells().apxy(index);
			if (columnInfo.xby())
			{
				return columnInfo.xbs();
			}
		}
		if (table.Cells().apxv().xbp() == null)
		{
			return defaultStyle;
		}
		return table.Cells().apxv().xbp();
	}

	/// <summary>
	/// Starts from a fresh style tied to the table settings and copies in the style resolved for
	/// the range's first cell. It then applies BorderSide3.None to all four edges through aztr, so
	/// the copy's remaining attributes are kept while the edges carry BorderSide3.None.
	/// </summary>
	internal static CellComment BuildCellBorders(BlockTable table, int firstRow, int firstColumn, int lastRow, int lastColumn, SheetRect range)
	{
		CellComment style = new CellComment(table.Settings());
		Cell2 cell = table.afqo(range.ammh, range.ammi);
		SheetRect bounds = new SheetRect(firstRow, firstColumn, lastRow, lastColumn);
		// Passes the bounds built from the explicit first/last arguments into the resolver, and
		// the table settings' svn() style as the final default.
		CellComment borderStyle = ResolveBorderStyle(table, cell, range.ammh, range.ammk, table.Settings().svn(), bounds);
		style.anxr(borderStyle);
		style.anxw().aafu(BorderEdge.Left).aztr(BorderSide3.None);
		style.anxw().aafu(BorderEdge.Top).aztr(BorderSide3.None);
		style.anxw().aafu(BorderEdge.Right).aztr(BorderSide3.None);
		style.anxw().aafu(BorderEdge.Bottom).aztr(BorderSide3.None);
		return style;
	}

	/// <summary>
	/// Fills both arrays at absolute column indexes, so each must be longer than lastColumn.
	/// pixelWidths gets the truncated pixel width, and widths gets that truncated value converted
	/// to points with 72/dpi. For example, 64.7 px at 96 dpi stores 64 and 48.0. previous starts at
	/// -1.0, so the first column is always computed and the column-1 copy is only reached from the
	/// second column on.
	/// </summary>
	internal static void FillColumnWidths(double[] widths, int[] pixelWidths, int firstColumn, int lastColumn, BlockTable table, double dpi)
	{
		double scale = 72.0 / dpi;
		double previous = -1.0;
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			double width = table.ComputeColumnWidth(column);
			if (width != previous)
			{
				previous = width;
				if (width != 0.0)
				{
					pixelWidths[column] = (int)width;
					widths[column] = pixelWidths[column] * scale;
				}
				else
				{
					pixelWidths[column] = 0;
					widths[column] = 0.0;
				}
			}
			else
			{
				// A run of equal widths copies the previous column's results instead of
				// recomputing them.
				pixelWidths[column] = pixelWidths[column - 1];
				widths[column] = widths[column - 1];
			}
		}
	}

	/// <summary>
	/// Measures the ten digit glyphs at the font's size and turns the widest one into a column
	/// width. Eight times the widest digit plus padding and 8 is rounded down to a multiple of 8 by
	/// the 65528 mask. For example, if every digit measures 7: the average is (70+9)/10 = 7 and the
	/// padding is (7+3+3)/4 = 3, giving (56+6+8) &amp; 65528 = 64.
	/// </summary>
	internal static int MeasureDigitRunWidth(CellContent font)
	{
		int[] digitWidths = new int[10];
		FontHandle metrics = MeasureProvider.aptz(font.wwl(), font.wxj(), false);
		for (int digit = 0; digit < 10; digit++)
		{
			digitWidths[digit] = (int)metrics.zrv(digit.ToString()[0], font.wxa());
		}
		int total = 0;
		int maxWidth = digitWidths[0];
		for (int i = 0; i < 10; i++)
		{
			int digitWidth = digitWidths[i];
			total += digitWidth;
			if (maxWidth < digitWidth)
			{
				maxWidth = digitWidth;
			}
		}
		// Adding 9 before dividing rounds the average up, and the widest value is never allowed
		// below that average.
		int average = (total + 9) / 10;
		if (maxWidth < average)
		{
			maxWidth = average;
		}
		int padding = (average + 3 + maxWidth % 4) / 4;
		return (maxWidth * 8 + padding * 2 + 7 + 1) & 65528;
	}

	/// <summary>
	/// Only the height is used. It comes from measuring a fixed sample string with the font's name,
	/// size and wxj setting.
	/// </summary>
	internal static int MeasureRowHeight(CellContent font)
	{
		Size size = FontHandle.zrv(font.wwl(), font.wxa(), RecordTableEnumerator.b("", 10), font.wxj());
		return size.Height;
	}

	/// <summary>
	/// Returns {scaleX, scaleY} correction factors chosen from the sheet's default font (name and
	/// point size) and, in most branches, the page setup's print resolution vom(). Branches are
	/// tried top to bottom, and the first one whose name test (exact equality or StartsWith against
	/// a looked-up string) and size test both hold decides both values. A font that matches no
	/// branch uses the resolution table at the end.
	/// </summary>
	internal static double[] GetPrintScaleFactors(SheetModel sheet)
	{
		int key = 2;
		CellContent font = sheet.lhp().aepe().svt();
		double scaleX = 1.0;
		double scaleY = 1.0;
		if (font.wwl() == RecordTableEnumerator.b("", key))
		{
			// Inside this branch, point sizes other than 10, 11 and 12 keep the 1.0/1.0 defaults.
			switch (font.wxa())
			{
			case 10:
				scaleX = 1.1186943620178043;
				scaleY = 1.0214285714285714;
				break;
			case 11:
				scaleX = 1.0505836575875487;
				scaleY = 0.940809968847352;
				break;
			case 12:
				scaleX = 1.0103703703703704;
				scaleY = 0.9439024390243902;
				break;
			}
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 10)
		{
			// Resolution is bucketed the same way in every such branch. Exact 120, 200 and 600
			// have their own pairs. Any other value above 100 shares one pair. 96 and 100 have
			// their own, and every remaining value at or below 100 gets the last pair. For
			// example, 300 dpi takes the "other above 100" pair.
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 1.0268987341772151;
					scaleY = 1.0356347438752784;
				}
				else if (resolution == 200)
				{
					scaleX = 0.9600591715976331;
					scaleY = 1.0449438202247192;
				}
				else if (resolution == 600)
				{
					scaleX = 0.9614814814814815;
					scaleY = 1.0276243093922652;
				}
				else
				{
					scaleX = 0.9614814814814815;
					scaleY = 1.0367892976588629;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 0.9422492401215805;
			}
			else if (resolution == 100)
			{
				scaleX = 0.9600591715976331;
				scaleY = 1.0163934426229508;
			}
			else
			{
				scaleX = 0.9614814814814815;
				scaleY = 1.0367892976588629;
			}
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 12)
		{
			scaleX = 1.0;
			scaleY = 1.0238095238095237;
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 11)
		{
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 1.0268987341772151;
					scaleY = 0.9198813056379822;
				}
				else if (resolution == 200)
				{
					scaleX = 1.0962837837837838;
					scaleY = 0.9607438016528925;
				}
				else if (resolution == 600)
				{
					scaleX = 1.0700389105058365;
					scaleY = 0.9666666666666667;
				}
				else
				{
					scaleX = 1.0518638573743921;
					scaleY = 0.9607438016528925;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 0.950920245398773;
			}
			else if (resolution == 100)
			{
				scaleX = 0.9600591715976331;
				scaleY = 0.9126594700686947;
			}
			else
			{
				scaleX = 1.0518638573743921;
				scaleY = 0.9607438016528925;
			}
		}
		else if (font.wwl().StartsWith(RecordTableEnumerator.b("", key)) && font.wxa() == 9)
		{
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 1.0709570957095709;
					scaleY = 0.9597523219814241;
				}
				else if (resolution == 200)
				{
					scaleX = 1.0384;
					scaleY = 0.9281437125748503;
				}
				else if (resolution == 600)
				{
					scaleX = 1.0156494522691706;
					scaleY = 0.908203125;
				}
				else
				{
					scaleX = 1.0140625;
					scaleY = 0.9393939393939394;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 1.0010764262648009;
			}
			else if (resolution == 100)
			{
				scaleX = 1.1151202749140894;
				scaleY = 1.024229074889868;
			}
			else
			{
				scaleX = 1.0140625;
				scaleY = 0.9393939393939394;
			}
		}
		else if (font.wwl().StartsWith(RecordTableEnumerator.b("", key)) && font.wxa() == 10)
		{
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 1.0268987341772151;
					scaleY = 1.0;
				}
				else if (resolution == 200)
				{
					scaleX = 0.9600591715976331;
					scaleY = 0.9607438016528925;
				}
				else if (resolution == 600)
				{
					scaleX = 0.9614814814814815;
					scaleY = 0.9309309309309309;
				}
				else
				{
					scaleX = 0.9614814814814815;
					scaleY = 0.9607438016528925;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 1.0010764262648009;
			}
			else if (resolution == 100)
			{
				scaleX = 0.9600591715976331;
				scaleY = 1.0208562019758507;
			}
			else
			{
				scaleX = 0.9614814814814815;
				scaleY = 0.9607438016528925;
			}
		}
		else if (font.wwl().StartsWith(RecordTableEnumerator.b("", key)) && font.wxa() == 11)
		{
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 0.9001386962552012;
					scaleY = 0.9337349397590361;
				}
				else if (resolution == 200)
				{
					scaleX = 0.9600591715976331;
					scaleY = 0.9337349397590361;
				}
				else if (resolution == 600)
				{
					scaleX = 0.921875;
					scaleY = 0.908203125;
				}
				else
				{
					scaleX = 0.921875;
					scaleY = 0.9253731343283582;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 1.0010764262648009;
			}
			else if (resolution == 100)
			{
				scaleX = 0.9600591715976331;
				scaleY = 0.9607438016528925;
			}
			else
			{
				scaleX = 0.921875;
				scaleY = 0.9253731343283582;
			}
		}
		else if (font.wwl().StartsWith(RecordTableEnumerator.b("", key)) && font.wxa() == 12)
		{
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 1.0;
					scaleY = 0.96875;
				}
				else if (resolution == 200)
				{
					scaleX = 1.020440251572327;
					scaleY = 0.9346733668341709;
				}
				else if (resolution == 600)
				{
					scaleX = 1.001543209876543;
					scaleY = 0.9272183449651047;
				}
				else
				{
					scaleX = 1.001543209876543;
					scaleY = 0.9441624365482234;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 1.0010764262648009;
			}
			else if (resolution == 100)
			{
				scaleX = 1.0798668885191347;
				scaleY = 1.0108695652173914;
			}
			else
			{
				scaleX = 1.001543209876543;
				scaleY = 0.9441624365482234;
			}
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 9)
		{
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 0.9127988748241913;
					scaleY = 0.9002904162633107;
				}
				else if (resolution == 200)
				{
					scaleX = 0.9600591715976331;
					scaleY = 0.93;
				}
				else if (resolution == 600)
				{
					scaleX = 0.9481481481481482;
					scaleY = 0.9309309309309309;
				}
				else
				{
					scaleX = 0.9614814814814815;
					scaleY = 0.9607438016528925;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 1.0010764262648009;
			}
			else if (resolution == 100)
			{
				scaleX = 0.9600591715976331;
				scaleY = 1.0208562019758507;
			}
			else
			{
				scaleX = 0.9614814814814815;
				scaleY = 0.9607438016528925;
			}
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 10)
		{
			scaleX = 1.0521920668058455;
			scaleY = 0.9679144385026738;
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 11)
		{
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 1.0;
					scaleY = 0.96875;
				}
				else if (resolution == 200)
				{
					scaleX = 1.020440251572327;
					scaleY = 0.9607438016528925;
				}
				else if (resolution == 600)
				{
					scaleX = 1.020440251572327;
					scaleY = 0.9617373319544984;
				}
				else
				{
					scaleX = 1.0417335473515248;
					scaleY = 0.9779179810725552;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 0.9480122324159022;
			}
			else if (resolution == 100)
			{
				scaleX = 0.9600591715976331;
				scaleY = 0.9099804305283757;
			}
			else
			{
				scaleX = 1.0417335473515248;
				scaleY = 0.9779179810725552;
			}
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 8)
		{
			scaleX = 0.9866369710467706;
			scaleY = 0.90625;
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 9)
		{
			scaleX = 1.0807600950118765;
			scaleY = 1.0551470588235294;
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 10)
		{
			scaleX = 1.055363321799308;
			scaleY = 1.013840830449827;
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 8)
		{
			scaleX = 0.9607201309328969;
			scaleY = 0.9396551724137931;
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 12)
		{
			scaleX = 0.995850622406639;
			scaleY = 0.983402489626556;
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 10)
		{
			scaleX = 1.0260416666666667;
			scaleY = 1.0;
		}
		else if (font.wwl() == RecordTableEnumerator.b("", key) && font.wxa() == 8)
		{
			scaleX = 0.9006410256410257;
			scaleY = 0.9548387096774194;
		}
		else
		{
			// The fallback for fonts that no earlier branch matched still depends on the print
			// resolution, bucketed as above.
			int resolution = sheet.lji().vom();
			if (resolution > 100)
			{
				if (resolution == 120)
				{
					scaleX = 1.0268987341772151;
					scaleY = 0.9883103081827843;
				}
				else if (resolution == 200)
				{
					scaleX = 1.0962837837837838;
					scaleY = 0.9883103081827843;
				}
				else if (resolution == 600)
				{
					scaleX = 1.0535714285714286;
					scaleY = 0.9707724425887265;
				}
				else
				{
					scaleX = 1.0518638573743921;
					scaleY = 0.9799789251844047;
				}
			}
			else if (resolution == 96)
			{
				scaleX = 1.001543209876543;
				scaleY = 1.0010764262648009;
			}
			else if (resolution == 100)
			{
				scaleX = 1.0944350758853287;
				scaleY = 0.9607438016528925;
			}
			else
			{
				scaleX = 1.0518638573743921;
				scaleY = 0.9799789251844047;
			}
		}
		// A new array is returned on each call, and ComputeScaledSizes may hand this array itself
		// back to its caller.
		return new double[2]
		{
			scaleX,
			scaleY
		};
	}

	/// <summary>
	/// Works out the print scale as {x, y} for a page of pageWidth by pageHeight. A fixed zoom
	/// comes from the setup. Otherwise the scale comes from fitting the given column and row span
	/// onto vnz() pages across and vny() pages down. The result is then held against the font and
	/// resolution factors from GetPrintScaleFactors so that neither axis outruns them.
	/// </summary>
	internal static double[] ComputeScaledSizes(SheetModel sheet, double pageWidth, double pageHeight, int firstColumn, int lastColumn, int firstRow, int lastRow, int firstPrintRow, int lastPrintRow, int firstPrintColumn, int lastPrintColumn)
	{
		BlockTable table = sheet.lhr();
		double[] scale = new double[2]
		{
			1.0,
			1.0
		};
		EntryHash setup = sheet.lji();
		double[] factors = GetPrintScaleFactors(sheet);
		double widthSum = 0.0;
		double heightSum = 0.0;
		// When the vmt() flag is set, or neither page count is set, the setup's percentage zoom
		// applies to both axes. For example, vog() = 85 gives {0.85, 0.85}.
		if (setup.vmt() || (setup.vny() == 0 && setup.vnz() == 0))
		{
			double zoom = setup.vog() / 100.0;
			return new double[2]
			{
				zoom,
				zoom
			};
		}
		if (setup.vnz() != 0)
		{
			// The print-title columns are summed in points and passed on as the extra width
			// repeated on each added page. The column >= 0 test makes a -1 span add nothing.
			for (int column = firstPrintColumn; column <= lastPrintColumn && column >= 0; column++)
			{
				widthSum += table.ComputeColumnWidthInches(column) * 72.0;
			}
			scale[0] = SumColumnWidths(sheet, pageWidth, firstColumn, lastColumn, widthSum);
			// A fit scale is never allowed below 0.1, so a huge span still prints at 10 %.
			if (scale[0] < 0.1)
			{
				scale[0] = 0.1;
			}
		}
		if (setup.vny() != 0)
		{
			for (int row = firstPrintRow; row <= lastPrintRow && row >= 0; row++)
			{
				// The same is done for the print-title rows, using GetColumnWidthInches per index.
				// The sum is then rescaled by 72/96 before it is passed on as the per-page extra
				// height.
				heightSum += table.GetColumnWidthInches(row) * 72.0;
			}
			heightSum = heightSum / 96.0 * 72.0;
			scale[1] = SumRowHeights(sheet, pageHeight, firstRow, lastRow, heightSum);
			if (scale[1] < 0.1)
			{
				scale[1] = 0.1;
			}
		}
		// An axis whose page count is zero keeps 1.0, so the minimum comes from the fitted axis.
		// If even the smaller scale exceeds the smaller factor, both factors are used as they are.
		// If the scale only exceeds 1.0, the factors are used too.
		double minimum = Math.Min(scale[0], scale[1]);
		if (minimum > Math.Min(factors[0], factors[1]))
		{
			scale[0] = factors[0];
			scale[1] = factors[1];
		}
		else if (minimum > 1.0)
		{
			scale = factors;
		}
		else
		{
			// When both page counts are 1 and the two fitted scales differ by under 15 % of the x
			// scale, they are returned unrounded. Otherwise both axes follow the minimum, with y
			// keeping the factors' ratio. For example, x = 0.62 with factors {1.0015, 1.0011}
			// gives y = 0.62 * 1.0011/1.0015 ≈ 0.6197, and then 0.62 after rounding.
			if (setup.vny() == setup.vnz() && setup.vnz() == 1 && Math.Abs((scale[0] - scale[1]) / scale[0]) < 0.15)
			{
				return scale;
			}
			scale[0] = minimum;
			scale[1] = factors[1] / factors[0] * scale[0];
		}
		scale[0] = Math.Round(scale[0], 3);
		scale[1] = Math.Round(scale[1], 3);
		return scale;
	}

	/// <summary>
	/// Gives the horizontal fit scale: page count times page width, divided by the span's width in
	/// points plus spacing once for each page after the first. For example, columns totalling 900
	/// pt, spacing 72 and two pages of 540 give 1080/972 ≈ 1.11. It returns 0 when vmt() is set or
	/// the total is 0.
	/// </summary>
	internal static double SumColumnWidths(SheetModel sheet, double pageWidth, int firstColumn, int lastColumn, double spacing)
	{
		double result = 0.0;
		double total = 0.0;
		BlockTable table = sheet.lhr();
		EntryHash setup = sheet.lji();
		if (setup.vmt())
		{
			return result;
		}
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			total += table.ComputeColumnWidthInches(column) * 72.0;
		}
		total += spacing * (setup.vnz() - 1);
		if (total != 0.0)
		{
			result = setup.vnz() * pageWidth / total;
		}
		return result;
	}

	/// <summary>
	/// The vertical counterpart of SumColumnWidths, using vny() pages and pageHeight, with spacing
	/// added once for each page after the first. It returns 0 under the same conditions.
	/// </summary>
	internal static double SumRowHeights(SheetModel sheet, double pageHeight, int firstRow, int lastRow, double spacing)
	{
		double result = 0.0;
		double total = 0.0;
		BlockTable table = sheet.lhr();
		EntryHash setup = sheet.lji();
		if (setup.vmt())
		{
			return result;
		}
		for (int row = firstRow; row <= lastRow; row++)
		{
			total += table.GetColumnWidthInches(row) * 72.0;
		}
		total += spacing * (setup.vny() - 1);
		if (total != 0.0)
		{
			result = setup.vny() * pageHeight / total;
		}
		return result;
	}

	/// <summary>
	/// Subtracts the two margins from the page size in inches and converts to points. For example,
	/// an 8.5 in page with 0.7 in margins on each side gives 7.1 * 72 = 511.2.
	/// </summary>
	internal static void ComputeMarginOffsets(SheetModel sheet, out double printableWidth, out double printableHeight, double pageWidth, double pageHeight)
	{
		EntryHash setup = sheet.lji();
		printableWidth = (pageWidth - (setup.vnq() + setup.vnt())) * 72.0;
		printableHeight = (pageHeight - (setup.vnl() + setup.vnw())) * 72.0;
	}

	/// <summary>
	/// Applies eight fixed replacements in sequence. Each one sees the output of the one before it,
	/// so reordering them can change the result.
	/// </summary>
	private static string SanitizeFileName(string name)
	{
		int key = 11;
		return name.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)).Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)).Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)).Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key)).Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
			.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
			.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
			.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Only these five formats have an extension. Any other format gives null.
	/// </summary>
	private static string GetImageExtension(ImageFormat format)
	{
		int key = 15;
		if (format.Equals(ImageFormat.Jpeg))
		{
			return RecordTableEnumerator.b("", key);
		}
		if (format.Equals(ImageFormat.Png))
		{
			return RecordTableEnumerator.b("", key);
		}
		if (format.Equals(ImageFormat.Emf))
		{
			return RecordTableEnumerator.b("", key);
		}
		if (format.Equals(ImageFormat.Wmf))
		{
			return RecordTableEnumerator.b("", key);
		}
		if (format.Equals(ImageFormat.Bmp))
		{
			return RecordTableEnumerator.b("", key);
		}
		return null;
	}

	/// <summary>
	/// Joins the sanitized name, a fixed separator string, the index and the extension. A null
	/// extension adds nothing, because C# string concatenation treats null as empty.
	/// </summary>
	internal static string BuildImageKey(string name, int index, ImageFormat format)
	{
		return SanitizeFileName(name) + RecordTableEnumerator.b("", 16) + index + GetImageExtension(format);
	}

	/// <summary>
	/// Returns the paper size in inches, mostly rounded to two decimals (11.692913... becomes
	/// 11.69). The switch's default case overwrites the values set before it. The sizes are given
	/// portrait-first, and when voe() is 0 width and height are swapped. The swap also applies to
	/// entries already listed wide, such as Ledger and LetterRotated.
	/// </summary>
	internal static void GetPaperSize(EntryHash setup, out double width, out double height)
	{
		width = Math.Round(8.267716535433072, 2);
		height = Math.Round(16.535433070866144, 2);
		switch (setup.vmu())
		{
		case PageOrientation.Letter:
			width = Math.Round(8.5, 2);
			height = 11.0;
			break;
		case PageOrientation.LetterSmall:
			width = Math.Round(8.5, 2);
			height = 11.0;
			break;
		case PageOrientation.Tabloid:
			width = 11.0;
			height = 17.0;
			break;
		case PageOrientation.Ledger:
			width = 17.0;
			height = 11.0;
			break;
		case PageOrientation.Legal:
			width = Math.Round(8.5, 2);
			height = 14.0;
			break;
		case PageOrientation.Statement:
			width = 5.5;
			height = 8.5;
			break;
		case PageOrientation.Executive:
			width = Math.Round(7.5, 2);
			height = Math.Round(10.5, 2);
			break;
		case PageOrientation.A3:
			width = Math.Round(11.692913385826772, 2);
			height = Math.Round(16.535433070866144, 2);
			break;
		case PageOrientation.A4:
			width = Math.Round(8.267716535433072, 2);
			height = Math.Round(11.692913385826772, 2);
			break;
		case PageOrientation.A4Small:
			width = Math.Round(8.267716535433072, 2);
			height = Math.Round(11.692913385826772, 2);
			break;
		case PageOrientation.A5:
			width = Math.Round(5.826771653543307, 2);
			height = Math.Round(8.267716535433072, 2);
			break;
		case PageOrientation.B4:
			width = Math.Round(9.84251968503937, 2);
			height = Math.Round(13.937007874015748, 2);
			break;
		case PageOrientation.B5:
			width = Math.Round(7.165354330708662, 2);
			height = Math.Round(10.118110236220472, 2);
			break;
		case PageOrientation.Folio:
			width = Math.Round(8.5, 2);
			height = 13.0;
			break;
		case PageOrientation.Quarto:
			width = Math.Round(8.46456692913386, 2);
			height = Math.Round(10.826771653543307, 2);
			break;
		case PageOrientation.Paper10x14:
			width = 10.0;
			height = 14.0;
			break;
		case PageOrientation.Paper11x17:
			width = 11.0;
			height = 17.0;
			break;
		case PageOrientation.Note:
			width = Math.Round(8.5, 2);
			height = 11.0;
			break;
		case PageOrientation.Envelope9:
			width = Math.Round(3.875, 2);
			height = Math.Round(8.875, 2);
			break;
		case PageOrientation.Envelope10:
			width = Math.Round(4.125, 2);
			height = Math.Round(9.5, 2);
			break;
		case PageOrientation.Envelope11:
			width = Math.Round(4.5, 2);
			height = Math.Round(10.375, 2);
			break;
		case PageOrientation.Envelope12:
			width = Math.Round(4.75, 2);
			height = 11.0;
			break;
		case PageOrientation.Envelope14:
			width = 5.0;
			height = Math.Round(11.5, 2);
			break;
		case PageOrientation.CSheet:
			width = Math.Round(17.0, 2);
			height = Math.Round(22.0, 2);
			break;
		case PageOrientation.DSheet:
			width = Math.Round(22.0, 2);
			height = Math.Round(34.0, 2);
			break;
		case PageOrientation.ESheet:
			width = Math.Round(34.0, 2);
			height = Math.Round(44.0, 2);
			break;
		case PageOrientation.EnvelopeDL:
			width = Math.Round(4.330708661417323, 2);
			height = Math.Round(8.661417322834646, 2);
			break;
		case PageOrientation.EnvelopeC5:
			width = Math.Round(6.377952755905512, 2);
			height = Math.Round(9.015748031496063, 2);
			break;
		case PageOrientation.EnvelopeC3:
			width = Math.Round(12.755905511811024, 2);
			height = Math.Round(18.031496062992126, 2);
			break;
		case PageOrientation.EnvelopeC4:
			width = Math.Round(9.015748031496063, 2);
			height = Math.Round(12.755905511811024, 2);
			break;
		case PageOrientation.EnvelopeC6:
			width = Math.Round(4.488188976377953, 2);
			height = Math.Round(6.377952755905512, 2);
			break;
		case PageOrientation.EnvelopeC65:
			width = Math.Round(4.488188976377953, 2);
			height = Math.Round(9.015748031496063, 2);
			break;
		case PageOrientation.EnvelopeB4:
			width = Math.Round(9.84251968503937, 2);
			height = Math.Round(13.89763779527559, 2);
			break;
		case PageOrientation.EnvelopeB5:
			width = Math.Round(6.929133858267717, 2);
			height = Math.Round(9.84251968503937, 2);
			break;
		case PageOrientation.EnvelopeB6:
			width = Math.Round(6.929133858267717, 2);
			height = Math.Round(4.921259842519685, 2);
			break;
		case PageOrientation.EnvelopeItaly:
			width = Math.Round(4.330708661417323, 2);
			height = Math.Round(9.05511811023622, 2);
			break;
		case PageOrientation.EnvelopeMonarch:
			width = Math.Round(3.875, 2);
			height = Math.Round(7.5, 2);
			break;
		case PageOrientation.EnvelopePersonal:
			width = Math.Round(3.625, 2);
			height = Math.Round(6.5, 2);
			break;
		case PageOrientation.FanfoldUS:
			width = Math.Round(14.875, 2);
			height = 11.0;
			break;
		case PageOrientation.FanfoldStdGerman:
			width = Math.Round(8.5, 2);
			height = 12.0;
			break;
		case PageOrientation.FanfoldLegalGerman:
			width = Math.Round(8.5, 2);
			height = 13.0;
			break;
		case PageOrientation.A2:
			width = Math.Round(16.535433070866144, 2);
			height = Math.Round(23.385826771653544, 2);
			break;
		case PageOrientation.LetterRotated:
			width = 11.0;
			height = Math.Round(8.5, 2);
			break;
		default:
			width = Math.Round(8.267716535433072, 2);
			height = Math.Round(11.692913385826772, 2);
			break;
		}
		if (setup.voe() == 0)
		{
			double swap = width;
			width = height;
			height = swap;
		}
	}

	/// <summary>
	/// Reports whether style looks different from other. Any difference in fill colour counts (full
	/// ARGB compare), and so does a non-zero anxv(). Only when anxo() is present are the four edges
	/// checked, and any edge style other than None counts. A null style returns false at once;
	/// other is dereferenced, so it must not be null when style is non-null.
	/// </summary>
	internal static bool HasBorderDifference(CellComment style, CellComment other)
	{
		if (style == null)
		{
			return false;
		}
		Color color = style.anxz();
		if (color.ToArgb() != other.anxz().ToArgb())
		{
			return true;
		}
		if (style.anxv() != 0)
		{
			return true;
		}
		if (style.anxo() == null)
		{
			return false;
		}
		if (style.anxw().aafu(BorderEdge.Top).aztt() != BorderSide3.None)
		{
			return true;
		}
		if (style.anxw().aafu(BorderEdge.Bottom).aztt() != BorderSide3.None)
		{
			return true;
		}
		if (style.anxw().aafu(BorderEdge.Left).aztt() != BorderSide3.None)
		{
			return true;
		}
		return style.anxw().aafu(BorderEdge.Right).aztt() != BorderSide3.None;
	}

	/// <summary>
	/// Compares object identity only, so two separate styles with equal settings give false and two
	/// nulls give true.
	/// </summary>
	internal static bool IsSameReference(CellComment first, CellComment second)
	{
		if (ReferenceEquals(first, second))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A missing side counts as style None with Color.Empty. Colours are compared on RGB only,
	/// because the 0xFFFFFF mask drops alpha. For example, a null side (ARGB 0) equals a None side
	/// coloured opaque black (0xFF000000), since both mask to 0.
	/// </summary>
	internal static bool AreBorderSidesEqual(BorderSide first, BorderSide second)
	{
		BorderSide3 firstStyle = (first == null) ? BorderSide3.None : first.aztt();
		Color firstColor = (first == null) ? Color.Empty : first.aztr();
		BorderSide3 secondStyle = (second == null) ? BorderSide3.None : second.aztt();
		Color secondColor = (second == null) ? Color.Empty : second.aztr();
		if (firstStyle == secondStyle && (firstColor.ToArgb() & 0xFFFFFF) == (secondColor.ToArgb() & 0xFFFFFF))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Always returns at least one Bounds2. A comma-separated list is split by ListParser.alhn, and
	/// each part is parsed. If that split yields null, the whole string is parsed as a single
	/// reference.
	/// </summary>
	internal static ArrayList SplitReferenceList(string references, SheetModel sheet)
	{
		ArrayList arrayList = new ArrayList();
		if (references.IndexOf(',') != -1)
		{
			string[] parts = ListParser.alhn(references);
			if (parts != null)
			{
				for (int i = 0; i < parts.Length; i++)
				{
					arrayList.Add(ParseCellReference(parts[i], sheet));
				}
			}
			else
			{
				arrayList.Add(ParseCellReference(references, sheet));
			}
		}
		else
		{
			arrayList.Add(ParseCellReference(references, sheet));
		}
		return arrayList;
	}

	/// <summary>
	/// Parses a table-style reference "Name[specifier]" into bounds. All four fields start at -1,
	/// which means no match. Tables are matched by qkg() name; the loop does not stop at the first
	/// hit, so among several tables with the same name the last one wins. With no bracket, the
	/// table's full extent is returned.
	/// </summary>
	internal static Bounds2 ParseRangeReference(string reference, SheetModel sheet)
	{
		int key = 18;
		Bounds2 result = default(Bounds2);
		result.adfg = -1;
		result.adfi = -1;
		result.adfh = -1;
		result.adff = -1;
		int bracket = reference.IndexOf('[');
		string tableName = "";
		string specifier = "";
		if (bracket >= 0)
		{
			tableName = reference.Substring(0, bracket);
			specifier = reference.Substring(bracket);
		}
		else
		{
			tableName = reference;
		}
		RecordGroup table = null;
		foreach (RecordGroup candidate in sheet.liq())
		{
			if (candidate.qkg() == tableName)
			{
				table = candidate;
			}
		}
		if (table == null)
		{
			return result;
		}
		if (specifier.Length == 0)
		{
			result.adfh = table.qjq();
			result.adff = table.qjp();
			result.adfi = table.qju();
			result.adfg = table.qjs();
			return result;
		}
		Regex keywordRegex = new Regex(RecordTableEnumerator.b("", key));
		Match keywordMatch = keywordRegex.Match(specifier);
		if (!keywordMatch.Success)
		{
			// When the keyword pattern fails, a second pattern takes a column name from group 1.
			// The table's qkd().lop() bounds are then narrowed to that one column index by setting
			// adfh and adfi to it.
			Regex columnRegex = new Regex(RecordTableEnumerator.b("", key));
			Match columnMatch = columnRegex.Match(specifier);
			if (!columnMatch.Success)
			{
				return table.qkd().lop();
			}
			string columnName = columnMatch.Groups[1].Value;
			foreach (ReferenceEntry entry in table.qjv())
			{
				if (entry.zpj() == columnName)
				{
					result = table.qkd().lop();
					int columnIndex = entry.zpk();
					result.adfi = columnIndex;
					result.adfh = columnIndex;
				}
			}
		}
		string keyword = keywordMatch.Groups[1].Value;
		if (keyword == null)
		{
			return result;
		}
		// Three keywords are recognised. The first gives qka() rows starting at the table's first
		// row (for example, first row 4 and qka() = 1 give rows 4..4). The second gives the whole
		// table. The third gives only the row parsed from sheet.lku(), spanning the table's
		// columns.
		if (keyword == RecordTableEnumerator.b("", key))
		{
			result.adff = table.qjp();
			result.adfg = result.adff + table.qka() - 1;
			result.adfh = table.qjq();
			result.adfi = table.qju();
		}
		else if (keyword == RecordTableEnumerator.b("", key))
		{
			result.adff = table.qjp();
			result.adfh = table.qjq();
			result.adfi = table.qju();
			result.adfg = table.qjs();
		}
		else if (keyword == RecordTableEnumerator.b("", key))
		{
			int currentRow = -1;
			int currentColumn = -1;
			DateConverter.auab(sheet.lku(), out currentRow, out currentColumn);
			result.adfg = currentRow;
			result.adff = currentRow;
			result.adfh = table.qjq();
			result.adfi = table.qju();
		}
		return result;
	}

	/// <summary>
	/// Parses A1-style text into 0-based inclusive bounds, where adff..adfg are rows, adfh..adfi
	/// are columns, and -1 marks an open axis. Text is split at the regex match position, and the
	/// single character there is dropped. A leading digit means a row-only span: "3" and "7" give
	/// rows 2..6. A trailing letter means a column-only span, read through DateConverter.atzy.
	/// </summary>
	internal static Bounds2 ParseCellReference(string reference, SheetModel sheet)
	{
		int key = 1;
		reference = reference.Replace(RecordTableEnumerator.b("", key), "");
		Regex regex = new Regex(RecordTableEnumerator.b("", key));
		Match match = regex.Match(reference);
		Bounds2 result = default(Bounds2);
		int row;
		int column;
		if (match.Success)
		{
			string start = reference.Substring(0, match.Index).Trim();
			string end = reference.Substring(match.Index + 1).Trim();
			if (char.IsDigit(start[0]))
			{
				result.adff = int.Parse(start) - 1;
				result.adfi = -1;
				result.adfh = -1;
				result.adfg = int.Parse(end) - 1;
			}
			else if (char.IsLetter(start[start.Length - 1]))
			{
				result.adfg = -1;
				result.adff = -1;
				result.adfh = DateConverter.atzy(start);
				result.adfi = DateConverter.atzy(end);
			}
			else
			{
				// Any other two-part text has each endpoint read into row and column by
				// DateConverter.auab.
				DateConverter.auab(start, out row, out column);
				result.adff = row;
				result.adfh = column;
				DateConverter.auab(end, out row, out column);
				result.adfg = row;
				result.adfi = column;
			}
		}
		else if (char.IsLetter(reference, 0) && char.IsDigit(reference, reference.Length - 1))
		{
			DateConverter.auab(reference, out row, out column);
			result.adfg = row;
			result.adff = row;
			result.adfi = column;
			result.adfh = column;
		}
		else
		{
			result = ParseRangeReference(reference, sheet);
		}
		return result;
	}

	/// <summary>
	/// Walks right from column, spending offset pixels on column widths, and returns the column
	/// where the offset runs out. The walk stops at column 255 at most. For example, with 64 px
	/// columns, starting at 0 with offset 100: 100 - 64 leaves 36 at column 1, and column 1's 64
	/// takes it to -28. That returns 1, or 0 with roundDown. If the offset ends exactly on a
	/// column's edge (it reaches 0), roundDown has no effect.
	/// </summary>
	internal static int AdvanceColumnIndex(BlockTable table, int column, int offset, bool roundDown)
	{
		int width = table.ComputeColumnWidth(column);
		if (width > offset)
		{
			return column;
		}
		offset -= width;
		column++;
		while (true)
		{
			width = table.ComputeColumnWidth(column);
			offset -= width;
			if (offset <= 0)
			{
				break;
			}
			column++;
			if (column == 255)
			{
				break;
			}
		}
		if (offset < 0 && roundDown)
		{
			column--;
		}
		return column;
	}

	internal static int CountRepeatedRows(SheetModel sheet, ArrayList ranges)
	{
		return 0;
	}

	internal static int CountRepeatedColumns(SheetModel sheet, ArrayList ranges)
	{
		return 0;
	}

	/// <summary>
	/// Builds a GDI font from the cell font at size wxa() times scale, truncated and at least 1,
	/// with bold, italic, strikeout and underline from its flags. It then lays the text out and
	/// converts the layout size from points to 96-dpi pixels, multiplied by scale again. Text
	/// turned by ±90° is measured on its height. Adding 0.999 before truncating rounds up any
	/// fraction of at least 0.001. For example, 30.1 pt becomes 40.13 and then 41.
	/// </summary>
	internal static int MeasureRotatedTextWidth(string text, CellContent font, double scale, int angle)
	{
		TextFragment fragment = new TextFragment();
		fragment.rse = text;
		fragment.rsf = font;
		int size = Math.Max(1, (int)(fragment.rsf.wxa() * scale));
		FontStyle style = (fragment.rsf.wwm() ? FontStyle.Bold : FontStyle.Regular) | (fragment.rsf.wwk() ? FontStyle.Italic : FontStyle.Regular) | (fragment.rsf.wwq() ? FontStyle.Strikeout : FontStyle.Regular) | ((fragment.rsf.www() != 0) ? FontStyle.Underline : FontStyle.Regular);
		FontFactory fontHandle = FontFactory.odz(fragment.rsf.wwl(), size, style);
		TextLayout layout = new TextLayout(fontHandle.oef(), Color.Black, new PointF(0f, 0f), fragment.rse, fragment.rsf.wwn(), fragment.rsf.wwu());
		if (Math.Abs(angle) == 90)
		{
			return (int)(layout.__n0f8ef3377b30fc47f96b4824().Height / 72f * 96f * scale + 0.999f);
		}
		return (int)(layout.__n0f8ef3377b30fc47f96b4824().Width / 72f * 96f * scale + 0.999f);
	}

	/// <summary>
	/// Same font setup and point-to-pixel rounding as MeasureRotatedTextWidth, always measuring the
	/// horizontal width. The text-fitting helpers call it with scale 1.0.
	/// </summary>
	internal static int MeasureTextWidth(string text, CellContent font, double scale)
	{
		TextFragment fragment = new TextFragment();
		fragment.rse = text;
		fragment.rsf = font;
		int size = Math.Max(1, (int)(fragment.rsf.wxa() * scale));
		FontStyle style = (fragment.rsf.wwm() ? FontStyle.Bold : FontStyle.Regular) | (fragment.rsf.wwk() ? FontStyle.Italic : FontStyle.Regular) | (fragment.rsf.wwq() ? FontStyle.Strikeout : FontStyle.Regular) | ((fragment.rsf.www() != 0) ? FontStyle.Underline : FontStyle.Regular);
		FontFactory fontHandle = FontFactory.odz(fragment.rsf.wwl(), size, style);
		TextLayout layout = new TextLayout(fontHandle.oef(), Color.Black, new PointF(0f, 0f), fragment.rse, fragment.rsf.wwn(), fragment.rsf.wwu());
		return (int)(layout.__n0f8ef3377b30fc47f96b4824().Width / 72f * 96f * scale + 0.999f);
	}

	/// <summary>
	/// Unlike the two pixel measurers, this returns the layout's own size unconverted. The font
	/// size is kept as a float (at least 1) instead of being truncated.
	/// </summary>
	public static SizeF MeasureTextSize(string text, CellContent font, double[] scale)
	{
		TextFragment fragment = new TextFragment();
		fragment.rse = text;
		fragment.rsf = font;
		float size = Math.Max(1f, fragment.rsf.wxa());
		FontStyle style = (fragment.rsf.wwm() ? FontStyle.Bold : FontStyle.Regular) | (fragment.rsf.wwk() ? FontStyle.Italic : FontStyle.Regular) | (fragment.rsf.wwq() ? FontStyle.Strikeout : FontStyle.Regular) | ((fragment.rsf.www() != 0) ? FontStyle.Underline : FontStyle.Regular);
		FontFactory fontHandle = FontFactory.odz(fragment.rsf.wwl(), size, style);
		return new TextLayout(fontHandle.oef(), Color.Black, new PointF(0f, 0f), fragment.rse, fragment.rsf.wwn(), fragment.rsf.wwu()).__n0f8ef3377b30fc47f96b4824();
	}

	/// <summary>
	/// Looks for two fixed markers in the lowercased section; the first marker gives red and the
	/// second green. The first marker is checked first, so it wins when both appear. A null or
	/// empty section returns the default.
	/// </summary>
	private static Color GetSectionColor(string section, Color defaultColor)
	{
		int key = 10;
		if (section == null)
		{
			return defaultColor;
		}
		if (section.Length == 0)
		{
			return defaultColor;
		}
		section = section.ToLower();
		if (section.IndexOf(RecordTableEnumerator.b("", key)) >= 0)
		{
			return Color.Red;
		}
		if (section.IndexOf(RecordTableEnumerator.b("", key)) >= 0)
		{
			return Color.Green;
		}
		return defaultColor;
	}

	/// <summary>
	/// Picks the format section by sign. Positive values use section 0, and negative values use
	/// section 1 only if it exists. Values within 1E-14 of zero use section 2 only if it exists.
	/// Anything else gets the default colour, so a negative value with a one-section format does
	/// not use section 0. For example, "0;(0)" with -3 looks only at "(0)".
	/// </summary>
	internal static Color GetColorForNumberSection(double value, string format, Color defaultColor)
	{
		string[] sections = format.Split(';');
		if (sections.Length >= 1)
		{
			if (value > 0.0)
			{
				return GetSectionColor(sections[0], defaultColor);
			}
			if (value < 0.0 && sections.Length >= 2)
			{
				return GetSectionColor(sections[1], defaultColor);
			}
			if (Math.Abs(value) < 1E-14 && sections.Length >= 3)
			{
				return GetSectionColor(sections[2], defaultColor);
			}
		}
		return defaultColor;
	}

	/// <summary>
	/// Only numeric cells can change colour. A format index of 0 means the style's format string
	/// decides through its sign sections. Indexes 6, 8, 38 and 40 turn negative values red. Every
	/// other case keeps the font colour wxd().
	/// </summary>
	internal static Color ResolveFontColor(CellComment style, CellContent font, Cell2 cell)
	{
		if (cell == null)
		{
			return font.wxd();
		}
		if (cell.tse() != CellValueType2.Number)
		{
			return font.wxd();
		}
		int formatIndex = style.anyx();
		if (formatIndex == 0)
		{
			string format = style.anyz();
			if (format == null || format == "")
			{
				return font.wxd();
			}
			return GetColorForNumberSection(cell.tsq(), style.anyz(), font.wxd());
		}
		switch (formatIndex)
		{
		case 6:
		case 8:
		case 38:
		case 40:
			if (cell.tsq() < 0.0)
			{
				return Color.Red;
			}
			return font.wxd();
		default:
			return font.wxd();
		}
	}

	/// <summary>
	/// An anxv() of 0 means no fill, returned as Color.Empty so callers can skip painting.
	/// Otherwise the fill colour anxz() is returned.
	/// </summary>
	internal static Color GetCellFillColor(CellComment style)
	{
		if (style.anxv() == 0)
		{
			return Color.Empty;
		}
		return style.anxz();
	}

	/// <summary>
	/// Sets a default alignment string first. With no style or General alignment, the choice
	/// depends on the cell's value type: strings get one entry, booleans and numbers share one,
	/// errors get another, and other types keep the default. Cell is dereferenced only on that
	/// path.
	/// </summary>
	internal static void ReadCellFormatFlags(Cell2 cell, CellComment style, out string alignText, out string extraText, out bool isCentered)
	{
		int key = 13;
		alignText = RecordTableEnumerator.b("", key);
		extraText = "";
		isCentered = false;
		if (style == null || style.anyv() == CellAlignment.General)
		{
			switch (cell.tse())
			{
			case CellValueType2.String:
				alignText = RecordTableEnumerator.b("", key);
				break;
			case CellValueType2.Boolean:
			case CellValueType2.Number:
				alignText = RecordTableEnumerator.b("", key);
				break;
			case CellValueType2.Error:
				alignText = RecordTableEnumerator.b("", key);
				break;
			}
			return;
		}
		// Explicit alignments each set their own entry. Center also sets isCentered, and
		// CenterAcrossSelection and Distributed also set extraText. Values not listed, such as
		// Right, keep the initial default.
		switch (style.anyv())
		{
		case CellAlignment.Left:
			alignText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.Center:
			alignText = RecordTableEnumerator.b("", key);
			isCentered = true;
			break;
		case CellAlignment.Fill:
			alignText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.Justify:
			alignText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.CenterAcrossSelection:
			alignText = RecordTableEnumerator.b("", key);
			extraText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.Distributed:
			alignText = RecordTableEnumerator.b("", key);
			extraText = RecordTableEnumerator.b("", key);
			break;
		}
	}

	/// <summary>
	/// None and the Left/Right pair each have one entry, and every other alignment shares the
	/// default entry.
	/// </summary>
	internal static string HorizontalAlignToText(CellAlignment alignment)
	{
		int key = 14;
		switch (alignment)
		{
		case CellAlignment.None:
			return RecordTableEnumerator.b("", key);
		case CellAlignment.Left:
		case CellAlignment.Right:
			return RecordTableEnumerator.b("", key);
		default:
			return RecordTableEnumerator.b("", key);
		}
	}

	/// <summary>
	/// Splits totalWidth among the left, centre and right parts, each starting at one third rounded
	/// to two decimals. A null part shrinks to half its third, capped at 30, and the width it frees
	/// is shared equally among the parts that are present. An empty string counts as present. For
	/// example, 300 with only centre text gives 30, 240 and 30. When all three are null, the equal
	/// thirds are returned.
	/// </summary>
	internal static void DistributePageMargins(double totalWidth, string leftText, string centerText, string rightText, out double leftWidth, out double centerWidth, out double rightWidth)
	{
		int collapsed = 0;
		double share = Math.Round(totalWidth / 3.0, 2);
		rightWidth = share;
		centerWidth = share;
		leftWidth = share;
		double extra = 0.0;
		if (leftText == null && centerText == null && rightText == null)
		{
			return;
		}
		if (leftText == null)
		{
			leftWidth = Math.Round(leftWidth / 2.0, 2);
			collapsed++;
			if (leftWidth > 30.0)
			{
				leftWidth = 30.0;
			}
		}
		if (centerText == null)
		{
			centerWidth = Math.Round(centerWidth / 2.0, 2);
			collapsed++;
			if (centerWidth > 30.0)
			{
				centerWidth = 30.0;
			}
		}
		if (rightText == null)
		{
			rightWidth = Math.Round(rightWidth / 2.0, 2);
			collapsed++;
			if (rightWidth > 30.0)
			{
				rightWidth = 30.0;
			}
		}
		if (collapsed != 3)
		{
			extra = (totalWidth - leftWidth - centerWidth - rightWidth) / (3 - collapsed);
		}
		// A part still equal to share was never shrunk, so only parts that are present get the
		// extra width.
		if (leftWidth == share)
		{
			leftWidth = Math.Round(leftWidth + extra, 2);
		}
		if (centerWidth == share)
		{
			centerWidth = Math.Round(centerWidth + extra, 2);
		}
		if (rightWidth == share)
		{
			rightWidth = Math.Round(rightWidth + extra, 2);
		}
	}

	/// <summary>
	/// Reads the setup's vmv() text as "start:end". Each token has a leading '$' replaced by a
	/// fixed suffix before DateConverter.auab parses it, and only the column is kept. With no text
	/// both bounds become -1. With more or fewer than two parts the method returns early, leaving
	/// first and last as the caller passed them, without reordering.
	/// </summary>
	internal static void ParseRangeBounds(SheetModel sheet, ArrayList ranges, ref int first, ref int last)
	{
		int key = 14;
		string text = sheet.lji().vmv();
		if (text != null)
		{
			string[] parts = text.Split(':');
			if (parts.Length != 2)
			{
				return;
			}
			if (parts[0][0] == '$')
			{
				parts[0] = parts[0].Substring(1) + RecordTableEnumerator.b("", key);
			}
			int row;
			int column;
			DateConverter.auab(parts[0], out row, out column);
			first = column;
			if (parts[1][0] == '$')
			{
				parts[1] = parts[1].Substring(1) + RecordTableEnumerator.b("", key);
			}
			DateConverter.auab(parts[1], out row, out column);
			last = column;
		}
		else
		{
			first = -1;
			last = -1;
		}
		// The two bounds are ordered so that first ≤ last, whatever order the text gave.
		int low = Math.Min(first, last);
		int high = Math.Max(first, last);
		first = low;
		last = high;
	}

	/// <summary>
	/// Like ParseRangeBounds, but reads vmx() as 1-based row numbers. "$1:$3" gives 0..2. The
	/// tokens go straight to int.Parse, which throws FormatException on non-numeric text.
	/// </summary>
	internal static void ParseRowRangeBounds(SheetModel sheet, ArrayList ranges, ref int first, ref int last)
	{
		string text = sheet.lji().vmx();
		if (text != null)
		{
			string[] parts = text.Split(':');
			if (parts.Length != 2)
			{
				return;
			}
			if (parts[0][0] == '$')
			{
				parts[0] = parts[0].Substring(1);
			}
			first = int.Parse(parts[0]) - 1;
			if (parts[1][0] == '$')
			{
				parts[1] = parts[1].Substring(1);
			}
			last = int.Parse(parts[1]) - 1;
		}
		else
		{
			first = -1;
			last = -1;
		}
		int low = Math.Min(first, last);
		int high = Math.Max(first, last);
		first = low;
		last = high;
	}

	/// <summary>
	/// Style becomes the cell's tsv() style only when ttw() is true, and null otherwise, in which
	/// case nothing else changes. Only the six listed alignments overwrite alignText, and only the
	/// last two also overwrite extraText, so the caller's values remain on every other path.
	/// </summary>
	internal static void GetCellFormatDetails(Cell2 cell, ref CellComment style, ref string alignText, ref string extraText)
	{
		int key = 7;
		if (!cell.ttw())
		{
			style = null;
		}
		else
		{
			style = cell.tsv();
		}
		if (style == null)
		{
			return;
		}
		switch (style.anyv())
		{
		case CellAlignment.Left:
			alignText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.Center:
			alignText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.Fill:
			alignText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.Justify:
			alignText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.CenterAcrossSelection:
			alignText = RecordTableEnumerator.b("", key);
			extraText = RecordTableEnumerator.b("", key);
			break;
		case CellAlignment.Distributed:
			alignText = RecordTableEnumerator.b("", key);
			extraText = RecordTableEnumerator.b("", key);
			break;
		}
	}

	/// <summary>
	/// Maps six alignment values through a switch to entries from the key 17 table, and every other
	/// value to the default entry.
	/// </summary>
	internal static string VerticalAlignToText(CellAlignment alignment)
	{
		int key = 17;
		switch (alignment)
		{
		case CellAlignment.Left:
			return RecordTableEnumerator.b("", key);
		case CellAlignment.Center:
			return RecordTableEnumerator.b("", key);
		case CellAlignment.Fill:
			return RecordTableEnumerator.b("", key);
		case CellAlignment.Justify:
			return RecordTableEnumerator.b("", key);
		case CellAlignment.CenterAcrossSelection:
			return RecordTableEnumerator.b("", key);
		case CellAlignment.Distributed:
			return RecordTableEnumerator.b("", key);
		default:
			return RecordTableEnumerator.b("", key);
		}
	}

	/// <summary>
	/// Builds an indent string by repeating a fixed unit second.anyp() times and measures it with
	/// second's font at scale. When second has an indent of 0, or both styles are null, 0 is
	/// returned. When second is null the loop adds nothing, so first's font measures an empty
	/// indent.
	/// </summary>
	internal static double ComputeCellSpan(CellComment first, CellComment second, double scale)
	{
		int key = 10;
		double width = 0.0;
		string indent = "";
		for (int i = 0; second != null && i < second.anyp(); i++)
		{
			indent += RecordTableEnumerator.b("", key);
		}
		if (second != null)
		{
			if (second.anyp() == 0)
			{
				return width;
			}
			width = MeasureTextWidth(indent, second.anyr(), scale);
			return width;
		}
		if (first == null)
		{
			return width;
		}
		width = MeasureTextWidth(indent, first.anyr(), scale);
		return width;
	}

	internal static double MeasureGlyphWidth(int count, CellContent font, double scale)
	{
		int key = 12;
		font.wwm();
		font.wwk();
		font.wwq();
		font.www();
		FontHandle metrics = MeasureProvider.aptz(font.wwl(), font.wxj(), false);
		// The space width at the font size is multiplied by count, by scale, and by 2 when the
		// current thread culture equals the culture named by the looked-up string, or 3 otherwise.
		// For example, a 3-unit space with count 2 and scale 1 gives 12 or 18.
		if (Thread.CurrentThread.CurrentCulture.Equals(CultureInfo.GetCultureInfo(RecordTableEnumerator.b("", key))))
		{
			return metrics.zrl(' ', font.wxa()) * 2f * count * (float)scale;
		}
		return metrics.zrl(' ', font.wxa()) * 3f * count * (float)scale;
	}

	/// <summary>
	/// The width measures the number followed by a fixed suffix and is scaled by scale[0]. The
	/// height is the font's line height from zrp, scaled by scale[1], so scale needs at least two
	/// entries.
	/// </summary>
	internal static SizeF MeasureNumberSize(int number, CellContent font, double[] scale)
	{
		int key = 15;
		FontHandle metrics = MeasureProvider.aptz(font.wwl(), font.wxj(), false);
		float width = metrics.zrv(number.ToString() + RecordTableEnumerator.b("", key), font.wxa()) * (float)scale[0];
		float height = metrics.zrp(font.wxa()) * (float)scale[1];
		return new SizeF(width, height);
	}

	/// <summary>
	/// Linear scan for an item whose first row (kob) and first column (koa) match. The foreach
	/// casts each entry to DrawingItem, so any other type in the list throws InvalidCastException.
	/// </summary>
	internal static bool HasCellAt(ArrayList items, int row, int column)
	{
		foreach (DrawingItem item in items)
		{
			if (item.kob() == row && item.koa() == column)
			{
				return true;
			}
		}
		return false;
	}
}
