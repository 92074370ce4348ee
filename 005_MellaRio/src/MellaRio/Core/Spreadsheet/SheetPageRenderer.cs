/*
 * Renders one printed page of a sheet into a fresh PageLayoutResult. RenderPage sizes the page
 * from the print-title columns and the page's column and row ranges, then loads the page span into
 * the shared context. It prepares columns, rows, cells and borders, and records each row. Finally
 * it lays out the range and draws the page in layers. FlattenItems unrolls nested drawing groups.
 */
using System;
using System.Collections;
using Spire.Chart.Ipo;
using MellaRio.Ill;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.RichText;
using MellaRio.Core.ModelSerialize.Base;

namespace MellaRio.Core.Spreadsheet
{
	internal partial class SheetPageRenderer : SheetRendererBase
	{
		/// <summary>
		/// The bounds are zeroed first, so a caller gets zero size when the row range is unset.
		/// </summary>
		public PageLayoutResult RenderPage(ref RectangleF bounds)
		{
			float width = 0f;
			float height = 0f;
			PageLayoutResult result = new PageLayoutResult();
			context.Result = result;
			offsetY = 0f;
			offsetX = 0f;
			context.ContentWidth = 0f;
			context.ContentHeight = 0f;
			bounds.Width = 0f;
			bounds.Height = 0f;
			// Returns an empty result with zero bounds when the range is unset.
			if (firstRow < 0 || lastRow < 0)
			{
				return result;
			}
			// Each size is the sheet value times 72 times the axis scale, so with scale 0.5 a
			// width of 1 adds 36. Print-title columns are counted before the page's own columns.
			for (int column = printTitles.FirstColumn; column <= printTitles.LastColumn; column++)
			{
				width += (float)(sheetProvider.GetSheet().GetColumnWidth(column) * 72d * scale[0]);
			}
			// A negative firstColumn ends this loop at once and adds no width.
			for (int column = firstColumn; column <= lastColumn && column >= 0; column++)
			{
				width += (float)(sheetProvider.GetSheet().GetColumnWidth(column) * 72d * scale[0]);
			}
			for (int row = firstRow; row <= lastRow && row >= 0; row++)
			{
				height += (float)(sheetProvider.GetSheet().GetRowHeight(row) * 72d * scale[1]);
			}
			bounds.X = 0f;
			bounds.Y = 0f;
			bounds.Width = width;
			bounds.Height = height;
			// The context's row span is the union of the page rows and the print-title rows.
			context.FirstRow = Math.Min(firstRow, printTitles.FirstRow);
			context.FirstColumn = printTitles.FirstColumn;
			context.LastRow = Math.Max(lastRow, printTitles.LastRow);
			context.LastColumn = printTitles.LastColumn;
			context.Sheet = sheetProvider.GetSheet();
			context.PrepareColumns();
			context.PrepareRows();
			context.PrepareCells();
			context.PrepareBorders();
			offsetX = 0f;
			offsetY = 0f;
			context.Scale = scale;
			context.IsRendering = true;
			// The guard above makes firstRow non-negative here.
			for (int row = firstRow; row <= lastRow; row++)
			{
				double rowHeight = sheetProvider.GetSheet().GetRowHeight(row);
				pageInfo.RowIndexes.Add(row);
				PrepareRow(row, firstRow, printTitles.FirstColumn, lastRow, printTitles.LastColumn);
				context.ContentHeight += (float)(rowHeight * 72d * scale[1]);
			}
			bounds.Width = width;
			bounds.Height = height;
			RangeBounds range = new RangeBounds(context.FirstRow, context.FirstColumn, context.LastRow, context.LastColumn);
			// Layout runs before any drawing. The draw calls then paint background, cells,
			// borders, shapes and headers in that order.
			this.LayoutRange(range, true);
			context.DrawBackground(offsetX, offsetY, this);
			context.DrawCells(offsetX, offsetY, this);
			context.DrawBorders();
			context.DrawShapes();
			context.DrawHeaders(0f, 0f);
			context.Finish();
			context.IsRendering = false;
			return result;
		}

		public PageRenderInfo CreateRenderInfo()
		{
			return new PageRenderInfo(options.Settings);
		}

		private IEnumerable<DrawingItem> FlattenItems(IEnumerable items)
		{
			foreach (DrawingItem item in items)
			{
				// An item with no children or a single child is yielded unchanged. A group with
				// more children is never yielded itself, only its flattened children.
				if (item.Children == null || item.Children.Count <= 1)
				{
					yield return item;
					continue;
				}
				currentGroup = item;
				foreach (DrawingItem child in item.Children)
				{
					// Each child's edges are shifted by the group's edges. A group left of 10 and
					// a child left of 5 give 15.
					child.SetBounds(item.GetLeft() + child.GetLeft(), item.GetTop() + child.GetTop(), item.GetRight() + child.GetRight(), item.GetBottom() + child.GetBottom());
				}
				foreach (DrawingItem nested in FlattenItems(item.Children))
				{
					yield return nested;
				}
			}
		}
	}
}
