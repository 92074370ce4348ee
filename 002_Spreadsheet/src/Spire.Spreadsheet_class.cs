/*
 * Holds a label with an index and bounds, a cell with its bounds, and a host that ties a cell
 * editor to its worksheet. The host syncs to the sheet, adds or removes the editor in the layout's
 * map keyed by packed row and column, sets the active cell, then refreshes the view.
 */
using System;
using System.Drawing;
using System.Security;
using System.Windows.Forms;

internal class LabelInfo {
    public string Label;

    public int Index;

    public Rectangle Bounds = new Rectangle(0, 0, 0, 0);
}

internal class CellHost : CellHostBase {
    private CellEditor sm;

    private CellHost(CellEditor A_0) {
        sm = A_0;
        this.Bind(A_0.Worksheet.GetSpreadsheet(), A_0.Worksheet);
    }

    internal static CellHost Create(CellEditor A_0) {
        return new CellHost(A_0);
    }

    internal override void Detach() {
        SyncToSheet();
        // Removes the key that Initialize added, so both must pack the same row and column.
        uint num = CellAddress.Pack(sm.Row, sm.Column);
        sm.Worksheet.GetLayout().CellHosts.Remove(num);
        sm.Worksheet.SetActiveCell(sm.Row, sm.Column);
        RefreshView();
    }

    internal override void Initialize() {
        SyncToSheet();
        uint num = CellAddress.Pack(sm.Row, sm.Column);
        sm.Worksheet.GetLayout().CellHosts.Add(num, sm);
        sm.Worksheet.SetActiveCell(sm.Row, sm.Column);
        RefreshView();
    }

    internal override bool TryLocate(Worksheet2 A_0, int A_1, int A_2) {
        if (!ReferenceEquals(sm.Worksheet, A_0)) {
            return false;
        }

        // -1 acts as a wildcard: both -1 matches the whole worksheet, and two real indices return
        // false.
        if (A_1 == -1 && A_2 == -1) {
            return true;
        }

        if (A_2 == -1) {
            return sm.Row == A_1;
        }

        if (A_1 == -1) {
            return sm.Column == A_2;
        }

        return false;
    }
}

internal class CellRegion {
    public GridCell Cell;

    public Rectangle Bounds;

    public CellRegion(GridCell A_0, Rectangle A_1) {
        Cell = A_0;
        Bounds = A_1;
    }
}
