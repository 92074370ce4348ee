/*
 * Turns a formula operand that points at a rectangular cell range, possibly qualified by a sheet
 * address, into cell values, bindings or formula text. Evaluate and EvaluateAt read one cell:
 * ResolveAt intersects the range with a row and column, and FetchCell looks the cell up on the
 * current sheet, on a sheet from context.gxj(), or through CellSelector when address.kcc differs
 * from context.gxm(). Bind builds range bindings and caches them through context.gxh, keyed by
 * origin and address. AppendText writes the reference in A1 or R1C1 style depending on
 * context.gwv. The field table holds an optional target cell into which Evaluate writes its
 * result.
 */
using System.Text;

internal partial class FormulaReference : BaseRecord {
    public FormulaReference(CellRange6 range) {
        origin = range;
    }
    public CellRange6 GetCursor() {
        return origin;
    }
    /// <summary>
    /// Returns true only when a sheet address is present and its kcc differs from context.gxm().
    /// With no address it returns false.
    /// </summary>
    internal bool IsSameArea(EvalContext3 context) {
        CellAddress address = GetAddress(context);
        if (address != null) {
            return address.kcc != context.gxm();
        }
        return false;
    }
    public override ValueKind GetValueKind() {
        return ValueKind.Reference;
    }
    public override object GetCursorObject() {
        return origin;
    }
    public override ReferenceKind ResolveValue(EvalContext3 context) {
        return ReferenceKind.Default;
    }
    public override byte GetPriority() {
        return byte.MaxValue;
    }
    public override Cell5 GetTarget() {
        return table;
    }
    public override bool SetTarget(Cell5 target) {
        table = target;
        return true;
    }
    /// <summary>
    /// Addresses whose kcd and kce differ span several sheets and yield CommonErrors.toz. Without a
    /// target cell, the range is intersected with the context position gwy/gwz. With one, it is
    /// intersected with the target's row and column, and the result is written back into the
    /// target.
    /// </summary>
    public override Cell Evaluate(EvalContext3 context) {
        CellAddress address = GetAddress(context);
        if (address != null && address.kcd != address.kce) {
            return CommonErrors.toz;
        }
        if (table == null) {
            return ResolveAt(context, address, context.gwy, (int)context.gwz, true);
        }
        if (!table.ValidateWrite(context)) {
            return table.CreateValue(context);
        }
        // With no address, the owner's sheet index is turned into an address via
        // context.gxh(sheet, sheet) when the target's owner is not context.gww. Without it,
        // FetchCell would read from context.gww instead of the target's own sheet.
        if (address == null && (object)table.Owner().agoz() != (object)context.gww) {
            int sheet = table.Owner().agoz().lpi();
            address = context.gxh(sheet, sheet);
        }
        Cell result = ResolveAt(context, address, table.RowIndex(), table.ColumnIndex(), true);
        // table is null while WriteValue runs and is restored afterward, so any nested Evaluate on
        // this object during the write takes the no-target branch instead of writing into the same
        // cell again.
        Cell5 target = table;
        table = null;
        target.WriteValue(result, context, true);
        table = target;
        return result;
    }
    /// <summary>
    /// row and column are offsets from the range's top-left corner, and no bounds check is made.
    /// For example, row 2 and column 1 with adsk 4 and adsn 3 read row 6, column 5.
    /// </summary>
    public override Cell EvaluateAt(int row, int column, EvalContext3 context) {
        return FetchCell(context, GetAddress(context), row + origin.adsk(), column + origin.adsn(), false);
    }
    /// <summary>
    /// Implicit intersection. A single-cell range ignores the given position. A single-row range
    /// keeps only the column, which must lie in adsn..adst. Otherwise the row must lie in
    /// adsk..adsq, and a single-column range forces the column. Example: rows 2..5 in column 3,
    /// called with row 4 and column 9, reads row 4, column 3. Row 7 gives CommonErrors.tpa.
    /// </summary>
    private Cell ResolveAt(EvalContext3 context, CellAddress address, int row, int column, bool store) {
        if (origin.adsk() == origin.adsq()) {
            if (origin.adsn() == origin.adst()) {
                row = origin.adsk();
                column = origin.adsn();
            } else {
                if (origin.adsn() > column || origin.adst() < column) {
                    return CommonErrors.tpa;
                }
                row = origin.adsk();
            }
        } else {
            if (origin.adsk() > row || origin.adsq() < row) {
                return CommonErrors.tpa;
            }
            if (origin.adsn() == origin.adst()) {
                column = origin.adsn();
            } else if (origin.adsn() > column || origin.adst() < column) {
                return CommonErrors.tpa;
            }
        }
        return FetchCell(context, address, row, column, store);
    }
    /// <summary>
    /// A null address means the current sheet, context.gww. A foreign kcc goes through CellSelector
    /// and returns immediately, ignoring store. A kcd past the end of the sheet list yields
    /// CommonErrors.toz.
    /// </summary>
    private Cell FetchCell(EvalContext3 context, CellAddress address, int row, int column, bool store) {
        Cell5 cell;
        if (address == null) {
            cell = context.gww.lmx().agpi(row, column);
        } else {
            if (address.kcc != context.gxm()) {
                return CellValueConverter.ResolveFromWriter(CellSelector.kbr(context.gxj(), (int)address.kcc, (int)address.kcd, row, column), context);
            }
            if (address.kcd >= context.gxj().Count) {
                return CommonErrors.toz;
            }
            cell = context.gxj().tbz((int)address.kcd).lmx().agpi(row, column);
        }
        if (store) {
            return ReadCell(cell, context);
        }
        return CellValueConverter.ResolveFromWriter(cell, context);
    }
    /// <summary>
    /// Returns null for an absent cell. ApplyCopyTo runs first only when the cell has content,
    /// context.gxf is set and ValidateWrite passes.
    /// </summary>
    private Cell ReadCell(Cell5 cell, EvalContext3 context) {
        if (cell == null) {
            return null;
        }
        if (cell.HasContent() && context.gxf && cell.ValidateWrite(context)) {
            CellValueConverter.ApplyCopyTo(cell, context);
        }
        return cell.CreateValue(context);
    }
    /// <summary>
    /// When kcd and kce are both 65534 and the entry for kcc is CellKind5.AddIn, the address is
    /// dropped. Callers then treat the reference as pointing at the current sheet.
    /// </summary>
    private CellAddress GetAddress(EvalContext3 context) {
        CellAddress address = origin.adsi();
        if (address != null && address.kcd == 65534 && address.kce == 65534 && context.gxj().tdb().ajxj((int)address.kcc).aoig() == CellKind5.AddIn) {
            address = null;
        }
        return address;
    }
    /// <summary>
    /// Only addresses whose kcc equals context.gxm() can be missing. They are missing when kcd is
    /// at or past the sheet count. A null address counts as present.
    /// </summary>
    internal bool IsMissingSheet(CellAddress address, EvalContext3 context) {
        if (address != null) {
            if (address.kcc != context.gxm()) {
                return false;
            }
            return address.kcd >= context.gxj().Count;
        }
        return false;
    }
    /// <summary>
    /// A reference to a missing sheet collapses to CommonErrors.toz. Any other reference stays
    /// unchanged.
    /// </summary>
    public override Cell Simplify(EvalContext3 context) {
        if (IsMissingSheet(GetAddress(context), context)) {
            return CommonErrors.toz;
        }
        return this;
    }
    /// <summary>
    /// ReferenceKind.Default returns a cursor over the range. Other kinds either read the top-left
    /// cell when origin.adsl() holds, or build sheet bindings, which are cached per origin and
    /// address.
    /// </summary>
    public override Binding Bind(EvalContext3 context, ReferenceKind kind) {
        CellAddress address = GetAddress(context);
        if (IsMissingSheet(address, context)) {
            return new CellResult((Cell)CommonErrors.toz);
        }
        if (kind == ReferenceKind.Default) {
            CellRange6 range = origin;
            // The addresses differ only when GetAddress dropped the sheet address. The copy
            // carries that result, so origin itself is not modified.
            if ((object)address != (object)origin.adsi()) {
                range = new CellRange6(origin);
                range.adsj(address);
            }
            return new CursorExpression(range);
        }
        if (origin.adsl()) {
            Cell value;
            // The three lookup paths mirror FetchCell, always reading the range's top-left cell.
            if (address == null || (object)address == (object)context.gxd) {
                value = CellValueConverter.ResolveFromWriter(context.gww.lmx().agpi(origin.adsk(), origin.adsn()), context);
            } else if (address.kcc != context.gxm()) {
                value = CellValueConverter.ResolveFromWriter(CellSelector.kbr(context.gxj(), (int)address.kcc, (int)address.kcd, origin.adsk(), origin.adsn()), context);
            } else {
                value = CellValueConverter.ResolveFromWriter(context.gxj().tbz((int)address.kcd).lmx().agpi(origin.adsk(), origin.adsn()), context);
            }
            return new CellResult(value, ValueKind.Reference);
        }
        // A null address maps to context.gxd, so the cache key and the branch below treat both the
        // same way.
        if (address == null) {
            address = context.gxd;
        }
        Binding binding = context.gxh(origin, address);
        if (binding != null) {
            return binding;
        }
        if ((object)address == (object)context.gxd) {
            binding = CreateSheetBinding(context, context.gww.lmx());
            context.gxh(origin, address, binding);
            return binding;
        }
        // A foreign kcc stores null in the cache. The cache lookup then misses on every call, and
        // a new GridSlice is built each time.
        if (address.kcc != context.gxm()) {
            binding = new GridSlice(context, origin);
            context.gxh(origin, address, (Binding)null);
            return binding;
        }
        SheetContext3 sheets = context.gxj();
        if (address.kcd == address.kce) {
            binding = CreateSheetBinding(context, sheets.tbz((int)address.kcd).lmx());
        } else {
            // One binding per sheet from kcd to kce inclusive. For example, kcd 1 and kce 3 give
            // three bindings.
            Binding[] bindings = new Binding[address.kce - address.kcd + 1];
            for (int i = 0; i < bindings.Length; i++) {
                bindings[i] = CreateSheetBinding(context, sheets.tbz(address.kcd + i).lmx());
            }
            binding = new ArrayExpression(bindings, origin.adsv(), origin.adsu());
        }
        context.gxh(origin, address, binding);
        return binding;
    }
    /// <summary>
    /// When origin.adsv() is not 1, a RegionCursor covers the whole rectangle. Otherwise the row at
    /// adsk is fetched. A missing row yields an ArrayResult with no cells, and a present row yields
    /// a RangeExpression from adsn to adst.
    /// </summary>
    private Binding CreateSheetBinding(EvalContext3 context, Worksheet2 sheet) {
        if (origin.adsv() != 1) {
            return new RegionCursor(context, sheet, origin.adsk(), origin.adsn(), origin.adsq(), origin.adst());
        }
        CellRange7 row = sheet.agpj(origin.adsk());
        if (row == null) {
            return new ArrayResult((Cell[])null, false, 0, origin.adsu(), 0, 1, ValueKind.Reference);
        }
        return new RangeExpression(context, row, origin.adsn(), origin.adst());
    }
    public override void AppendText(StringBuilder builder, EvalContext3 context) {
        int key = 15;
        // The sheet prefix ends in '!'. With no context, the formatter overload that takes no
        // context is used.
        if (origin.adsi() != null) {
            if (context == null) {
                CellReferenceFormatter.kbl(origin.adsi(), builder);
            } else {
                CellReferenceFormatter.kbl(context, origin.adsi(), builder);
            }
            builder.Append('!');
        }
        if (context != null) {
            // Whole-row form: the range starts at column 0, both column flags match, and it ends
            // at context.gxr(). A1 style prints 1-based rows with '$' for absolute ones.
            if (origin.adsn() == 0 && origin.adso() == origin.adsp() && origin.adst() == context.gxr()) {
                if (context.gwv) {
                    if (origin.adsm()) {
                        builder.Append('$');
                    }
                    builder.Append(origin.adsk() + 1);
                    builder.Append(':');
                    if (origin.adsr()) {
                        builder.Append('$');
                    }
                    builder.Append(origin.adsq() + 1);
                    return;
                }
                // In R1C1 style, an absolute row prints its 1-based number. A relative row prints
                // its offset from gwy in brackets. For example, row index 4 with gwy 2 gives R[2].
                builder.Append('R');
                if (origin.adsm()) {
                    builder.Append(origin.adsk() + 1);
                } else {
                    builder.Append('[');
                    builder.Append(origin.adsk() - context.gwy);
                    builder.Append(']');
                }
                // The separator text comes from RecordTableEnumerator.b.
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (origin.adsr()) {
                    builder.Append(origin.adsq() + 1);
                } else {
                    builder.Append('[');
                    builder.Append(origin.adsq() - context.gwy);
                    builder.Append(']');
                }
                return;
            }
            // Whole-column form mirrors the whole-row case: the range starts at row 0, both row
            // flags match, and it ends at context.gxh(). Columns are printed through
            // AddressParser.avfd in A1 style, or as numbers or offsets from gwz in R1C1 style.
            if (origin.adsk() == 0 && origin.adsm() == origin.adsr() && origin.adsq() == context.gxh()) {
                if (context.gwv) {
                    if (origin.adso()) {
                        builder.Append('$');
                    }
                    builder.Append(AddressParser.avfd(origin.adsn()));
                    builder.Append(':');
                    if (origin.adsp()) {
                        builder.Append('$');
                    }
                    builder.Append(AddressParser.avfd(origin.adst()));
                    return;
                }
                builder.Append('C');
                if (origin.adso()) {
                    builder.Append(origin.adsn() + 1);
                } else {
                    builder.Append('[');
                    builder.Append(origin.adsn() - context.gwz);
                    builder.Append(']');
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (origin.adsp()) {
                    builder.Append(origin.adst() + 1);
                } else {
                    builder.Append('[');
                    builder.Append(origin.adst() - context.gwz);
                    builder.Append(']');
                }
                return;
            }
            // General R1C1 form: the first corner, then the second corner after the separator.
            if (!context.gwv) {
                builder.Append('R');
                if (origin.adsm()) {
                    builder.Append(origin.adsk() + 1);
                } else {
                    builder.Append('[');
                    builder.Append(origin.adsk() - context.gwy);
                    builder.Append(']');
                }
                builder.Append('C');
                if (origin.adso()) {
                    builder.Append(origin.adsn() + 1);
                } else {
                    builder.Append('[');
                    builder.Append(origin.adsn() - context.gwz);
                    builder.Append(']');
                }
                // A single cell stops after its first corner unless origin.adsw() is set.
                if (!origin.adsw() && origin.adsk() == origin.adsq() && origin.adsn() == origin.adst()) {
                    return;
                }
                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                if (origin.adsr()) {
                    builder.Append(origin.adsq() + 1);
                } else {
                    builder.Append('[');
                    builder.Append(origin.adsq() - context.gwy);
                    builder.Append(']');
                }
                builder.Append('C');
                if (origin.adsp()) {
                    builder.Append(origin.adst() + 1);
                } else {
                    builder.Append('[');
                    builder.Append(origin.adst() - context.gwz);
                    builder.Append(']');
                }
                return;
            }
        }
        // A1 form, also used whenever context is null: an optional '$', the column from
        // AddressParser.avfd, an optional '$', and the 1-based row.
        if (origin.adso()) {
            builder.Append('$');
        }
        builder.Append(AddressParser.avfd(origin.adsn()));
        if (origin.adsm()) {
            builder.Append('$');
        }
        builder.Append(origin.adsk() + 1);
        if (!origin.adsw() && origin.adsk() == origin.adsq() && origin.adsn() == origin.adst()) {
            return;
        }
        // For a range, the second corner follows the colon in the same layout.
        builder.Append(':');
        if (origin.adsp()) {
            builder.Append('$');
        }
        builder.Append(AddressParser.avfd(origin.adst()));
        if (origin.adsr()) {
            builder.Append('$');
        }
        builder.Append(origin.adsq() + 1);
    }
}
