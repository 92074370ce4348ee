/*
 * Records a single column's width change on a grid so that it can be applied or reverted. Create
 * filters out null, unchanged or negative-index requests. The two overrides then write the new or
 * the old width between calls to ᜂ and ᜃ.
 */
namespace Spire.Spreadsheet {
internal class ColumnWidthChange : sprÅ {
    private bj grid;
    private int columnIndex;
    private int oldWidth;
    private int newWidth;

    private ColumnWidthChange(bj A_0, int A_1, int A_2, int A_3) {
        this.grid = A_0;
        this.columnIndex = A_1;
        this.oldWidth = A_2;
        this.newWidth = A_3;
        ᜀ(A_0.__nf1d07b80994e46a0992108fb(), A_0);
    }

    internal static ColumnWidthChange Create(bj A_0, int A_1, int A_2, int A_3) {
        if (A_0 == null) {
            return null;
        }
        // Equal widths would leave the grid unchanged, so no record is made; for example, 80 to 80
        // returns null.
        if (A_2 == A_3) {
            return null;
        }
        if (A_1 < 0) {
            return null;
        }
        return new ColumnWidthChange(A_0, A_1, A_2, A_3);
    }

    internal override void ᜁ() {
        ᜂ();
        this.grid.ᜍ()[this.columnIndex].Width = this.newWidth;
        ᜃ();
    }

    internal override void ᜀ() {
        ᜂ();
        this.grid.ᜍ()[this.columnIndex].Width = this.oldWidth;
        ᜃ();
    }

    /// <summary>
    /// This matches only when it is the same grid instance and both other arguments equal -1.
    /// </summary>
    internal override bool ᜀ(bj A_0, int A_1, int A_2) {
        if (object.ReferenceEquals((object)this.grid, (object)A_0)) {
            if (A_1 != -1) {
                return false;
            }
            if (A_2 != -1) {
                return false;
            }
            return true;
        } else {
            return false;
        }
    }
}
}
