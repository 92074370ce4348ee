/*
 * Renders one worksheet page into a PdfGraphicsFace, along with its embedded shape images, cell
 * link areas, chart sheets and header/footer content. ConvertPageGraphics chooses the print-area
 * or used-range path, and both load the page's PageInfo into fields before drawing. Rendering goes
 * through the shared renderState, whose Graphics face collects the output. Shapes and cells that
 * point at a key in linkTargets are recorded in shapeLinks and linkAreas, and a named LinkArea is
 * added to the page graphics.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.PageSetup
{
	#region XlsConvertToGraphic
	internal partial class XlsConvertToGraphic : FinalGraphicsObject
	{
		/// <summary>
		/// Places a shape image without cropping, scaled so that its full size fills bounds;
		/// DrawShape uses it for chart shapes. It returns an empty face when the image header has
		/// almost no area.
		/// </summary>
		private PdfGraphicsFace ConvertToPdfFaceBody(DrawingShape shape, Stream imageStream, RectangleF bounds)
		{
			int linkNameKey = 6;
			var format = shape.GetFormat();
			// The first load at the shape's format size exists only to read the header's bounds
			// size. The stream is then rewound and loaded again at that size, because the first
			// load has consumed the stream.
			var multiPagesInfo = EmfGraphics.Load(new PointF(0f, 0f), new SizeF((float)format.GetWidth(), (float)format.GetHeight()), imageStream);
			var oldSize = new SizeF((float)multiPagesInfo.GetHeader().GetBoundsWidth(), (float)multiPagesInfo.GetHeader().GetBoundsHeight());
			imageStream.Position = 0L;
			multiPagesInfo = EmfGraphics.Load(new PointF(0f, 0f), oldSize, imageStream);

			var faceTemp1 = new PdfGraphicsFace();
			// A header width times height below 0.0001 counts as empty, so the method returns a
			// face with nothing added.
			if (multiPagesInfo.GetHeader().GetWidth() * multiPagesInfo.GetHeader().GetHeight() < 0.0001)
			{
				return faceTemp1;
			}

			faceTemp1.Add(multiPagesInfo);
			float newX = 0f;
			float newY = 0f;
			float width = multiPagesInfo.GetSize().Width;
			float height = multiPagesInfo.GetSize().Height;
			// The link rectangle is padded by half a unit on each side, in image coordinates.
			RectangleF imageRect = new RectangleF(newX - 0.5f, newY - 0.5f, width + 1f, height + 1f);
			faceTemp1.SetTransform(new TransformMatrix());
			float sx = bounds.Width / width;
			float sy = bounds.Height / height;
			// The translation maps image point (newX, newY) onto the top-left of bounds, and the
			// scale stretches the width and height to fill bounds.
			faceTemp1.GetTransform().Translate(-newX * sx + bounds.X, -newY * sy + bounds.Y);
			faceTemp1.GetTransform().Scale(sx, sy);

			var hyperlink = shape.GetFormat().GetHyperlink();
			if (hyperlink == null)
			{
				return faceTemp1;
			}
			// A hyperlink found in linkTargets becomes a named area over the page bounds, added to
			// renderState.Graphics and not to this face. Any other hyperlink is attached to the
			// image itself, so the face transform moves it with the image.
			if (linkTargets != null && linkTargets.ContainsKey(hyperlink))
			{
				LinkTarget target = (LinkTarget)linkTargets[hyperlink];
				shapeLinks[shape] = target;
				LinkArea area = new LinkArea(bounds, RecordTableEnumerator.GetString("", linkNameKey) + shape.GetHashCode());
				linkAreas[shape] = area;
				renderState.Graphics.Add(area);
			}
			else
			{
				multiPagesInfo.AddElement(new LinkArea(imageRect, hyperlink.GetAddress()));
			}
			return faceTemp1;
		}

		/// <summary>
		/// Same steps as ConvertToPdfFaceBody, except that the crop fractions shrink the visible
		/// part of the image and an image clip hides the rest.
		/// </summary>
		private PdfGraphicsFace ConvertToPdfFaceCropped(DrawingShape shape, Stream imageStream, RectangleF bounds)
		{
			int linkNameKey = 8;
			var format = shape.GetFormat();
			var multiPagesInfo = EmfGraphics.Load(new PointF(0f, 0f), new SizeF((float)format.GetWidth(), (float)format.GetHeight()), imageStream);
			var oldSize = new SizeF((float)multiPagesInfo.GetHeader().GetBoundsWidth(), (float)multiPagesInfo.GetHeader().GetBoundsHeight());
			imageStream.Position = 0L;
			multiPagesInfo = EmfGraphics.Load(new PointF(0f, 0f), oldSize, imageStream);

			var faceTemp = new PdfGraphicsFace();
			if (multiPagesInfo.GetHeader().GetWidth() * multiPagesInfo.GetHeader().GetHeight() < 0.0001)
			{
				return faceTemp;
			}

			faceTemp.Add(multiPagesInfo);
			var crop = shape.GetFormat().GetCrop();
			double cropLeft = crop.GetLeft();
			double cropRight = crop.GetRight();
			double cropTop = crop.GetTop();
			double cropBottom = crop.GetBottom();
			// Example: image width 200, cropLeft 0.1 and cropRight 0.2 give newX 20 and width 140.
			// If bounds.Width is 70, then sx is 0.5, and the translation of -20*0.5 puts the
			// cropped left edge at bounds.X.
			float newX = (float)(multiPagesInfo.GetSize().Width * cropLeft);
			float newY = (float)(multiPagesInfo.GetSize().Height * cropTop);
			float width = (float)(multiPagesInfo.GetSize().Width * (1d - cropLeft - cropRight));
			float height = (float)(multiPagesInfo.GetSize().Height * (1d - cropTop - cropBottom));
			RectangleF imageRect = new RectangleF(newX - 0.5f, newY - 0.5f, width + 1f, height + 1f);
			// The clip uses the padded rectangle, so a half-unit margin of the image shows around
			// the cropped area.
			faceTemp.SetImageClip(new CropRectangle(imageRect));
			faceTemp.SetTransform(new TransformMatrix());
			float sx = bounds.Width / width;
			float sy = bounds.Height / height;
			faceTemp.GetTransform().Translate(-newX * sx + bounds.X, -newY * sy + bounds.Y);
			faceTemp.GetTransform().Scale(sx, sy);

			var hyperlink = shape.GetFormat().GetHyperlink();
			if (hyperlink == null)
			{
				return faceTemp;
			}
			if (linkTargets != null && linkTargets.ContainsKey(hyperlink))
			{
				LinkTarget target = (LinkTarget)linkTargets[hyperlink];
				shapeLinks[shape] = target;
				LinkArea area = new LinkArea(bounds, RecordTableEnumerator.GetString("", linkNameKey) + shape.GetHashCode());
				linkAreas[shape] = area;
				renderState.Graphics.Add(area);
			}
			else
			{
				multiPagesInfo.AddElement(new LinkArea(imageRect, hyperlink.GetAddress()));
			}
			return faceTemp;
		}

		/// <summary>
		/// Sizes come from the shape's position multiplied by scales[0] for x and scales[1] for y.
		/// The result is placed relative to the page's left and top. The face is added only when
		/// both the image and the area are non-empty.
		/// </summary>
		private void DrawShape(DrawingShape shape, bool ignoreClip)
		{
			renderState.OffsetX = (float)shape.GetLeft() * (float)scales[0];
			renderState.OffsetY = (float)shape.GetTop() * (float)scales[1];
			renderState.Height = (float)shape.GetHeight() * (float)scales[1];
			renderState.Width = (float)shape.GetWidth() * (float)scales[0];
			try
			{
				MemoryStream imageStream = GetShapeImageStream(shape);
				imageStream.Seek(0L, SeekOrigin.Begin);
				// A zero-length stream, or a width or height of zero, skips the shape with nothing
				// added.
				if (imageStream.Length <= 0L || renderState.Height * renderState.Width == 0f)
				{
					return;
				}
				RectangleF bounds = new RectangleF(renderState.PageLeft + renderState.OffsetX, renderState.PageTop + renderState.OffsetY, renderState.Width, renderState.Height);
				PdfGraphicsFace face;
				if (shape.GetKind() == ShapeKind.Chart)
				{
					face = ConvertToPdfFaceBody(shape, imageStream, bounds);
				}
				else
				{
					face = ConvertToPdfFaceCropped(shape, imageStream, bounds);
				}
				// Clipping to the shape bounds is dropped when renderState disables it globally or
				// when the caller passes ignoreClip.
				if (renderState.DisableClipping || ignoreClip)
				{
					face.SetClip(null);
				}
				else
				{
					face.SetClip(new ClipRegion(bounds));
				}
				renderState.AddElement(face);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Returns the position in pages of the first page on the cell's sheet whose range contains
		/// both the cell's row and its column. The bounds are inclusive. When nothing matches it
		/// returns 0, which is the same value as a match on the first page.
		/// </summary>
		private static int FindPageIndex(ArrayList pages, CellRenderInfo cell)
		{
			int index = -1;
			foreach (PageInfo page in pages)
			{
				index++;
				if (page.SheetIndex != cell.GetCell().GetOwner().GetWorksheet().GetIndex())
					continue;
				if (cell.GetRow() < page.Range.FirstRow || cell.GetRow() > page.Range.LastRow)
					continue;
				if (cell.GetColumn() < page.Range.FirstColumn || cell.GetColumn() > page.Range.LastColumn)
					continue;
				return index;
			}
			return 0;
		}

		/// <summary>
		/// Loads the cell's height, text offset, alignment, black-and-white flag, background colour
		/// and link state into renderState. Height, text offset and alignment are written before
		/// the style check, so a null style leaves those values set but returns before the colour
		/// and rotation are written.
		/// </summary>
		private void DrawCell(CellRenderInfo cell)
		{
			int linkNameKey = 4;
			renderState.Height = (float)cell.GetHeight(m_worksheet, cell.GetRow(), m_pageInfo.HeightMode, cell.GetMergedRange()) * (float)scales[1];
			renderState.TextOffset = cell.GetTextOffset(m_worksheet, cell.GetRow(), m_pageInfo.HeightMode, cell.GetMergedRange());
			renderState.VerticalAlignment = cell.GetVerticalAlignment();
			renderState.HorizontalAlignment = cell.GetStyle().GetHorizontalAlignment();
			// Black-and-white turns on if either the sheet's page setup or the optional settings
			// ask for it.
			renderState.BlackAndWhite = m_worksheet.GetPageSetup().IsBlackAndWhite() || (m_settings != null && m_settings.BlackAndWhite);

			var style = cell.GetStyle();
			if (style == null)
			{
				return;
			}
			Color backColor = ColorHelper.GetColor(style);

			var hyperlink = cell.GetHyperlink();
			if (hyperlink != null)
			{
				if (linkTargets != null && linkTargets.ContainsKey(hyperlink))
				{
					LinkTarget target = (LinkTarget)linkTargets[hyperlink];
					if (cell.GetCell() == null)
					{
						// A missing cell object is looked up in m_cells before it is used as the
						// key in shapeLinks and linkAreas.
						cell.SetCell(m_cells.GetCell(cell.GetRow(), cell.GetColumn(), false));
					}
					shapeLinks[cell.GetCell()] = target;
					RectangleF rect = new RectangleF(renderState.PageLeft, renderState.PageTop, renderState.Width, renderState.Height);
					// The area name is the linkNameKey string, followed by the sheet name, row and
					// column, with the same string between each part.
					string name = string.Concat(new object[]
					{
						RecordTableEnumerator.GetString("", linkNameKey),
						cell.GetCell().GetOwner().GetWorksheet().GetName(),
						RecordTableEnumerator.GetString("", linkNameKey),
						cell.GetCell().GetRow(),
						RecordTableEnumerator.GetString("", linkNameKey),
						cell.GetCell().GetColumn()
					});
					LinkArea area = new LinkArea(rect, name);
					linkAreas[cell.GetCell()] = area;
					renderState.Graphics.Add(area);
				}
				else
				{
					int linkKind = hyperlink.GetKind(m_workbook.GetWorksheets());
					// Only kinds 0 and 1 mark the cell as a hyperlink with an address. Other kinds
					// add nothing.
					if (linkKind == 0 || linkKind == 1)
					{
						renderState.HasHyperlink = true;
						renderState.HyperlinkAddress = hyperlink.GetAddress();
					}
				}
			}

			renderState.BackColor = backColor;
			// Rotation is copied only when it is not 255. Otherwise renderState keeps the rotation
			// it already had.
			if (style.GetRotation() != 255)
			{
				renderState.Rotation = style.GetRotation();
			}
		}

		/// <summary>
		/// Draws the first chart of m_worksheet as one image, scaled by the same factor on both
		/// axes so that it fits the page.
		/// </summary>
		private void DrawChartSheet(Worksheet sheet)
		{
			renderState.Graphics = new PdfGraphicsFace();
			var chart = m_worksheet.GetCharts().Get(0);
			var chartPageSetup = m_worksheet.GetCharts().Get(0).GetPageSetup();
			renderState.Cells = m_worksheet.GetCells();
			renderState.ClearState();
			renderState.ClearStyle();
			renderState.Range = null;
			renderState.OffsetX = 0f;
			renderState.OffsetY = 0f;
			renderState.Scales = scales;
			float chartWidth = (float)(chart.GetSize().GetWidth() * scales[0]);
			float chartHeight = (float)(chart.GetSize().GetHeight() * scales[1]);
			// The zoom is the smaller of two ratios: the page width or height, after subtracting
			// the margins multiplied by 72, divided by the scaled chart width or height. Example:
			// a 600-wide page, 1 unit of combined side margins and a 264-wide chart give 528/264 =
			// 2 for the width ratio.
			float zoom = (float)Math.Min(
				(pageSize[0] - (chartPageSetup.GetLeftMargin() + chartPageSetup.GetRightMargin()) * 72d) / chartWidth,
				(pageSize[1] - (chartPageSetup.GetTopMargin() + chartPageSetup.GetBottomMargin()) * 72d) / chartHeight);
			renderState.Width = chartWidth * zoom;
			renderState.Height = chartHeight * zoom;
			m_pageInfo.PageWidth = pageSize[0];
			m_pageInfo.PageHeight = pageSize[1];

			if (renderState.Height * renderState.Width != 0f)
			{
				MemoryStream imageStream = new MemoryStream();
				// The chart is rendered into memory in the configured image type, and the stream
				// is rewound before drawing.
				chart.SaveToImage(imageStream, m_chartImageSettings.ImageType);
				imageStream.Seek(0L, SeekOrigin.Begin);
				if (imageStream.Length > 0L)
				{
					renderState.DrawImage(imageStream);
				}
			}
			// Flush and the origin reset run even when no image was drawn.
			renderState.Flush();
			renderState.SetOrigin(0f, 0f);
		}

		#region Convert to Graphics
		/// <summary>
		/// Copies the page's range, scales, sizes and margins into fields, then either draws a
		/// chart sheet or renders the page's cell range.
		/// </summary>
		public PdfGraphicsFace ConvertPrintAreaGraphics()
		{
			m_cells = m_worksheet.GetCells();
			PageInfo pageInfo = m_pageInfo;
			m_sheetIndex = pageInfo.SheetIndex;
			m_worksheet = m_workbook.GetWorksheets().Get(m_sheetIndex);
			scales = pageInfo.Scales;
			m_firstRow = pageInfo.Range.FirstRow;
			m_lastRow = pageInfo.Range.LastRow;
			m_minColumn = pageInfo.Range.FirstColumn;
			m_minRow = pageInfo.Range.FirstRow;
			m_printableWidth = pageInfo.PrintableWidth;
			m_printableHeight = pageInfo.PrintableHeight;
			m_pageWidth = pageInfo.PageWidth;
			m_pageHeight = pageInfo.PageHeight;
			m_leftMargin = pageInfo.LeftMargin;
			m_topMargin = pageInfo.TopMargin;
			m_rightMargin = pageInfo.RightMargin;
			m_bottomMargin = pageInfo.BottomMargin;
			m_headerMargin = pageInfo.HeaderMargin;
			m_footerMargin = pageInfo.FooterMargin;
			float originY = pageInfo.Origin.Y;
			float originX = pageInfo.Origin.X;
			if (m_worksheet.GetSheetType() == SheetType.Chart)
			{
				// If drawing the chart sheet throws, the method falls through and renders the cell
				// range instead.
				try
				{
					DrawChartSheet(m_worksheet);
					return renderState.Graphics;
				}
				catch
				{
				}
			}
			CellRange range = new CellRange(m_firstRow, m_minColumn, m_lastRow, pageInfo.Range.LastColumn);
			RenderRange(range, originX, originY);
			return renderState.Graphics;
		}

		public PdfGraphicsFace ConvertUsedRangeGraphics()
		{
			m_cells = m_worksheet.GetCells();
			PageInfo pageInfo = m_pageInfo;
			m_sheetIndex = pageInfo.SheetIndex;
			m_worksheet = m_workbook.GetWorksheets().Get(m_sheetIndex);
			scales = pageInfo.Scales;
			m_firstRow = pageInfo.Range.FirstRow;
			m_lastRow = pageInfo.Range.LastRow;
			// Unlike the print-area path, the minimum column and minimum row keep the smallest
			// value seen across calls, compared with the earlier field values.
			m_minColumn = Math.Min(pageInfo.Range.FirstColumn, m_minColumn);
			m_minRow = Math.Min(pageInfo.Range.FirstRow, m_minRow);
			m_printableWidth = pageInfo.PrintableWidth;
			m_printableHeight = pageInfo.PrintableHeight;
			m_pageWidth = pageInfo.PageWidth;
			m_pageHeight = pageInfo.PageHeight;
			m_leftMargin = pageInfo.LeftMargin;
			m_topMargin = pageInfo.TopMargin;
			m_rightMargin = pageInfo.RightMargin;
			m_bottomMargin = pageInfo.BottomMargin;
			m_headerMargin = pageInfo.HeaderMargin;
			m_footerMargin = pageInfo.FooterMargin;
			float originY = pageInfo.Origin.Y;
			float originX = pageInfo.Origin.X;
			if (m_worksheet.GetSheetType() == SheetType.Chart)
			{
				try
				{
					DrawChartSheet(m_worksheet);
					return renderState.Graphics;
				}
				catch
				{
				}
			}
			// The rendered range still starts at this page's own first column, not at m_minColumn.
			CellRange range = new CellRange(m_firstRow, pageInfo.Range.FirstColumn, m_lastRow, pageInfo.Range.LastColumn);
			RenderRange(range, originX, originY);
			return renderState.Graphics;
		}

		/// <summary>
		/// A print area that is non-null and non-empty selects the print-area path; otherwise the
		/// used range is drawn.
		/// </summary>
		public PdfGraphicsFace ConvertPageGraphics()
		{
			var printArea = m_worksheet.GetPageSetup().GetPrintArea();
			if (printArea != null && printArea.Length > 0)
			{
				return ConvertPrintAreaGraphics();
			}
			return ConvertUsedRangeGraphics();
		}

		/// <summary>
		/// Starts a fresh Graphics face, then brackets rendering with SaveState and RestoreState so
		/// that the page state held in renderState comes back after the header and footer are
		/// drawn. Complete and Flush follow to finish the output.
		/// </summary>
		public PdfGraphicsFace ConvertHeaderFooterGraphics()
		{
			renderState.Graphics = new PdfGraphicsFace();
			renderState.SaveState();
			renderState.ResetPage();
			renderState.ClearState();
			renderState.ClearStyle();
			m_headerFooterRenderer = new HeaderFooterRenderer(m_workbook, renderState);
			m_headerFooterRenderer.Render(m_worksheet, m_pageNumber, m_pageCount, m_pageInfo);
			renderState.RestoreState();
			renderState.Complete();
			renderState.Flush();
			return renderState.Graphics;
		}
		#endregion
	}
	#endregion
}
