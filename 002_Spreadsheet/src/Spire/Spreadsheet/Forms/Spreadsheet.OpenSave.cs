/*
 * Part of the Spreadsheet control that moves workbooks in and out and turns cell records into
 * display styles. Loading goes through OpenWorkbookFile, which builds a SheetRenderer and hands it
 * with an index to LoadWorkbook. Saving goes through the SaveToFile overloads: each fills a new
 * renderer through ExportContents and picks a save mode from an argument or a file extension.
 * BuildCellFormat turns a cached record's alignment, lock, colours, number format, font and
 * borders into a CellDisplayInfo, using NormalizeColor for every colour. GroupCellRanges turns
 * records carrying a count in ValueC into ColumnGroupRange spans, recursing once per level and
 * sharing the lastLayoutVersion counter across those calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Utility;

namespace Spire.Spreadsheet.Forms
{
    public partial class Spreadsheet : UserControl
    {
        #region GroupCellRanges
        /// <summary>
        /// Each pass decrements every record whose ValueC is positive and closes runs of
        /// consecutive ValueA values into ranges with 1-based bounds (ValueD start, ValueE end). It
        /// then drops records that reached zero and recurses on the rest, so a record with ValueC 2
        /// takes part in two passes. The caller's list is changed in place and is empty on return.
        /// </summary>
        private ArrayList GroupCellRanges(ArrayList arrayList)
        {
            ArrayList arrayList2 = new ArrayList();
            int start = 0;
            int end = 0;
            bool hasNext;

            for (int k = 0; k < arrayList.Count; ++k)
            {
                CellRecord c2 = (CellRecord)arrayList[k];
                hasNext = k < arrayList.Count - 1;

                // Records with ValueC zero or less are not decremented and neither open nor close
                // a span in this pass.
                if (c2.ValueC > 0)
                {
                    c2.ValueC = c2.ValueC - 1;
                    // Writing the record back keeps the decrement even if CellRecord is a value
                    // type; the removal loop and later passes read it from the list.
                    arrayList[k] = c2;

                    // At index 0 a span can open and close in one step: a single record at ValueA
                    // 3 with no consecutive neighbour gives start 4 and end 4.
                    if (k == 0)
                    {
                        start = c2.ValueA + 1;
                        // A span closes when there is no next record, the next one has ValueC 0
                        // (read before its own decrement), or its ValueA is not exactly one more.
                        // Example: ValueA 3, 4, 5, each with ValueC 1, opens at 4 on the first
                        // record and closes at 6 on the last, giving the range 4 to 6.
                        if (!hasNext
                            || ((CellRecord)arrayList[k + 1]).ValueC == 0
                            || c2.ValueA != ((CellRecord)arrayList[k + 1]).ValueA - 1)
                        {
                            end = c2.ValueA + 1;
                        }
                    }
                    else if (start <= 0)
                    {
                        start = c2.ValueA + 1;
                    }
                    else if (!hasNext
                        || ((CellRecord)arrayList[k + 1]).ValueC == 0
                        || c2.ValueA != ((CellRecord)arrayList[k + 1]).ValueA - 1)
                    {
                        end = c2.ValueA + 1;
                    }
                }

                // Both bounds set means a span is finished; resetting them to 0 lets the next
                // positive record open a new one.
                if (start > 0 && end > 0)
                {
                    ColumnGroupRange range = new ColumnGroupRange();
                    range.ValueD = start;
                    range.ValueE = end;
                    arrayList2.Add(range);
                    start = 0;
                    end = 0;
                }
            }

            // The counter rises once per pass, so all ranges from one pass share a ValueF and
            // deeper passes get higher values. With ValueC 2, 2 at ValueA 3, 4, the first pass and
            // the recursive pass each yield 4 to 5, stamped one apart.
            lastLayoutVersion++;

            int m = 0;
            ColumnGroupRange range2;

            while (m < arrayList2.Count)
            {
                range2 = (ColumnGroupRange)arrayList2[m];
                // Each entry is replaced by a new range with the same bounds plus this pass's
                // ValueF.
                ColumnGroupRange range3 = new ColumnGroupRange();
                range3.ValueD = range2.ValueD;
                range3.ValueE = range2.ValueE;
                range3.ValueF = lastLayoutVersion;
                arrayList2[m] = range3;
                ++m;
            }

            for (int p = 0; p < arrayList.Count; ++p)
            {
                CellRecord cRowData = (CellRecord)arrayList[p];
                if (cRowData.ValueC <= 0)
                {
                    // Stepping p back after RemoveAt stops the element that slid into slot p from
                    // being skipped.
                    arrayList.RemoveAt(p);
                    p--;
                }
            }

            // Recursion ends once every record is used up; resetting the counter makes the next
            // top-level call stamp its first pass with 1.
            if (arrayList.Count <= 0)
            {
                lastLayoutVersion = 0;
                return arrayList2;
            }

            // Deeper ranges are appended after this pass's ranges, so the result is ordered by
            // pass.
            ArrayList nested = GroupCellRanges(arrayList);
            if (nested.Count > 0)
            {
                arrayList2.AddRange(nested);
            }
            return arrayList2;
        }
        #endregion

        #region OpenWorkbookFile
        /// <summary>
        /// When the name check matches, the renderer is set to load CSV; otherwise no load format
        /// is set here before LoadWorkbook receives it.
        /// </summary>
        internal void OpenWorkbookFile(String fileName, int index)
        {
            SheetRenderer workbook = null;
            if (fileName != null && fileName.ToUpper().LastIndexOf("") == fileName.Length - 3)
            {
                workbook = new SheetRenderer(fileName);
                workbook.SetLoadFormat(LoadFormat.Csv);
            }
            else
            {
                workbook = new SheetRenderer(fileName);
            }
            this.LoadWorkbook(workbook, index);
        }

        #endregion

        #region GetDimensions
        private void GetDimensions(CellRange2 range, out int rowCount, out int columnCount)
        {
            // Both counts come from the area of the same range.
            rowCount = range.GetArea().GetRowCount();
            columnCount = range.GetArea().GetColumnCount();
        }
        #endregion

        #region BuildCellFormat
        /// <summary>
        /// Copies every style aspect of the record into a new CellStyle and TextStyle and returns
        /// them together in one CellDisplayInfo.
        /// </summary>
        private CellDisplayInfo BuildCellFormat(CachedEntry cellRecord)
        {
            Utility.CellStyle cellStyle = new Utility.CellStyle(this);
            float fontSize = 0;
            Font ft;
            string fontName = "";
            FontStyle FtStyle = FontStyle.Regular;

            // Only Left and Right copy the indent; other alignments keep the style's default, and
            // unknown codes become General.
            switch (cellRecord.GetHorizontalAlignment())
            {
                case AlignmentCode.Center:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.Centred;
                    break;
                case AlignmentCode.CenterAcrossSelection:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.CentredAcross;
                    break;
                case AlignmentCode.Distributed:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.Distributed;
                    break;
                case AlignmentCode.Fill:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.Filled;
                    break;
                case AlignmentCode.General:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.General;
                    break;
                case AlignmentCode.Justify:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.Justified;
                    break;
                case AlignmentCode.Left:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.Left;
                    cellStyle.Indent = cellRecord.GetIndent();
                    break;
                case AlignmentCode.Right:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.Right;
                    cellStyle.Indent = cellRecord.GetIndent();
                    break;
                default:
                    cellStyle.HorizontalAlignment = HorizontalAlignmentType.General;
                    break;
            }

            // Unknown vertical codes become Centred, not Bottom.
            switch (cellRecord.GetVerticalAlignment())
            {
                case AlignmentCode.Bottom:
                    cellStyle.VerticalAlignment = VerticalAlignmentType.Bottom;
                    break;
                case AlignmentCode.Center:
                    cellStyle.VerticalAlignment = VerticalAlignmentType.Centred;
                    break;
                case AlignmentCode.Distributed:
                    cellStyle.VerticalAlignment = VerticalAlignmentType.Distributed;
                    break;
                case AlignmentCode.Justify:
                    cellStyle.VerticalAlignment = VerticalAlignmentType.Justified;
                    break;
                case AlignmentCode.Top:
                    cellStyle.VerticalAlignment = VerticalAlignmentType.Top;
                    break;
                default:
                    cellStyle.VerticalAlignment = VerticalAlignmentType.Centred;
                    break;
            }

            // A locked cell becomes read-only in the control.
            cellStyle.Readonly = cellRecord.IsLocked();
            cellStyle.WrapText = cellRecord.IsWrapText();
            cellStyle.ForegroundColor = this.NormalizeColor(cellRecord.GetForegroundColor());
            cellStyle.BackgroundColor = this.NormalizeColor(cellRecord.GetBackgroundColor());

            cellStyle.PatternStyle = (short)cellRecord.GetPattern();
            cellStyle.Rotation = cellRecord.GetRotation();
            // NumberFormat starts empty. The built-in index is copied only when positive, and a
            // non-empty custom format string is stored too, so both can end up set.
            cellStyle.NumberFormat = "";
            if (cellRecord.GetNumberFormatIndex() > 0)
            {
                cellStyle.BuiltInFormatIndex = cellRecord.GetNumberFormatIndex();
            }
            if (cellRecord.GetNumberFormat() != null && cellRecord.GetNumberFormat().Length > 0)
            {
                cellStyle.NumberFormat = cellRecord.GetNumberFormat();
            }

            fontSize = cellRecord.GetFont().GetSize();
            fontName = cellRecord.GetFont().GetName();

            if (cellRecord.GetFont().IsBold())
            {
                FtStyle |= FontStyle.Bold;
            }
            if (cellRecord.GetFont().IsItalic())
            {
                FtStyle |= FontStyle.Italic;
            }
            if (cellRecord.GetFont().IsStrikeout())
            {
                FtStyle |= FontStyle.Strikeout;
            }
            if (cellRecord.GetFont().GetUnderline() != ColorMode.None)
            {
                FtStyle |= FontStyle.Underline;
            }

            // If the font cannot be built with the requested style, it retries with Italic alone,
            // then with no family name and the original style; a failure on that last attempt is
            // not caught here.
            try
            {
                ft = new Font(fontName, fontSize, FtStyle);
            }
            catch
            {
                try
                {
                    ft = new Font(fontName, fontSize, FontStyle.Italic);
                }
                catch
                {
                    ft = new Font("", fontSize, FtStyle);
                }
            }
            TextStyle textStyle = new TextStyle(ft, this.NormalizeColor(cellRecord.GetFont().GetColor()));
            CellDisplayInfo displayInfo = new CellDisplayInfo();
            displayInfo.styleRecord = textStyle;

            // These two arrays are parallel: entry i of one matches entry i of the other, so they
            // must be edited together and in the same order.
            BorderIndex[] borderIndexes = new BorderIndex[]
            {
                BorderIndex.Top,
                BorderIndex.Left,
                BorderIndex.Right,
                BorderIndex.Bottom,
                BorderIndex.DiagonalDown,
                BorderIndex.DiagonalUp
            };
            Utility.BorderType[] borderTypes = new Utility.BorderType[]
            {
                Utility.BorderType.Top,
                Utility.BorderType.Left,
                Utility.BorderType.Right,
                Utility.BorderType.Bottom,
                Utility.BorderType.DiagonalDown,
                Utility.BorderType.DiagonalUp
            };

            for (int style = 0; style < borderIndexes.Length; style++)
            {
                BorderInfo border = cellRecord.GetBorders().GetBorder(borderIndexes[style]);
                // Missing borders and borders with line style None are skipped, so that side keeps
                // whatever the new CellStyle started with.
                if (border != null && border.GetLineStyle() != BorderLineStyle.None)
                {
                    Utility.BorderType bType = borderTypes[style];
                    cellStyle.SetBorderLine(bType, border.GetLineStyle());
                    cellStyle.SetBorderColor(bType, this.NormalizeColor(border.GetColor()));
                }
            }

            displayInfo.cellStyle = cellStyle;
            return displayInfo;
        }

        #endregion

        #region NormalizeColor

        /// <summary>
        /// Empty colours come back unchanged, so "no colour set" stays distinct from black. Any
        /// other colour is rebuilt from its red, green and blue parts, which makes it fully opaque
        /// and drops any named-colour identity: alpha 128 with RGB 10, 20, 30 becomes alpha 255
        /// with the same RGB.
        /// </summary>
        private Color NormalizeColor(Color color)
        {
            if (color.IsEmpty)
            {
                return color;
            }
            else
            {
                return Color.FromArgb(color.R, color.G, color.B);
            }
        }

        #endregion

        #region SaveToFile
        /// <summary>
        /// 保存
        /// </summary>
        public void SaveToFile(Stream stream)
        {
            // With no format argument, the stream overload always writes the 97-2003 format.
            SheetRenderer workbook = new SheetRenderer();
            ExportContents(workbook);
            workbook.Save(stream, SaveMode.Version97to2003);
        }
        public void SaveToFile(Stream stream, FileFormatType fileFormatType)
        {
            SheetRenderer workbook = new SheetRenderer();
            ExportContents(workbook);
            // Only Excel2007to2013 selects the 2007 save mode; every other value writes 97-2003.
            if (fileFormatType == FileFormatType.Excel2007to2013)
            {
                workbook.Save(stream, SaveMode.Version2007);
            }
            else
            {
                workbook.Save(stream, SaveMode.Version97to2003);
            }
        }
        public void SaveToFile(String fileName)
        {
            SheetRenderer workbook = new SheetRenderer();
            ExportContents(workbook);
            // The extension decides the format, with Version2007 passed to the mapper as its
            // second argument; only a result of Version2007 writes the 2007 format, and anything
            // else writes 97-2003.
            string extName = Path.GetExtension(fileName);
            LoadFormat loadFormat = FormatMapper.FromExtension(extName, LoadFormat.Version2007);
            if (loadFormat == LoadFormat.Version2007)
            {
                workbook.Save(fileName, SaveMode.Version2007);
            }
            else
            {
                workbook.Save(fileName, SaveMode.Version97to2003);
            }
        }
        public void SaveToFile(String fileName, FileFormatType fileFormatType)
        {
            SheetRenderer workbook = new SheetRenderer();
            ExportContents(workbook);
            // Same choice as the stream overload that takes a format, but written to the named
            // file.
            if (fileFormatType == FileFormatType.Excel2007to2013)
            {
                workbook.Save(fileName, SaveMode.Version2007);
            }
            else
            {
                workbook.Save(fileName, SaveMode.Version97to2003);
            }
        }
        #endregion
    }
}
