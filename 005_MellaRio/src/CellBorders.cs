/*
 * Holds a snapshot of a cell style's border lines that can be read from a CellStyle2, compared
 * with another snapshot, and written back. ReadBorders fills the four sides, the inner vertical
 * and horizontal lines and a single diagonal from the style's apcl() object. WriteBorders pushes
 * each non-null line back through ApplyLine. IsUniform and IsMerged select the diagonal
 * directions, so one Diagonal line can be written to both.
 */
using System;

internal class CellBorders
{
    #region fields
    internal int Flags;
    internal BorderLine2 Top;
    internal BorderLine2 Left;
    internal BorderLine2 Bottom;
    internal BorderLine2 Right;
    internal BorderLine2 Diagonal;
    internal BorderLine2 Vertical;
    internal BorderLine2 Horizontal;
    internal bool IsUniform;
    internal bool IsMerged;
    #endregion

    /// <summary>
    /// Copies one stored line onto a live BorderLine. The kind is set only when aprq is non-empty,
    /// so a null or empty aprq keeps the target's current kind. aprr is passed to bbca.hah on every
    /// call.
    /// </summary>
    private void ApplyLine(BorderLine2 source, BorderLine target)
    {
        if (source.aprq != null && source.aprq.Length > 0)
        {
            target.bbcf(CodeTranslator.ParseTableKind(source.aprq));
        }
        target.bbca.hah(source.aprr);
    }

    internal void WriteBorders(CellStyle2 style)
    {
        if (this.Top != null)
        {
            this.ApplyLine(Top, style.apcl().abai(BorderSide.Top));
        }

        if (this.Bottom != null)
        {
            this.ApplyLine(Bottom, style.apcl().abai(BorderSide.Bottom));
        }

        if (this.Left != null)
        {
            this.ApplyLine(Left, style.apcl().abai(BorderSide.Left));
        }

        if (this.Right != null)
        {
            this.ApplyLine(Right, style.apcl().abai(BorderSide.Right));
        }

        // Inner lines are created fresh. A new BorderLine bound to apcl() is installed first, then
        // fetched back with the parameterless getter, so ApplyLine writes into that new object.
        if (this.Vertical != null)
        {
            style.apcl().abai(new BorderLine(style.apcl(), BorderSide.Vertical));
            this.ApplyLine(Vertical, style.apcl().abai());
        }

        if (this.Horizontal != null)
        {
            style.apcl().abak(new BorderLine(style.apcl(), BorderSide.Horizontal));
            this.ApplyLine(Horizontal, style.apcl().abaj());
        }

        if (this.Diagonal != null)
        {
            // The flags are independent, so with both true the same Diagonal line goes to
            // DiagonalDown and DiagonalUp.
            if (this.IsUniform)
            {
                this.ApplyLine(Diagonal, style.apcl().abai(BorderSide.DiagonalDown));
            }

            if (this.IsMerged)
            {
                this.ApplyLine(Diagonal, style.apcl().abai(BorderSide.DiagonalUp));
            }
        }
    }

    internal static CellBorders ReadBorders(CellStyle2 style)
    {
        CellBorders borders = new CellBorders();
        borders.Top = BorderLine2.aprt(style, BorderSide.Top);
        borders.Left = BorderLine2.aprt(style, BorderSide.Left);
        borders.Bottom = BorderLine2.aprt(style, BorderSide.Bottom);
        borders.Right = BorderLine2.aprt(style, BorderSide.Right);
        if (style.apcl().abai() != null)
            borders.Vertical = BorderLine2.aprt(style.apcl().abai());
        if (style.apcl().abaj() != null)
            borders.Horizontal = BorderLine2.aprt(style.apcl().abaj());
        int n;
        // abao() acts as a two-bit mask: bit 0 sets IsUniform and bit 1 sets IsMerged. For
        // example, 2 gives IsUniform false and IsMerged true. A value outside 0 to 3 matches no
        // case and leaves both flags false.
        switch (n = style.apcl().abao())
        {
            case 0:
                borders.IsUniform = false;
                borders.IsMerged = false;
                break;
            case 1:
                borders.IsUniform = true;
                borders.IsMerged = false;
                break;
            case 2:
                borders.IsUniform = false;
                borders.IsMerged = true;
                break;
            case 3:
                borders.IsUniform = true;
                borders.IsMerged = true;
                break;
        }
        // Only one diagonal is stored; when both flags are set, the DiagonalDown line is kept.
        if (borders.IsUniform)
            borders.Diagonal = BorderLine2.aprt(style, BorderSide.DiagonalDown);
        else if (borders.IsMerged)
            borders.Diagonal = BorderLine2.aprt(style, BorderSide.DiagonalUp);
        return borders;
    }

    internal static bool AreEquivalent(CellBorders first, CellBorders second)
    {
        // Two null snapshots count as equal; a null against a non-null does not.
        if (first == null) return (second == null);
        if (second == null) return false;
        if (!BorderLine2.aprt(first.Bottom, second.Bottom)) return false;
        if (!BorderLine2.aprt(first.Top, second.Top)) return false;
        if (!BorderLine2.aprt(first.Left, second.Left)) return false;
        if (!BorderLine2.aprt(first.Right, second.Right)) return false;
        if (!BorderLine2.aprt(first.Diagonal, second.Diagonal)) return false;
        if (!BorderLine2.aprt(first.Vertical, second.Vertical)) return false;
        if (!BorderLine2.aprt(first.Horizontal, second.Horizontal)) return false;
        if (first.IsUniform != second.IsUniform) return false;
        if (first.IsMerged != second.IsMerged) return false;

        return true;
    }
}
