/*
 * Turns report cells and drawing shapes into calls on the shared Writer. AdjustCellSpan lets a
 * cell's column span grow leftward over empty neighbours. WriteCell loads a cell into Writer
 * fields before asking Writer to emit it. RenderDrawing locks SharedList and sends each shape to
 * an embedded or single-shape renderer. RenderSingleShape converts shape bounds to points, saves
 * the shape image to a stream in a chosen format and hands Writer the resulting DrawingGroup.
 * ContainsChart and HasVectorChild help decide when a group must be saved as PNG.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class CellTextLayout : DrawableBase
{
    /// <summary>
    /// Grows the cell's column step over preceding cells until the shortfall is covered. The
    /// shortfall is GetLevel minus CountAvailableCells(Measurer). Dialog and Chart sheets, an empty
    /// list and a shortfall of zero or less leave the step unchanged.
    /// </summary>
    private void AdjustCellSpan(ArrayList cells, ReportCell cell)
    {
        if (cells.Count == 0)
        {
            return;
        }
        if (cell.GetSheet() != null)
        {
            if (cell.GetSheet().ubl() == CellKind5.Dialog)
            {
                return;
            }
            if (cell.GetSheet().ubl() == CellKind5.Chart)
            {
                return;
            }
        }
        int remaining = cell.GetLevel() - cell.CountAvailableCells(Measurer);
        if (remaining <= 0)
        {
            return;
        }
        int step = 1;
        // Starts from the second-to-last entry, so the cell is taken to be the last item in the
        // list.
        int index = cells.Count - 2;
        ReportCell previous = cell;
        while (index >= 0 && remaining > 0)
        {
            ReportCell neighbour = (ReportCell)cells[index];
            // A neighbour that has items, or whose last row LocateSegment finds against the cell's
            // first row, blocks the span and stops the walk.
            if (neighbour != null && (neighbour.GetItems() != null || LocateSegment(cell.GetFirstRow(), neighbour.GetLastRow()) >= 0))
            {
                break;
            }
            // For example, with a shortfall of 10 and neighbour widths 4 then 8, the shortfall
            // goes to 6 with step 2, then to -2 with step 3, and the loop ends.
            remaining -= Measurer.GetColumnWidthChars(neighbour.GetLastRow());
            cell.avoc = -1;
            step++;
            // Clears the conditions on the shared edge between the absorbed neighbour and the cell
            // to its right, so no boundary is drawn inside the merged span.
            neighbour.SetFinishCondition(null);
            previous.SetBeginCondition(null);
            previous = neighbour;
            index--;
        }
        cell.SetColumnStep(step);
    }

    /// <summary>
    /// Writer state must be set before the calls that follow. The cell goes into ayvq before aywt
    /// and aywf, and items are written only when the sheet is ready and items exist. ayus is
    /// cleared afterwards.
    /// </summary>
    private void WriteCell(ReportCell cell, bool first, bool last)
    {
        Writer.ayux = Document;
        PrepareCell(cell);
        Writer.ayvq = cell;
        Writer.aywt();
        Writer.aywf(first, last);
        if (cell.IsSheetReady() && cell.GetItems() != null)
        {
            Writer.ayvr = cell.GetItems();
            // ayvq is assigned again right before aywd, since the calls before it may have changed
            // it.
            Writer.ayvq = cell;
            Writer.aywd();
        }
        Writer.ayus = null;
    }

    private void RenderDrawing(ShapeNode shape, bool framed)
    {
        int messageKey = 16;
        // Holding SharedList means only one shape is rendered at a time by callers that lock the
        // same list.
        lock (SharedList)
        {
            NodeKind kind = shape.kve();
            if (kind == NodeKind.Chart || kind == NodeKind.Picture || kind == NodeKind.Embedded)
            {
                try
                {
                    RenderEmbeddedShape(shape, framed);
                }
                catch (Exception)
                {
                    // The original exception is replaced. Chart, picture and embedded failures
                    // report ErrorCode3.General, while other shapes report ErrorCode3.ShapeRender.
                    throw new FormulaException(ErrorCode3.General, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
                }
            }
            else
            {
                try
                {
                    RenderSingleShape(shape, framed);
                }
                catch (Exception)
                {
                    throw new FormulaException(ErrorCode3.ShapeRender, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey));
                }
            }
        }
    }

    /// <summary>
    /// Checks only direct children in kul, not nested groups.
    /// </summary>
    private bool ContainsChart(ShapeNode shape)
    {
        for (int i = 0; i < shape.kul.Count; i++)
        {
            if (shape.kul[i] is ShapeNode && ((ShapeNode)shape.kul[i]).kve() == NodeKind.Chart)
            {
                return true;
            }
        }
        return false;
    }

    private void RenderSingleShape(ShapeNode shape, bool framed)
    {
        RectangleF area = RectangleF.Empty;
        // Bounds are scaled and converted to points at 72 per inch. Groups divide by pageStyle
        // tfg/tfh, and other shapes divide by 96. For example, Left 192 at scale 1 gives 192 × 72
        // / 96 = 144 points. Width and height are raised to at least 1 before conversion.
        if (shape.kve() == NodeKind.Group)
        {
            Writer.ayvd = (float)(shape.kus().GetBounds().Left * scaleFactors[0]) * 72f / pageStyle.tfg();
            Writer.ayve = (float)(shape.kus().GetBounds().Top * scaleFactors[1]) * 72f / pageStyle.tfh();
            Writer.ayuj = Math.Max((float)(shape.kus().GetBounds().Width * scaleFactors[0]), 1f) * 72f / pageStyle.tfg();
            Writer.ayui = Math.Max((float)(shape.kus().GetBounds().Height * scaleFactors[1]), 1f) * 72f / pageStyle.tfh();
        }
        else
        {
            Writer.ayvd = (float)(shape.kus().GetBounds().Left * scaleFactors[0]) * 72f / 96f;
            Writer.ayve = (float)(shape.kus().GetBounds().Top * scaleFactors[1]) * 72f / 96f;
            Writer.ayuj = Math.Max((float)(shape.kus().GetBounds().Width * scaleFactors[0]), 1f) * 72f / 96f;
            Writer.ayui = Math.Max((float)(shape.kus().GetBounds().Height * scaleFactors[1]), 1f) * 72f / 96f;
        }
        ConverterSetting setting = new ConverterSetting();
        setting.ImageFormat = Document.__n9400f1b21cb527d7fa3d3eab;
        // The pixel size is captured here and reapplied at the end, so the shape keeps the values
        // it had before being saved.
        int width = shape.kus().ComputeWidthPixels();
        int height = shape.kus().ComputeHeightPixels();
        if (Writer.ayui * Writer.ayuj != 0f)
        {
            MemoryStream stream = new MemoryStream();
            NodeKind kind = shape.kve();
            // Embedded shapes are saved as EMF. Text with a non-null ftr().bbfv(), and groups
            // holding a chart or vector child, are saved as PNG. Every other shape uses the
            // document's image format.
            if (kind == NodeKind.Embedded)
            {
                setting.ImageFormat = ImageFormat.Emf;
                shape.kus().Save(stream, setting);
            }
            else if (kind == NodeKind.Text && shape.kus().ftr().bbfv() != null)
            {
                shape.kus().Save(stream, ImageFormat.Png);
            }
            else if (kind == NodeKind.Group)
            {
                if (ContainsChart(shape) || HasVectorChild(shape))
                {
                    shape.kus().Save(stream, ImageFormat.Png);
                }
                else
                {
                    shape.kus().Save(stream, setting);
                }
            }
            else
            {
                shape.kus().Save(stream, setting);
            }
            // The stream is rewound so the code that builds the shape reads the saved image from
            // the start.
            stream.Seek(0L, SeekOrigin.Begin);
            float boundsHeight = shape.kus().GetBounds().Height;
            if (boundsHeight * shape.kus().GetBounds().Width > 0f)
            {
                if (shape.kve() == NodeKind.Group)
                {
                    area = new RectangleF(Writer.ayuk + Writer.ayvd, Writer.ayul + Writer.ayve, (float)(shape.kus().GetBounds().Width * scaleFactors[0] * 72d / pageStyle.tfg()), (float)(shape.kus().GetBounds().Height * scaleFactors[1] * 72d / pageStyle.tfh()));
                }
                else
                {
                    area = new RectangleF(Writer.ayuk + Writer.ayvd, Writer.ayul + Writer.ayve, (float)(shape.kus().GetBounds().Width * scaleFactors[0] * 72d / 96d), (float)(shape.kus().GetBounds().Height * scaleFactors[1] * 72d / 96d));
                }
                DrawingGroup group;
                // Non-vector shapes, and shapes whose ftm adic or adie is nonzero, are built from
                // the stream image. A plain vector shape is rendered directly by ImageExporter2
                // under a fresh Matrix2 set from ayuk, ayul and the scale factors.
                if (shape.kus().GetStyle() != FormatCode.Vector || (int)shape.kus().ftm().adic() != 0 || (int)shape.kus().ftm().adie() != 0)
                {
                    group = BuildRotatedShape(shape, stream, area);
                }
                else
                {
                    group = new DrawingGroup();
                    DrawingGroup vectorShape = ImageExporter2.RenderShape(shape.kus());
                    ((Container)group).__n454f63ac30c8322997ef025e((DrawingElement)vectorShape);
                    group.__n454f63ac30c8322997ef025e(new Matrix2());
                    group.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(Writer.ayuk, Writer.ayul);
                    group.__n1253e9373e781b7500266caa().__n19581e27de7ced00ff1ce50b((float)scaleFactors[0], (float)scaleFactors[1]);
                }
                // A frame is added only when the caller has not already framed the shape and at
                // least one of fyc and fyb is not Hidden. The box extends half a point beyond the
                // area on every side.
                bool drawFrame = !framed && !(shape.kus().fyc() == Level2.Hidden && shape.kus().fyb() == Level2.Hidden);
                if (drawFrame)
                {
                    group.__n454f63ac30c8322997ef025e(new BoundsBox(area.X - 0.5f, area.Y - 0.5f, area.Width + 1f, area.Height + 1f));
                }
                Writer.aywf((DrawingElement)group);
            }
            stream.Seek(0L, SeekOrigin.Begin);
        }
        shape.kus().ApplyWidthPixels(width);
        shape.kus().ApplyHeightPixels(height);
    }

    /// <summary>
    /// Recurses into nested groups and checks picture children with CellBorderRenderer.ampk. Each
    /// Group or Picture child overwrites the result, so the value returned comes from the last such
    /// child.
    /// </summary>
    private bool HasVectorChild(ShapeNode shape)
    {
        bool result = false;
        if (shape.kve() != NodeKind.Group)
        {
            return result;
        }
        for (int i = 0; i < shape.kul.Count; i++)
        {
            ShapeNode child = (ShapeNode)shape.kul[i];
            if (child.kve() == NodeKind.Group)
            {
                result = HasVectorChild(child);
            }
            else if (child.kve() == NodeKind.Picture)
            {
                result = CellBorderRenderer.ampk((PictureShape)(object)child.kus());
            }
        }
        return result;
    }
}
