/*
 * Shifts a color's brightness toward black or white, tells whether a cell type belongs to a fixed
 * set, and gives the exporter the standard dispose pattern. Dispose, Close and the finalizer all
 * go through Dispose6, which only releases nac and nad when called with true.
 */
using System;
using System.Drawing;

internal partial class EmfImageExporter : IDisposable
{
    private Color AdjustLuminance(Color color, double luminance)
    {
        // Below 0.5 each channel is scaled toward black: luminance 0.25 gives factor 0.5, so R 200
        // becomes 100.
        if (luminance < 0.5)
        {
            double factor = luminance * 2d;
            color = Color.FromArgb((int)(color.R * factor), (int)(color.G * factor), (int)(color.B * factor));
        }
        else if (luminance > 0.5)
        {
            // Above 0.5 each channel moves toward 255: luminance 0.75 gives factor 0.5, so R 100
            // becomes 177 after truncation.
            double factor = (luminance - 0.5d) * 2d;
            color = Color.FromArgb(
                (int)(color.R + (255 - color.R) * factor),
                (int)(color.G + (255 - color.G) * factor),
                (int)(color.B + (255 - color.B) * factor));
        }
        // At exactly 0.5 the input color comes back unchanged, alpha included; both other branches
        // return an opaque color.
        return color;
    }

    private bool IsSpecialCellType(CellType cellType)
    {
        switch (cellType)
        {
            case CellType.Type37:
            case CellType.Type38:
            case CellType.Type39:
            case CellType.Type40:
            case CellType.Type41:
            case CellType.Type42:
            case CellType.Type43:
            case CellType.Type57:
            case CellType.Type58:
            case CellType.Type60:
            case CellType.Type61:
            case CellType.Type62:
            case CellType.Type63:
            case CellType.Type64:
                return true;
            default:
                return false;
        }
    }

    ~EmfImageExporter()
    {
        // False skips nac and nad, because during finalization those objects may already have been
        // finalized.
        Dispose6(false);
    }

    public void Dispose()
    {
        this.Dispose6(true);
        System.GC.SuppressFinalize(this);
    }

    public void Close()
    {
        this.Dispose();
    }

    protected virtual void Dispose6(bool disposing)
    {
        // naj is set at the end, so any later call returns here and does nothing.
        if (this.naj)
        {
            return;
        }

        if (disposing)
        {
            if (this.nac != null)
            {
                this.nac.Dispose();
            }

            if (this.nad != null)
            {
                this.nad.Dispose();
            }
        }

        this.naj = true;
    }
}
