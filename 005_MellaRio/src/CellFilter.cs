/*
 * Static helpers that turn spreadsheet cell data into page layout numbers and rendering inputs.
 * They map fill patterns to GDI+ hatch styles, test whether drawn shapes overlap cell ranges, pull
 * padding and repeat characters out of number-format sections, and measure or cut text to pixel
 * widths. They also compute print scale factors and paper sizes, and parse row, column, cell and
 * named references into CellBounds. Auto-fit runs ComputeAutoFitSizes, then MeasureRowSpan or
 * MeasureColumnSpan, and blends the result with GetFontScaleFactors. References run from
 * ParseReferenceList through ParseRangeReference, and ParseCellRange handles names. The only
 * shared state is the two Regex fields built by the static constructor.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Threading;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// All members are static and hold no per-call state, so callers never create an instance.
/// </summary>
class CellFilter {
    /// <summary>
    /// Built once by the static constructor and shared by every caller; Regex instances can be
    /// matched from several threads at once.
    /// </summary>
    internal static System.Text.RegularExpressions.Regex CellPattern;
    internal static System.Text.RegularExpressions.Regex RangePattern;

    /// <summary>
    /// Runs once, before the first use of any member. If a pattern string fails to compile, Regex
    /// throws, the type initializer fails, and every later call into this class throws
    /// TypeInitializationException.
    /// </summary>
    static CellFilter()
    {
        int key = 5;
        CellPattern = new Regex(RecordTableEnumerator.b("", key));
        RangePattern = new Regex(RecordTableEnumerator.b("", key));
    }

    #region Methods
    /// <summary>
    /// Picks the closest GDI+ hatch for each listed fill pattern. Gray levels round to the nearest
    /// available percent hatch, so Gray75 becomes Percent70, Gray125 becomes Percent20 and Gray0625
    /// becomes Percent10. Any pattern value not listed falls through to Horizontal.
    /// </summary>
    internal static System.Drawing.Drawing2D.HatchStyle ToHatchStyle(ValueKind2 pattern)
    {
        switch (pattern)
        {
            case ValueKind2.DarkDownDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal;
            case ValueKind2.Gray75:
                return System.Drawing.Drawing2D.HatchStyle.Percent70;
            case ValueKind2.Gray0625:
                return System.Drawing.Drawing2D.HatchStyle.Percent10;
            case ValueKind2.LightDownDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal;
            // The two grid patterns map to different hatch families, DarkGrid to a checkerboard
            // and LightGrid to a small grid. LightTrellis maps to a percent fill rather than to
            // Trellis, which DarkTrellis takes.
            case ValueKind2.DarkGrid:
                return System.Drawing.Drawing2D.HatchStyle.SmallCheckerBoard;
            case ValueKind2.LightTrellis:
                return System.Drawing.Drawing2D.HatchStyle.Percent30;
            case ValueKind2.LightVertical:
                return System.Drawing.Drawing2D.HatchStyle.LightVertical;
            case ValueKind2.DarkHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.DarkHorizontal;
            case ValueKind2.Gray125:
                return System.Drawing.Drawing2D.HatchStyle.Percent20;
            case ValueKind2.LightHorizontal:
                return System.Drawing.Drawing2D.HatchStyle.LightHorizontal;
            case ValueKind2.DarkVertical:
                return System.Drawing.Drawing2D.HatchStyle.DarkVertical;
            case ValueKind2.Gray50:
                return System.Drawing.Drawing2D.HatchStyle.Percent50;
            case ValueKind2.DarkUpDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal;
            case ValueKind2.Gray25:
                return System.Drawing.Drawing2D.HatchStyle.Percent25;
            case ValueKind2.LightUpDiagonal:
                return System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal;
            case ValueKind2.LightGrid:
                return System.Drawing.Drawing2D.HatchStyle.SmallGrid;
            case ValueKind2.DarkTrellis:
                return System.Drawing.Drawing2D.HatchStyle.Trellis;
        }

        // Reached for every pattern the switch does not name, including values added to ValueKind2
        // later.
        return System.Drawing.Drawing2D.HatchStyle.Horizontal;
    }

    /// <summary>
    /// Shapes on another sheet never intersect. Both areas become inclusive cell rectangles whose
    /// width is last minus first plus one. In CellBounds as the parsers below fill it, Left and
    /// Right hold rows while Top and Bottom hold columns, so Top is used as X. For example, node
    /// columns 2..3 give X=2 and W=2, which covers [2,4), and it does not touch a range that starts
    /// at column 4.
    /// </summary>
    internal static bool RegionIntersectsRange(ShapeNode node, CellBounds bounds, int sheetIndex)
    {
        if (sheetIndex != node.GetShape().GetSheet().GetIndex())
        {
            return false;
        }
        System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(node.GetFirstColumn(), node.GetFirstRow(), node.GetLastColumn() - node.GetFirstColumn() + 1, node.GetLastRow() - node.GetFirstRow() + 1);
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(bounds.Top, bounds.Left, bounds.Bottom - bounds.Top + 1, bounds.Right - bounds.Left + 1);
        return rectangle.IntersectsWith(rect);
    }

    /// <summary>
    /// Works like RegionIntersectsRange but also rejects shapes with inverted anchors or zero area
    /// before testing overlap. The area test is exact, so only a true zero width or height excludes
    /// a shape.
    /// </summary>
    internal static bool RegionIntersectsBounds(ShapeNode node, CellRange2 range, int sheetIndex)
    {
        if (sheetIndex != node.GetShape().GetSheet().GetIndex())
        {
            return false;
        }
        if (node.GetFirstRow() > node.GetLastRow() || node.GetFirstColumn() > node.GetLastColumn())
        {
            return false;
        }
        // BaseRecord shapes are measured by the pixel size of their picture. All other shapes are
        // measured by their floating-point bounds.
        if (!(node.GetShape() is BaseRecord))
        {
            System.Drawing.RectangleF shapeBounds = node.GetShape().GetBounds();
            if (shapeBounds.Width * node.GetShape().GetBounds().Height == 0f)
            {
                return false;
            }
        }
        else
        {
            BaseRecord record = (BaseRecord)node.GetShape();
            if (record.TargetAccessor().GetPicture().GetWidth() * record.TargetAccessor().GetPicture().GetHeight() == 0)
            {
                return false;
            }
        }
        // Rows and columns of both rectangles are inclusive, hence the +1.
        // Rectangle.IntersectsWith does not count shared edges as overlap, so cells that only
        // touch are not reported.
        System.Drawing.Rectangle nodeRectangle = new System.Drawing.Rectangle(node.GetFirstColumn(), node.GetFirstRow(), node.GetLastColumn() - node.GetFirstColumn() + 1, node.GetLastRow() - node.GetFirstRow() + 1);
        System.Drawing.Rectangle rangeRectangle = new System.Drawing.Rectangle(range.FirstColumn, range.FirstRow, range.LastColumn - range.FirstColumn + 1, range.LastRow - range.FirstRow + 1);
        return nodeRectangle.IntersectsWith(rangeRectangle);
    }

    /// <summary>
    /// Looks only at the fourth ';' section of the format string and returns a Fill-aligned run
    /// made of its trailing padding characters. It returns null when there is no format string,
    /// when the format contains '/', when there are fewer than four sections, or when nothing is
    /// collected.
    /// </summary>
    internal static TextRun3 ParseNumberFormatByInt(int value, CellStyle2 style, FontInfo4 font, out bool hasRepeat)
    {
        hasRepeat = false;
        if (style.GetFormatString() == null || !(style.GetFormatString() != ""))
        {
            return null;
        }
        if (style.GetFormatString().IndexOf('/') != -1)
        {
            return null;
        }
        string[] sections = style.GetFormatString().Split(new char[]
        {
            ';'
        });
        if (sections.Length < 4)
        {
            return null;
        }
        // The scan below walks backward from the last character and stops at index 1, so chars[0]
        // is never tested as the current character. An empty section gives index -1, the loop
        // never runs, and the result is null.
        char[] chars = sections[3].ToCharArray();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int index = chars.Length - 1;
        while (index > 0)
        {
            // A trailing '?' is kept as a placeholder. The backward scan continues over runs of
            // them.
            if (chars[index] == '?')
            {
                builder.Append(chars[index]);
            }
            else
            {
                char previous = chars[index - 1];
                // A '*' repeat marker sets hasRepeat and throws away what was collected from the
                // end. The builder restarts with a forward scan of the characters before the '*'.
                if (previous == '*')
                {
                    hasRepeat = true;
                    builder = new System.Text.StringBuilder();
                    int position = 0;
                    // The forward scan keeps each '?' and each '_', and skips the character that
                    // follows a '_'. At the first other character it sets position to index, which
                    // ends the loop.
                    while (position < index - 1)
                    {
                        char current = chars[position];
                        if (current == '?')
                        {
                            builder.Append(chars[position]);
                        }
                        else if (current == '_')
                        {
                            builder.Append(chars[position++]);
                        }
                        else
                        {
                            position = index;
                        }
                        position++;
                    }
                }
                else if (previous == '_')
                {
                    // For a '_' pair the character after the underscore is appended. The extra
                    // decrement steps past the underscore, so the next test starts on the
                    // character before it. For "@_)" this appends ')' and ends with Text ")".
                    builder.Append(chars[index--]);
                }
                else
                {
                    // Any other character ends the backward scan, because the decrement below
                    // takes index to -1.
                    index = 0;
                }
            }
            index--;
        }
        if (builder.Length == 0)
        {
            return null;
        }
        return new TextRun3
        {
            Format = font,
            Text = builder.ToString(),
            Alignment = PrintFlags.Fill
        };
    }

    /// <summary>
    /// Uses the same backward padding scan as ParseNumberFormatByInt, but picks the section by the
    /// sign of value. Formats containing '/' or '*' return null at once.
    /// </summary>
    internal static TextRun3 ParseNumberFormatByValue(double value, int digits, CellStyle2 style, FontInfo4 font, out bool hasRepeat)
    {
        hasRepeat = false;
        if (style.GetFormatString() == null || !(style.GetFormatString() != ""))
        {
            return null;
        }
        if (style.GetFormatString().IndexOf('/') != -1)
        {
            return null;
        }
        if (style.GetFormatString().IndexOf('*') != -1)
        {
            return null;
        }
        string[] sections = style.GetFormatString().Split(new char[]
        {
            ';'
        });
        char[] chars;
        // Choosing the section: one section covers every value. With two sections, the first
        // covers zero and positives and the second covers negatives. With three or more, they are
        // positive, negative and zero in that order.
        if (sections.Length == 1)
        {
            chars = style.GetFormatString().ToCharArray();
        }
        else if (sections.Length == 2)
        {
            chars = value >= 0.0 ? sections[0].ToCharArray() : sections[1].ToCharArray();
        }
        else if (value > 0.0)
        {
            chars = sections[0].ToCharArray();
        }
        else if (value < 0.0)
        {
            chars = sections[1].ToCharArray();
        }
        else
        {
            chars = sections[2].ToCharArray();
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int index = chars.Length - 1;
        // For "0.00_);(0.00)", value 5 selects "0.00_)" and gives Text ")". Value -5 selects
        // "(0.00)", whose last character follows a '0', so nothing is collected and the method
        // returns null. For "0.0??" the result is "??".
        while (index > 0)
        {
            if (chars[index] == '?')
            {
                builder.Append(chars[index]);
            }
            else
            {
                char previous = chars[index - 1];
                if (previous == '*')
                {
                    hasRepeat = true;
                    builder = new System.Text.StringBuilder();
                    int position = 0;
                    while (position < index - 1)
                    {
                        char current = chars[position];
                        if (current == '?')
                        {
                            builder.Append(chars[position]);
                        }
                        else if (current == '_')
                        {
                            builder.Append(chars[position++]);
                        }
                        else
                        {
                            position = index;
                        }
                        position++;
                    }
                }
                else if (previous == '_')
                {
                    builder.Append(chars[index--]);
                }
                else
                {
                    index = 0;
                }
            }
            index--;
        }
        if (builder.Length == 0)
        {
            return null;
        }
        return new TextRun3
        {
            Format = font,
            Text = builder.ToString(),
            Alignment = PrintFlags.Fill
        };
    }

    /// <summary>
    /// Dividing pixels by dpi gives inches, and multiplying by 72 gives points, rounded to 2
    /// decimals. For example, 100 px at 96 dpi gives 75.0 pt. A dpi of 0 gives infinity or NaN
    /// instead of throwing, because the arithmetic is double.
    /// </summary>
    internal static double ConvertToPoints(double dpi, double pixels)
    {
        return Math.Round(pixels / dpi * 72.0, 2);
    }

    /// <summary>
    /// Text that fits is returned unchanged. Text wider than width, measured at scale 1.0, is
    /// replaced entirely by repeats of fill. With a null font nothing is measured and the text is
    /// returned as is.
    /// </summary>
    internal static string FillCharacterToWidth(int width, string text, char fill, FontInfo4 font)
    {
        if (font != null && MeasureTextWidthPixels(text, font, 1.0) > width)
        {
            return RepeatCharToWidth(width, fill, font);
        }
        return text;
    }

    /// <summary>
    /// Integer division rounds the count down, so the result never exceeds width. For example,
    /// width 50 with a 7 px character gives 7 copies, or 49 px. A fill character that measures 0 px
    /// makes the division throw DivideByZeroException.
    /// </summary>
    internal static string RepeatCharToWidth(int width, char fill, FontInfo4 font)
    {
        StringBuilder stringBuilder = new StringBuilder();
        int charWidth = MeasureTextWidthPixels(fill.ToString(), font, 1.0);
        int count = width / charWidth;
        for (int i = 0; i < count; i++)
        {
            stringBuilder.Append(fill);
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Cuts text so the head fits maxWidth. It estimates an average character width from the
    /// already known textWidth, guesses a prefix length from it, measures that prefix, and makes
    /// one correction based on the leftover space. The tail stays null when nothing is cut off.
    /// </summary>
    internal static void SplitTextToWidth(int maxWidth, string text, int textWidth, FontInfo4 font, out string head, out string tail, out int headWidth)
    {
        head = text;
        tail = null;
        int length = 0;
        headWidth = textWidth;
        // Text within 2 px of the limit either way is left whole, which avoids measuring for a
        // near fit.
        if (Math.Abs(textWidth - maxWidth) <= 2)
        {
            return;
        }
        // Example: 20 characters at 200 px give 10 px per character. A maxWidth of 95 then gives a
        // first guess of 9 characters.
        double charWidth = (double)textWidth / (double)text.Length;
        length = (int)(maxWidth / charWidth);
        if (text.Length < length)
        {
            return;
        }
        if (length < 0)
        {
            return;
        }
        head = text.Substring(0, length);
        headWidth = MeasureTextWidthPixels(head, font, 1.0);
        int remaining = maxWidth - headWidth;
        // The leftover space can be negative. If the 9-character head measures 115 px, the
        // leftover is -20 and the correction is -2, giving 7 characters. At 103 px the leftover is
        // -8, the correction truncates to 0, and the head stays at 9 even though it is over the
        // limit.
        int delta = (int)(remaining / charWidth);
        if (delta != 0)
        {
            length += delta;
            // A correction that goes past the end keeps the whole text with its original width and
            // no tail.
            if (length > text.Length)
            {
                head = text;
                headWidth = textWidth;
                return;
            }
            head = text.Substring(0, length);
            headWidth = MeasureTextWidthPixels(head, font, 1.0);
        }
        if (length < text.Length)
        {
            tail = text.Substring(length, text.Length - length);
        }
    }

    /// <summary>
    /// Resolves the style that applies at a position, trying sources in a fixed order. An existing
    /// cell builds its style for the given range. Otherwise the code tries the row's own style,
    /// then a column style record with a valid handle, then the sheet-level default record, and
    /// finally the defaultStyle passed in.
    /// </summary>
    internal static CellStyle2 ResolveCellForBounds(RecordTable3 table, Cell4 cell, int row, int column, CellStyle2 defaultStyle, CellRange2 range)
    {
        if (cell != null)
        {
            return cell.CreateSubtree(range.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn);
        }
        int index = table.Rows().FindIndex(row);
        if (index != -1)
        {
            CellRow item = table.Rows().GetRow(index);
            if (item.HasStyle())
            {
                return item.GetStyle();
            }
        }
        index = table.Styles().GetColumnIndex(column);
        if (index != -1)
        {
            CellRecord5 record = table.Styles().GetRecord(index);
            if (record.HasValidHandle())
            {
                return record.GetTarget();
            }
        }
        if (table.Styles().GetDefaultRecord().BuildReference() != null)
        {
            return table.Styles().GetDefaultRecord().BuildReference();
        }
        return defaultStyle;
    }

    /// <summary>
    /// Returns a new book-bound style that carries the formatting resolved for the range's first
    /// cell, with all four border lines set to none. The firstRow..lastColumn arguments only form
    /// the range passed on to ResolveCellForBounds.
    /// </summary>
    internal static CellStyle2 BuildBorderedCell(RecordTable3 table, int firstRow, int firstColumn, int lastRow, int lastColumn, CellRange2 range)
    {
        CellStyle2 style = new CellStyle2(table.Book());
        Cell4 cell = table.GetCell(range.FirstRow, range.FirstColumn);
        CellRange2 bounds = new CellRange2(firstRow, firstColumn, lastRow, lastColumn);
        CellStyle2 source = ResolveCellForBounds(table, cell, range.FirstRow, range.LastColumn, table.Book().GetDefaultStyle(), bounds);
        cell = table.GetCell(range.LastRow, range.LastColumn);
        style.CopyFrom(source);
        style.GetBorders().GetBorder(BorderSide.Left).SetLineStyle(PatternKind.None);
        style.GetBorders().GetBorder(BorderSide.Top).SetLineStyle(PatternKind.None);
        style.GetBorders().GetBorder(BorderSide.Right).SetLineStyle(PatternKind.None);
        style.GetBorders().GetBorder(BorderSide.Bottom).SetLineStyle(PatternKind.None);
        return style;
    }

    /// <summary>
    /// Fills pixels[i] with the column width truncated to an int, and widths[i] with that pixel
    /// count converted to points (× 72/dpi), for each column from first to last. Both arrays need
    /// at least last+1 entries. For example, 64 at 96 dpi gives 64 px and 48.0 pt.
    /// </summary>
    internal static void FillColumnWidths(double[] widths, int[] pixels, int first, int last, RecordTable3 table, double dpi)
    {
        double scale = 72.0 / dpi;
        double previous = -1.0;
        for (int i = first; i <= last; i++)
        {
            double width = table.GetColumnWidthChars(i);
            // A column whose width equals the previous column's reuses the entries already
            // computed for i-1. previous starts at -1, so the first column is always computed.
            if (width == previous)
            {
                pixels[i] = pixels[i - 1];
                widths[i] = widths[i - 1];
            }
            else
            {
                previous = width;
                // Width 0, such as a hidden column, is stored directly as zero without the scale
                // multiplication.
                if (width == 0.0)
                {
                    pixels[i] = 0;
                    widths[i] = 0.0;
                }
                else
                {
                    pixels[i] = (int)width;
                    widths[i] = (double)pixels[i] * scale;
                }
            }
        }
    }

    /// <summary>
    /// Derives a size from the widths of the digit glyphs in the font. It takes the widest digit,
    /// using the rounded-up average if that is larger, adds padding from the average, and rounds
    /// the total to a multiple of 8.
    /// </summary>
    internal static int MeasureRowHeight(FontInfo4 font)
    {
        int[] digitWidths = new int[10];
        FontMetrics metrics = FontFactory.ResolveEntryPath(font.GetName(), font.GetStyle(), false);
        for (int i = 0; i < 9; i++)
        {
            digitWidths[i] = (int)metrics.GetCharWidth(i.ToString()[0], (float)font.GetSize());
        }
        int total = 0;
        int widest = digitWidths[0];
        for (int i = 0; i < 10; i++)
        {
            int digitWidth = digitWidths[i];
            total += digitWidth;
            if (widest < digitWidth)
            {
                widest = digitWidth;
            }
        }
        // Adding 9 before dividing by 10 makes the average round up, so a total of 61 gives 7.
        int average = (total + 9) / 10;
        if (widest < average)
        {
            widest = average;
        }
        // Example with widest 7 and average 7: padding is (7 + 3 + 7 % 4) / 4 = 3, so the result
        // is (56 + 6 + 8) & 65528 = 64.
        int padding = (average + 3 + widest % 4) / 4;
        // 65528 is 0xFFF8. The mask clears the low three bits, which rounds down to a multiple of
        // 8 after the +8, and keeps only 16 bits.
        return (widest * 8 + padding * 2 + 7 + 1) & 65528;
    }

    /// <summary>
    /// Returns the Height that FontMetrics.MeasureText reports for a fixed sample string in the
    /// font's name, size and style.
    /// </summary>
    internal static int GetFontHeight(FontInfo4 font)
    {
        int size = 13;
        return FontMetrics.MeasureText(font.GetName(), font.GetSize(), RecordTableEnumerator.b("", size), font.GetStyle()).Height;
    }

    /// <summary>
    /// Returns {widthScale, heightScale} for the book's default font. Both start at 1.0 and are
    /// replaced by the first branch whose name and size test holds, with the tests run from top to
    /// bottom. Several branches choose a pair by the page setup's print quality: 96, 100, 120, 200,
    /// 600, or any other value.
    /// </summary>
    internal static double[] GetFontScaleFactors(Worksheet2 sheet)
    {
        int key = 19;
        FontInfo4 font = sheet.GetBook().GetStyles().GetDefaultFont();
        double widthScale = 1.0;
        double heightScale = 1.0;
        string name = font.GetName();
        if (name == RecordTableEnumerator.b("", key))
        {
            // This switch has no default case, so a size other than 10, 11 or 12 under this name
            // keeps 1.0 for both factors.
            switch (font.GetSize())
            {
                case 10:
                    widthScale = 1.1186943620178043;
                    heightScale = 1.0214285714285714;
                    break;
                case 11:
                    widthScale = 1.0505836575875487;
                    heightScale = 0.940809968847352;
                    break;
                case 12:
                    widthScale = 1.0103703703703704;
                    heightScale = 0.9439024390243902;
                    break;
            }
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 10)
        {
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 0.9422492401215805;
            }
            else if (dpi == 100)
            {
                widthScale = 0.9600591715976331;
                heightScale = 1.0163934426229508;
            }
            else if (dpi == 120)
            {
                widthScale = 1.0268987341772151;
                heightScale = 1.0356347438752784;
            }
            else if (dpi == 200)
            {
                widthScale = 0.9600591715976331;
                heightScale = 1.0449438202247192;
            }
            else if (dpi == 600)
            {
                widthScale = 0.9614814814814815;
                heightScale = 1.0276243093922652;
            }
            else
            {
                widthScale = 0.9614814814814815;
                heightScale = 1.0367892976588629;
            }
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 12)
        {
            widthScale = 1.0;
            heightScale = 1.0238095238095237;
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 11)
        {
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 0.950920245398773;
            }
            else if (dpi == 100)
            {
                widthScale = 0.9600591715976331;
                heightScale = 0.9126594700686947;
            }
            else if (dpi == 120)
            {
                widthScale = 1.0268987341772151;
                heightScale = 0.9198813056379822;
            }
            else if (dpi == 200)
            {
                widthScale = 1.0962837837837838;
                heightScale = 0.9607438016528925;
            }
            else if (dpi == 600)
            {
                widthScale = 1.0700389105058365;
                heightScale = 0.9666666666666667;
            }
            else
            {
                widthScale = 1.0518638573743921;
                heightScale = 0.9607438016528925;
            }
        }
        else if (name.StartsWith(RecordTableEnumerator.b("", key)) && font.GetSize() == 9)
        {
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 1.0010764262648009;
            }
            else if (dpi == 100)
            {
                widthScale = 1.1151202749140894;
                heightScale = 1.024229074889868;
            }
            else if (dpi == 120)
            {
                widthScale = 1.0709570957095709;
                heightScale = 0.9597523219814241;
            }
            else if (dpi == 200)
            {
                widthScale = 1.0384;
                heightScale = 0.9281437125748503;
            }
            else if (dpi == 600)
            {
                widthScale = 1.0156494522691706;
                heightScale = 0.908203125;
            }
            else
            {
                widthScale = 1.0140625;
                heightScale = 0.9393939393939394;
            }
        }
        else if (name.StartsWith(RecordTableEnumerator.b("", key)) && font.GetSize() == 10)
        {
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 1.0010764262648009;
            }
            else if (dpi == 100)
            {
                widthScale = 0.9600591715976331;
                heightScale = 1.0208562019758507;
            }
            else if (dpi == 120)
            {
                widthScale = 1.0268987341772151;
                heightScale = 1.0;
            }
            else if (dpi == 200)
            {
                widthScale = 0.9600591715976331;
                heightScale = 0.9607438016528925;
            }
            else if (dpi == 600)
            {
                widthScale = 0.9614814814814815;
                heightScale = 0.9309309309309309;
            }
            else
            {
                widthScale = 0.9614814814814815;
                heightScale = 0.9607438016528925;
            }
        }
        else if (name.StartsWith(RecordTableEnumerator.b("", key)) && font.GetSize() == 11)
        {
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 1.0010764262648009;
            }
            else if (dpi == 100)
            {
                widthScale = 0.9600591715976331;
                heightScale = 0.9607438016528925;
            }
            else if (dpi == 120)
            {
                widthScale = 0.9001386962552012;
                heightScale = 0.9337349397590361;
            }
            else if (dpi == 200)
            {
                widthScale = 0.9600591715976331;
                heightScale = 0.9337349397590361;
            }
            else if (dpi == 600)
            {
                widthScale = 0.921875;
                heightScale = 0.908203125;
            }
            else
            {
                widthScale = 0.921875;
                heightScale = 0.9253731343283582;
            }
        }
        else if (name.StartsWith(RecordTableEnumerator.b("", key)) && font.GetSize() == 12)
        {
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 1.0010764262648009;
            }
            else if (dpi == 100)
            {
                widthScale = 1.0798668885191347;
                heightScale = 1.0108695652173914;
            }
            else if (dpi == 120)
            {
                widthScale = 1.0;
                heightScale = 0.96875;
            }
            else if (dpi == 200)
            {
                widthScale = 1.020440251572327;
                heightScale = 0.9346733668341709;
            }
            else if (dpi == 600)
            {
                widthScale = 1.001543209876543;
                heightScale = 0.9272183449651047;
            }
            else
            {
                widthScale = 1.001543209876543;
                heightScale = 0.9441624365482234;
            }
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 9)
        {
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 1.0010764262648009;
            }
            else if (dpi == 100)
            {
                widthScale = 0.9600591715976331;
                heightScale = 1.0208562019758507;
            }
            else if (dpi == 120)
            {
                widthScale = 0.9127988748241913;
                heightScale = 0.9002904162633107;
            }
            else if (dpi == 200)
            {
                widthScale = 0.9600591715976331;
                heightScale = 0.93;
            }
            else if (dpi == 600)
            {
                widthScale = 0.9481481481481482;
                heightScale = 0.9309309309309309;
            }
            else
            {
                widthScale = 0.9614814814814815;
                heightScale = 0.9607438016528925;
            }
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 10)
        {
            widthScale = 1.0521920668058455;
            heightScale = 0.9679144385026738;
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 11)
        {
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 0.9480122324159022;
            }
            else if (dpi == 100)
            {
                widthScale = 0.9600591715976331;
                heightScale = 0.9099804305283757;
            }
            else if (dpi == 120)
            {
                widthScale = 1.0;
                heightScale = 0.96875;
            }
            else if (dpi == 200)
            {
                widthScale = 1.020440251572327;
                heightScale = 0.9607438016528925;
            }
            else if (dpi == 600)
            {
                widthScale = 1.020440251572327;
                heightScale = 0.9617373319544984;
            }
            else
            {
                widthScale = 1.0417335473515248;
                heightScale = 0.9779179810725552;
            }
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 8)
        {
            widthScale = 0.9866369710467706;
            heightScale = 0.90625;
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 9)
        {
            widthScale = 1.0807600950118765;
            heightScale = 1.0551470588235294;
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 10)
        {
            widthScale = 1.055363321799308;
            heightScale = 1.013840830449827;
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 8)
        {
            widthScale = 0.9607201309328969;
            heightScale = 0.9396551724137931;
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 12)
        {
            widthScale = 0.995850622406639;
            heightScale = 0.983402489626556;
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 10)
        {
            widthScale = 1.0260416666666667;
            heightScale = 1.0;
        }
        else if (name == RecordTableEnumerator.b("", key) && font.GetSize() == 8)
        {
            widthScale = 0.9006410256410257;
            heightScale = 0.9548387096774194;
        }
        else
        {
            // Fallback for any font not matched above. Like the other print-quality tables, it
            // uses its last pair for any quality value that is not listed.
            int dpi = sheet.GetPageSetup().GetPrintQuality();
            if (dpi == 96)
            {
                widthScale = 1.001543209876543;
                heightScale = 1.0010764262648009;
            }
            else if (dpi == 100)
            {
                widthScale = 1.0944350758853287;
                heightScale = 0.9607438016528925;
            }
            else if (dpi == 120)
            {
                widthScale = 1.0268987341772151;
                heightScale = 0.9883103081827843;
            }
            else if (dpi == 200)
            {
                widthScale = 1.0962837837837838;
                heightScale = 0.9883103081827843;
            }
            else if (dpi == 600)
            {
                widthScale = 1.0535714285714286;
                heightScale = 0.9707724425887265;
            }
            else
            {
                widthScale = 1.0518638573743921;
                heightScale = 0.9799789251844047;
            }
        }
        // Index 0 is the width factor and index 1 the height factor. ComputeAutoFitSizes relies on
        // this order.
        return new double[]
        {
            widthScale,
            heightScale
        };
    }

    /// <summary>
    /// Returns {horizontal, vertical} print scale factors. Zoom mode, or neither fit-to count being
    /// set, returns the zoom percentage as a fraction for both axes, unrounded; for example, zoom
    /// 85 gives 0.85. Otherwise each axis with a fit-to count gets a fit scale of at least 0.1,
    /// which is then reconciled with the font factors and rounded to 3 decimals.
    /// </summary>
    internal static double[] ComputeAutoFitSizes(Worksheet2 sheet, double availableWidth, double availableHeight, int widthStart, int widthEnd, int heightStart, int heightEnd, int titleRowStart, int titleRowEnd, int titleColumnStart, int titleColumnEnd)
    {
        RecordTable3 table = sheet.GetRecordTable();
        double[] scales = new double[]
        {
            1.0,
            1.0
        };
        CellFormat11 setup = sheet.GetPageSetup();
        double[] fontScales = GetFontScaleFactors(sheet);
        double titleWidth = 0.0;
        double titleHeight = 0.0;
        if (setup.UseZoom() || (setup.GetFitToHeight() == 0 && setup.GetFitToWidth() == 0))
        {
            double zoom = setup.GetZoom() / 100.0;
            return new double[]
            {
                zoom,
                zoom
            };
        }
        if (setup.GetFitToWidth() != 0)
        {
            // The column >= 0 test stops the loop at once when the title range is -1..-1, which is
            // what ParseCellAddressRange returns when there are no title columns.
            for (int column = titleColumnStart; column <= titleColumnEnd && column >= 0; column++)
            {
                titleWidth += table.GetColumnWidthCharsRatio(column) * 72.0;
            }
            scales[0] = MeasureRowSpan(sheet, availableWidth, widthStart, widthEnd, titleWidth);
            if (scales[0] < 0.1)
            {
                scales[0] = 0.1;
            }
        }
        if (setup.GetFitToHeight() != 0)
        {
            for (int row = titleRowStart; row <= titleRowEnd && row >= 0; row++)
            {
                titleHeight += table.GetColumnWidthInInches(row) * 72.0;
            }
            // The summed title row values, already multiplied by 72, are scaled again by 72/96
            // before being passed as the title height.
            titleHeight = titleHeight / 96.0 * 72.0;
            scales[1] = MeasureColumnSpan(sheet, availableHeight, heightStart, heightEnd, titleHeight);
            if (scales[1] < 0.1)
            {
                scales[1] = 0.1;
            }
        }
        if (setup.GetFitToHeight() == 0 && setup.GetFitToWidth() == 0)
        {
            scales[0] *= fontScales[0];
            scales[1] *= fontScales[1];
        }
        else
        {
            // An axis without a fit-to count keeps 1.0, so the smallest value comes from the
            // constrained axis. When even that is larger than the smaller font factor, the font
            // factors are used as they are.
            double smallest = Math.Min(scales[0], scales[1]);
            if (smallest > Math.Min(fontScales[0], fontScales[1]))
            {
                scales[0] = fontScales[0];
                scales[1] = fontScales[1];
            }
            else if (smallest > 1.0)
            {
                scales = fontScales;
            }
            else
            {
                // A 1-by-1 fit whose two scales differ by less than 15% of the horizontal scale is
                // returned unrounded, with each axis keeping its own value.
                if (setup.GetFitToHeight() == setup.GetFitToWidth() && setup.GetFitToWidth() == 1 && Math.Abs((scales[0] - scales[1]) / scales[0]) < 0.15)
                {
                    return scales;
                }
                // Otherwise both axes follow the smallest scale, keeping the ratio of the font
                // factors. For example, fit scales [0.75, 1.0] with font factors [1.05, 0.94] give
                // 0.75 and 0.94 / 1.05 × 0.75 = 0.671.
                scales[0] = smallest;
                scales[1] = fontScales[1] / fontScales[0] * scales[0];
            }
        }
        scales[0] = Math.Round(scales[0], 3);
        scales[1] = Math.Round(scales[1], 3);
        return scales;
    }

    /// <summary>
    /// Sums widths[first..last], then keeps adding the following columns while the running total
    /// stays strictly below limit, stopping at index 254. For example, all widths 10 with first 0,
    /// last 1 and limit 45 give 20, then 30, then 40, and stop because 50 is not below 45. The
    /// widths array needs at least 255 entries.
    /// </summary>
    private static double AccumulateWidths(double limit, int first, int last, double[] widths)
    {
        double total = 0.0;
        for (int i = first; i <= last; i++)
        {
            total += widths[i];
        }
        for (int i = last + 1; i < 255; i++)
        {
            if (!(limit > total + widths[i]))
            {
                break;
            }
            total += widths[i];
        }
        return total;
    }

    /// <summary>
    /// Sums the points (ratio × 72) of columns first..last, adds the title width once for every
    /// page after the first, and returns fitToWidth × available / total. For example, 2 pages,
    /// available 540, columns 1500 and title 60 give 1080 / 1560 = 0.692. Zoom mode or a zero total
    /// returns 0, which the caller raises to 0.1.
    /// </summary>
    internal static double MeasureRowSpan(Worksheet2 sheet, double available, int first, int last, double titleWidth)
    {
        double scale = 0.0;
        double total = 0.0;
        RecordTable3 table = sheet.GetRecordTable();
        CellFormat11 setup = sheet.GetPageSetup();
        if (setup.UseZoom())
        {
            return scale;
        }
        for (int i = first; i <= last; i++)
        {
            total += table.GetColumnWidthCharsRatio(i) * 72.0;
        }
        total += titleWidth * (setup.GetFitToWidth() - 1);
        if (total == 0.0)
        {
            return scale;
        }
        scale = setup.GetFitToWidth() * available / total;
        return scale;
    }

    /// <summary>
    /// Vertical counterpart of MeasureRowSpan. It sums GetColumnWidthInInches(i) × 72 over
    /// first..last, adds the title height for each page after the first, and divides fitToHeight ×
    /// available by the total. It also returns 0 in zoom mode or when the total is zero.
    /// </summary>
    internal static double MeasureColumnSpan(Worksheet2 sheet, double available, int first, int last, double titleHeight)
    {
        double scale = 0.0;
        double total = 0.0;
        RecordTable3 table = sheet.GetRecordTable();
        CellFormat11 setup = sheet.GetPageSetup();
        if (setup.UseZoom())
        {
            return scale;
        }
        for (int i = first; i <= last; i++)
        {
            total += table.GetColumnWidthInInches(i) * 72.0;
        }
        total += titleHeight * (setup.GetFitToHeight() - 1);
        if (total == 0.0)
        {
            return scale;
        }
        scale = setup.GetFitToHeight() * available / total;
        return scale;
    }

    /// <summary>
    /// Gives the printable width and height in points, as page size minus both margins, times 72.
    /// Margins must use the same unit as the page size. For example, an 8.27 in page with 0.7 in
    /// margins gives 6.87 × 72 = 494.64 pt.
    /// </summary>
    internal static void ComputeOffsets(Worksheet2 sheet, out double width, out double height, double pageWidth, double pageHeight)
    {
        CellFormat11 setup = sheet.GetPageSetup();
        width = (pageWidth - (setup.GetLeftMargin() + setup.GetRightMargin())) * 72.0;
        height = (pageHeight - (setup.GetTopMargin() + setup.GetBottomMargin())) * 72.0;
    }

    /// <summary>
    /// Each Replace runs on the output of the one before it. The order of the eight pairs therefore
    /// decides whether text inserted by an earlier replacement is rewritten by a later one.
    /// </summary>
    private static string EscapeMarkup(string text)
    {
        int key = 17;
        return text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key))
            .Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Returns an extension string for the five listed formats and null for any other, such as Gif
    /// or Tiff. ImageFormat.Equals compares the format Guids, so format objects built elsewhere for
    /// the same Guid still match.
    /// </summary>
    private static string GetImageExtension(ImageFormat format)
    {
        int key = 12;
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
    /// Same format dispatch as GetImageExtension, returning a content-type string instead. Unlisted
    /// formats return null.
    /// </summary>
    private static string GetImageContentType(ImageFormat format)
    {
        int key = 17;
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
    /// Builds escaped name + fixed separator + index + extension. string.Concat writes a null
    /// element as empty, so an unsupported format gives a tag with no extension instead of
    /// throwing.
    /// </summary>
    internal static string BuildImageTag(string name, int index, ImageFormat format)
    {
        int key = 12;
        return string.Concat(new object[]
        {
            EscapeMarkup(name),
            RecordTableEnumerator.b("", key),
            index,
            GetImageExtension(format)
        });
    }

    /// <summary>
    /// Returns the paper width and height in inches, with metric sizes converted from millimetres
    /// and rounded to 2 decimals. For example, A4 gives 8.27 × 11.69 and A3 gives 11.69 × 16.54.
    /// Paper sizes not listed fall back to A4.
    /// </summary>
    internal static void GetPaperDimensions(CellFormat11 setup, out double width, out double height)
    {
        switch (setup.GetPaperSize())
        {
            case AlignmentKind.Letter:
                width = Math.Round(8.5, 2);
                height = 11.0;
                break;
            case AlignmentKind.LetterSmall:
                width = Math.Round(8.5, 2);
                height = 11.0;
                break;
            case AlignmentKind.Tabloid:
                width = 11.0;
                height = 17.0;
                break;
            case AlignmentKind.Ledger:
                width = 17.0;
                height = 11.0;
                break;
            case AlignmentKind.Legal:
                width = Math.Round(8.5, 2);
                height = 14.0;
                break;
            case AlignmentKind.Statement:
                width = 5.5;
                height = 8.5;
                break;
            case AlignmentKind.Executive:
                width = Math.Round(7.5, 2);
                height = Math.Round(10.5, 2);
                break;
            case AlignmentKind.A3:
                width = Math.Round(11.692913385826772, 2);
                height = Math.Round(16.535433070866144, 2);
                break;
            case AlignmentKind.A4:
                width = Math.Round(8.267716535433072, 2);
                height = Math.Round(11.692913385826772, 2);
                break;
            case AlignmentKind.A4Small:
                width = Math.Round(8.267716535433072, 2);
                height = Math.Round(11.692913385826772, 2);
                break;
            case AlignmentKind.A5:
                width = Math.Round(5.826771653543307, 2);
                height = Math.Round(8.267716535433072, 2);
                break;
            case AlignmentKind.B4:
                width = Math.Round(9.84251968503937, 2);
                height = Math.Round(13.937007874015748, 2);
                break;
            case AlignmentKind.B5:
                width = Math.Round(7.165354330708662, 2);
                height = Math.Round(10.118110236220472, 2);
                break;
            case AlignmentKind.Folio:
                width = Math.Round(8.5, 2);
                height = 13.0;
                break;
            case AlignmentKind.Quarto:
                width = Math.Round(8.46456692913386, 2);
                height = Math.Round(10.826771653543307, 2);
                break;
            case AlignmentKind.Standard10x14:
                width = 10.0;
                height = 14.0;
                break;
            case AlignmentKind.Standard11x17:
                width = 11.0;
                height = 17.0;
                break;
            case AlignmentKind.Note:
                width = Math.Round(8.5, 2);
                height = 11.0;
                break;
            case AlignmentKind.Number9Envelope:
                width = Math.Round(3.875, 2);
                height = Math.Round(8.875, 2);
                break;
            case AlignmentKind.Number10Envelope:
                width = Math.Round(4.125, 2);
                height = Math.Round(9.5, 2);
                break;
            case AlignmentKind.Number11Envelope:
                width = Math.Round(4.5, 2);
                height = Math.Round(10.375, 2);
                break;
            case AlignmentKind.Number12Envelope:
                width = Math.Round(4.75, 2);
                height = 11.0;
                break;
            case AlignmentKind.Number14Envelope:
                width = 5.0;
                height = Math.Round(11.5, 2);
                break;
            case AlignmentKind.CSheet:
                width = Math.Round(17.0, 2);
                height = Math.Round(22.0, 2);
                break;
            case AlignmentKind.DSheet:
                width = Math.Round(22.0, 2);
                height = Math.Round(34.0, 2);
                break;
            case AlignmentKind.ESheet:
                width = Math.Round(34.0, 2);
                height = Math.Round(44.0, 2);
                break;
            case AlignmentKind.DLEnvelope:
                width = Math.Round(4.330708661417323, 2);
                height = Math.Round(8.661417322834646, 2);
                break;
            case AlignmentKind.C5Envelope:
                width = Math.Round(6.377952755905512, 2);
                height = Math.Round(9.015748031496063, 2);
                break;
            case AlignmentKind.C3Envelope:
                width = Math.Round(12.755905511811024, 2);
                height = Math.Round(18.031496062992126, 2);
                break;
            case AlignmentKind.C4Envelope:
                width = Math.Round(9.015748031496063, 2);
                height = Math.Round(12.755905511811024, 2);
                break;
            case AlignmentKind.C6Envelope:
                width = Math.Round(4.488188976377953, 2);
                height = Math.Round(6.377952755905512, 2);
                break;
            case AlignmentKind.C65Envelope:
                width = Math.Round(4.488188976377953, 2);
                height = Math.Round(9.015748031496063, 2);
                break;
            case AlignmentKind.B4Envelope:
                width = Math.Round(9.84251968503937, 2);
                height = Math.Round(13.89763779527559, 2);
                break;
            case AlignmentKind.B5Envelope:
                width = Math.Round(6.929133858267717, 2);
                height = Math.Round(9.84251968503937, 2);
                break;
            // This case has its width larger than its height before any orientation swap.
            case AlignmentKind.B6Envelope:
                width = Math.Round(6.929133858267717, 2);
                height = Math.Round(4.921259842519685, 2);
                break;
            case AlignmentKind.ItalyEnvelope:
                width = Math.Round(4.330708661417323, 2);
                height = Math.Round(9.05511811023622, 2);
                break;
            case AlignmentKind.MonarchEnvelope:
                width = Math.Round(3.875, 2);
                height = Math.Round(7.5, 2);
                break;
            case AlignmentKind.PersonalEnvelope:
                width = Math.Round(3.625, 2);
                height = Math.Round(6.5, 2);
                break;
            case AlignmentKind.USStandardFanfold:
                width = Math.Round(14.875, 2);
                height = 11.0;
                break;
            case AlignmentKind.GermanStandardFanfold:
                width = Math.Round(8.5, 2);
                height = 12.0;
                break;
            case AlignmentKind.GermanLegalFanfold:
                width = Math.Round(8.5, 2);
                height = 13.0;
                break;
            case AlignmentKind.A2:
                width = Math.Round(16.535433070866144, 2);
                height = Math.Round(23.385826771653544, 2);
                break;
            case AlignmentKind.LetterRotated:
                width = 11.0;
                height = Math.Round(8.5, 2);
                break;
            default:
                width = Math.Round(8.267716535433072, 2);
                height = Math.Round(11.692913385826772, 2);
                break;
        }
        // An orientation value of 0 swaps the two dimensions. Every other value keeps them as
        // listed.
        if (setup.GetOrientation() == 0)
        {
            double swap = width;
            width = height;
            height = swap;
        }
    }

    /// <summary>
    /// Reports whether style has to be drawn differently from other. It returns true when the fill
    /// colours differ by ARGB or style has any fill pattern. After that, borders count only when
    /// style has a format record. A null style returns false, and a null other throws
    /// NullReferenceException when it is dereferenced.
    /// </summary>
    internal static bool StylesDiffer(CellStyle2 style, CellStyle2 other)
    {
        if (style == null)
        {
            return false;
        }
        System.Drawing.Color fillColor = style.GetFillColor();
        if (fillColor.ToArgb() != other.GetFillColor().ToArgb())
        {
            return true;
        }
        if (style.GetFillPattern() != 0)
        {
            return true;
        }
        if (style.GetFormatRecord() == null)
        {
            return false;
        }
        if (style.GetBorders().GetBorder(BorderSide.Top).GetLineStyle() != PatternKind.None)
        {
            return true;
        }
        if (style.GetBorders().GetBorder(BorderSide.Bottom).GetLineStyle() != PatternKind.None)
        {
            return true;
        }
        if (style.GetBorders().GetBorder(BorderSide.Left).GetLineStyle() != PatternKind.None)
        {
            return true;
        }
        return style.GetBorders().GetBorder(BorderSide.Right).GetLineStyle() != PatternKind.None;
    }

    /// <summary>
    /// Compares references only, so two separate styles with identical settings are not the same.
    /// </summary>
    internal static bool AreSameCell(CellStyle2 first, CellStyle2 second)
    {
        return (object)first == (object)second;
    }

    /// <summary>
    /// A null border counts as line style None with Color.Empty. Colours are compared on RGB only,
    /// because the 0xFFFFFF mask drops alpha. Color.Empty is 0 after masking, as is opaque black,
    /// so a null border and a black border differ only if their line styles do.
    /// </summary>
    internal static bool BordersEqual(BorderLine first, BorderLine second)
    {
        PatternKind firstStyle = first == null ? PatternKind.None : first.GetLineStyle();
        System.Drawing.Color firstColor = first == null ? System.Drawing.Color.Empty : first.GetColor();
        PatternKind secondStyle = second == null ? PatternKind.None : second.GetLineStyle();
        System.Drawing.Color secondColor = second == null ? System.Drawing.Color.Empty : second.GetColor();
        if (firstStyle != secondStyle)
        {
            return false;
        }
        return (firstColor.ToArgb() & 16777215) == (secondColor.ToArgb() & 16777215);
    }

    /// <summary>
    /// Text without a comma becomes a single-element list. Otherwise it is split by
    /// ValueConverter.SplitReferences, and a null split result falls back to parsing the whole text
    /// as one reference. Each piece is parsed by ParseRangeReference.
    /// </summary>
    internal static ArrayList ParseReferenceList(string text, Worksheet2 sheet)
    {
        ArrayList result = new ArrayList();
        if (text.IndexOf(',') == -1)
        {
            result.Add(ParseRangeReference(text, sheet));
            return result;
        }
        string[] parts = ValueConverter.SplitReferences(text);
        if (parts != null)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                result.Add(ParseRangeReference(parts[i], sheet));
            }
        }
        else
        {
            result.Add(ParseRangeReference(text, sheet));
        }
        return result;
    }

    /// <summary>
    /// Resolves a named range, optionally followed by a bracketed suffix, into bounds. All four
    /// fields start at -1, which is what comes back when no name matches.
    /// </summary>
    internal static CellBounds ParseCellRange(string text, Worksheet2 sheet)
    {
        int key = 10;
        CellBounds bounds = default(CellBounds);
        bounds.Right = -1;
        bounds.Bottom = -1;
        bounds.Top = -1;
        bounds.Left = -1;
        int bracket = text.IndexOf('[');
        string name = "";
        string suffix = "";
        if (bracket >= 0)
        {
            name = text.Substring(0, bracket);
            suffix = text.Substring(bracket);
        }
        else
        {
            name = text;
        }
        AttributeRecord2 named = null;
        // The loop does not break, so when names repeat, the last match wins.
        foreach (AttributeRecord2 candidate in sheet.GetNamedRanges())
        {
            if (candidate.GetName() == name)
            {
                named = candidate;
            }
        }
        if (named == null)
        {
            return bounds;
        }
        if (suffix.Length == 0)
        {
            // Same field mapping as the other parsers: Top and Bottom take columns, Left and Right
            // take rows.
            bounds.Top = named.GetFirstColumn();
            bounds.Left = named.GetFirstRow();
            bounds.Bottom = named.GetLastColumn();
            bounds.Right = named.GetLastRow();
            return bounds;
        }
        Regex specifierPattern = new Regex(RecordTableEnumerator.b("", key));
        Match match = specifierPattern.Match(suffix);
        if (!match.Success)
        {
            // When the suffix does not match the specifier pattern, a column-name pattern is
            // tried. A match narrows the named range's bounds to that one column. With no column
            // match, the named range's full bounds are returned.
            Regex columnPattern = new Regex(RecordTableEnumerator.b("", key));
            Match columnMatch = columnPattern.Match(suffix);
            if (!columnMatch.Success)
            {
                return named.GetRange().GetBounds();
            }
            string columnName = columnMatch.Groups[1].Value;
            foreach (TableColumnInfo column in named.GetColumns())
            {
                if (column.GetName() == columnName)
                {
                    bounds = named.GetRange().GetBounds();
                    int index = column.GetIndex();
                    bounds.Bottom = index;
                    bounds.Top = index;
                }
            }
        }
        string specifier = match.Groups[1].Value;
        // The first specifier takes GetRowCount rows from the first row across all the named
        // columns. The second takes the full named extent. The third takes only the row of the
        // sheet's active cell, limited to the named columns.
        if (specifier == RecordTableEnumerator.b("", key))
        {
            bounds.Left = named.GetFirstRow();
            bounds.Right = bounds.Left + named.GetRowCount() - 1;
            bounds.Top = named.GetFirstColumn();
            bounds.Bottom = named.GetLastColumn();
        }
        else if (specifier == RecordTableEnumerator.b("", key))
        {
            bounds.Left = named.GetFirstRow();
            bounds.Top = named.GetFirstColumn();
            bounds.Bottom = named.GetLastColumn();
            bounds.Right = named.GetLastRow();
        }
        else if (specifier == RecordTableEnumerator.b("", key))
        {
            int row = -1;
            int column = -1;
            DateConverter.ParseCellAddress(sheet.GetActiveCell(), out row, out column);
            bounds.Right = row;
            bounds.Left = row;
            bounds.Top = named.GetFirstColumn();
            bounds.Bottom = named.GetLastColumn();
        }
        return bounds;
    }

    /// <summary>
    /// Parses a reference after removing a fixed token. With a separator match, a first part that
    /// starts with a digit is a span of whole rows, a first part that ends in a letter is a span of
    /// whole columns, and anything else is a pair of cell addresses. A first part that is empty
    /// after Trim makes first[0] throw.
    /// </summary>
    internal static CellBounds ParseRangeReference(string text, Worksheet2 sheet)
    {
        int key = 7;
        text = text.Replace(RecordTableEnumerator.b("", key), "");
        Regex separator = new Regex(RecordTableEnumerator.b("", key));
        Match match = separator.Match(text);
        CellBounds bounds = default(CellBounds);
        int row;
        int column;
        if (match.Success)
        {
            string first = text.Substring(0, match.Index).Trim();
            string second = text.Substring(match.Index + 1).Trim();
            if (char.IsDigit(first[0]))
            {
                // Row numbers are 1-based in the text and 0-based here: parts "3" and "5" give
                // Left 2 and Right 4. Top and Bottom are set to -1 because the text gives no
                // columns.
                bounds.Left = int.Parse(first) - 1;
                bounds.Bottom = -1;
                bounds.Top = -1;
                bounds.Right = int.Parse(second) - 1;
            }
            else if (char.IsLetter(first[first.Length - 1]))
            {
                bounds.Right = -1;
                bounds.Left = -1;
                bounds.Top = DateConverter.ParseColumnName(first);
                bounds.Bottom = DateConverter.ParseColumnName(second);
            }
            else
            {
                DateConverter.ParseCellAddress(first, out row, out column);
                bounds.Left = row;
                bounds.Top = column;
                DateConverter.ParseCellAddress(second, out row, out column);
                bounds.Right = row;
                bounds.Bottom = column;
            }
            return bounds;
        }
        // A single address must start with a letter and end with a digit. It gives bounds one cell
        // wide and one cell high.
        if (char.IsLetter(text, 0) && char.IsDigit(text, text.Length - 1))
        {
            DateConverter.ParseCellAddress(text, out row, out column);
            bounds.Right = row;
            bounds.Left = row;
            bounds.Bottom = column;
            bounds.Top = column;
            return bounds;
        }
        // Anything else is treated as a name and goes to ParseCellRange, which returns all -1 if
        // the name is unknown.
        return ParseCellRange(text, sheet);
    }

    /// <summary>
    /// Starting at index, subtracts column widths from remaining until the space is used up or
    /// index reaches 255, and returns where it stopped. A starting column wider than remaining is
    /// returned unchanged.
    /// </summary>
    internal static int AdvanceRowIndex(RecordTable3 table, int index, int remaining, bool stepBack)
    {
        int width = table.GetColumnWidthChars(index);
        if (width > remaining)
        {
            return index;
        }
        remaining -= width;
        index++;
        while (true)
        {
            width = table.GetColumnWidthChars(index);
            remaining -= width;
            if (remaining <= 0)
            {
                break;
            }
            index++;
            if (index == 255)
            {
                break;
            }
        }
        // On overshoot, stepBack returns the last column that fits completely. For example, with
        // widths of 10 and remaining 35 from index 0, the scan stops at 3 with -5 left, so
        // stepBack gives 2 and without it the result is 3. An exact fit of 30 stops at 2 with 0
        // left and does not step back.
        if (remaining < 0 && stepBack)
        {
            index--;
        }
        return index;
    }

    internal static int CountHiddenRows(Worksheet2 sheet, ArrayList ranges)
    {
        return 0;
    }

    internal static int CountHiddenColumns(Worksheet2 sheet, ArrayList ranges)
    {
        return 0;
    }

    private static int MeasureTextPixels(string text, FontInfo4 font, double scale)
    {
        return MeasureTextWidthPixels(text, font, scale);
    }

    /// <summary>
    /// Builds a font at the stored size × scale, truncated and at least 1, from the bold, italic,
    /// strikeout and underline flags. It measures the run and converts points to 96-dpi pixels.
    /// Rotations of ±90 return the measured height, because that becomes the horizontal extent.
    /// Other angles return the width.
    /// </summary>
    internal static int MeasureRotatedTextPixels(string text, FontInfo4 font, double scale, int rotation)
    {
        TextRun3 run = new TextRun3();
        run.Text = text;
        run.Format = font;
        int size = Math.Max(1, (int)(run.Format.GetSize() * scale));
        FontStyle style = FontStyle.Regular;
        if (run.Format.IsBold())
        {
            style |= FontStyle.Bold;
        }
        if (run.Format.IsItalic())
        {
            style |= FontStyle.Italic;
        }
        if (run.Format.IsStrikeout())
        {
            style |= FontStyle.Strikeout;
        }
        if (run.Format.GetUnderline() != 0)
        {
            style |= FontStyle.Underline;
        }
        FontDescriptor descriptor = FontDescriptor.Create(run.Format.GetName(), (float)size, style);
        RenderedRun rendered = new RenderedRun(descriptor.GetFont(), Color.Black, new PointF(0f, 0f), run.Text, run.Format.IsSuperscript(), run.Format.IsSubscript());
        SizeF measured = rendered.MeasureSize();
        if (Math.Abs(rotation) != 90)
        {
            // scale is applied here a second time, after it already set the font size. Adding
            // 0.999 before the int cast rounds up any fraction larger than 0.001: 48.13 px gives
            // 49, while exactly 48.0 stays 48.
            return (int)(measured.Width / 72f * 96f * scale + 0.999f);
        }
        return (int)(measured.Height / 72f * 96f * scale + 0.999f);
    }

    /// <summary>
    /// Same measurement as MeasureRotatedTextPixels, always returning the width: size × scale sets
    /// the font, and the measured point width becomes 96-dpi pixels × scale, rounded up. Most width
    /// checks in this class go through this method.
    /// </summary>
    internal static int MeasureTextWidthPixels(string text, FontInfo4 font, double scale)
    {
        TextRun3 run = new TextRun3();
        run.Text = text;
        run.Format = font;
        int size = Math.Max(1, (int)(run.Format.GetSize() * scale));
        FontStyle style = FontStyle.Regular;
        if (run.Format.IsBold())
        {
            style |= FontStyle.Bold;
        }
        if (run.Format.IsItalic())
        {
            style |= FontStyle.Italic;
        }
        if (run.Format.IsStrikeout())
        {
            style |= FontStyle.Strikeout;
        }
        if (run.Format.GetUnderline() != 0)
        {
            style |= FontStyle.Underline;
        }
        FontDescriptor descriptor = FontDescriptor.Create(run.Format.GetName(), (float)size, style);
        RenderedRun rendered = new RenderedRun(descriptor.GetFont(), Color.Black, new PointF(0f, 0f), run.Text, run.Format.IsSuperscript(), run.Format.IsSubscript());
        SizeF measured = rendered.MeasureSize();
        return (int)(measured.Width / 72f * 96f * scale + 0.999f);
    }

    /// <summary>
    /// Measures at the font's own size, at least 1, and returns the raw size from MeasureSize with
    /// no pixel conversion and no scaling.
    /// </summary>
    public static SizeF MeasureTextSize(string text, FontInfo4 font, double[] scale)
    {
        TextRun3 run = new TextRun3();
        run.Text = text;
        run.Format = font;
        float size = Math.Max(1f, (float)run.Format.GetSize());
        FontStyle style = FontStyle.Regular;
        if (run.Format.IsBold())
        {
            style |= FontStyle.Bold;
        }
        if (run.Format.IsItalic())
        {
            style |= FontStyle.Italic;
        }
        if (run.Format.IsStrikeout())
        {
            style |= FontStyle.Strikeout;
        }
        if (run.Format.GetUnderline() != 0)
        {
            style |= FontStyle.Underline;
        }
        FontDescriptor descriptor = FontDescriptor.Create(run.Format.GetName(), size, style);
        RenderedRun rendered = new RenderedRun(descriptor.GetFont(), Color.Black, new PointF(0f, 0f), run.Text, run.Format.IsSuperscript(), run.Format.IsSubscript());
        return rendered.MeasureSize();
    }

    /// <summary>
    /// Returns fallback for a null or empty section. Otherwise it lowercases the section with the
    /// current culture and tests two substrings in order. A section that contains both therefore
    /// returns Red.
    /// </summary>
    private static Color ParseSectionColor(string section, Color fallback)
    {
        int key = 4;
        if (section == null || section.Length == 0)
        {
            return fallback;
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
        return fallback;
    }

    /// <summary>
    /// Picks the section by sign: positive values use the first section, and negative values use
    /// the second if there is one. Values with an absolute value below 1E-14 use the third section
    /// if there are at least three. A negative value with only one section, or zero with fewer than
    /// three sections, returns fallback.
    /// </summary>
    internal static Color GetSectionColor(double value, string format, Color fallback)
    {
        string[] sections = format.Split(new char[]
        {
            ';'
        });
        if (sections.Length < 1)
        {
            return fallback;
        }
        if (value > 0.0)
        {
            return ParseSectionColor(sections[0], fallback);
        }
        if (value < 0.0 && sections.Length >= 2)
        {
            return ParseSectionColor(sections[1], fallback);
        }
        if (!(Math.Abs(value) < 1E-14) || sections.Length < 3)
        {
            return fallback;
        }
        return ParseSectionColor(sections[2], fallback);
    }

    /// <summary>
    /// Cells that are null or not numeric take the font colour. Format index 0 reads the colour
    /// from the sections of the custom format string. Built-in indices 6, 8, 38 and 40 turn
    /// negative values red. Every other index uses the font colour.
    /// </summary>
    internal static Color ResolveCellColor(CellStyle2 style, FontInfo4 font, Cell4 cell)
    {
        if (cell == null || cell.GetKind() != CellKind6.Number)
        {
            return font.GetColor();
        }
        int formatIndex = style.GetNumberFormatIndex();
        if (formatIndex == 0)
        {
            string format = style.GetFormatString();
            if (format == null || format == "")
            {
                return font.GetColor();
            }
            return GetSectionColor(cell.ToDouble(), style.GetFormatString(), font.GetColor());
        }
        switch (formatIndex)
        {
            case 6:
            case 8:
            case 38:
            case 40:
                if (cell.ToDouble() < 0.0)
                {
                    return Color.Red;
                }
                return font.GetColor();
        }
        return font.GetColor();
    }

    /// <summary>
    /// A zero fill pattern returns Color.Empty whatever colour is stored, so callers can tell an
    /// unfilled cell from a coloured one.
    /// </summary>
    internal static Color GetCellFillColor(CellStyle2 style)
    {
        if (style.GetFillPattern() == 0)
        {
            return Color.Empty;
        }
        return style.GetFillColor();
    }

    /// <summary>
    /// An explicit horizontal alignment wins. Fill also sets isFill, and Justify and Distributed
    /// also set justification. Explicit alignments not listed, such as CenterAcross, keep the
    /// initial default. A null style or General falls back to the cell kind, which throws if cell
    /// is also null.
    /// </summary>
    internal static void GetCellFormatStrings(Cell4 cell, CellStyle2 style, out string alignment, out string justification, out bool isFill)
    {
        int key = 2;
        alignment = RecordTableEnumerator.b("", key);
        justification = "";
        isFill = false;
        if (style != null && style.GetHorizontalAlignment() != LineStyle3.General)
        {
            switch (style.GetHorizontalAlignment())
            {
                case LineStyle3.Left:
                    alignment = RecordTableEnumerator.b("", key);
                    return;
                case LineStyle3.Fill:
                    alignment = RecordTableEnumerator.b("", key);
                    isFill = true;
                    return;
                case LineStyle3.Center:
                    alignment = RecordTableEnumerator.b("", key);
                    return;
                case LineStyle3.Right:
                    alignment = RecordTableEnumerator.b("", key);
                    return;
                case LineStyle3.Justify:
                    alignment = RecordTableEnumerator.b("", key);
                    justification = RecordTableEnumerator.b("", key);
                    return;
                case LineStyle3.Distributed:
                    alignment = RecordTableEnumerator.b("", key);
                    justification = RecordTableEnumerator.b("", key);
                    return;
            }
            return;
        }
        switch (cell.GetKind())
        {
            case CellKind6.String:
                alignment = RecordTableEnumerator.b("", key);
                return;
            case CellKind6.DateTime:
            case CellKind6.Number:
                alignment = RecordTableEnumerator.b("", key);
                return;
            case CellKind6.Formula:
                alignment = RecordTableEnumerator.b("", key);
                return;
        }
    }

    /// <summary>
    /// None gets one name, Left and CenterAcross share a second, and every other value gets a
    /// third.
    /// </summary>
    internal static string GetHorizontalAlignmentName(LineStyle3 alignment)
    {
        int key = 9;
        switch (alignment)
        {
            case LineStyle3.None:
                return RecordTableEnumerator.b("", key);
            case LineStyle3.Left:
            case LineStyle3.CenterAcross:
                return RecordTableEnumerator.b("", key);
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Splits total into three shares rounded to 2 decimals. A share whose text is null is halved
    /// and capped at 30, and the leftover is added equally to the shares still equal to the
    /// original third. For example, total 90 with first null gives 15, 37.5 and 37.5. All three
    /// null returns equal thirds.
    /// </summary>
    internal static void DistributeMargins(double total, string first, string second, string third, out double firstMargin, out double secondMargin, out double thirdMargin)
    {
        int halved = 0;
        double share = Math.Round(total / 3.0, 2);
        thirdMargin = share;
        secondMargin = share;
        firstMargin = share;
        double extra = 0.0;
        if (first == null && second == null && third == null)
        {
            return;
        }
        if (first == null)
        {
            firstMargin = Math.Round(firstMargin / 2.0, 2);
            halved++;
            if (firstMargin > 30.0)
            {
                firstMargin = 30.0;
            }
        }
        if (second == null)
        {
            secondMargin = Math.Round(secondMargin / 2.0, 2);
            halved++;
            if (secondMargin > 30.0)
            {
                secondMargin = 30.0;
            }
        }
        if (third == null)
        {
            thirdMargin = Math.Round(thirdMargin / 2.0, 2);
            halved++;
            if (thirdMargin > 30.0)
            {
                thirdMargin = 30.0;
            }
        }
        if (halved != 3)
        {
            extra = (total - firstMargin - secondMargin - thirdMargin) / (3 - halved);
        }
        // A share that was not halved is found by comparing it to the original third. The cap only
        // matters when a third is above 60, that is, when total is above 180.
        if (firstMargin == share)
        {
            firstMargin = Math.Round(firstMargin + extra, 2);
        }
        if (secondMargin == share)
        {
            secondMargin = Math.Round(secondMargin + extra, 2);
        }
        if (thirdMargin == share)
        {
            thirdMargin = Math.Round(thirdMargin + extra, 2);
        }
    }

    /// <summary>
    /// Reads the print-title columns as a column range. No titles sets both to -1. A value that
    /// does not split into exactly two parts on ':' returns early, leaving first and last as passed
    /// and unsorted. Only the column from each parsed address is kept.
    /// </summary>
    internal static void ParseCellAddressRange(Worksheet2 sheet, ArrayList ranges, ref int first, ref int last)
    {
        int key = 2;
        string titles = sheet.GetPageSetup().GetPrintTitleColumns();
        if (titles == null)
        {
            first = -1;
            last = -1;
        }
        else
        {
            string[] parts = titles.Split(new char[]
            {
                ':'
            });
            if (parts.Length != 2)
            {
                return;
            }
            // An absolute column such as "$B" loses its '$' and gets a fixed suffix so that
            // DateConverter.ParseCellAddress can parse it. Parts without '$' are parsed as
            // written, and an empty part throws on the [0] index.
            if (parts[0][0] == '$')
            {
                parts[0] = parts[0].Substring(1) + RecordTableEnumerator.b("", key);
            }
            int row = 0;
            int column = 0;
            DateConverter.ParseCellAddress(parts[0], out row, out column);
            first = column;
            if (parts[1][0] == '$')
            {
                parts[1] = parts[1].Substring(1) + RecordTableEnumerator.b("", key);
            }
            DateConverter.ParseCellAddress(parts[1], out row, out column);
            last = column;
        }
        // Swaps first and last if needed so that first is never greater than last on return.
        int lower = Math.Min(first, last);
        last = Math.Max(first, last);
        first = lower;
    }

    /// <summary>
    /// Reads the print-title rows, so "$1:$3" gives first 0 and last 2 because row numbers are
    /// 1-based. No titles gives -1 and -1, and anything other than two parts returns early. A part
    /// that is not numeric makes int.Parse throw FormatException.
    /// </summary>
    internal static void ParseRowColumnRange(Worksheet2 sheet, ArrayList ranges, ref int first, ref int last)
    {
        string titles = sheet.GetPageSetup().GetPrintTitleRows();
        if (titles == null)
        {
            first = -1;
            last = -1;
        }
        else
        {
            string[] parts = titles.Split(new char[]
            {
                ':'
            });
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
        int lower = Math.Min(first, last);
        last = Math.Max(first, last);
        first = lower;
    }

    /// <summary>
    /// Always overwrites style: an unmodified cell gets null and leaves alignment and justification
    /// as the caller set them. Otherwise style becomes the cell's root style, and the listed
    /// alignments set the ref strings. Alignments not listed leave them unchanged.
    /// </summary>
    internal static void ResolveCellText(Cell4 cell, ref CellStyle2 style, ref string alignment, ref string justification)
    {
        int key = 4;
        if (!cell.IsModified())
        {
            style = null;
        }
        else
        {
            style = cell.ResolveRoot();
        }
        if (style == null)
        {
            return;
        }
        switch (style.GetHorizontalAlignment())
        {
            case LineStyle3.Left:
                alignment = RecordTableEnumerator.b("", key);
                return;
            case LineStyle3.Fill:
                alignment = RecordTableEnumerator.b("", key);
                return;
            case LineStyle3.Center:
                alignment = RecordTableEnumerator.b("", key);
                return;
            case LineStyle3.Right:
                alignment = RecordTableEnumerator.b("", key);
                return;
            case LineStyle3.Justify:
                alignment = RecordTableEnumerator.b("", key);
                justification = RecordTableEnumerator.b("", key);
                return;
            case LineStyle3.Distributed:
                alignment = RecordTableEnumerator.b("", key);
                justification = RecordTableEnumerator.b("", key);
                return;
        }
    }

    /// <summary>
    /// Maps the six listed LineStyle3 members to their own strings and every other value to a
    /// default string.
    /// </summary>
    internal static string GetVerticalAlignmentName(LineStyle3 alignment)
    {
        int key = 19;
        switch (alignment)
        {
            case LineStyle3.Left:
                return RecordTableEnumerator.b("", key);
            case LineStyle3.Fill:
                return RecordTableEnumerator.b("", key);
            case LineStyle3.Center:
                return RecordTableEnumerator.b("", key);
            case LineStyle3.Right:
                return RecordTableEnumerator.b("", key);
            case LineStyle3.Justify:
                return RecordTableEnumerator.b("", key);
            case LineStyle3.Distributed:
                return RecordTableEnumerator.b("", key);
            default:
                return RecordTableEnumerator.b("", key);
        }
    }

    /// <summary>
    /// Builds the indent as a fixed string repeated GetIndentLevel times and measures it with
    /// indentStyle's font. A level of 0 returns 0 without measuring. When indentStyle is null the
    /// loop never runs, so style's font measures an empty indent. When both are null the result is
    /// 0.
    /// </summary>
    internal static double MeasureIndentWidth(CellStyle2 style, CellStyle2 indentStyle, double scale)
    {
        int key = 13;
        double width = 0.0;
        string indent = "";
        for (int i = 0; indentStyle != null && i < indentStyle.GetIndentLevel(); i++)
        {
            indent += RecordTableEnumerator.b("", key);
        }
        if (indentStyle != null)
        {
            if (indentStyle.GetIndentLevel() == 0)
            {
                return width;
            }
            width = MeasureTextWidthPixels(indent, indentStyle.GetFont(), scale);
            return width;
        }
        if (style == null)
        {
            return width;
        }
        width = MeasureTextWidthPixels(indent, style.GetFont(), scale);
        return width;
    }

    /// <summary>
    /// Returns the space-glyph width × count × scale. The factor is 2 when the current thread
    /// culture equals one specific culture and 3 otherwise.
    /// </summary>
    internal static double MeasureDigitWidth(int count, FontInfo4 font, double scale)
    {
        int key = 19;
        FontMetrics metrics = FontFactory.ResolveEntryPath(font.GetName(), font.GetStyle(), false);
        if (Thread.CurrentThread.CurrentCulture.Equals(CultureInfo.GetCultureInfo(RecordTableEnumerator.b("", key))))
        {
            return metrics.GetTextWidth(' ', (float)font.GetSize()) * 2f * count * (float)scale;
        }
        return metrics.GetTextWidth(' ', (float)font.GetSize()) * 3f * count * (float)scale;
    }

    /// <summary>
    /// The width is the measured number text plus a fixed suffix, × scale[0]. The height is the
    /// font's line height × scale[1]. scale must have at least two entries.
    /// </summary>
    internal static SizeF MeasureNumberSize(int number, FontInfo4 font, double[] scale)
    {
        int key = 6;
        FontMetrics metrics = FontFactory.ResolveEntryPath(font.GetName(), font.GetStyle(), false);
        float width = metrics.GetTextWidth(number.ToString() + RecordTableEnumerator.b("", key), (float)font.GetSize()) * (float)scale[0];
        float height = metrics.GetLineHeight((float)font.GetSize()) * (float)scale[1];
        return new SizeF(width, height);
    }

    /// <summary>
    /// Matches only nodes whose top-left anchor is exactly at row and column. A node that covers
    /// the cell but starts elsewhere does not count. Every element must be a ShapeNode, or the
    /// foreach cast throws InvalidCastException.
    /// </summary>
    internal static bool ContainsRegionAt(ArrayList nodes, int row, int column)
    {
        foreach (ShapeNode node in nodes)
        {
            if (node.GetFirstRow() == row && node.GetFirstColumn() == column)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
