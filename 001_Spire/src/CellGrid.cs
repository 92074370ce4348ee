/*
 * Builds a table shape from a group of drawn child shapes read from binary slide records. The
 * left, top, right and bottom edge of each child become keys in two sorted coordinate sets, and
 * those keys become the column and row offsets of a grid of cells. Each child is then mapped to
 * the cell at its top-left corner: lines become borders, and rectangles and text boxes supply
 * fill, text, margins and row and column spans. Alternative text, name, hidden state, placeholder
 * and minimal row heights are then read from further records on the container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

/// <summary>
/// Represents a table in the slide.
/// </summary>
internal sealed partial class CellGrid : ShapeBase, ITable
{
	/// <summary>
	/// Exception with breaking merged cell.
	/// </summary>
	private const string MergedCellBreakError = "Can not break merged cells";

	internal const double EmuToInchFactor = 3.937007874015748e-05;

	private const double UnitScale = 1.0;

	#region Fields

	/// <summary>
	/// Collection of rows in the table.
	/// </summary>
	private TableRowCollection rows = new TableRowCollection();

	/// <summary>
	/// Collection of columns in the table.
	/// </summary>
	private ColumnCollection columns = new ColumnCollection();

	private byte cellFlags = 0;

	internal SlideWrapper Document = null;

	internal Guid tableId = Guid.Empty;

	private FontSettings[,] cells;

	internal TextParagraph.gi paragraphFormat = new TextParagraph.gi();

	private bool frameDirty = false;

	private bool isLoaded = false;

	private static readonly string[] defaultNames;

	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="CellGrid"/> class.
	/// </summary>
	/// <param name="parentSlide">
	/// The parent slide.
	/// </param>
	/// <param name="frame">
	/// The graphic frame.
	/// </param>
	/// <param name="graphics">
	/// The graphics.
	/// </param>
	internal CellGrid(ActiveSlide parentSlide, ShapeElement2 frame, SlideRegistry graphics)
		: base(parentSlide, frame, graphics)
	{
		this.bju = new FillFormat(this);
		this.bjv = new EffectDag(this);
		this.InitializeFromFrame(frame);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CellGrid"/> class.
	/// </summary>
	/// <param name="shapes">
	/// The collection where shape was created.
	/// </param>
	/// <param name="nonVisual">
	/// The non-visual properties.
	/// </param>
	/// <param name="slideInfo">
	/// The slide where shape was loaded.
	/// </param>
	internal CellGrid(ShapeCollection shapes, ShapeContainer nonVisual, ActiveSlide.ge slideInfo)
		: base(shapes, nonVisual, slideInfo)
	{
		this.bju = new FillFormat(this);
		this.bjv = new EffectDag(this);
		// Only this constructor creates bjw, and InitializeFromRecords writes the table origin and
		// size into it, so it must exist before that call.
		this.bjw = new FillProperties();
		this.InitializeFromRecords(nonVisual, slideInfo);
	}

	/// <summary>
	/// Initializes the table from binary slide records.
	/// </summary>
	internal void InitializeFromRecords(ShapeContainer nonVisual, ActiveSlide.ge slideInfo)
	{
		var hasText = false;

		// The group is rejected unless it has a first frame and that frame reports IsHidden as
		// true.
		if (nonVisual.GetFirstFrame() == null || !nonVisual.GetFirstFrame().IsHidden())
			throw new AppException(AnimationEffectCollection.b("", 10));

		var items = nonVisual.GetItems();
		var count = items.Count;
		// SortedList keys with null values act as sorted sets of doubles, so an edge shared by
		// neighbouring shapes is stored once; cells spanning x 0–100 and 100–250 give keys 0, 100
		// and 250.
		var xCoords = new SortedList();
		var yCoords = new SortedList();

		// Collect the grid lines
		for (var i = 1; i < count; i++)
		{
			var timing = items[i] as SlideTiming;
			if (timing == null)
				continue;

			// Geometry comes from the layout when there is one and from the theme otherwise, and
			// every value is scaled by 1/8.
			var left = (timing.GetLayout() != null
				? timing.GetLayout().__n5feceb66ffc86f38d952786c()
				: timing.GetTheme().__n5feceb66ffc86f38d952786c()) / 8.0;
			var top = (timing.GetLayout() != null
				? timing.GetLayout().__n6b86b273ff34fce19d6b804e()
				: timing.GetTheme().__n6b86b273ff34fce19d6b804e()) / 8.0;
			var width = (timing.GetLayout() != null
				? timing.GetLayout().__nd4735e3a265e16eee03f5971()
				: timing.GetTheme().__nd4735e3a265e16eee03f5971()) / 8.0;
			var height = (timing.GetLayout() != null
				? timing.GetLayout().__n4e07408562bedb8b60ce05c1()
				: timing.GetTheme().__n4e07408562bedb8b60ce05c1()) / 8.0;

			xCoords[left] = null;
			yCoords[top] = null;
			xCoords[left + width] = null;
			yCoords[top + height] = null;
		}

		// An empty set makes GetKey throw ArgumentOutOfRangeException, so a group with no
		// SlideTiming children fails here.
		var originX = (double)xCoords.GetKey(0);
		var originY = (double)yCoords.GetKey(0);
		bjw.cow((float)originX);
		bjw.cou((float)originY);

		// Table width and height are the span from the smallest to the largest key on each axis.
		bjw.coz((float)(((double)xCoords.GetKey(xCoords.Count - 1)) - originX));
		bjw.cpa((float)(((double)yCoords.GetKey(yCoords.Count - 1)) - originY));

		var rowCount = yCoords.Count;
		var columnCount = xCoords.Count;
		rows = new TableRowCollection();
		rows.afm.Capacity = rowCount;
		columns = new ColumnCollection();
		columns.aes.Capacity = columnCount;

		for (var index = 0; index < xCoords.Count; index++)
		{
			var xCoord = (double)xCoords.GetKey(index);
			// Column offsets are relative to the leftmost edge, so keys 0, 100 and 250 create
			// three columns at those offsets.
			columns.aes.Add(new TableColumn(this, xCoord - originX));
		}

		for (var index = 0; index < yCoords.Count; index++)
		{
			var yCoord = (double)yCoords.GetKey(index);
			rows.afm.Add(new TableRow(this, yCoord - originY, 0.1));
		}

		// Only lines, rectangles and text boxes may form a table
		for (var i = 1; i < count; i++)
		{
			var timing = items[i] as SlideTiming;
			if (timing == null)
				continue;

			var shapeType = timing.GetTimeline().tjz();
			if (shapeType != StatusCode.Line && shapeType != StatusCode.Rectangle && shapeType != StatusCode.TextBox)
				throw new AppException(AnimationEffectCollection.b("", 10));
		}

		// The grid must be filled here, after rows and columns exist and before the loop below
		// indexes cells through them.
		fillTableCells(rowCount, columnCount);

		for (var i = 1; i < count; i++)
		{
			var timing = items[i] as SlideTiming;
			if (timing == null)
				continue;

			var shapeType = timing.GetTimeline().tjz();
			var x = (timing.GetLayout() != null
				? timing.GetLayout().__n5feceb66ffc86f38d952786c()
				: timing.GetTheme().__n5feceb66ffc86f38d952786c()) / 8.0 - originX;
			var y = (timing.GetLayout() != null
				? timing.GetLayout().__n6b86b273ff34fce19d6b804e()
				: timing.GetTheme().__n6b86b273ff34fce19d6b804e()) / 8.0 - originY;
			var width = (timing.GetLayout() != null
				? timing.GetLayout().__nd4735e3a265e16eee03f5971()
				: timing.GetTheme().__nd4735e3a265e16eee03f5971()) / 8.0;
			var height = (timing.GetLayout() != null
				? timing.GetLayout().__n4e07408562bedb8b60ce05c1()
				: timing.GetTheme().__n4e07408562bedb8b60ce05c1()) / 8.0;

			// The row index is found from the y offset through the first column, and the column
			// index from the x offset through the first row.
			var rowIndex = columns[0].FindByOffset(y);
			var columnIndex = rows[0].FindByOffset(x);
			var cell = rows.afn(rowIndex).acak(columnIndex);

			if (shapeType == StatusCode.Line)
			{
				TextLineFormat border;
				var isTop = false;
				var isLeft = false;

				// A line with zero width is a vertical left border and one with zero height is a
				// top border; any other line is a diagonal, up when the two timeline values differ
				// and down when they match.
				if (width == 0.0)
				{
					border = cell.BorderLeft;
					isLeft = true;
				}
				else if (height == 0.0)
				{
					border = cell.BorderTop;
					isTop = true;
				}
				else if (timing.GetTimeline().tkb() != timing.GetTimeline().tkc())
				{
					border = cell.BorderDiagonalUp;
				}
				else
				{
					border = cell.BorderDiagonalDown;
				}

				border.acqy(timing, slideInfo, true, LineJoinType.Miter, false);

				// A left border that is longer than one cell is copied down to each following row
				// whose acds value is still below the line's bottom end y + height.
				if (isLeft)
				{
					var lastRow = rowIndex + 1;
					while (cell.FirstTableColumn.acds(lastRow) < y + height)
						lastRow++;
					for (var r = rowIndex + 1; r < lastRow; r++)
						cell.FirstTableColumn.acak(r).BorderLeft.acqy(cell.BorderLeft);
				}

				// A top border is likewise copied to each following column whose acaq value is
				// below x + width.
				if (isTop)
				{
					var lastColumn = columnIndex + 1;
					while (cell.FirstTableRow.acaq(lastColumn) < x + width)
						lastColumn++;
					for (var c = columnIndex + 1; c < lastColumn; c++)
						cell.FirstTableRow.acak(c).BorderTop.acqy(cell.BorderTop);
				}

				// Lines only set borders, so they never change fill, text or spans.
				continue;
			}

			if (shapeType != StatusCode.Rectangle && shapeType != StatusCode.TextBox)
				throw new AppException(AnimationEffectCollection.b("", 10));

			cell.FillFormat.absa(timing, slideInfo);

			// Text is taken only when the timing value is nonzero and the renderer passes its
			// check, and at least one such cell must exist or loading fails after the loop.
			if (timing.ReadTimingValue() != 0)
			{
				var data = timing.GetRenderer();
				if (data != null && data.bxg().krc())
				{
					cell.acii = new TextFrame2((IActiveSlide)cell, timing, slideInfo);
					data.Payload().tzn();

					// The master that supplies the value passed to the text frame depends on the
					// parent's type; any other parent leaves the text frame without it.
					object parent = Parent;
					MasterSlide master = null;
					if (parent is LoadedSlide)
						master = ((LoadedSlide)parent).GetLayoutMaster();
					else if (parent is ManagedSlide)
						master = ((ManagedSlide)parent).MasterSlide();
					else if (parent is MasterSlide)
						master = (MasterSlide)parent;

					if (master != null)
						cell.acii.__nf5ca38f748a1d6eaf726b8a4().acny(master.__nd4735e3a265e16eee03f5971());

					hasText = true;

					// Each margin is copied only when it is not NaN, so a cell keeps its default
					// margin where the text frame has none.
					if (!double.IsNaN(cell.acii.__n4ec9599fc203d176a301536c()))
						cell.MarginLeft = cell.acii.__n4ec9599fc203d176a301536c();
					if (!double.IsNaN(cell.acii.__n4fc82b26aecb47d2868c4efb()))
						cell.MarginTop = cell.acii.__n4fc82b26aecb47d2868c4efb();
					if (!double.IsNaN(cell.acii.__n4e07408562bedb8b60ce05c1()))
						cell.MarginRight = cell.acii.__n4e07408562bedb8b60ce05c1();
					if (!double.IsNaN(cell.acii.jeg()))
						cell.MarginBottom = cell.acii.jeg();

					cell.TextAnchorType = cell.acii.__n8527a891e224136950ff32ca();
					cell.VerticalTextType = cell.VerticalTextType;
				}
			}

			// The span grows while the next boundary is below the shape's far edge; with
			// boundaries 0, 100 and 250, a shape from 0 with width 250 stops at endColumn 2, so it
			// spans two columns.
			var endColumn = columnIndex + 1;
			while (cell.FirstTableRow.acaq(endColumn) < x + width)
				endColumn++;

			var endRow = rowIndex + 1;
			while (cell.FirstTableColumn.acds(endRow) < y + height)
				endRow++;

			cell.acik = endColumn - columnIndex;
			cell.acij = endRow - rowIndex;

			// Every cell in the covered block, the anchor included, points its aciz at the anchor
			// cell.
			for (var r = rowIndex; r < endRow; r++)
			{
				var row = rows.afn(r);
				for (var c = columnIndex; c < endColumn; c++)
					row.acak(c).aciz = cell;
			}

			// Clearing the anchor's own aciz afterwards leaves only the covered cells pointing at
			// it.
			cell.aciz = null;
		}

		if (!hasText)
			throw new AppException(AnimationEffectCollection.b("", 10));

		AlternativeText = "";
		this.bkr((uint)nonVisual.GetFirstHyperlink().__n5feceb66ffc86f38d952786c());

		if (nonVisual.GetFirstPosition() != null)
		{
			var w = nonVisual.GetFirstPosition().GetRecords()[897] as BinaryBlob;
			if (w != null)
			{
				// UnicodeEncoding decodes the blob as little-endian UTF-16, and a trailing NUL
				// character is dropped so it does not appear in the text.
				var enc = new UnicodeEncoding();
				var chars = enc.GetChars(w.bxq());
				if (chars != null && chars.Length > 0)
				{
					if (chars[chars.Length - 1] != 0)
						AlternativeText = new string(chars);
					else
						AlternativeText = new string(chars, 0, chars.Length - 1);
				}
			}

			w = nonVisual.GetFirstPosition().GetRecords()[896] as BinaryBlob;
			if (w != null)
			{
				var enc = new UnicodeEncoding();
				var chars = enc.GetChars(w.bxq());
				if (chars != null && chars.Length > 0)
				{
					if (chars[chars.Length - 1] != 0)
						Name = new string(chars);
					else
						Name = new string(chars, 0, chars.Length - 1);
				}
			}

			var reader = nonVisual.GetFirstPosition().GetRecords()[959] as FlagRecord;
			if (reader != null)
			{
				// Only bit value 2 of the flags decides whether the table is hidden.
				IsHidden = (reader.Flags() & 2u) != 0u;
			}

			if (nonVisual.GetFirstGeometry() != null && nonVisual.GetFirstGeometry().kru() != null)
			{
				// The placeholder is looked up by the container in slideInfo.abxz and is applied
				// only when a geometry entry exists and the lookup returns a value.
				var placeholder = (Placeholder.gh)slideInfo.abxz[nonVisual];
				if (placeholder != null)
					bjx = Placeholder.acke(placeholder.ackg, Parent, placeholder.ackh, placeholder.acki, slideInfo);
			}
		}

		var m = nonVisual.GetItems()[0] as ComponentContainer;
		if (m != null)
		{
			object record = m.__n5feceb66ffc86f38d952786c(ElementCode.TertiaryOptions);
			var setA = (ShapeIdListRecord)record;
			if (setA != null)
			{
				var heights = setA.GetIds();
				// Taking the smaller count stops out-of-range access when the record lists fewer
				// or more heights than there are rows; each height is scaled by 1/8 like the
				// coordinates.
				var num = Math.Min(rows.Count, heights.Length);
				for (var index = 0; index < num; index++)
				{
					rows[index].MinimalHeight = (heights[index] / 8.0);
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// Fills the table cells.
	/// </summary>
	/// <param name="rowCount">The rows number.</param>
	/// <param name="columnCount">The columns number.</param>
	private void fillTableCells(int rowCount, int columnCount)
	{
		// Cells are created row by row, and each Cell object is added to both its row's and its
		// column's acag list, so both views share the same instances.
		for (var yCurrentCoord = 0; yCurrentCoord < rowCount; yCurrentCoord++)
		{
			for (var xCurrentCoord = 0; xCurrentCoord < columnCount; xCurrentCoord++)
			{
				var row = rows.afn(yCurrentCoord);
				var column = columns.aet(xCurrentCoord);
				var c = new Cell(row, column);
				row.acag.Add(c);
				column.acag.Add(c);
			}
		}
	}
}
