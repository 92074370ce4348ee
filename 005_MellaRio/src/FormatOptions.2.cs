/*
 * Finds cells in a range that match a pattern or equal a value, and looks up entries in `Groups`
 * by position or by a payload key. It also sets up the object's defaults, exposes one stored
 * number format in three forms, and copies style attributes from one cell style to another.
 * `CellValue`, `Text` and `RawValue` all read and write the same `BoundDocument` field, which can
 * hold null, a string, a `RawValue` or a `PivotTableStyle`. `IndexOfRecord` and `LocateRow` share
 * `Groups`. The second `CopyStyle` finds its source record through `CellValue`, so its result
 * depends on what `BoundDocument` holds at the time of the call.
 */
using System;
using System.Collections;
using Excel = MellaRio.Core.Spreadsheet;

#region Model_Class 0
internal partial class FormatOptions
{
    /// <summary>
    /// `flag` picks the range to scan: `gcb()` when true, `gcc()` otherwise. Each cell is loaded
    /// into `varRecord`, the record is evaluated, and the cell's coordinates are kept when the
    /// result is true. The result is a list of `int[2] {row, column}` pairs in row-major order, and
    /// it is empty when no cell matches.
    /// </summary>
    internal ArrayList FindMatches(PatternNode varRecord, bool flag, CellContext2 varLanguageInfo)
    {
        int rowIndex;
        int columnIndex;
        ArrayList arrayList = new ArrayList();
        CellRange4 varLastFilledUnion;

        if (flag)
        {
            varLastFilledUnion = this.gcb();
        }
        else
        {
            varLastFilledUnion = this.gcc();
        }

        // Both bounds are inclusive. For example, rows 2..4 and columns 1..2 give six visits:
        // (2,1), (2,2), (3,1), (3,2), (4,1), (4,2).
        for (rowIndex = varLastFilledUnion.aedv; rowIndex <= varLastFilledUnion.aedw; rowIndex++)
        {
            for (columnIndex = varLastFilledUnion.aedx; columnIndex <= varLastFilledUnion.aedy; columnIndex++)
            {
                CellValue8 varCell = this.Context.tke.lnm().agqd(rowIndex, columnIndex);
                // One pattern node serves every cell. Its operand is replaced here before each
                // `ResolveOperand`, so each result depends only on the current cell.
                varRecord.__n5feceb66ffc86f38d952786c(CellFactory.auct(varCell, varLanguageInfo), false);
                Expression varRecordString = varRecord.ResolveOperand(varLanguageInfo);
                if (((BoolValue)(object)varRecordString).adtr())
                {
                    arrayList.Add(new int[2] { rowIndex, columnIndex });
                }
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Scans the same range as `FindMatches`, but compares each cell's `ucf()` value with
    /// `varValue` through `ValueComparer.audu`.
    /// </summary>
    internal ArrayList FindValue(object varValue, bool flag)
    {
        int rowIndex;
        int columnIndex;
        ArrayList arrayList = new ArrayList();
        CellRange4 varLastFilledUnion;

        if (flag)
        {
            varLastFilledUnion = this.gcb();
        }
        else
        {
            varLastFilledUnion = this.gcc();
        }

        for (rowIndex = varLastFilledUnion.aedv; rowIndex <= varLastFilledUnion.aedw; rowIndex++)
        {
            for (columnIndex = varLastFilledUnion.aedx; columnIndex <= varLastFilledUnion.aedy; columnIndex++)
            {
                CellValue8 varCell = this.Context.tke.lnm().agqd(rowIndex, columnIndex);
                object varResult = ValueComparer.audu(varCell.ucf(), varValue, Excel.Collections.RecordTableEnumerator.b("", 3), false);
                // Only a boxed `bool` that is true counts as a match. Null, false or any non-bool
                // result leaves the cell out.
                if (varResult is bool && (bool)varResult)
                {
                    arrayList.Add(new int[2] { rowIndex, columnIndex });
                }
            }
        }
        return arrayList;
    }

    /// <summary>
    /// Returns the index of the first locked entry in `Groups` whose `Position()` equals
    /// `position`. Unlocked entries are skipped even if their position matches.
    /// </summary>
    internal int IndexOfRecord(int position)
    {
        int num;

        for (num = 0; num < this.Groups.Count; num++)
        {
            Record2 varRecord = new Record2((int[])this.Groups[num]);
            if (!varRecord.IsLocked())
            {
                continue;
            }
            if (varRecord.Position() == position)
            {
                break;
            }
        }
        // When the loop runs out without a break, `num` equals `Count`, and the method returns 0.
        // The caller then cannot tell "not found" from a match at index 0.
        if (num >= this.Groups.Count)
        {
            return 0;
        }
        return num;
    }

    /// <summary>
    /// Works in caret-relative rows. `row - CaretRow` selects the entry in `Groups`, and its
    /// element `column + 4` is the key. The method returns `CaretRow` plus the index of the first
    /// valid entry whose `Payload[column]` equals that key, or 0 if none does.
    /// </summary>
    internal int LocateRow(int row, int column)
    {
        // For example, with `CaretRow` 10, row 12 and column 1, this reads `Groups[2]` and its
        // element 5. The row must fall inside `Groups`, and the entry needs at least `column + 5`
        // elements, or the array access throws.
        int[] arrHiddenColumns = (int[])this.Groups[row - this.CaretRow];
        int index = arrHiddenColumns[column + 4];
        int i;

        for (i = 0; i < this.Groups.Count; i++)
        {
            Record2 varRecord = new Record2((int[])this.Groups[i]);
            if (!varRecord.IsValid())
            {
                continue;
            }
            if (varRecord.Payload[column] == index)
            {
                break;
            }
        }
        if (i >= this.Groups.Count)
            return 0;
        return i + this.CaretRow;
    }

    /// <summary>
    /// Stores the host in `Context`, sets -1 as the "none" value for `Revision` and `CurrentIndex`,
    /// and turns on the boolean options. Each helper object created here receives this instance.
    /// </summary>
    internal FormatOptions(Host varBook)
    {
        this.Revision = -1;
        this.AllowFilter = true;
        this.ShowGridlines = true;
        this.ShowHeaders = true;
        this.IsSelected = true;
        this.DisplayName = Excel.Collections.RecordTableEnumerator.b("", 15);
        this.IsOpen = true;
        this.IsSaved = true;
        this.IsBusy = true;
        this.CurrentIndex = -1;
        this.flags = 19;
        this.Context = varBook;
        this.IsDirty2 = true;
        this.Cache = new ChangeObserver(this);
        this.CacheFields = new CacheFieldSet(this);
        this.Data = new CellReader(this);
        this.Lock = new Preferences();
        this.Bookmarks = new BookmarkSet();
        this.AllowResize = true;
        this.AllowSort = true;
        this.FieldList = new ColumnCache(this);
        this.Extensions = new ExtensionStore(this);
    }


    #region Property Name and Value

    /// <summary>
    /// Turns whatever `BoundDocument` holds into a style. Null gives the General built-in, a string
    /// is looked up with `attl`, a `RawValue` goes through `attk`, and a stored style is returned
    /// unchanged. Any other type falls back to `ThousandsParentheses`.
    /// </summary>
    internal PivotTableStyle CellValue
    {
        get
        {
            if (this.BoundDocument == null)
            {
                return this.Context.tke.lnj().tfa().attk(RawValue.General);
            }
            else if (this.BoundDocument is string)
            {
                return this.Context.tke.lnj().tfa().attl((string)this.BoundDocument);
            }
            else if (this.BoundDocument is RawValue)
            {
                RawValue varPropertyValueWriteValue = (RawValue)this.BoundDocument;
                return this.Context.tke.lnj().tfa().attk(varPropertyValueWriteValue);
            }
            else if (this.BoundDocument is PivotTableStyle)
            {
                PivotTableStyle varPropertyValueWriteValue2 = (PivotTableStyle)this.BoundDocument;
                return varPropertyValueWriteValue2;
            }

            return this.Context.tke.lnj().tfa().attk(RawValue.ThousandsParentheses);
        }
        set
        {
            // Unlike the `Text` and `RawValue` setters, this setter stores any object without
            // setting `IsSaved`.
            this.BoundDocument = value;
        }
    }

    public string Text
    {
        get
        {
            // Null stays null, a string is returned as stored, and a style gives its `akik()`
            // text. Anything else is cast to `RawValue` and converted to text with
            // `ValueCodec.fyo`.
            if (this.BoundDocument == null)
                return null;
            else if (this.BoundDocument is string)
                return (string)this.BoundDocument;
            else if (this.BoundDocument is PivotTableStyle)
                return ((PivotTableStyle)this.BoundDocument).akik();

            return ValueCodec.fyo((RawValue)this.BoundDocument);
        }
        set
        {
            this.IsSaved = true;
            // The string is parsed first. A code that maps to a specific built-in is stored as the
            // enum. Custom and General results keep the original string, so a non-null string in
            // `BoundDocument` reads back as `Custom` through `RawValue`.
            RawValue varValue = ValueCodec.fyo(value);
            if (varValue == RawValue.Custom || varValue == RawValue.General)
            {
                this.BoundDocument = value;
            }
            else
            {
                this.BoundDocument = varValue;
            }
        }
    }

    public RawValue RawValue
    {
        get
        {
            // Null reads as `General` and a string reads as `Custom`. Any other content is unboxed
            // as `RawValue`.
            if (this.BoundDocument == null)
                return RawValue.General;
            else if (this.BoundDocument is string)
                return RawValue.Custom;

            return (RawValue)this.BoundDocument;
        }
        set
        {
            this.IsSaved = true;
            this.BoundDocument = value;
        }
    }

    #endregion

    /// <summary>
    /// Copies only the attributes whose flag is set on the source. Sub-flags are checked only when
    /// their group flag (`Font`, `Borders` or `Fill`) is set. Where `apbj` is called, the
    /// destination is also marked as having that attribute.
    /// </summary>
    private void CopyStyle(CellStyle5 varStyleDestination, CellStyle5 varStyleSource)
    {
        if (varStyleSource.apbg(RecordFlag.Font))
        {
            if (varStyleSource.apbg(RecordFlag.FontColor))
            {
                varStyleDestination.apcl().xpu(varStyleSource.apcl().xqi(), varStyleSource.apcl().xqq());
            }
            if (varStyleSource.apbg(RecordFlag.FontUnderline))
            {
                varStyleDestination.apcl().xqd(varStyleSource.apcl().xql());
            }
            if (varStyleSource.apbg(RecordFlag.FontItalic))
            {
                varStyleDestination.apcl().xpc = varStyleSource.apcl().xpc;
                varStyleDestination.apbj(RecordFlag.FontItalic);
            }
            if (varStyleSource.apbg(RecordFlag.FontStrikeout))
            {
                varStyleDestination.apcl().xpr(varStyleSource.apcl().xpw());
            }
            if (varStyleSource.apbg(RecordFlag.FontWeight))
            {
                varStyleDestination.apcl().xpx(varStyleSource.apcl().xpx());
            }
            if (varStyleSource.apbg(RecordFlag.FontColorIndex))
            {
                varStyleDestination.apcl().xpu(varStyleSource.apcl().xqh());
            }
            if (varStyleSource.apbg(RecordFlag.FontColorRgb))
            {
                varStyleDestination.apcl().xpu(varStyleSource.apcl().xqb());
            }
            if (varStyleSource.apbg(RecordFlag.FontScript))
            {
                varStyleDestination.apcl().xpp(varStyleSource.apcl().xqa());
            }
        }
        if (varStyleSource.apbg(RecordFlag.Borders))
        {
            if (varStyleSource.apbg(RecordFlag.BorderLeft))
            {
                // Each side is copied through `bbbk` onto the destination's border for the same
                // side, and only the sides flagged on the source are touched.
                varStyleDestination.apbq().aazn(BorderSide2.Left).bbbk(varStyleSource.apbq().aazn(BorderSide2.Left));
                varStyleDestination.apbj(RecordFlag.BorderLeft);
            }
            if (varStyleSource.apbg(RecordFlag.BorderRight))
            {
                varStyleDestination.apbq().aazn(BorderSide2.Right).bbbk(varStyleSource.apbq().aazn(BorderSide2.Right));
                varStyleDestination.apbj(RecordFlag.BorderRight);
            }
            if (varStyleSource.apbg(RecordFlag.BorderTop))
            {
                varStyleDestination.apbq().aazn(BorderSide2.Top).bbbk(varStyleSource.apbq().aazn(BorderSide2.Top));
                varStyleDestination.apbj(RecordFlag.BorderTop);
            }
            if (varStyleSource.apbg(RecordFlag.BorderBottom))
            {
                varStyleDestination.apbq().aazn(BorderSide2.Bottom).bbbk(varStyleSource.apbq().aazn(BorderSide2.Bottom));
                varStyleDestination.apbj(RecordFlag.BorderBottom);
            }
        }
        if (varStyleSource.apbg(RecordFlag.Fill))
        {
            if (varStyleSource.apbg(RecordFlag.FillPattern))
            {
                // The pattern is copied before the colours. This lets the back-colour branch below
                // see the pattern that was just copied from the source.
                varStyleDestination.apbj(varStyleSource.apbo());
            }
            if (varStyleSource.apbg(RecordFlag.FillForeColor))
            {
                varStyleDestination.apap = varStyleSource.apap;
                varStyleDestination.apbj(RecordFlag.FillForeColor);
            }
            if (varStyleSource.apbg(RecordFlag.FillBackColor))
            {
                // With no pattern or a solid pattern, the destination is made solid, the source
                // back colour goes into the destination fore colour, and `FillForeColor` is
                // marked. Any other pattern keeps the colour as a back colour.
                if (varStyleDestination.apbo() == BorderStyle2.None || varStyleDestination.apbo() == BorderStyle2.Solid)
                {
                    varStyleDestination.apbj(BorderStyle2.Solid);
                    varStyleDestination.apap = varStyleSource.apao;
                    varStyleDestination.apbj(RecordFlag.FillForeColor);
                }
                else
                {
                    varStyleDestination.apao = varStyleSource.apao;
                    varStyleDestination.apbj(RecordFlag.FillBackColor);
                }
            }
        }
    }

    private void CopyStyle(CellStyle5 varStyleDestination, CellIndex varStyleFormatSource)
    {
        // Finds the style record for the index in the collection of the current `CellValue`
        // format. If the record or the destination is null, nothing is copied.
        DataChunk varStyleRecord = this.CellValue.akij().axap(varStyleFormatSource);
        if (varStyleRecord != null && varStyleDestination != null)
        {
            this.CopyStyle(varStyleDestination, varStyleRecord.aahz());
        }
    }
}
#endregion
