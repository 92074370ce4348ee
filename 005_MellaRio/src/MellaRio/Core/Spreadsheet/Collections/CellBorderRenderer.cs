/*
 * Draws a table cell's border lines in two passes, outer first and then inner, taking three style
 * strings from the header, banded-row or body section of the table reader depending on the row.
 * Render picks the reader and sets the pass flag, then calls DrawBorders once per pass.
 * DrawBorders counts which of the three strings are present and builds parallel name, key and
 * width arrays for DrawLines. DrawLines creates a CellWriter4 and CellLineBuilder for each entry
 * and completes each writer. The m_btOuterPass field is shared state read by both helpers, so it
 * must be set before each DrawBorders call.
 */
using System;
using System.Collections;
using System.Globalization;

namespace MellaRio.Core.Spreadsheet.Collections
{
    /// <summary>
    /// Draws the border lines of a cell taken from the table style.
    /// </summary>
    internal class CellBorderRenderer
    {
        /// <summary>
        /// Supplies the header, band and body style strings; replaced at the start of every Render
        /// call.
        /// </summary>
        CellReader m_reader;
        Workbook2 m_workbook;
        SheetContext3 m_sheet;
        /// <summary>
        /// Created once in the constructor and handed to every CellLineBuilder, so its contents
        /// persist across cells and passes of this renderer.
        /// </summary>
        Hashtable m_hashProperties;
        /// <summary>
        /// Written as the single line width in invariant culture, or halved for a first-and-last
        /// pair.
        /// </summary>
        double m_dLineWidth;
        /// <summary>
        /// True during the first pass; selects the outer getters in DrawBorders and Pattern fill in
        /// DrawLines.
        /// </summary>
        bool m_btOuterPass;
        /// <summary>
        /// Its Output is the target passed to every CellWriter4.
        /// </summary>
        internal ShapeRenderer4 Context;
        /// <summary>
        /// Overwritten for each drawn line, so after a pass it holds only the last writer and
        /// builder.
        /// </summary>
        CellWriter4 m_writer;
        CellLineBuilder m_builder;

        internal CellBorderRenderer(Workbook2 workbook, ShapeRenderer4 context)
        {
            m_workbook = workbook;
            m_hashProperties = new Hashtable();
            Context = context;
        }

        internal void Render(SheetContext3 sheet, int iRow, int iColumn, CellInfo2 cell)
        {
            m_sheet = sheet;
            m_reader = m_sheet.GetReader();
            // A linked sheet takes its styles from the first item of its parent rather than from
            // its own reader.
            if (sheet.GetKind() == SheetKind.Linked)
            {
                m_reader = m_sheet.GetParent().GetItem(0).GetReader();
            }
            // The outer pass runs before the inner one, and the flag is left false after Render
            // returns.
            m_btOuterPass = true;
            DrawBorders(iRow, iColumn, cell);
            m_btOuterPass = false;
            DrawBorders(iRow, iColumn, cell);
        }

