/*
 * Part of the document serializer that copies a sheet's active cell, its shape styles and its
 * category values into the chart writer, and turns cell values into display text. WriteCell starts
 * from the sheet's cursor and calls ApplyStyles to copy shape styles into the new cell writer's
 * source. PositionShapes does the same for a series source and also places each shape inside it.
 * WriteRecords feeds each axis's category values to GroupRecords, which builds flat or nested
 * entries. ResolveText and FormatCellValue use the workbook's shared number-format table to format
 * values.
 */
using System;

using System.IO;
using System.Collections;

using LanvoDex;
using MellaRio.Core;
using LanvoDex.Graphics;
using LanvoDex.Tables;
using System.Windows.Forms;
using System.Drawing;

using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class DocumentSerializer : IDisposable
{

    private void WriteCell()
    {
        // The writer's active flag is set before the early return, so an inactive sheet still
        // reports its state but gets no cell writer, styles, font or range.
        chartWriter.SetActive(sheet.IsActive());
        if (!sheet.IsActive())
        {
            return;
        }

        CellCursor ptgVar = sheet.GetCursor();
        CellWriter biffStringVar = chartWriter.CreateCellWriter();
        // Shape styles go onto the new writer's source before the font, colour and range are set
        // from the cursor.
        ApplyStyles(ptgVar.GetContext(), biffStringVar.GetSource());

        // A style index of -1 means no index; font and colour are copied only when the cursor has
        // a style object or a real index.
        if (ptgVar.GetStyle() != null || ptgVar.GetStyleIndex() != -1)
        {
            biffStringVar.SetFont(CreateFont(ptgVar.GetFont()));
            Color backColor = ptgVar.GetFont().GetColor();
            // An empty colour is skipped so the writer keeps its own colour; any other colour goes
            // through ToOpaque first.
            if (!backColor.IsEmpty)
            {
                biffStringVar.SetColor(ToOpaque(ptgVar.GetFont().GetColor()));
            }
        }

        biffStringVar.SetRow(ptgVar.GetRow());
        biffStringVar.SetColumn(ptgVar.GetColumn());
        biffStringVar.SetRowCount(ptgVar.GetRowCount());
        biffStringVar.SetColumnCount(ptgVar.GetColumnCount());
    }

    private void ApplyStyles(WorkbookContext2 arrayOfVarsVar, DataSeriesSource strVar)
    {
        // A null shape list and an empty one both leave the styles untouched.
        if (arrayOfVarsVar.GetShapeList() == null)
        {
            return;
        }
        if (arrayOfVarsVar.GetShapeList().Count != 0)
        {
            foreach (ShapeRecord ptgVar in arrayOfVarsVar.GetShapes())
            {
                // Locked shapes and shapes whose state is None2 are skipped; every other shape
                // adds one style entry, keyed from its state.
                if (!ptgVar.IsLocked2() && ptgVar.GetState() != RecordKind2.None2)
                {
                    var commonObj = strVar.GetStyles().Add(CellBinder.ToStyleKey(ptgVar.GetState()));
                    CellBinder.Apply(ptgVar, commonObj);
                }
            }
        }
    }

    private void PositionShapes(WorkbookContext2 arrayOfVarsVar, SeriesSource strVar)
    {
        // The value of AxisLayoutEngine.FailedCount is used as a margin that is kept clear on
        // every side of the series area.
        int ratio = AxisLayoutEngine.FailedCount;
        if (arrayOfVarsVar.GetShapeList() == null)
        {
            return;
        }
        if (arrayOfVarsVar.GetShapeList().Count != 0)
        {
            foreach (ShapeRecord ptgVar in arrayOfVarsVar.GetShapes())
            {
                if (!ptgVar.IsLocked2() && ptgVar.GetState() != RecordKind2.None2)
                {
                    ShapeStyle commonObject = strVar.GetStyles().Add(ImageWriter.ToStyleKey(ptgVar.GetState()));
                    ImageWriter.Apply(ptgVar, commonObject);
                    CellRange3 spArea3DVar = ptgVar.GetHost().GetRange();
                    Rectangle anchor = Rectangle.Empty;
                    // Anchors are in units where 4000 spans the area. With Start, right and bottom
                    // are edges in those units, and the size is their difference from left and
                    // top.
                    if (spArea3DVar.GetDirection() == DirectionKind.Start)
                    {
                        anchor = new Rectangle(spArea3DVar.GetLeft(), spArea3DVar.GetTop(), spArea3DVar.GetRight() - spArea3DVar.GetLeft(), spArea3DVar.GetBottom() - spArea3DVar.GetTop());
                    }
                    else if (spArea3DVar.GetDirection() == DirectionKind.Center2)
                    {
                        // With Center2, right and bottom are read as lengths in the source's own
                        // size units and scaled into 4000ths. For example, right 200 on a width of
                        // 800 gives 4000*200/800 = 1000.
                        anchor = new Rectangle(spArea3DVar.GetLeft(), spArea3DVar.GetTop(), (int)(4000f * spArea3DVar.GetRight() / strVar.GetWidth()), (int)(4000f * spArea3DVar.GetBottom() / strVar.GetHeight()));
                    }
                    else
                    {
                        // Any other direction keeps only the position and gives the shape zero
                        // size.
                        anchor = new Rectangle(spArea3DVar.GetLeft(), spArea3DVar.GetTop(), 0, 0);
                    }

                    Rectangle result = Rectangle.Empty;
                    int width = strVar.GetWidth() - 2 * ratio;
                    int height = strVar.GetHeight() - 2 * ratio;
                    // If the margins are wider than the area, the usable size is clamped to zero
                    // instead of going negative.
                    if (width < 0)
                    {
                        width = 0;
                    }
                    if (height < 0)
                    {
                        height = 0;
                    }

                    // This maps 4000ths onto the usable area and adds the margin back. For
                    // example, width 800 and margin 10 give 780, so a left of 2000 lands at
                    // 2000*780/4000 + 10 = 400.
                    result.X = (int)(anchor.Left * width / 4000f) + ratio;
                    result.Y = (int)(anchor.Top * height / 4000f) + ratio;
                    result.Width = (int)(anchor.Width * width / 4000f);
                    result.Height = (int)(anchor.Height * height / 4000f);

                    commonObject.SetLeft((float)result.X);
                    commonObject.SetTop((float)result.Y);
                    commonObject.SetWidth((float)result.Width);
                    commonObject.SetHeight((float)result.Height);
                }
            }
        }
    }

    private ArrayList[] GroupRecords(bool A_0, IRecordList A_1, IShapeCollection A_2, ref bool A_3)
    {
        IRecordList rangeFacOfVar;
        ArrayList arrListOfPtgVar;
        int i = 1;
        bool cycleSeriesBool = false;
        // A_3 stays true unless the flat case below ends up adding no entries.
        A_3 = true;
        CellValue8 ptgVarRank;
        CellValue5 ptgVar;
        // Only records on the same axis as A_0 count; if any of them has categories whose
        // ParseTokens returns true, that flag is passed on to GetValues.
        for (int m = 0; m < sheet.GetRecords().Count; m++)
        {
            rangeFacOfVar = sheet.GetRecords().GetAt(m).GetCategories();
            if (sheet.GetRecords().GetAt(m).IsSecondary() == A_0 && rangeFacOfVar != null && rangeFacOfVar.ParseTokens())
            {
                cycleSeriesBool = true;
                break;
            }
        }
        // GetValues returns the values and reports through i how many category levels they have.
        // With one level the list holds cells, and with more it holds one list per level.
        arrListOfPtgVar = A_1.GetValues(cycleSeriesBool, hasHeader, ref i);
        if (arrListOfPtgVar == null || arrListOfPtgVar.Count == 0)
        {
            return null;
        }

        // In the single-level case, values are added flat to A_2 and null is returned, so callers
        // get no per-level lists.
        if (i == 1)
        {
            for (int j = 0; j < arrListOfPtgVar.Count; j++)
            {
                ptgVar = (CellValue5)arrListOfPtgVar[j];
                // Cells that are not included are dropped here only when the sheet is filtered.
                if (sheet.IsFiltered() && !ptgVar.IsIncluded)
                    continue;

                ptgVarRank = A_2.Add(ptgVar.Value);
                ptgVarRank.SetBlank(ptgVar.IsBlank);
                ptgVarRank.SetNumberFormat(ptgVar.NumberFormat);
                if (ptgVar.Kind == CellKind6.Text2)
                    ptgVarRank.SetTextRuns(ptgVar.TextRuns);
                // A non-zero format index replaces the number format just set with the entry from
                // the workbook's format table.
                if (ptgVar.FormatIndex != 0)
                    ptgVarRank.SetNumberFormat(context.GetTables().GetNumberFormats().GetFormat(ptgVar.FormatIndex));
            }
            A_3 = A_2.Count != 0;
            if (!A_3)
            {
                // When nothing was added, one blank entry with an empty string is added so the
                // collection is never left empty.
                CellValue8 emptyRank = A_2.Add((object)"");
                emptyRank.SetBlank(true);
            }
            return null;
        }

        int iPrmCount = arrListOfPtgVar.Count;

        ArrayList[] resultPrms = new ArrayList[iPrmCount];
        ArrayList[] resultPtgs = new ArrayList[iPrmCount];
        for (int j = 0; j < iPrmCount; j++)
        {
            resultPrms[j] = (ArrayList)arrListOfPtgVar[j];
            resultPtgs[j] = new ArrayList();
        }

        ArrayList arrTemp = null;
        // Rows are counted from the first level, and each level's list is read at the same row
        // index k.
        for (int k = 0; k < resultPrms[0].Count; k++)
        {
            bool flag = false;

            for (int n = 0; n < resultPrms.Length; n++)
            {
                ptgVar = (CellValue5)resultPrms[n][k];
                if (!ptgVar.IsIncluded)
                    continue;

                // After the first row, empty outer-level cells are skipped until a value has been
                // placed in that row, so the inner values join the last parent. For example, rows
                // (A,x) and ("",y) put y under A. The last level is never skipped for being empty.
                if (k != 0 && !flag && n != resultPrms.Length - 1
                    && (ptgVar.Value == null || (ptgVar.Value is string && (string)ptgVar.Value == "")))
                    continue;

                flag = true;
                if (n == 0)
                {
                    ptgVarRank = A_2.Add(ptgVar.Value);
                }
                else
                {
                    arrTemp = resultPtgs[n - 1];
                    // An inner-level value becomes a child of the entry added most recently at the
                    // level above.
                    CellValue8 parentRank = (CellValue8)arrTemp[arrTemp.Count - 1];
                    ptgVarRank = parentRank.GetChildren().Add(ptgVar.Value);
                }
                ptgVarRank.SetBlank(ptgVar.IsBlank);
                ptgVarRank.SetNumberFormat(ptgVar.NumberFormat);
                if (ptgVar.Kind == CellKind6.Text2)
                    ptgVarRank.SetTextRuns(ptgVar.TextRuns);
                if (ptgVar.FormatIndex != 0)
                    ptgVarRank.SetNumberFormat(context.GetTables().GetNumberFormats().GetFormat(ptgVar.FormatIndex));
                resultPtgs[n].Add(ptgVarRank);
            }
        }
        return resultPtgs;
    }

    private void WriteRecords()
    {
        // Only the first record with a value list and a non-empty source on each axis fills that
        // axis's group. The lists GroupRecords returns are not kept here.
        if (sheet.GetRecords().Count == 0)
        {
            return;
        }

        bool primaryDone = false;
        bool secondaryDone = false;
        bool arrayFlagBool = true;
        bool arrayFlagBool1 = true;
        foreach (CellRecord4 seri in sheet.GetRecords())
        {
            if (seri.GetValueList() != null)
            {
                if (!seri.IsSecondary())
                {
                    if (!primaryDone && !BlankTest.IsEmpty(seri.GetSource()))
                    {
                        GroupRecords(false, seri.GetValueList(), chartWriter.GetGroups().GetPrimary(), ref arrayFlagBool);
                        primaryDone = true;
                    }
                }
                else
                {
                    if (!secondaryDone && !BlankTest.IsEmpty(seri.GetSource()))
                    {
                        GroupRecords(true, seri.GetValueList(), chartWriter.GetGroups().GetSecondary(), ref arrayFlagBool1);
                        secondaryDone = true;
                    }
                }

                // The loop stops as soon as both axes have been handled.
                if (secondaryDone && primaryDone)
                {
                    return;
                }
            }
            else if (!seri.IsSecondary())
            {
                // A record with no value list marks its axis as handled, so no later record on
                // that axis fills the group.
                primaryDone = true;
            }
            else
            {
                secondaryDone = true;
            }
        }
    }

    private string ResolveText(CellRecord4 A_0)
    {
        bool arrayFlagBool;
        ArrayList dstRanges;
        string str = String.Empty;
        int m = 0;
        int precedence = 2;
        if (A_0.GetFormula() == null)
        {
            return null;
        }
        // A string formula means the text is stored directly, so it is returned without being
        // evaluated.
        if (A_0.GetFormula() is string)
        {
            return A_0.GetText();
        }

        arrayFlagBool = false;
        // Formula bytes are loaded into a new record list bound to the record's owner and sheet
        // and then evaluated, to get the values it refers to.
        IRecordList ourRangeFac = ByteSink2.Create(A_0.GetOwner(), A_0.GetSheetIndex());
        ourRangeFac.FormulaBytes((byte[])A_0.GetFormula());
        dstRanges = ourRangeFac.GetValues(false, hasHeader, ref arrayFlagBool);

        // When GetValues sets this flag, the record's cached text is returned and the evaluated
        // values are not used.
        if (arrayFlagBool)
        {
            return A_0.CachedText;
        }

        if (dstRanges == null || dstRanges.Count == 0)
        {
            return null;
        }

        for (; m < dstRanges.Count; m++)
        {
            CellValue5 PtgVarRank = (CellValue5)dstRanges[m];
            FormatPart RangeGtpRcd;
            // An empty number format is passed as null; otherwise each value is formatted with its
            // own format.
            if (PtgVarRank.NumberFormat == "")
            {
                RangeGtpRcd = context.GetTables().GetNumberFormats().Format((string)null, PtgVarRank.Value, false);
            }
            else
            {
                RangeGtpRcd = context.GetTables().GetNumberFormats().Format(PtgVarRank.NumberFormat, PtgVarRank.Value, false);
            }
            str += RangeGtpRcd.ToText();

            // Something is appended only between values, never after the last one.
            if (m != dstRanges.Count - 1)
                str += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", precedence);
        }
        return str;
    }

    private string FormatCellValue(CellValue5 A_0)
    {
        // For Text2 cells, a value that is a boxed double is taken as a date serial number. Any
        // other value type fails the unboxing and falls back to the cell's text.
        if (A_0.Kind == CellKind6.Text2)
        {
            if (A_0.Value == null || A_0.GetText() == "")
            {
                return A_0.GetText();
            }

            double areaNValue = 0;
            try
            {
                areaNValue = (double)A_0.Value;
            }
            catch
            {
                return A_0.GetText();
            }

            string boolValue = A_0.NumberFormat;
            if ((boolValue == null || boolValue == "") && A_0.FormatIndex != 0)
            {
                boolValue = context.GetTables().GetNumberFormats().GetFormat(A_0.FormatIndex);
            }

            // The workbook's 1904 setting decides which epoch the serial number is converted from.
            DateTime dateValue = DateConverter.ToDateTime(areaNValue, sheet.GetParent().GetWorkbook().GetSettings().IsDate1904());
            if (boolValue == "")
            {
                boolValue = null;
            }

            FormatPart RangeGptRcdVar = context.GetTables().GetNumberFormats().Format(boolValue, (object)dateValue, false);
            return RangeGptRcdVar.ToText();
        }

        // Cells with no value or empty text return their text as it is, with no formatting.
        if (A_0.Value == null || A_0.GetText() == "")
        {
            return A_0.GetText();
        }

        string seriesNameStr = A_0.NumberFormat;
        // A non-zero format index is used only when the cell has no format string of its own.
        if ((seriesNameStr == null || seriesNameStr == "") && A_0.FormatIndex != 0)
        {
            seriesNameStr = context.GetTables().GetNumberFormats().GetFormat(A_0.FormatIndex);
        }
        // An empty format string is passed to the formatter as null.
        if (seriesNameStr == "")
        {
            seriesNameStr = null;
        }

        FormatPart formatPart = context.GetTables().GetNumberFormats().Format(seriesNameStr, A_0.Value, false);
        return formatPart.ToText();
    }
}
