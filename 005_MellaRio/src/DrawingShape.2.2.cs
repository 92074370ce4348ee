/*
 * Exposes a drawing shape's state and anchor geometry by delegating to three collaborators: the
 * target (Handle) for kind, lock and visibility, the host (HostState) for shape type and the
 * anchor table, and Environment for workbook, sheet, chart and loading context. The anchor table
 * carries a placement mode, and ArrangeLayout converts its from/to cell indices and offsets
 * between the Start, Center2 and Default forms through the Measure and Advance helpers. Each
 * position setter switches the anchor to Center2, writes one field, then switches back so the
 * other form is rebuilt. Setters do nothing for shapes in a group or when the environment reports
 * a chart.
 */
using System;
internal partial class DrawingShape {

    [System.Runtime.CompilerServices.SpecialName]
    internal ushort GetFlags() {
        return Flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFlags(ushort A_0) {
        Flags = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WorkbookContext4 SourceInfo() {
        return Environment.GetWorkbook();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SheetContext3 SourceDetails() {
        return Environment.GetSheet();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ShapeHost GetHost() {
        return HostState;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellOwner GetTarget() {
        return Handle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTarget(CellOwner A_0) {
        Handle = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasActiveTarget() {
        // With no target the shape can never count as a group.
        if (GetTarget() == null) {
            return false;
        }
        // Only a target of kind Group makes this true; ParentIsActive relies on it to detect a
        // shape nested in a group.
        return GetState() == RecordKind2.Group;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool CanAdvance() {
        return Environment.IsInChart();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsReady() {
        if (Environment.IsInChart()) {
            // Both checks are needed: being in a chart context is not enough unless the current
            // sheet itself is a chart sheet.
            return SourceDetails().GetKind() == SheetKind.Chart;
        }
        else {
            return false;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasPendingWork() {
        return Environment.IsLoading();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ParentIsActive() {
        // A parent that is not a DrawingShape, or a null parent, means the shape is not nested in
        // a group.
        if (Parent is DrawingShape) {
            return ((DrawingShape)(Parent)).HasActiveTarget();
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int ComputeExtent() {
        // A combo box with a list and a context gets a fixed extent of 90, regardless of the host
        // length.
        if (CanExpand()) {
            return 90;
        }
        // Otherwise the extent is the host length plus 8, with another 8 for a group: a length of
        // 20 gives 28, or 36 for a group.
        int num = GetHost().ComputeLength() + 8;
        if (HasActiveTarget()) {
            num += 8;
        }
        return num;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool CanExpand() {
        // Only drop-down shapes reach the ComboBoxShape cast below, so the cast depends on this
        // check coming first.
        if (GetState() != RecordKind2.DropDown) {
            return false;
        }
        if (!GetHost().Table().HasList()) {
            return false;
        }
        return ((ComboBoxShape)(object)this).Context() != null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSuspended()
    {
        RecordKind2 kind;
        if ((kind =
                 this.GetState()) == RecordKind2.Comment)
        {
            return true;
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasLabel()
    {
        string text;
        // A null string and an empty string both count as no label.
        if ((text =
                 this.GetHost().Header().GetString((ushort)49344)) != null)
        {
            return text != "";
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AdapterView CreateAdapter() {
        // Each call builds a new view over this shape; views are not cached.
        return new AdapterView(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal BinderView CreateBinder() {
        return new BinderView(this);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked() {
        // A shape without a target reports itself as locked, while setting the lock on it is
        // silently ignored.
        if (GetTarget() == null) {
            return true;
        }
        return GetTarget().IsLocked();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLocked2(bool A_0) {
        if (GetTarget() == null) {
            return;
        }
        GetTarget().SetLocked(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible2() {
        if (GetTarget() == null) {
            // A shape without a target reports itself as visible.
            return true;
        }
        return GetTarget().IsVisible();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHidden(bool A_0) {
        if (GetTarget() == null) {
            return;
        }
        // A_0 is forwarded unchanged to SetVisible, so true makes the target visible.
        GetTarget().SetVisible(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsShown() {
        return IsVisible2();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void ShowPanel(bool A_0) {
        // The argument is passed on as the visibility.
        SetHidden(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RecordKind2 GetState() {
        if (GetTarget() == null) {
            // Unknown is the fallback kind whenever no target has been attached with SetTarget.
            return RecordKind2.Unknown;
        }
        return GetTarget().GetKind();
    }

    internal void SetState(RecordKind2 A_0) {
        // Unlike the other accessors this does not check for a target, so SetTarget must have been
        // called first.
        GetTarget().SetKind(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ShapeKind3 GetMode() {
        Type type = typeof(ShapeKind3);
        // Shape type values with no matching ShapeKind3 member are reported as Nil instead of an
        // undefined enum value.
        if (Enum.IsDefined(type, GetHost().Buffer().GetShapeType())) {
            return (ShapeKind3)GetHost().Buffer().GetShapeType();
        }
        return ShapeKind3.Nil;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMode(ShapeKind3 A_0) {
        // The value is narrowed to a 16-bit short before widening, so only its low 16 bits are
        // kept, sign-extended.
        GetHost().Buffer().SetShapeType((int)(short)A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DirectionKind GetAlignment() {
        return GetHost().Table().GetPlacement();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ArrangeLayout(DirectionKind A_0) {
        // Detached shapes, shapes inside a group and a request for the current placement all leave
        // the anchor untouched.
        if (IsDetached()) {
            return;
        }
        if (ParentIsActive()) {
            return;
        }
        if (GetHost().Table().GetPlacement() == A_0) {
            return;
        }
        int width = 0;
        int height = 0;
        if (CanAdvance()) {
            // In a chart context the anchor is kept in 1/4000 units of the page view, and
            // conversion to Default is not offered.
            if (A_0 == DirectionKind.Default) {
                return;
            }
            WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetContext();
            width = context.GetPageView().GetWidth();
            height = context.GetPageView().GetHeight();
            if (GetHost().Table().GetPlacement() == DirectionKind.Start) {
                // Start to another mode: the span between from and to offsets becomes a page size.
                // With width 800, from 1000 and to 3000: 800*2000/4000+0.5 gives 400.
                int size = (int)(width * (GetHost().Table().GetToColumnOffset() - GetHost().Table().GetFromColumnOffset()) / 4000f + 0.5);
                GetHost().Table().SetToColumnOffset(size);
                size = (int)(height * (GetHost().Table().GetToRowOffset() - GetHost().Table().GetFromRowOffset()) / 4000f + 0.5);
                GetHost().Table().SetToRowOffset(size);
            }
            else {
                // The reverse conversion turns a size back into a to offset: 400*4000/800+0.5
                // gives 2000, plus from 1000 restores 3000.
                GetHost().Table().SetToColumnOffset((int)(GetHost().Table().GetToColumnOffset() * 4000f / width + 0.5) + GetHost().Table().GetFromColumnOffset());
                GetHost().Table().SetToRowOffset((int)(GetHost().Table().GetToRowOffset() * 4000f / height + 0.5) + GetHost().Table().GetFromRowOffset());
            }
            GetHost().Table().SetPlacement(A_0);
            return;
        }
        int fromRow = 0;
        int fromRowOffset = 0;
        int fromColumn = 0;
        int fromColumnOffset = 0;
        int toRow = 0;
        int toRowOffset = 0;
        int toColumn = 0;
        int toColumnOffset = 0;
        int[] position;
        // Start holds two cell positions; every field is read into locals first, because the table
        // fields are overwritten before the size is measured.
        if (GetHost().Table().GetPlacement() == DirectionKind.Start) {
            fromRow = GetHost().Table().GetFromRow();
            fromRowOffset = GetHost().Table().GetFromRowOffset();
            fromColumn = GetHost().Table().GetFromColumn();
            fromColumnOffset = GetHost().Table().GetFromColumnOffset();
            toRow = GetHost().Table().GetToRow();
            toRowOffset = GetHost().Table().GetToRowOffset();
            toColumn = GetHost().Table().GetToColumn();
            toColumnOffset = GetHost().Table().GetToColumnOffset();
            if (A_0 == DirectionKind.Default) {
                // For Default the from offsets become absolute distances from the sheet origin
                // (0,0) to the from cell position.
                width = MeasureWidth(0, 0, fromColumn, fromColumnOffset);
                height = MeasureHeight(0, 0, fromRow, fromRowOffset);
                GetHost().Table().SetFromRowOffset(height);
                GetHost().Table().SetFromColumnOffset(width);
            }
            // The to offsets become the width and height between the old from and to positions,
            // which is the size form used by Center2 and Default.
            width = MeasureWidth(fromColumn, fromColumnOffset, toColumn, toColumnOffset);
            height = MeasureHeight(fromRow, fromRowOffset, toRow, toRowOffset);
            GetHost().Table().SetToColumnOffset(width);
            GetHost().Table().SetToRowOffset(height);
            GetHost().Table().SetPlacement(A_0);
            return;
        }
        // Center2 keeps the from cell position, and its to offsets hold the width and height.
        if (GetHost().Table().GetPlacement() == DirectionKind.Center2) {
            fromRow = GetHost().Table().GetFromRow();
            fromRowOffset = GetHost().Table().GetFromRowOffset();
            fromColumn = GetHost().Table().GetFromColumn();
            fromColumnOffset = GetHost().Table().GetFromColumnOffset();
            if (A_0 == DirectionKind.Start) {
                width = GetHost().Table().GetToColumnOffset();
                height = GetHost().Table().GetToRowOffset();
                // Advancing by the stored width from the from position yields the to column in
                // position[0] and the offset inside it in position[1].
                position = AdvanceByWidth(fromColumn, fromColumnOffset, width);
                GetHost().Table().SetToColumn(position[0]);
                GetHost().Table().SetToColumnOffset(position[1]);
                position = AdvanceByHeight(fromRow, fromRowOffset, height);
                GetHost().Table().SetToRow(position[0]);
                GetHost().Table().SetToRowOffset(position[1]);
            }
            else if (A_0 == DirectionKind.Default) {
                // Only the from fields change here; the to offsets already hold the size that
                // Default expects.
                width = MeasureWidth(0, 0, fromColumn, fromColumnOffset);
                GetHost().Table().SetFromColumnOffset(width);
                height = MeasureHeight(0, 0, fromRow, fromRowOffset);
                GetHost().Table().SetFromRowOffset(height);
            }
            GetHost().Table().SetPlacement(A_0);
            return;
        }
        // Any placement other than Start, Center2 or Default is left as it is.
        if (GetHost().Table().GetPlacement() != DirectionKind.Default) {
            return;
        }
        // Default stores absolute distances in the from offsets; these are turned back into a cell
        // index and an offset within it.
        width = GetHost().Table().GetFromColumnOffset();
        height = GetHost().Table().GetFromRowOffset();
        position = AdvanceByHeight(0, 0, height);
        GetHost().Table().SetFromRow(position[0]);
        GetHost().Table().SetFromRowOffset(position[1]);
        fromRow = position[0];
        fromRowOffset = position[1];
        position = AdvanceByWidth(0, 0, width);
        GetHost().Table().SetFromColumn(position[0]);
        GetHost().Table().SetFromColumnOffset(position[1]);
        fromColumn = position[0];
        fromColumnOffset = position[1];
        // For Start the to cell is found by advancing the stored size from the new from position;
        // for Center2 the from fields alone are enough.
        if (A_0 == DirectionKind.Start) {
            width = GetHost().Table().GetToColumnOffset();
            height = GetHost().Table().GetToRowOffset();
            position = AdvanceByHeight(fromRow, fromRowOffset, height);
            GetHost().Table().SetToRow(position[0]);
            GetHost().Table().SetToRowOffset(position[1]);
            position = AdvanceByWidth(fromColumn, fromColumnOffset, width);
            GetHost().Table().SetToColumn(position[0]);
            GetHost().Table().SetToColumnOffset(position[1]);
        }
        GetHost().Table().SetPlacement(A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetHorizontalStart() {
        if (IsDetached()) {
            return 0;
        }
        // In a group the row offset is a fraction out of 4000 of the parent's height, advanced
        // from the parent's own start position.
        if (ParentIsActive()) {
            DocumentView parent = (DocumentView)Parent;
            int offset = (int)(GetHost().Table().GetFromRowOffset() * parent.GetHeight() / 4000f + 0.5);
            int[] position = AdvanceByHeight(parent.GetHorizontalStart(), parent.GetVerticalStart(), offset);
            return position[0];
        }
        if (CanAdvance()) {
            // In a chart context no cell row applies, so 0 is returned.
            return 0;
        }
        if (this.GetAlignment() == DirectionKind.Center2 || this.GetAlignment() == DirectionKind.Start)
        {
            return this.GetHost().Table().GetFromRow();
        }
        int value = GetHost().Table().GetFromRowOffset();
        // In Default form the absolute offset is converted, and the row index comes from
        // position[0].
        int[] result = AdvanceByHeight(0, 0, value);
        return result[0];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHorizontalPosition(int A_0) {
        NameValidator.ValidateRow(A_0);
        if (IsDetached()) {
            return;
        }
        if (ParentIsActive()) {
            return;
        }
        if (CanAdvance()) {
            return;
        }
        DirectionKind alignment = this.GetAlignment();
        // Switching to Center2 makes FromRow a plain cell index while the size sits in the to
        // offsets, so restoring the old placement moves the shape without resizing it. From Start
        // rows 2 to 5, setting 10 gives rows 10 to 13 if those rows share one height.
        this.ArrangeLayout(DirectionKind.Center2);
        this.GetHost().Table().SetFromRow(A_0);
        this.ArrangeLayout(alignment);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetVerticalStart()
    {
        if (IsDetached()) {
            return 0;
        }
        if (ParentIsActive()) {
            DocumentView parent = (DocumentView)Parent;
            int offset = (int)(GetHost().Table().GetFromRowOffset() * parent.GetHeight() / 4000f + 0.5);
            int[] position = AdvanceByHeight(parent.GetHorizontalStart(), parent.GetVerticalStart(), offset);
            return position[1];
        }
        if (CanAdvance()) {
            return 0;
        }
        if (this.GetAlignment() == DirectionKind.Center2 || this.GetAlignment() == DirectionKind.Start)
        {
            // Stored offsets above CellRange3.MaxRowOffset are reported clamped to that maximum.
            if (GetHost().Table().GetFromRowOffset() > CellRange3.MaxRowOffset) {
                return (int)CellRange3.MaxRowOffset;
            }
            return this.GetHost().Table().GetFromRowOffset();
        }
        int value = GetHost().Table().GetFromRowOffset();
        int[] result = AdvanceByHeight(0, 0, value);
        return result[1];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetVerticalPosition(int A_0) {
        // Out-of-range values are ignored without an error, unlike the row and column setters,
        // which go through NameValidator.
        if (A_0 < 0) {
            return;
        }
        if (A_0 > CellRange3.MaxRowOffset) {
            return;
        }
        if (IsDetached()) {
            return;
        }
        if (ParentIsActive()) {
            return;
        }
        if (CanAdvance()) {
            return;
        }
        DirectionKind alignment = this.GetAlignment();
        this.ArrangeLayout(DirectionKind.Center2);
        this.GetHost().Table().SetFromRowOffset(A_0);
        this.ArrangeLayout(alignment);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetHorizontalEnd() {
        if (IsDetached()) {
            return 0;
        }
        if (ParentIsActive()) {
            DocumentView parent = (DocumentView)Parent;
            // Column positions use the parent's width and the from column offset, mirroring the
            // row calculation above.
            int offset = (int)(GetHost().Table().GetFromColumnOffset() * parent.GetWidth() / 4000f + 0.5);
            int[] position = AdvanceByWidth(parent.GetHorizontalEnd(), parent.GetVerticalEnd(), offset);
            return position[0];
        }
        if (CanAdvance()) {
            return 0;
        }
        if (this.GetAlignment() == DirectionKind.Center2 || this.GetAlignment() == DirectionKind.Start)
        {
            return this.GetHost().Table().GetFromColumn();
        }
        int value = GetHost().Table().GetFromColumnOffset();
        // In Default form the column index comes from position[0] of the converted absolute
        // offset.
        int[] result = AdvanceByWidth(0, 0, value);
        return result[0];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHorizontalOffset(int A_0) {
        NameValidator.ValidateColumn(A_0);
        if (IsDetached()) {
            return;
        }
        if (ParentIsActive()) {
            return;
        }
        if (CanAdvance()) {
            return;
        }
        DirectionKind alignment = this.GetAlignment();
        // The same Center2 round trip as for rows keeps the width while the from column changes.
        this.ArrangeLayout(DirectionKind.Center2);
        this.GetHost().Table().SetFromColumn(A_0);
        this.ArrangeLayout(alignment);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetVerticalEnd()
    {
        if (IsDetached()) {
            return 0;
        }
        if (ParentIsActive()) {
            DocumentView parent = (DocumentView)Parent;
            int offset = (int)(GetHost().Table().GetFromColumnOffset() * parent.GetWidth() / 4000f + 0.5);
            int[] position = AdvanceByWidth(parent.GetHorizontalEnd(), parent.GetVerticalEnd(), offset);
            return position[1];
        }
        if (CanAdvance()) {
            return 0;
        }
        if (this.GetAlignment() == DirectionKind.Center2 || this.GetAlignment() == DirectionKind.Start)
        {
            // Stored offsets above CellRange3.MaxColumnOffset are reported clamped to that
            // maximum.
            if (GetHost().Table().GetFromColumnOffset() > CellRange3.MaxColumnOffset) {
                return (int)CellRange3.MaxColumnOffset;
            }
            return this.GetHost().Table().GetFromColumnOffset();
        }
        int value = GetHost().Table().GetFromColumnOffset();
        int[] result = AdvanceByWidth(0, 0, value);
        return result[1];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetVerticalOffset(int A_0) {
        if (A_0 < 0) {
            return;
        }
        // Values below zero or above MaxColumnOffset are dropped without an error.
        if (A_0 > CellRange3.MaxColumnOffset) {
            return;
        }
        if (IsDetached()) {
            return;
        }
        if (ParentIsActive()) {
            return;
        }
        if (CanAdvance()) {
            return;
        }
        DirectionKind alignment = this.GetAlignment();
        this.ArrangeLayout(DirectionKind.Center2);
        // The new column offset is written while the anchor is in Center2 form, so restoring the
        // placement rebuilds the to position from the stored size.
        this.GetHost().Table().SetFromColumnOffset(A_0);
        this.ArrangeLayout(alignment);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int CountItems() {
        // The left margin is the starting value and is returned unchanged unless the anchor is in
        // Start form and the sheet has rows.
        int result = GetLeftMargin();
        if (GetAlignment() != DirectionKind.Start) {
            return result;
        }
        Workbook3 cells = SourceDetails().GetCells();
        if (!cells.HasRows()) {
            return result;
        }
        RowBlockCollection blocks = cells.GetRowBlocks();
        // An empty block collection yields 0 here, not the left margin value.
        if (blocks.Count == 0) {
            return 0;
        }
        // Blocks are scanned from the last one backward, and only the first non-empty block found
        // is used.
        for (int i = blocks.Count - 1; i >= 0; i--) {
            RowBlock block = blocks.GetBlock(i);
            if (block.IsEmpty()) {
                continue;
            }
            // The result is capped at that block's last row: a margin of 500 with a last row of
            // 120 gives 120.
            if (result > block.GetLastRow()) {
                result = block.GetLastRow();
            }
            return result;
        }
        // Reached only when every block is empty, which leaves the margin value as it was.
        return result;
    }
}