        private void DrawBorders(int iRow, int iColumn, CellInfo2 cell)
        {
            string strFirst = "";
            string strMiddle = "";
            string strLast = "";
            string[] arrNames = null;
            string[] arrKeys = null;
            string[] arrWidths = null;
            int iCount = 0;

            // The header test comes first, so row 1 of a table with a header row never uses band
            // styles. Otherwise banded tables use band styles on even rows: row 4 is banded and
            // row 3 uses body styles.
            if (m_reader.HasHeaderRow() && iRow == 1)
            {
                if (m_btOuterPass)
                {
                    strFirst = m_reader.GetHeaderOuter(0);
                    strMiddle = m_reader.GetHeaderOuter(1);
                    strLast = m_reader.GetHeaderOuter(2);
                }
                else
                {
                    strFirst = m_reader.GetHeaderInner(0);
                    strMiddle = m_reader.GetHeaderInner(1);
                    strLast = m_reader.GetHeaderInner(2);
                }
            }
            else if (m_reader.HasBandedRows() && iRow % 2 == 0)
            {
                if (m_btOuterPass)
                {
                    strFirst = m_reader.GetBandOuter(0);
                    strMiddle = m_reader.GetBandOuter(1);
                    strLast = m_reader.GetBandOuter(2);
                }
                else
                {
                    strFirst = m_reader.GetBandInner(0);
                    strMiddle = m_reader.GetBandInner(1);
                    strLast = m_reader.GetBandInner(2);
                }
            }
            else
            {
                if (m_btOuterPass)
                {
                    strFirst = m_reader.GetBodyOuter(0);
                    strMiddle = m_reader.GetBodyOuter(1);
                    strLast = m_reader.GetBodyOuter(2);
                }
                else
                {
                    strFirst = m_reader.GetBodyInner(0);
                    strMiddle = m_reader.GetBodyInner(1);
                    strLast = m_reader.GetBodyInner(2);
                }
            }

            // First and middle count when non-null, but last counts only when at least two
            // characters long. For example, first "x", middle null and last "a" gives a count of
            // 1.
            if (strFirst != null)
            {
                iCount++;
            }
            if (strMiddle != null)
            {
                iCount++;
            }
            if (strLast != null && strLast.Length >= 2)
            {
                iCount++;
            }

            // With no style strings present, nothing is drawn and no writer is created.
            if (iCount == 0)
            {
                return;
            }

            // The three checks run in order and each non-null string overwrites the arrays, so the
            // last non-null string of the three is the one drawn.
            if (iCount == 1)
            {
                if (strFirst != null)
                {
                    arrNames = new string[] { strFirst };
                    arrKeys = new string[] { RecordTableEnumerator.GetString("", 10) };
                }
                if (strMiddle != null)
                {
                    arrNames = new string[] { strMiddle };
                    arrKeys = new string[] { RecordTableEnumerator.GetString("", 10) };
                }
                if (strLast != null)
                {
                    arrNames = new string[] { strLast };
                    arrKeys = new string[] { RecordTableEnumerator.GetString("", 10) };
                }
                arrWidths = new string[] { m_dLineWidth.ToString(NumberFormatInfo.InvariantInfo) };
                DrawLines(arrNames, arrKeys, arrWidths, iRow, iColumn, cell);
                return;
            }

            // A first-and-last pair splits the width evenly, each half rounded to two decimals: a
            // width of 1.5 gives two lines of 0.75.
            if (iCount == 2 && strFirst != null && strLast != null)
            {
                arrKeys = new string[] { RecordTableEnumerator.GetString("", 10), RecordTableEnumerator.GetString("", 10) };
                double dHalf = Math.Round(m_dLineWidth / 2d, 2);
                arrWidths = new string[] { dHalf.ToString(NumberFormatInfo.InvariantInfo), dHalf.ToString(NumberFormatInfo.InvariantInfo) };
                DrawLines(new string[] { strFirst, strLast }, arrKeys, arrWidths, iRow, iColumn, cell);
                return;
            }

            // Every other combination passes all three names in order; a null name still gets a
            // writer in DrawLines but no builder.
            arrKeys = new string[] { RecordTableEnumerator.GetString("", 10), RecordTableEnumerator.GetString("", 10), RecordTableEnumerator.GetString("", 10) };
            DrawLines(new string[] { strFirst, strMiddle, strLast }, arrKeys, arrWidths, iRow, iColumn, cell);
        }

        /// <summary>
        /// Walks the names by index and reads the key at the same index, so arrKeys must be at
        /// least as long as arrNames.
        /// </summary>
        private void DrawLines(string[] arrNames, string[] arrKeys, string[] arrWidths, int iRow, int iColumn, CellInfo2 cell)
        {
            for (int iInd = 0; iInd < arrNames.Length; ++iInd)
            {
                string strName = arrNames[iInd];
                string strKey = arrKeys[iInd];

                // Outer-pass lines get a Pattern fill; inner-pass lines get none.
                FillStyle fill = m_btOuterPass ? FillStyle.Pattern : FillStyle.None;

                // Solid is the default; a key that matches none of the compared strings keeps it.
                FillStyle line = FillStyle.Solid;
                if (strKey != null)
                {
                    if (strKey == RecordTableEnumerator.GetString("", 13))
                    {
                        line = FillStyle.Dash;
                    }
                    else if (strKey == RecordTableEnumerator.GetString("", 13))
                    {
                        line = FillStyle.Solid;
                    }
                    else if (strKey == RecordTableEnumerator.GetString("", 13))
                    {
                        line = FillStyle.Dot;
                    }
                }

                // A writer is created and completed for every entry, including those whose name is
                // null.
                m_writer = new CellWriter4(Context.Output, cell, m_reader, line, fill, m_workbook);
                if (strName != null)
                {
                    m_builder = new CellLineBuilder(m_writer, m_workbook.GetSheets().GetSheet(cell.SheetIndex), m_hashProperties, iRow, iColumn);
                    // Build may replace strName through the ref argument. A Descending result
                    // throws FormulaException with InvalidArgument, which stops the remaining
                    // lines and any pass not yet run.
                    if (m_builder.Build(ref strName) == SortDirection.Descending)
                    {
                        throw new FormulaException(ErrorCode2.InvalidArgument, RecordTableEnumerator.GetString("", 13));
                    }
                }
                // Called after the builder has written, once per entry.
                m_writer.Complete();
            }
        }
    }
}
