/*
 * Draws a table cell as a rectangle with optional background fill and border plus two vertical
 * rules inside it, then renders the cell's contents. Anti-aliasing is on during drawing, and the
 * previous smoothing mode is restored afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class DocumentScanRenderer : SubTableCellRenderer {
    internal DocumentScanRenderer(TableCell cell, float x, float y, SVGRenderer renderer) : base(cell, x, y, renderer) { }

    internal override void UnderflowRender() {
        float _x = m_x;
        float _y = m_y;
        float w = m_cell.Size().Width;
        float h = m_cell.Size().Height;

        var area = new RectangleF(_x, _y, w, h);
        var prevMode = DrawingApi.GetSmoothingMode();
        DrawingApi.SetSmoothingMode(SmoothingMode.AntiAlias);

        var graph = new GraphicsPath();
        graph.AddRectangle(area);
        var b = Renders.CreateBrush(m_cell.BackColor(), graph);
        var rp = Renders.CreatePen(m_cell.BorderColor());

        if (!m_cell.BackColor().IsEmpty()) {
            DrawingApi.FillRectangle(b, area);
        }
        if (!m_cell.BorderColor().IsEmpty()) {
            DrawingApi.DrawRectangle(rp, _x, _y, w, h);
            // The rules sit at one eighth and seven eighths of the width; a cell 80 wide gets
            // lines at x+10 and x+70.
            DrawingApi.DrawLine(rp, _x + (w / 8), _y, _x + (w / 8), _y + h);
            DrawingApi.DrawLine(rp, _x + (7 * w / 8), _y, _x + (7 * w / 8), _y + h);
        }
        // Contents are drawn after the fill and lines, so they appear on top of them.
        base.RenderContents();
        DrawingApi.SetSmoothingMode(prevMode);
    }
}
