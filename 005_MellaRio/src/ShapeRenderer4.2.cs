/*
 * Renders a rectangular block of cells, rows FirstRow to LastRow by columns FirstColumn to
 * LastColumn, as drawing groups for cell fills, border lines, grid lines, text and images.
 * CollectBorders gathers each cell's edges into RowBorders and ColumnBorders. DrawBorders joins
 * matching neighbours into runs and draws them, and DrawGridLines then adds light lines only on
 * edges no border covers. Edges are named by integer keys, and the shared Processed table records
 * edges already drawn so each is stroked once. The Reset methods assign the groups and tables the
 * drawing methods fill, and DrawGrid, FlushBackground, FlushText and FlushImages hand finished
 * groups to wki.ᜁ.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

internal partial class ShapeRenderer4
{
	/// <summary>
	/// Set by the constructor; GetBrush keeps its brush cache in this context's lvc table, so every
	/// renderer built on the same context shares that cache.
	/// </summary>
	private RenderContext3 context;
	/// <summary>
	/// FirstRow to LastRow and FirstColumn to LastColumn bound every grid loop inclusively, and the
	/// first and last values decide which edges are treated as outer edges of the block.
	/// </summary>
	public int FirstRow;
	public int FirstColumn;
	public int LastRow;
	public int LastColumn;
	/// <summary>
	/// X, Y, Width and Height hold the current cell rectangle. DrawMergedCells and DrawBorders
	/// overwrite them before each item they draw, so after such a call they describe the last item
	/// drawn.
	/// </summary>
	public float Height;
	public float Width;
	public float X;
	public float Y;
	public int PaddingLeft;
	public int PaddingTop;
	public float PaddingRight;
	public float PaddingBottom;
	public Color FrameColor;
	public bool IsHighlighted;
	/// <summary>
	/// Six slots rebuilt by BuildEdgeEntries and BuildDiagonalEntries. Slots 0 to 3 are the left,
	/// top, right and bottom edges and slots 4 and 5 the two diagonals. Each filled slot is an
	/// ArrayList of pen width, Color and ResultCode style, to which DrawBorders later appends a run
	/// length.
	/// </summary>
	public ArrayList StyleEntries;
	public FillStyle AnchorPosition;
	public FillStyle Alignment;
	/// <summary>
	/// Maps the cell key (row &lt;&lt; 10) + column to a CellState. For row 3, column 5 the key is
	/// 3072 + 5 = 3077, and the key stays distinct for each pair only while column is below 1024.
	/// </summary>
	public Hashtable Cells = new Hashtable();
	/// <summary>
	/// Horizontal edge entries, stored under the cell key of the row below the edge: a cell's top
	/// edge uses its own key and its bottom edge the key of row + 1.
	/// </summary>
	public Hashtable RowBorders = new Hashtable();
	/// <summary>
	/// Vertical edge entries, stored under the cell key of the column right of the edge, so a
	/// cell's right edge is found under column + 1.
	/// </summary>
	public Hashtable ColumnBorders = new Hashtable();
	public float Rotation;
	public string Caption;
	public RectangleF Bounds;
	public float ShadowX;
	public float ShadowY;
	private LayoutInfo layout;
	public Workbook3 Measurer;
	public string Text;
	/// <summary>
	/// Edge keys already drawn. An edge key is (row &lt;&lt; 11) + (column &lt;&lt; 1), plus 1 for
	/// the vertical edge left of the cell or 0 for the horizontal edge above it. Row 3, column 5
	/// gives 6155 and 6154. DrawBorderLine reads and fills this table, and DrawGrid clears it.
	/// </summary>
	public Hashtable Processed = new Hashtable();
	/// <summary>
	/// Edge keys with the same encoding as Processed. CollectBorders sets a key to 1 while a
	/// coloured cell has no style on that edge and to 0 once a style appears. DrawGridLines copies
	/// entries from here into Processed.
	/// </summary>
	private Hashtable suppressedEdges = new Hashtable();
	public Color TextColor;
	public float TextScale;
	public bool IsLocked;
	public bool IsHidden;
	public bool NeedsRedraw;
	public string ToolTip;
	public CellState Cell;
	public ArrayList Runs;
	/// <summary>
	/// Index 0 scales horizontal sizes (column widths, pen widths, font sizes) and index 1 scales
	/// vertical sizes (row heights).
	/// </summary>
	public double[] ScaleFactors;
	public float Zoom;
	public bool IsRasterized;
	/// <summary>
	/// Images collected by CacheImage until FlushImages emits and replaces them; ResetImageLayer
	/// creates the collection only when it is still null.
	/// </summary>
	private IndecydaRel images;
	/// <summary>
	/// Keys that DrawCellValues looks up in Cell.properties, in array order.
	/// </summary>
	private static string[] propertyKeys;

	static ShapeRenderer4()
	{
		propertyKeys = new string[] { "", "", "" };
	}

	/// <summary>
	/// Only stores the context; the groups and tables that the drawing methods add to are assigned
	/// by the Reset methods.
	/// </summary>
	public ShapeRenderer4(RenderContext3 renderContext)
	{
		this.context = renderContext;
	}

	/// <summary>
	/// Prepare calls this after BuildText, so the Zoom that BuildText computed has already gone
	/// into the text transform before it returns to 1.
	/// </summary>
	private void ResetCaption()
	{
		this.Caption = null;
		this.Zoom = 1f;
	}

	/// <summary>
	/// Cell, Runs, ScaleFactors and the geometry fields must be set before this call, because
	/// BuildText lays out and emits the text from them.
	/// </summary>
	public void Prepare()
	{
		this.BuildText();
		this.ResetCaption();
	}

	/// <summary>
	/// Draws light lines around every visible cell of the block. An edge that has a stored border
	/// entry with a non-default style is left alone. Edges on the block boundary use outerPen, and
	/// inner edges use innerPen only when their key is not in Processed. Every line goes through
	/// DrawBorderLine, which also refuses keys already processed.
	/// </summary>
	internal void DrawGridLines(float x, float y)
	{
		this.Y = y;
		this.X = x;
		int key = 0;
		ArrayList outerPen = new ArrayList();
		ArrayList innerPen = new ArrayList();
		// Pens take the border entry layout of width, colour and style. The outer width is
		// ScaleFactors[0] and the inner width is 0.6 of it, so ScaleFactors[0] = 2 gives 2 and
		// 1.2.
		outerPen.Add((float)this.ScaleFactors[0] * 1f);
		innerPen.Add((float)this.ScaleFactors[0] * 0.6f);
		outerPen.Add(Color.Black);
		innerPen.Add(Color.Black);
		outerPen.Add(ResultCode.ᜌ);
		innerPen.Add(ResultCode.ᜂ);
		float left = x;
		float top = y;
		// Before the grid pass, entries of suppressedEdges are copied into Processed so the
		// inner-edge tests below skip those keys.
		IDictionaryEnumerator enumerator = this.suppressedEdges.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				if (dictionaryEntry.Value.ToString() == "" && !this.Processed.Contains((int)dictionaryEntry.Key))
				{
					this.Processed[(int)dictionaryEntry.Key] = 1;
				}
			}
		}
		finally
		{
			// Disposes the enumerator if it supports it, as a foreach would.
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		for (int row = this.FirstRow; row <= this.LastRow; row++)
		{
			// Heights are Measurer.ovk times ScaleFactors[1], and widths are Measurer.ovg times
			// ScaleFactors[0] times 72. A zero size skips the row or column without moving the
			// running position.
			float rowHeight = (float)this.ScaleFactors[1] * (float)this.Measurer.ovk(row);
			if (rowHeight == 0f)
			{
				continue;
			}
			left = x;
			for (int column = this.FirstColumn; column <= this.LastColumn; column++)
			{
				float columnWidth = (float)this.ScaleFactors[0] * (float)this.Measurer.ovg(column) * 72f;
				if (columnWidth == 0f)
				{
					continue;
				}
				// Left edge of the cell: the odd vertical key of this column.
				key = (row << 11) + (column << 1) + 1;
				bool covered = false;
				int cellKey = (row << 10) + column;
				if (this.ColumnBorders.ContainsKey(cellKey))
				{
					ArrayList border = this.ColumnBorders[cellKey] as ArrayList;
					if ((ResultCode)border[2] != default(ResultCode))
					{
						covered = true;
					}
				}
				if (!covered)
				{
					// The block's first column always gets the outer pen; DrawBorderLine still
					// checks Processed itself.
					if (column == this.FirstColumn)
					{
						this.DrawBorderLine(this.wlb, 0, outerPen, row, column, left, top, columnWidth, rowHeight);
					}
					else if (!this.Processed.Contains(key))
					{
						this.DrawBorderLine(this.wlb, 0, innerPen, row, column, left, top, columnWidth, rowHeight);
					}
				}
				// Top edge of the cell: the even horizontal key of this row.
				key = (row << 11) + (column << 1);
				covered = false;
				cellKey = (row << 10) + column;
				if (this.RowBorders.ContainsKey(cellKey))
				{
					ArrayList border = this.RowBorders[cellKey] as ArrayList;
					if ((ResultCode)border[2] != default(ResultCode))
					{
						covered = true;
					}
				}
				if (!covered)
				{
					if (row == this.FirstRow)
					{
						this.DrawBorderLine(this.wlb, 1, outerPen, row, column, left, top, columnWidth, rowHeight);
					}
					else if (!this.Processed.Contains(key))
					{
						this.DrawBorderLine(this.wlb, 1, innerPen, row, column, left, top, columnWidth, rowHeight);
					}
				}
				// The right edge uses column + 1, so its key equals the next cell's left-edge key.
				// For row 3, column 5 it is 6144 + 12 + 1 = 6157, and once drawn here Processed
				// keeps column 6 from stroking it again.
				key = (row << 11) + (column + 1 << 1) + 1;
				covered = false;
				cellKey = (row << 10) + column + 1;
				if (this.RowBorders.ContainsKey(cellKey))
				{
					ArrayList border = this.RowBorders[cellKey] as ArrayList;
					if ((ResultCode)border[2] != default(ResultCode))
					{
						covered = true;
					}
				}
				if (!covered)
				{
					if (column == this.LastColumn)
					{
						this.DrawBorderLine(this.wlb, 2, outerPen, row, column, left, top, columnWidth, rowHeight);
					}
					else if (!this.Processed.Contains(key))
					{
						this.DrawBorderLine(this.wlb, 2, innerPen, row, column, left, top, columnWidth, rowHeight);
					}
				}
				// The bottom edge is keyed by row + 1, the same key as the next row's top edge.
				key = (row + 1 << 11) + (column << 1);
				covered = false;
				cellKey = (row + 1 << 10) + column;
				if (this.RowBorders.ContainsKey(cellKey))
				{
					ArrayList border = this.RowBorders[cellKey] as ArrayList;
					if ((ResultCode)border[2] != default(ResultCode))
					{
						covered = true;
					}
				}
				if (!covered)
				{
					if (row == this.LastRow)
					{
						this.DrawBorderLine(this.wlb, 3, outerPen, row, column, left, top, columnWidth, rowHeight);
					}
					else if (!this.Processed.Contains(key))
					{
						this.DrawBorderLine(this.wlb, 3, innerPen, row, column, left, top, columnWidth, rowHeight);
					}
				}
				left += columnWidth;
			}
			top += rowHeight;
		}
	}

	/// <summary>
	/// Builds the gradient shapes from the root format's two colours (alpha forced to 255) with
	/// BorderBuilder.ᜀ. It collects them into one group with a shape of the bounds and, unless
	/// IsRasterized, a ClipRegion of the bounds, then adds the group to ᜭ. When spf.ᜁ() is true the
	/// second colour becomes white.
	/// </summary>
	internal void FillGradient(RectangleF bounds)
	{
		Color foreColor = Color.FromArgb(255, this.Cell.Root().ᜯ());
		Color backColor = Color.FromArgb(255, this.Cell.Root().ᜉ());
		if (this.Cell.Root().spf.ᜁ())
		{
			backColor = Color.White;
		}
		ArrayList shapes = BorderBuilder.ᜀ(foreColor, backColor, bounds, this.Cell.Root().ᜧ(), this.Cell.Root().ᜣ());
		__n35e6670774f1adacf1373d72 group = new __n35e6670774f1adacf1373d72();
		if (!this.IsRasterized)
		{
			group.ᜀ(new ClipRegion(bounds));
		}
		else
		{
			group.ᜀ((ClipRegion)null);
		}
		group.ᜀ(new sprᶂ(bounds));
		foreach (sprᶂ shape in shapes)
		{
			group.ᜁ(shape);
		}
		this.ᜭ.ᜁ(group);
	}

	/// <summary>
	/// Returns one CachedBrush per ARGB value and creates it on the first request. Locking the
	/// shared table keeps two renderers on the same context from both creating an entry for one
	/// colour. ToArgb includes alpha, so colours that differ only in alpha get separate brushes.
	/// </summary>
	private CachedBrush GetBrush(Color color)
	{
		lock (this.context.lvc)
		{
			CachedBrush brush = (CachedBrush)this.context.lvc[color.ToArgb()];
			if (brush == null)
			{
				brush = new __n087bdcba74f1b12f8c2e8421(__n345a9d702c92b039e4eb046a.ᜀ(color));
				this.context.lvc[color.ToArgb()] = brush;
			}
			return brush;
		}
	}

	/// <summary>
	/// Fills the current cell rectangle with FrameColor at full alpha. White draws nothing, and so
	/// does an empty colour. The IsEmpty test is needed because Color.FromArgb(255, Color.Empty)
	/// yields black, not white.
	/// </summary>
	internal void FillSolid(RectangleF bounds)
	{
		sprᶂ shape = null;
		Color color = Color.FromArgb(255, this.FrameColor);
		if (color.R == 255 && color.G == 255 && color.B == 255)
		{
			return;
		}
		if (this.FrameColor.IsEmpty)
		{
			return;
		}
		// The extra 0.15 lets the fill reach slightly past the cell's right and bottom; the
		// ClipRegion of the inset bounds then trims it unless rasterized.
		shape = sprᶂ.ᜀ(new RectangleF(this.X, this.Y, this.Width + 0.15f, this.Height + 0.15f), true);
		color = Color.FromArgb(255, this.FrameColor);
		shape.ᜀ(this.GetBrush(color));
		__n35e6670774f1adacf1373d72 group = new __n35e6670774f1adacf1373d72();
		group.ᜁ(shape);
		if (!this.IsRasterized)
		{
			group.ᜀ(new ClipRegion(bounds));
		}
		else
		{
			group.ᜀ((ClipRegion)null);
		}
		this.ᜭ.ᜁ(group);
	}

	/// <summary>
	/// Hatch fill: the style comes from PatternMapper.ᜀ on the root's ᜥ value, with both colours at
	/// full alpha, and the background is white when spf.ᜁ() is true.
	/// </summary>
	internal void FillPattern(RectangleF bounds)
	{
		sprᶂ shape = sprᶂ.ᜀ(bounds, true);
		HatchStyle hatchStyle = PatternMapper.ᜀ(this.Cell.Root().ᜥ());
		Color foreColor = Color.FromArgb(255, this.Cell.Root().ᜯ());
		Color backColor = Color.FromArgb(255, this.Cell.Root().ᜉ());
		if (this.Cell.Root().spf.ᜁ())
		{
			backColor = Color.White;
		}
		sprᷢ brush = new sprᷢ(hatchStyle, __n345a9d702c92b039e4eb046a.ᜀ(foreColor), __n345a9d702c92b039e4eb046a.ᜀ(backColor));
		shape.ᜀ(brush);
		__n35e6670774f1adacf1373d72 group = new __n35e6670774f1adacf1373d72();
		group.ᜁ(shape);
		if (!this.IsRasterized)
		{
			group.ᜀ(new ClipRegion(bounds));
		}
		else
		{
			group.ᜀ((ClipRegion)null);
		}
		this.ᜭ.ᜁ(group);
	}

	/// <summary>
	/// Picks the fill for the current cell and does nothing when IsHighlighted. A gradient is used
	/// when Root().ᜎ() is true, and a solid fill when ᜥ() is default or CellAlignment.ᜊ. Any other
	/// value gives a hatch.
	/// </summary>
	internal void DrawBackground()
	{
		RectangleF rectangleF;
		if (this.IsHighlighted)
		{
			return;
		}
		// Inset by 0.3 on every side, so X = 10, Width = 50 becomes 10.3 and 49.4.
		rectangleF = new RectangleF(this.X + 0.3f, this.Y + 0.3f, this.Width - 0.6f, this.Height - 0.6f);
		if (this.Cell.Root().ᜎ())
		{
			this.FillGradient(rectangleF);
			return;
		}
		if (this.Cell.Root().ᜥ() == default(CellAlignment) || this.Cell.Root().ᜥ() == CellAlignment.ᜊ)
		{
			this.FillSolid(rectangleF);
			return;
		}
		this.FillPattern(rectangleF);
	}

	/// <summary>
	/// Replaces ᜬ, which BuildText and DrawRun add to and FlushText hands on.
	/// </summary>
	internal void ResetTextLayer()
	{
		this.ᜬ = new __n35e6670774f1adacf1373d72();
	}

	/// <summary>
	/// Besides ᜭ, this replaces Cells, RowBorders and ColumnBorders. Calling it between
	/// CollectBorders and DrawBorders discards the collected edges, and DrawMergedCells and
	/// DrawGridLines then see empty tables.
	/// </summary>
	internal void ResetBackgroundLayer()
	{
		this.ᜭ = new __n35e6670774f1adacf1373d72();
		this.Cells = new Hashtable();
		this.RowBorders = new Hashtable();
		this.ColumnBorders = new Hashtable();
	}

	/// <summary>
	/// Replaces wlb, which border and grid lines are added to, and clears both edge-key tables.
	/// </summary>
	internal void ResetBorderLayer()
	{
		this.wlb = new __n35e6670774f1adacf1373d72();
		this.Processed = new Hashtable();
		this.suppressedEdges = new Hashtable();
	}

	/// <summary>
	/// Grid lines are drawn only when Measurer.ova().ᜑ() is true. wlb, which holds any border lines
	/// drawn earlier, is then passed to wki.ᜁ and Processed is cleared. DrawGridLines depends on
	/// the border tables and Processed, so this call must follow CollectBorders and DrawBorders for
	/// the same block.
	/// </summary>
	internal void DrawGrid(float x, float y)
	{
		if (this.Measurer.ova().ᜑ())
		{
			this.DrawGridLines(x, y);
		}
		this.wki.ᜁ(this.wlb);
		this.Processed.Clear();
	}

	/// <summary>
	/// Fills backgrounds in two passes. The first groups cells: a cell whose MinRows or MinColumns
	/// exceeds 1 keeps its own span. A single cell grows right and then down over unvisited single
	/// neighbours in Cells that share its fill settings. The second pass sums the visible sizes of
	/// each group, sets the geometry, Cell and FrameColor, and calls DrawBackground once per group.
	/// </summary>
	internal void DrawMergedCells(float x, float y, spr᩻ page)
	{
		if (this.IsHighlighted)
		{
			return;
		}
		float left = x;
		float top = y;
		Hashtable visited = new Hashtable();
		Hashtable mergedCells = new Hashtable();
		for (int row = this.FirstRow; row <= this.LastRow; row++)
		{
			for (int column = this.FirstColumn; column <= this.LastColumn; column++)
			{
				int key = (row << 10) + column;
				if (!this.Cells.Contains(key))
				{
					continue;
				}
				CellState cell = this.Cells[key] as CellState;
				// Starts from the cell's own position and span; by the end it holds the span of
				// the whole group.
				CellState merged = new CellState(row, column);
				merged.ᜀ(cell.MinRows());
				merged.ᜁ(cell.MinColumns());
				// Spanning cells never join a group; marking them visited makes a neighbour's scan
				// stop at them.
				if (cell.MinColumns() > 1 || cell.MinRows() > 1)
				{
					mergedCells[key] = merged;
					visited[key] = 1;
					continue;
				}
				if (visited.Contains(key))
				{
					continue;
				}
				int rowSpan = cell.MinRows();
				int columnSpan = cell.MinColumns();
				// Example: cells (2,1), (2,2), (3,1) and (3,2) share one fill and (2,3), (3,3) and
				// (4,1) are absent. Row 2 stops at column 3 with columnSpan 2, and row 3 also
				// counts 2, so rowSpan becomes 2. Row 4 counts 0 and ends the scan, leaving a 2 by
				// 2 group.
				for (int scanRow = row; scanRow <= this.LastRow; scanRow++)
				{
					if (scanRow > row)
					{
						// Each later row counts from zero and has to reach the first row's width
						// to extend the group.
						columnSpan = 0;
					}
					for (int scanColumn = column; scanColumn <= this.LastColumn; scanColumn++)
					{
						int scanKey = (scanRow << 10) + scanColumn;
						if (scanKey == key)
						{
							continue;
						}
						// Skips cells inside the anchor's own span.
						if (scanRow < row + cell.MinRows() && scanColumn < column + cell.MinColumns())
						{
							continue;
						}
						if (scanRow > row && scanColumn > column + merged.MinColumns())
						{
							continue;
						}
						bool stop = false;
						if (visited.Contains(scanKey) || !this.Cells.Contains(scanKey))
						{
							stop = true;
						}
						else
						{
							CellState other = this.Cells[scanKey] as CellState;
							if (other.MinColumns() > 1 || other.MinRows() > 1)
							{
								stop = true;
							}
							else if (!cell.Root().ᜎ())
							{
								if (other.Root().ᜯ() != cell.Root().ᜯ() || other.Root().ᜉ() != cell.Root().ᜉ() || other.Root().ᜥ() != cell.Root().ᜥ())
								{
									stop = true;
								}
							}
							else if (other.Root().ᜯ() != cell.Root().ᜯ() || other.Root().ᜉ() != cell.Root().ᜉ() || other.Root().ᜧ() != cell.Root().ᜧ() || other.Root().ᜣ() != cell.Root().ᜣ() || other.Root().ᜎ() != cell.Root().ᜎ() || other.Root().spf.ᜁ() != cell.Root().spf.ᜁ())
							{
								stop = true;
							}
						}
						if (stop)
						{
							break;
						}
						columnSpan++;
					}
					// The first row fixes the group width. A later row adds to the height only
					// when its count equals that width, and any other count ends the scan before
					// that row is marked.
					if (scanRow == row)
					{
						merged.ᜁ(columnSpan);
					}
					else if (columnSpan == merged.MinColumns())
					{
						rowSpan++;
					}
					else
					{
						break;
					}
					// Marks the covered cells so they never start or join another group.
					for (int markColumn = column; markColumn < column + columnSpan; markColumn++)
					{
						visited[(scanRow << 10) + markColumn] = 1;
					}
				}
				merged.ᜀ(rowSpan);
				mergedCells[key] = merged;
			}
		}
		for (int row = this.FirstRow; row <= this.LastRow; row++)
		{
			float rowHeight = (float)this.ScaleFactors[1] * (float)this.Measurer.ovk(row);
			if (rowHeight == 0f)
			{
				continue;
			}
			left = x;
			for (int column = this.FirstColumn; column <= this.LastColumn; column++)
			{
				float columnWidth = (float)this.ScaleFactors[0] * (float)this.Measurer.ovg(column) * 72f;
				if (columnWidth == 0f)
				{
					continue;
				}
				int key = (row << 10) + column;
				if (mergedCells.Contains(key))
				{
					CellState merged = mergedCells[key] as CellState;
					float width = 0f;
					float height = 0f;
					// Zero-size rows add nothing and are not counted, so the loop sums MinRows
					// visible rows and stops at LastRow. With heights 15, 0 and 20 a two-row span
					// sums 35 over three rows. Widths are summed the same way, once, on the
					// group's first row.
					int spanRow = merged.RowCount();
					int countedRows = 0;
					while (countedRows < merged.MinRows())
					{
						float spanHeight = (float)this.Measurer.ovk(spanRow);
						height += (float)this.ScaleFactors[1] * spanHeight;
						if (spanHeight > 0f)
						{
							countedRows++;
						}
						if (spanRow == merged.RowCount())
						{
							int spanColumn = merged.ColumnCount();
							int countedColumns = 0;
							while (countedColumns < merged.MinColumns())
							{
								float spanWidth = (float)this.Measurer.ovg(spanColumn);
								width += (float)this.ScaleFactors[0] * spanWidth * 72f;
								if (spanWidth > 0f)
								{
									countedColumns++;
								}
								spanColumn++;
								if (spanColumn > this.LastColumn)
								{
									break;
								}
							}
						}
						spanRow++;
						if (spanRow > this.LastRow)
						{
							break;
						}
					}
					// When page.xmf.ᜡ() is true, X is mirrored inside page.xmh.ifz. With Left 0,
					// Right 500, left 100 and width 50 this gives X = 500 - 100 - 50 + 1 = 351.
					if (page.xmf.ᜡ())
					{
						this.X = page.xmh.ifz.Right - (left - page.xmh.ifz.Left) - width + 1f;
					}
					else
					{
						this.X = left;
					}
					this.Y = top;
					this.Height = height;
					this.Width = width;
					this.Cell = this.Cells[key] as CellState;
					this.FrameColor = PatternMapper.ᜀ((this.Cells[key] as CellState).Root());
					this.DrawBackground();
				}
				left += columnWidth;
			}
			top += rowHeight;
		}
	}

	/// <summary>
	/// Passes ᜭ, the group that the fill methods and DrawCellValues add to, to wki.ᜁ.
	/// </summary>
	internal void FlushBackground()
	{
		this.wki.ᜁ(this.ᜭ);
	}

	/// <summary>
	/// Passes ᜬ, the group that BuildText and DrawRun add to, to wki.ᜁ.
	/// </summary>
	internal void FlushText()
	{
		this.wki.ᜁ(this.ᜬ);
	}

	/// <summary>
	/// True when the cell starts at FirstColumn. When wkj.xmm is non-negative and FirstColumn lies
	/// past it, the test compares against wkj.xmk instead. ResolveNeighborBorders uses the result
	/// to force the left style to ResultCode.ᜊ.
	/// </summary>
	private bool IsAtLeftEdge(CellState cell)
	{
		if (this.wkj.xmm < 0)
		{
			return cell.ColumnCount() == this.FirstColumn;
		}
		if (this.FirstColumn > this.wkj.xmm)
		{
			return cell.ColumnCount() == this.wkj.xmk;
		}
		return cell.ColumnCount() == this.FirstColumn;
	}

	/// <summary>
	/// The cell's last column is ColumnCount + MinColumns - 1. A cell at column 8 spanning 3 covers
	/// 8 to 10 and counts as on the edge when LastColumn is 10 or less.
	/// </summary>
	private bool IsAtRightEdge(CellState cell)
	{
		return cell.ColumnCount() + cell.MinColumns() - 1 >= this.LastColumn;
	}

	/// <summary>
	/// Row counterpart of IsAtLeftEdge, testing wkj.xmk and comparing against FirstRow or wkj.xmk.
	/// </summary>
	private bool IsAtTopEdge(CellState cell)
	{
		if (this.wkj.xmk < 0)
		{
			return cell.RowCount() == this.FirstRow;
		}
		if (this.FirstRow > this.wkj.xmk)
		{
			return cell.RowCount() == this.wkj.xmk;
		}
		return cell.RowCount() == this.FirstRow;
	}

	/// <summary>
	/// The cell's last row, RowCount + MinRows - 1, reaches LastRow.
	/// </summary>
	private bool IsAtBottomEdge(CellState cell)
	{
		return cell.RowCount() + cell.MinRows() - 1 >= this.LastRow;
	}

	/// <summary>
	/// Works side by side. It reads the neighbour's facing edge (left neighbour ᜄ, top ᜀ, right ᜃ,
	/// bottom ᜅ) and its ᜯ colour from Measurer.ᜆ, and the right and bottom neighbours lie just
	/// past the cell's span. A side gets style ResultCode.ᜂ when its own edge and the facing edge
	/// both give LineMath.ᜀ under 0.5 and neither cell has a ᜯ colour. A side on the block edge is
	/// then set to ResultCode.ᜊ, overriding that.
	/// </summary>
	private void ResolveNeighborBorders(CellState cell, ControlHost borders)
	{
		int row = cell.RowCount();
		int column = cell.ColumnCount();
		sprẰ leftNeighbor = null;
		sprẰ rightNeighbor = null;
		sprẰ topNeighbor = null;
		sprẰ bottomNeighbor = null;
		Color leftColor = Color.Empty;
		Color rightColor = Color.Empty;
		Color topColor = Color.Empty;
		Color bottomColor = Color.Empty;
		Color fillColor = cell.Root().ᜯ();
		ControlHost own = cell.Root().ᜑ();
		ChartSeries neighbor = this.Measurer.ᜆ(row, column - 1);
		if (neighbor.ᜑ() != null)
		{
			if (borders != null)
			{
				leftNeighbor = neighbor.ᜑ().ᜀ(AccessFlags.ᜄ);
			}
			leftColor = neighbor.ᜯ();
		}
		sprẰ ownEdge = own != null ? own.ᜀ(AccessFlags.ᜃ) : null;
		if (LineMath.ᜀ(ownEdge) < 0.5 && LineMath.ᜀ(leftNeighbor) < 0.5 && leftColor.IsEmpty && fillColor.IsEmpty)
		{
			borders.ᜀ(AccessFlags.ᜃ).Binding(ResultCode.ᜂ);
		}
		if (this.IsAtLeftEdge(cell))
		{
			borders.ᜀ(AccessFlags.ᜃ).Binding(ResultCode.ᜊ);
		}
		neighbor = this.Measurer.ᜆ(row - 1, column);
		if (neighbor.ᜑ() != null)
		{
			if (borders != null)
			{
				topNeighbor = neighbor.ᜑ().ᜀ(AccessFlags.ᜀ);
			}
			topColor = neighbor.ᜯ();
		}
		ownEdge = own != null ? own.ᜀ(AccessFlags.ᜅ) : null;
		if (LineMath.ᜀ(ownEdge) < 0.5 && LineMath.ᜀ(topNeighbor) < 0.5 && topColor.IsEmpty && fillColor.IsEmpty)
		{
			borders.ᜀ(AccessFlags.ᜅ).Binding(ResultCode.ᜂ);
		}
		if (this.IsAtTopEdge(cell))
		{
			borders.ᜀ(AccessFlags.ᜅ).Binding(ResultCode.ᜊ);
		}
		neighbor = this.Measurer.ᜆ(row, column + cell.MinColumns());
		if (neighbor.ᜑ() != null)
		{
			if (borders != null)
			{
				rightNeighbor = neighbor.ᜑ().ᜀ(AccessFlags.ᜃ);
			}
			rightColor = neighbor.ᜯ();
		}
		ownEdge = own != null ? own.ᜀ(AccessFlags.ᜄ) : null;
		if (LineMath.ᜀ(ownEdge) < 0.5 && LineMath.ᜀ(rightNeighbor) < 0.5 && rightColor.IsEmpty && fillColor.IsEmpty)
		{
			borders.ᜀ(AccessFlags.ᜄ).Binding(ResultCode.ᜂ);
		}
		if (this.IsAtRightEdge(cell))
		{
			borders.ᜀ(AccessFlags.ᜄ).Binding(ResultCode.ᜊ);
		}
		neighbor = this.Measurer.ᜆ(row + cell.MinRows(), column);
		if (neighbor.ᜑ() != null)
		{
			if (borders != null)
			{
				bottomNeighbor = neighbor.ᜑ().ᜀ(AccessFlags.ᜅ);
			}
			bottomColor = neighbor.ᜯ();
		}
		ownEdge = own != null ? own.ᜀ(AccessFlags.ᜀ) : null;
		if (LineMath.ᜀ(ownEdge) < 0.5 && LineMath.ᜀ(bottomNeighbor) < 0.5 && bottomColor.IsEmpty && fillColor.IsEmpty)
		{
			borders.ᜀ(AccessFlags.ᜀ).Binding(ResultCode.ᜂ);
		}
		if (this.IsAtBottomEdge(cell))
		{
			borders.ᜀ(AccessFlags.ᜀ).Binding(ResultCode.ᜊ);
		}
	}

	/// <summary>
	/// Walks every row and column the current Cell covers and builds a border set per position from
	/// Measurer's stored edges. A single or Frozen cell's own edges are laid over it. Edges inside
	/// a spanning cell are recorded in Processed and given ResultCode.ᜉ, so neither borders nor
	/// grid lines are drawn there. The entries go into RowBorders and ColumnBorders, and an edge
	/// that already has an entry keeps it.
	/// </summary>
	internal void CollectBorders()
	{
		new sprᾶ();
		// Diagonals are drawn at once into wlb from slots 4 and 5, using the cell's X, Y, Width
		// and Height, when origin or destination has a nonzero ᜂ().
		if ((this.Cell.origin != null && this.Cell.origin.ᜂ() != 0) || (this.Cell.destination != null && this.Cell.destination.ᜂ() != 0))
		{
			this.BuildDiagonalEntries(this.Cell.Root().ᜑ());
			this.DrawBorderLines(this.StyleEntries, this.Cell.RowCount(), this.Cell.ColumnCount(), this.X, this.Y, this.Width, this.Height);
		}
		int startColumn;
		// With a negative level the span runs leftward from ColumnCount, so column 5 spanning 3
		// columns starts at 3; the start is clamped to 0.
		if (this.Cell.level >= 0)
		{
			startColumn = this.Cell.ColumnCount();
		}
		else
		{
			startColumn = this.Cell.ColumnCount() - (this.Cell.MinColumns() - 1);
			if (startColumn < 0)
			{
				startColumn = 0;
			}
		}
		ControlHost borders = new ControlHost(new ChartSeries(this.Measurer.ᜬ()));
		int extraColumns = 0;
		int extraRows = 0;
		int key = 0;
		int row = this.Cell.RowCount();
		// Each zero-height row adds to extraRows, so the walk still covers MinRows rows beyond
		// hidden ones. Zero-width columns add to extraColumns, counted on the first row only, and
		// 16383 is the last column visited.
		while (row < this.Cell.RowCount() + this.Cell.MinRows() + extraRows)
		{
			float rowHeight = (float)(this.Measurer.ᜇ(row) * this.ScaleFactors[1] * 72.0);
			if (rowHeight == 0f)
			{
				extraRows++;
			}
			int column = startColumn;
			while (column < startColumn + this.Cell.MinColumns() + extraColumns && column <= 16383)
			{
				float columnWidth = (float)(this.Measurer.ovg(column) * this.ScaleFactors[0] * 72.0);
				if (row == this.Cell.RowCount() && columnWidth == 0f)
				{
					extraColumns++;
				}
				ChartSeries source = this.Measurer.ᜌ(row, column).ᜂ(false);
				borders = new ControlHost(new ChartSeries(this.Measurer.ᜬ()));
				if (source != null)
				{
					borders.ᜀ(source.ᜑ());
				}
				// Only the cell's own edges with a non-default style are copied, each with its
				// DisplayColor.
				if (this.Cell.Root() != null && this.Cell.Root().ᜑ() != null && ((this.Cell.MinColumns() == 1 && this.Cell.MinRows() == 1) || this.Cell.Frozen()))
				{
					ControlHost cellBorders = this.Cell.Root().ᜑ();
					if (cellBorders.ᜀ(AccessFlags.ᜃ).Binding() != default(ResultCode))
					{
						borders.ᜀ(AccessFlags.ᜃ).Binding(cellBorders.ᜀ(AccessFlags.ᜃ).Binding());
						borders.ᜀ(AccessFlags.ᜃ).DisplayColor(cellBorders.ᜀ(AccessFlags.ᜃ).DisplayColor());
					}
					if (cellBorders.ᜀ(AccessFlags.ᜅ).Binding() != default(ResultCode))
					{
						borders.ᜀ(AccessFlags.ᜅ).Binding(cellBorders.ᜀ(AccessFlags.ᜅ).Binding());
						borders.ᜀ(AccessFlags.ᜅ).DisplayColor(cellBorders.ᜀ(AccessFlags.ᜅ).DisplayColor());
					}
					if (cellBorders.ᜀ(AccessFlags.ᜄ).Binding() != default(ResultCode))
					{
						borders.ᜀ(AccessFlags.ᜄ).Binding(cellBorders.ᜀ(AccessFlags.ᜄ).Binding());
						borders.ᜀ(AccessFlags.ᜄ).DisplayColor(cellBorders.ᜀ(AccessFlags.ᜄ).DisplayColor());
					}
					if (cellBorders.ᜀ(AccessFlags.ᜀ).Binding() != default(ResultCode))
					{
						borders.ᜀ(AccessFlags.ᜀ).Binding(cellBorders.ᜀ(AccessFlags.ᜀ).Binding());
						borders.ᜀ(AccessFlags.ᜀ).DisplayColor(cellBorders.ᜀ(AccessFlags.ᜀ).DisplayColor());
					}
				}
				// In a multi-column cell, every column but the first loses its left edge and every
				// column but the last (extra columns included) loses its right edge.
				if (this.Cell.MinColumns() > 1)
				{
					if (column != startColumn)
					{
						key = (row << 11) + (column << 1) + 1;
						if (!this.Processed.Contains(key))
						{
							this.Processed[key] = 1;
						}
						borders.ᜀ(AccessFlags.ᜃ).Binding(ResultCode.ᜉ);
					}
					if (column != startColumn + this.Cell.MinColumns() - 1 + extraColumns)
					{
						key = (row << 11) + (column + 1 << 1) + 1;
						if (!this.Processed.Contains(key))
						{
							this.Processed[key] = 1;
						}
						borders.ᜀ(AccessFlags.ᜄ).Binding(ResultCode.ᜉ);
					}
				}
				// In a multi-row cell the same applies to top and bottom edges across rows.
				if (this.Cell.MinRows() > 1)
				{
					if (row != this.Cell.RowCount())
					{
						key = (row << 11) + (column << 1);
						if (!this.Processed.Contains(key))
						{
							this.Processed[key] = 1;
						}
						borders.ᜀ(AccessFlags.ᜅ).Binding(ResultCode.ᜉ);
					}
					if (row != this.Cell.RowCount() + this.Cell.MinRows() - 1 + extraRows)
					{
						key = (row + 1 << 11) + (column << 1);
						if (!this.Processed.Contains(key))
						{
							this.Processed[key] = 1;
						}
						borders.ᜀ(AccessFlags.ᜀ).Binding(ResultCode.ᜉ);
					}
				}
				// For a cell with a ᜯ colour, each edge key is set to 1 while its style is default
				// and to 0 once a position gives it a style. A key at 0 stays 0, so an edge styled
				// anywhere ends at 0.
				if (this.Cell.Root() != null && this.Cell.Root().ᜯ() != Color.Empty)
				{
					key = (row << 11) + (column << 1);
					bool suppressed = this.suppressedEdges.Contains(key);
					if (!suppressed && borders.ᜀ(AccessFlags.ᜅ).Binding() == default(ResultCode))
					{
						this.suppressedEdges[key] = 1;
					}
					else if (suppressed && borders.ᜀ(AccessFlags.ᜅ).Binding() != default(ResultCode))
					{
						this.suppressedEdges[key] = 0;
					}
					key = (row << 11) + (column << 1) + 1;
					suppressed = this.suppressedEdges.Contains(key);
					if (!suppressed && borders.ᜀ(AccessFlags.ᜃ).Binding() == default(ResultCode))
					{
						this.suppressedEdges[key] = 1;
					}
					else if (suppressed && borders.ᜀ(AccessFlags.ᜃ).Binding() != default(ResultCode))
					{
						this.suppressedEdges[key] = 0;
					}
					key = (row + 1 << 11) + (column << 1);
					suppressed = this.suppressedEdges.Contains(key);
					if (!suppressed && borders.ᜀ(AccessFlags.ᜀ).Binding() == default(ResultCode))
					{
						this.suppressedEdges[key] = 1;
					}
					else if (suppressed && borders.ᜀ(AccessFlags.ᜀ).Binding() != default(ResultCode))
					{
						this.suppressedEdges[key] = 0;
					}
					key = (row << 11) + (column + 1 << 1) + 1;
					suppressed = this.suppressedEdges.Contains(key);
					if (!suppressed && borders.ᜀ(AccessFlags.ᜄ).Binding() == default(ResultCode))
					{
						this.suppressedEdges[key] = 1;
					}
					else if (suppressed && borders.ᜀ(AccessFlags.ᜄ).Binding() != default(ResultCode))
					{
						this.suppressedEdges[key] = 0;
					}
				}
				// Slot 1 (top) goes to RowBorders at this cell and slot 3 (bottom) at row + 1.
				// Slot 0 (left) goes to ColumnBorders at this cell and slot 2 (right) at column +
				// 1. An existing key is never overwritten, so the first cell to collect an edge
				// decides it.
				ArrayList entries = this.BuildEdgeEntries(borders);
				int cellKey = (row << 10) + column;
				if (entries[1] != null && !this.RowBorders.ContainsKey(cellKey))
				{
					this.RowBorders.Add(cellKey, entries[1]);
				}
				if (entries[0] != null && !this.ColumnBorders.ContainsKey(cellKey))
				{
					this.ColumnBorders.Add(cellKey, entries[0]);
				}
				if (entries[2] != null)
				{
					int rightKey = (row << 10) + column + 1;
					if (!this.ColumnBorders.ContainsKey(rightKey))
					{
						this.ColumnBorders.Add(rightKey, entries[2]);
					}
				}
				if (entries[3] != null)
				{
					int bottomKey = (row + 1 << 10) + column;
					if (!this.RowBorders.ContainsKey(bottomKey))
					{
						this.RowBorders.Add(bottomKey, entries[3]);
					}
				}
				column++;
			}
			// A single-row cell returns after its first row, so extra rows added for hidden rows
			// only matter for multi-row cells.
			if (this.Cell.MinRows() == 1)
			{
				return;
			}
			row++;
		}
	}

	/// <summary>
	/// Draws collected edges in two halves, horizontal first and then vertical. Each half joins
	/// neighbouring entries along a row, or down a column, into runs while style, width and colour
	/// match. It appends the run length to the first entry as element 3 and marks the rest joined.
	/// It then walks the block again to place each run and draw it as one segment through
	/// DrawBorderLine.
	/// </summary>
	internal void DrawBorders(float x, float y, spr᩻ page)
	{
		float top;
		float left;
		if (this.RowBorders != null)
		{
			top = y;
			left = x;
			ArrayList joined = new ArrayList();
			Hashtable runs = new Hashtable();
			for (int row = this.FirstRow; row <= this.LastRow + 1; row++)
			{
				for (int column = this.FirstColumn; column <= this.LastColumn; column++)
				{
					int key = (row << 10) + column;
					if (!this.RowBorders.Contains(key))
					{
						continue;
					}
					ArrayList border = this.RowBorders[key] as ArrayList;
					if (joined.Contains(key) || border == null)
					{
						continue;
					}
					int count = 1;
					bool stop = false;
					// Example: columns 2, 3 and 4 of a row hold equal entries and column 5 has
					// none. The entry at column 2 gets count 3, columns 3 and 4 are marked joined,
					// and one line of their summed widths is drawn.
					for (int next = column; next <= this.LastColumn; next++)
					{
						int nextKey = (row << 10) + next;
						if (key == nextKey)
						{
							if (next == this.LastColumn)
							{
								border.Add(count);
								runs[key] = border;
							}
							continue;
						}
						if (joined.Contains(nextKey) || !this.RowBorders.Contains(nextKey))
						{
							stop = true;
						}
						else
						{
							ArrayList other = this.RowBorders[nextKey] as ArrayList;
							if (other == null)
							{
								stop = true;
							}
							else if ((ResultCode)border[2] != default(ResultCode) && ((ResultCode)border[2] != (ResultCode)other[2] || (float)border[0] != (float)other[0] || (Color)border[1] != (Color)other[1]))
							{
								stop = true;
							}
						}
						if (stop)
						{
							border.Add(count);
							runs[key] = border;
							break;
						}
						count++;
						joined.Add(nextKey);
						if (next == this.LastColumn)
						{
							border.Add(count);
							runs[key] = border;
						}
					}
				}
			}
			// The horizontal pass also visits row LastRow + 1 for the block's bottom edges, up to
			// row 1048575.
			for (int row = this.FirstRow; row <= this.LastRow + 1 && row <= 1048575; row++)
			{
				float rowHeight = (float)this.ScaleFactors[1] * (float)this.Measurer.ovk(row);
				left = x;
				for (int column = this.FirstColumn; column <= this.LastColumn; column++)
				{
					float columnWidth = (float)this.ScaleFactors[0] * (float)this.Measurer.ovg(column) * 72f;
					int key = (row << 10) + column;
					if (runs.Contains(key))
					{
						ArrayList border = runs[key] as ArrayList;
						int count = (int)border[3];
						// A one-entry run over a zero-width column is skipped; longer runs are
						// drawn even when they start on a hidden column.
						if (columnWidth != 0f || count != 1)
						{
							float width = 0f;
							for (int next = column; next < column + count; next++)
							{
								width += (float)this.ScaleFactors[0] * (float)this.Measurer.ovg(next) * 72f;
							}
							// Mirrored as in DrawMergedCells when page.xmf.ᜡ() is true.
							if (page.xmf.ᜡ())
							{
								this.X = page.xmh.ifz.Right - (left - page.xmh.ifz.Left) - width + 1f;
							}
							else
							{
								this.X = left;
							}
							this.Y = top;
							this.DrawBorderLine(this.wlb, 1, border, row, column, this.X, this.Y, width, width);
						}
					}
					left += columnWidth;
				}
				top += rowHeight;
			}
		}
		if (this.ColumnBorders == null)
		{
			return;
		}
		top = y;
		left = x;
		ArrayList joinedColumns = new ArrayList();
		Hashtable columnRuns = new Hashtable();
		// The vertical pass also visits column LastColumn + 1 for the block's right edges, capped
		// at 16383.
		for (int column = this.FirstColumn; column <= this.LastColumn + 1 && column <= 16383; column++)
		{
			for (int row = this.FirstRow; row <= this.LastRow; row++)
			{
				int key = (row << 10) + column;
				if (!this.ColumnBorders.Contains(key))
				{
					continue;
				}
				ArrayList border = this.ColumnBorders[key] as ArrayList;
				if (joinedColumns.Contains(key) || border == null)
				{
					continue;
				}
				int count = 1;
				bool stop = false;
				for (int next = row; next <= this.LastRow; next++)
				{
					int nextKey = (next << 10) + column;
					if (key == nextKey)
					{
						if (next == this.LastRow)
						{
							border.Add(count);
							columnRuns[key] = border;
						}
						continue;
					}
					if (joinedColumns.Contains(nextKey) || !this.ColumnBorders.Contains(nextKey))
					{
						stop = true;
					}
					else
					{
						ArrayList other = this.ColumnBorders[nextKey] as ArrayList;
						if (other == null)
						{
							stop = true;
						}
						else if ((ResultCode)border[2] != default(ResultCode) && ((ResultCode)border[2] != (ResultCode)other[2] || (float)border[0] != (float)other[0] || (Color)border[1] != (Color)other[1]))
						{
							stop = true;
						}
					}
					if (stop)
					{
						border.Add(count);
						columnRuns[key] = border;
						break;
					}
					count++;
					joinedColumns.Add(nextKey);
					if (next == this.LastRow)
					{
						border.Add(count);
						columnRuns[key] = border;
					}
				}
			}
		}
		for (int column = this.FirstColumn; column <= this.LastColumn + 1; column++)
		{
			float columnWidth = (float)this.ScaleFactors[0] * (float)this.Measurer.ovg(column) * 72f;
			// Zero-width columns are skipped, except the extra column past LastColumn that carries
			// the right edges.
			if (columnWidth == 0f && column < this.LastColumn + 1)
			{
				continue;
			}
			top = y;
			for (int row = this.FirstRow; row <= this.LastRow; row++)
			{
				float rowHeight = (float)this.ScaleFactors[1] * (float)this.Measurer.ovk(row);
				int key = (row << 10) + column;
				if (columnRuns.Contains(key))
				{
					ArrayList border = columnRuns[key] as ArrayList;
					int count = (int)border[3];
					if (rowHeight != 0f || count != 1)
					{
						float height = 0f;
						for (int next = row; next < row + count; next++)
						{
							height += (float)this.ScaleFactors[1] * (float)this.Measurer.ovk(next);
						}
						if (page.xmf.ᜡ())
						{
							this.X = page.xmh.ifz.Right - (left - page.xmh.ifz.Left) - (float)border[0] + 1f;
						}
						else
						{
							this.X = left;
						}
						this.Y = top;
						this.DrawBorderLine(this.wlb, 0, border, row, column, this.X, this.Y, height, height);
					}
				}
				top += rowHeight;
			}
			left += columnWidth;
		}
	}

	/// <summary>
	/// Stores at index a list of pen width, colour at full alpha and style. The width is
	/// ScaleFactors[0] times a factor: 0.5 for ᜍ, ᜂ, ᜃ, ᜅ, ᜀ and ᜁ, 0.667 for ᜄ, 2 for ᜌ and 1 for
	/// any other style. With ScaleFactors[0] = 1.5 a ᜌ edge gets 3.
	/// </summary>
	private void AddBorderEntry(sprẰ edge, int index)
	{
		float factor = 1f;
		switch (edge.Binding())
		{
		case ResultCode.ᜍ:
		case ResultCode.ᜂ:
		case ResultCode.ᜃ:
		case ResultCode.ᜅ:
		case ResultCode.ᜀ:
		case ResultCode.ᜁ:
			factor *= 0.5f;
			break;
		case ResultCode.ᜄ:
			factor *= 0.667f;
			break;
		case ResultCode.ᜌ:
			factor *= 2f;
			break;
		}
		ArrayList entry = new ArrayList(4);
		entry.Add((float)(factor * this.ScaleFactors[0]));
		Color color = Color.FromArgb(255, edge.DisplayColor());
		entry.Add(color);
		entry.Add(edge.Binding());
		this.StyleEntries[index] = entry;
	}

	/// <summary>
	/// Fills slots 0 to 3 from the ᜃ, ᜅ, ᜄ and ᜀ edges of borders. A default-style edge leaves its
	/// slot null, and BuildEdgeEntries then stores nothing for it.
	/// </summary>
	private ArrayList BuildEdgeEntries(ControlHost borders)
	{
		this.StyleEntries = new ArrayList(6);
		for (int i = 0; i < 6; i++)
		{
			this.StyleEntries.Add(null);
		}
		if (borders.ᜀ(AccessFlags.ᜅ).Binding() != default(ResultCode))
		{
			this.AddBorderEntry(borders.ᜀ(AccessFlags.ᜅ), 1);
		}
		if (borders.ᜀ(AccessFlags.ᜀ).Binding() != default(ResultCode))
		{
			this.AddBorderEntry(borders.ᜀ(AccessFlags.ᜀ), 3);
		}
		if (borders.ᜀ(AccessFlags.ᜃ).Binding() != default(ResultCode))
		{
			this.AddBorderEntry(borders.ᜀ(AccessFlags.ᜃ), 0);
		}
		if (borders.ᜀ(AccessFlags.ᜄ).Binding() != default(ResultCode))
		{
			this.AddBorderEntry(borders.ᜀ(AccessFlags.ᜄ), 2);
		}
		return this.StyleEntries;
	}

	/// <summary>
	/// Fills only slots 4 and 5 from the ᜂ and ᜁ edges, so DrawBorderLines draws just diagonals
	/// from this list.
	/// </summary>
	private ArrayList BuildDiagonalEntries(ControlHost borders)
	{
		this.StyleEntries = new ArrayList(6);
		for (int i = 0; i < 6; i++)
		{
			this.StyleEntries.Add(null);
		}
		if (borders.ᜀ(AccessFlags.ᜂ).Binding() != default(ResultCode))
		{
			this.AddBorderEntry(borders.ᜀ(AccessFlags.ᜂ), 4);
		}
		if (borders.ᜀ(AccessFlags.ᜁ).Binding() != default(ResultCode))
		{
			this.AddBorderEntry(borders.ᜀ(AccessFlags.ᜁ), 5);
		}
		return this.StyleEntries;
	}

	/// <summary>
	/// Turns one entry into a pen and a line for the side given. Side 0 is vertical at left, 1
	/// horizontal at top, 2 vertical at left + width, 3 horizontal at top + height, and 4 and 5 are
	/// the diagonals. Sides 0 to 3 draw only when their edge key is not in Processed, and vertical
	/// sides also when Measurer.ouz().ᜡ() is true; they are then recorded. Style ᜄ builds three
	/// strokes instead of one segment.
	/// </summary>
	private void DrawBorderLine(__n35e6670774f1adacf1373d72 group, int side, ArrayList border, int row, int column, float left, float top, float width, float height)
	{
		if (border == null)
		{
			return;
		}
		Color color = (Color)border[1];
		float lineWidth = (float)border[0];
		// Highlighted output draws every border black.
		if (this.IsHighlighted)
		{
			color = Color.Black;
		}
		DashPen pen = new DashPen(color, lineWidth);
		pen.ᜀ(1f);
		// Pattern lengths scale with the pen width, so width 1 gives dash 5, dot 2 and gap 2.
		float dash = lineWidth * 5f;
		float dot = lineWidth * 2f;
		float gap = lineWidth * 2f;
		bool setCaps = true;
		// When that value is below 100, the line caps are left unchanged for every style.
		if (this.wkj != null && this.wkj.xmf != null && this.wkj.xmf.ᝇ() != null && this.wkj.xmf.ᝇ().ᜤ() < 100)
		{
			setCaps = false;
		}
		switch ((ResultCode)border[2])
		{
		case ResultCode.ᜍ:
		case ResultCode.ᜊ:
		case ResultCode.ᜌ:
			pen.ᜀ(DashStyle.Solid);
			if (setCaps)
			{
				pen.ᜀ(LineCap.Flat, LineCap.Flat, DashCap.Flat);
			}
			break;
		case ResultCode.ᜂ:
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dash, gap });
			// Passes left modulo the pattern length. With dash 5, gap 2 and left 20 that is 6, so
			// lines starting at the same x get the same value.
			pen.ᜁ(left % (dash + gap));
			if (setCaps)
			{
				pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		case ResultCode.ᜃ:
			pen.ᜀ(DashStyle.Solid);
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dot, gap });
			pen.ᜁ(left % (dash + gap));
			break;
		case ResultCode.ᜄ:
			pen.ᜀ(DashStyle.Solid);
			if (setCaps)
			{
				pen.ᜀ(LineCap.Flat, LineCap.Flat, DashCap.Flat);
			}
			break;
		case ResultCode.ᜅ:
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dot, gap });
			pen.ᜁ(left % (dot + gap));
			break;
		case ResultCode.ᜈ:
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dash, gap });
			pen.ᜁ(left % (dash + gap));
			if (setCaps)
			{
				pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		case ResultCode.ᜀ:
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dash, gap, dot, gap });
			break;
		case ResultCode.ᜆ:
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dash, gap, dot, gap });
			pen.ᜁ(left % (dash + gap + dot + gap));
			if (setCaps)
			{
				pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		case ResultCode.ᜁ:
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dash, gap, dot, gap, dot, gap });
			pen.ᜁ(left % (dash + gap + dot + gap + dot + gap));
			break;
		case ResultCode.ᜇ:
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dash, gap, dot, gap, dot, gap });
			pen.ᜁ(left % (dash + gap + dot + gap + dot + gap));
			if (setCaps)
			{
				pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		case ResultCode.ᜋ:
			pen.ᜀ(DashStyle.Custom);
			pen.ᜁ(new float[] { dash, gap, dot, gap });
			pen.ᜁ(left % (dash + gap + dot + gap));
			if (setCaps)
			{
				pen.ᜀ(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		}
		float offset = lineWidth;
		int key;
		if ((ResultCode)border[2] != ResultCode.ᜄ)
		{
			LineSegment segment = null;
			switch (side)
			{
			case 0:
				key = (row << 11) + (column << 1) + 1;
				if (!this.Processed.Contains(key) || this.Measurer.ouz().ᜡ())
				{
					this.Processed[key] = 1;
					// X is rounded to three decimals so adjoining segments on one edge share an
					// exact coordinate.
					segment = new LineSegment(new PointF((float)Math.Round((double)left, 3), top), new PointF((float)Math.Round((double)left, 3), top + height));
				}
				break;
			case 1:
				key = (row << 11) + (column << 1);
				if (!this.Processed.Contains(key))
				{
					this.Processed[key] = 1;
					segment = new LineSegment(new PointF(left, (float)Math.Round((double)top, 3)), new PointF(left + width, (float)Math.Round((double)top, 3)));
				}
				break;
			case 2:
				key = (row << 11) + (column + 1 << 1) + 1;
				if (!this.Processed.Contains(key) || this.Measurer.ouz().ᜡ())
				{
					this.Processed[key] = 1;
					segment = new LineSegment(new PointF((float)Math.Round((double)(left + width), 3), top), new PointF((float)Math.Round((double)(left + width), 3), top + height));
				}
				break;
			case 3:
				key = (row + 1 << 11) + (column << 1);
				if (!this.Processed.Contains(key))
				{
					this.Processed[key] = 1;
					segment = new LineSegment(new PointF(left, (float)Math.Round((double)(top + height), 3)), new PointF(left + width, (float)Math.Round((double)(top + height), 3)));
				}
				break;
			// Diagonals bypass Processed, so they are drawn on every call.
			case 4:
				segment = new LineSegment(new PointF(left, top + height), new PointF(left + width, top));
				break;
			case 5:
				segment = new LineSegment(new PointF(left, top), new PointF(left + width, top + height));
				break;
			}
			if (segment != null)
			{
				segment.ᜂ = pen;
				group.ᜁ(segment);
			}
			return;
		}
		// The ᜄ style draws two strokes offset by lineWidth on either side of the edge, shortened
		// at the ends by LineMath amounts taken from the neighbouring cells. A white flat-capped
		// stroke is drawn on the edge itself, shortened by the cross amounts.
		sprᶂ firstLine = new sprᶂ();
		sprᶂ secondLine = new sprᶂ();
		sprᶂ centerLine = new sprᶂ();
		float joinStart;
		float joinEnd;
		float edgeStart;
		float edgeEnd;
		float crossStart;
		float crossEnd;
		int spanRow;
		int spanColumn;
		switch (side)
		{
		case 0:
			key = (row << 11) + (column << 1) + 1;
			if (!this.Processed.Contains(key))
			{
				this.Processed[key] = 1;
				joinStart = LineMath.ᜁ(this.Measurer, row, column, row, column - 1, AccessFlags.ᜅ) * (float)this.ScaleFactors[1];
				joinEnd = LineMath.ᜁ(this.Measurer, row, column, row, column - 1, AccessFlags.ᜀ) * (float)this.ScaleFactors[1];
				edgeStart = LineMath.ᜀ(this.Measurer, row, column, row, column - 1, AccessFlags.ᜅ) * (float)this.ScaleFactors[1];
				edgeEnd = LineMath.ᜀ(this.Measurer, row, column, row, column - 1, AccessFlags.ᜀ) * (float)this.ScaleFactors[1];
				crossStart = LineMath.ᜁ(this.Measurer, row, column, row, column - 1, AccessFlags.ᜅ, row - 1, column, AccessFlags.ᜃ) * (float)this.ScaleFactors[1];
				crossEnd = LineMath.ᜁ(this.Measurer, row, column, row, column - 1, AccessFlags.ᜀ, row + this.Cell.MinRows(), column, AccessFlags.ᜃ) * (float)this.ScaleFactors[1];
				firstLine = sprᶂ.ᜀ(new PointF(left - offset, top + edgeStart), new PointF(left - offset, top + height - edgeEnd));
				secondLine = sprᶂ.ᜀ(new PointF(left + offset, top + joinStart), new PointF(left + offset, top + height - joinEnd));
				centerLine = sprᶂ.ᜀ(new PointF(left, top + crossStart), new PointF(left, top + height - crossEnd));
			}
			break;
		case 1:
			key = (row << 11) + (column << 1);
			if (!this.Processed.Contains(key))
			{
				this.Processed[key] = 1;
				joinStart = LineMath.ᜁ(this.Measurer, row, column, row - 1, column, AccessFlags.ᜃ) * (float)this.ScaleFactors[0];
				joinEnd = LineMath.ᜁ(this.Measurer, row, column, row - 1, column, AccessFlags.ᜄ) * (float)this.ScaleFactors[0];
				edgeStart = LineMath.ᜀ(this.Measurer, row, column, row - 1, column, AccessFlags.ᜃ) * (float)this.ScaleFactors[0];
				edgeEnd = LineMath.ᜀ(this.Measurer, row, column, row - 1, column, AccessFlags.ᜄ) * (float)this.ScaleFactors[0];
				crossStart = LineMath.ᜁ(this.Measurer, row, column, row - 1, column, AccessFlags.ᜃ, row, column - 1, AccessFlags.ᜅ) * (float)this.ScaleFactors[0];
				crossEnd = LineMath.ᜁ(this.Measurer, row, column, row - 1, column, AccessFlags.ᜄ, row, column + this.Cell.MinColumns(), AccessFlags.ᜅ) * (float)this.ScaleFactors[0];
				firstLine = sprᶂ.ᜀ(new PointF(left + joinStart, top + offset), new PointF(left + width - joinEnd, top + offset));
				secondLine = sprᶂ.ᜀ(new PointF(left + edgeStart, top - offset), new PointF(left + width - edgeEnd, top - offset));
				centerLine = sprᶂ.ᜀ(new PointF(left + crossStart, top), new PointF(left + width - crossEnd, top));
			}
			break;
		case 2:
			key = (row << 11) + (column + 1 << 1) + 1;
			if (!this.Processed.Contains(key))
			{
				this.Processed[key] = 1;
				// Right and bottom edges of a spanning cell are measured from its last column and
				// row, so the neighbour lookups use the cell just beyond the span.
				spanColumn = this.Cell.MinColumns() == 1 ? column : column + this.Cell.MinColumns() - 1;
				spanRow = this.Cell.MinRows() == 1 ? row : row + this.Cell.MinRows() - 1;
				joinStart = LineMath.ᜁ(this.Measurer, spanRow, spanColumn, spanRow, spanColumn + 1, AccessFlags.ᜅ) * (float)this.ScaleFactors[1];
				joinEnd = LineMath.ᜁ(this.Measurer, spanRow, spanColumn, spanRow, spanColumn + 1, AccessFlags.ᜀ) * (float)this.ScaleFactors[1];
				edgeStart = LineMath.ᜀ(this.Measurer, spanRow, spanColumn, spanRow, spanColumn + 1, AccessFlags.ᜅ) * (float)this.ScaleFactors[1];
				edgeEnd = LineMath.ᜀ(this.Measurer, spanRow, spanColumn, spanRow, spanColumn + 1, AccessFlags.ᜀ) * (float)this.ScaleFactors[1];
				crossStart = LineMath.ᜁ(this.Measurer, spanRow, spanColumn, spanRow, spanColumn + 1, AccessFlags.ᜅ, spanRow - 1, spanColumn, AccessFlags.ᜄ) * (float)this.ScaleFactors[1];
				crossEnd = LineMath.ᜁ(this.Measurer, spanRow, spanColumn, spanRow, spanColumn + 1, AccessFlags.ᜀ, spanRow + 1, spanColumn, AccessFlags.ᜄ) * (float)this.ScaleFactors[1];
				firstLine = sprᶂ.ᜀ(new PointF(left - offset + width, top + edgeStart), new PointF(left - offset + width, top + height - edgeEnd));
				secondLine = sprᶂ.ᜀ(new PointF(left + offset + width, top + joinStart), new PointF(left + offset + width, top + height - joinEnd));
				centerLine = sprᶂ.ᜀ(new PointF(left + width, top + crossStart), new PointF(left + width, top + height - crossEnd));
			}
			break;
		case 3:
			key = (row + 1 << 11) + (column << 1);
			if (!this.Processed.Contains(key))
			{
				this.Processed[key] = 1;
				spanColumn = this.Cell.MinColumns() == 1 ? column : column + this.Cell.MinColumns() - 1;
				spanRow = this.Cell.MinRows() == 1 ? row : row + this.Cell.MinRows() - 1;
				joinStart = LineMath.ᜁ(this.Measurer, spanRow, spanColumn, spanRow + 1, spanColumn, AccessFlags.ᜃ) * (float)this.ScaleFactors[0];
				joinEnd = LineMath.ᜁ(this.Measurer, spanRow, spanColumn, spanRow + 1, spanColumn, AccessFlags.ᜄ) * (float)this.ScaleFactors[0];
				edgeStart = LineMath.ᜀ(this.Measurer, spanRow, spanColumn, spanRow + 1, spanColumn, AccessFlags.ᜃ) * (float)this.ScaleFactors[0];
				edgeEnd = LineMath.ᜀ(this.Measurer, spanRow, spanColumn, spanRow + 1, spanColumn, AccessFlags.ᜄ) * (float)this.ScaleFactors[0];
				crossStart = LineMath.ᜁ(this.Measurer, spanRow, spanColumn, spanRow + 1, spanColumn, AccessFlags.ᜃ, spanRow, spanColumn - 1, AccessFlags.ᜀ) * (float)this.ScaleFactors[0];
				crossEnd = LineMath.ᜁ(this.Measurer, spanRow, spanColumn, spanRow + 1, spanColumn, AccessFlags.ᜄ, spanRow, spanColumn + this.Cell.MinColumns(), AccessFlags.ᜀ) * (float)this.ScaleFactors[0];
				firstLine = sprᶂ.ᜀ(new PointF(left + joinStart, top + height - offset), new PointF(left + width - joinEnd, top + height - offset));
				secondLine = sprᶂ.ᜀ(new PointF(left + edgeStart, top + height + offset), new PointF(left + width - edgeEnd, top + height + offset));
				centerLine = sprᶂ.ᜀ(new PointF(left + crossStart, top + height), new PointF(left + width - crossEnd, top + height));
			}
			break;
		}
		firstLine.ᜀ(pen);
		secondLine.ᜀ(pen);
		group.ᜁ(firstLine);
		group.ᜁ(secondLine);
		DashPen whitePen = new DashPen(Color.White, lineWidth);
		whitePen.ᜀ(LineCap.Flat, LineCap.Flat, DashCap.Flat);
		centerLine.ᜀ(whitePen);
		group.ᜁ(centerLine);
	}

	/// <summary>
	/// Each slot's position becomes the side number, so slots 4 and 5 come out as diagonals; null
	/// slots draw nothing.
	/// </summary>
	private void DrawBorderLines(ArrayList entries, int row, int column, float left, float top, float width, float height)
	{
		if (entries == null)
		{
			return;
		}
		int index = -1;
		foreach (ArrayList entry in entries)
		{
			index++;
			this.DrawBorderLine(this.wlb, index, entry, row, column, left, top, width, height);
		}
	}

	/// <summary>
	/// Computes Bounds for the laid-out text from layout.foa (width) and layout.ᜃ (height). It
	/// applies rotation, an optional shrink into the cell, the vertical anchor and the horizontal
	/// alignment in that order.
	/// </summary>
	private void LayoutText()
	{
		float textHeight = 0f;
		float textWidth = 0f;
		float left = 0f;
		float top = 0f;
		this.Zoom = 1f;
		if (Math.Abs(this.Rotation) < float.Epsilon)
		{
			textHeight = this.layout.ᜃ;
			textWidth = this.layout.foa;
		}
		else
		{
			// Uses the rotated box: at 90 degrees the sine is 1 and the cosine about 0, so width
			// and height swap.
			double angle = Math.PI * this.Rotation / 180.0;
			textWidth = Math.Abs(this.layout.ᜃ * (float)Math.Sin(angle) + this.layout.foa * (float)Math.Cos(angle));
			textHeight = Math.Abs(this.layout.foa * (float)Math.Sin(angle) + this.layout.ᜃ * (float)Math.Cos(angle));
		}
		// The shrink applies only when Root().ᜡ() is true and the text exceeds the cell in either
		// direction.
		if (this.Cell.Root().ᜡ() && (textWidth > this.Width || textHeight > this.Height))
		{
			this.Zoom = this.ComputeZoom(this.Width, this.Height, textWidth, textHeight);
			textWidth *= this.Zoom;
			textHeight *= this.Zoom;
		}
		// ᜀ puts the text 1 unit above the cell bottom and ᜉ puts it 1 below the top; ᜁ and any
		// other value centre it vertically.
		switch (this.AnchorPosition)
		{
		case FillStyle.ᜀ:
			top = this.Y + this.Height - textHeight - 1f;
			break;
		case FillStyle.ᜁ:
			top = this.Y + (this.Height - textHeight) * 0.5f;
			break;
		case FillStyle.ᜉ:
			top = this.Y + 1f;
			break;
		default:
			top = this.Y + (this.Height - textHeight) * 0.5f;
			break;
		}
		// Alignment ᜅ is replaced permanently by Cell.Mode(), so later calls see the resolved
		// value.
		if (this.Alignment == FillStyle.ᜅ)
		{
			this.Alignment = this.Cell.Mode();
		}
		// Rotated text wider than the cell with ᜁ or ᜂ alignment starts at X + 1 instead of being
		// centred; alignments not listed below leave left at 0.
		if (this.Width < textWidth && (this.Alignment == FillStyle.ᜁ || this.Alignment == FillStyle.ᜂ) && this.Rotation != 0f)
		{
			left = this.X + 1f;
		}
		else
		{
			switch (this.Alignment)
			{
			case FillStyle.ᜁ:
			case FillStyle.ᜂ:
				left = this.X + (this.Width - textWidth) * 0.5f;
				break;
			case FillStyle.ᜆ:
			case FillStyle.ᜇ:
				left = this.X + 1f;
				break;
			case FillStyle.ᜈ:
				left = this.X + (this.Width - textWidth - 1f);
				break;
			}
		}
		this.Bounds = new RectangleF(left, top, textWidth, textHeight);
	}

	/// <summary>
	/// Fits both directions with 1 unit of margin each side horizontally and at least 1 of width. A
	/// 50 by 20 cell with 96 by 10 text gives min(48 / 96, 20 / 10) = 0.5.
	/// </summary>
	private float ComputeZoom(float cellWidth, float cellHeight, float textWidth, float textHeight)
	{
		return Math.Min(Math.Max(cellWidth - 2f, 1f) / textWidth, cellHeight / textHeight);
	}

	/// <summary>
	/// Half of the size the ratio leaves unused: ratio 0.8 and size 100 give 10.
	/// </summary>
	private float ComputeMargin(float ratio, float size)
	{
		return size * (1f - ratio) * 0.5f;
	}

	/// <summary>
	/// Builds a MatrixTransform scaled by Zoom and passes it to ᜧ.ᜀ. It then passes -Rotation about
	/// the origin and appends a Bounds corner with MatrixOrder.Append. The corner is Left, Top for
	/// negative rotation, Right, Bottom for positive and Left, Bottom for none. Angles within
	/// float.Epsilon of zero count as no rotation.
	/// </summary>
	public void ApplyRotation()
	{
		float angle = 0f;
		this.ᜧ.ᜀ((MatrixTransform)null);
		if (this.Rotation < -float.Epsilon)
		{
			angle = -this.Rotation;
			this.ᜧ.ᜀ(new MatrixTransform(1f * this.Zoom, 0f, 0f, 1f * this.Zoom, 0f, 0f));
			this.ᜧ.ᜀ().ᜀ(angle, new PointF(0f, 0f));
			this.ᜧ.ᜀ().ᜀ(this.Bounds.Left, this.Bounds.Top, MatrixOrder.Append);
			return;
		}
		if (this.Rotation > float.Epsilon)
		{
			angle = -this.Rotation;
			this.ᜧ.ᜀ(new MatrixTransform(1f * this.Zoom, 0f, 0f, 1f * this.Zoom, 0f, 0f));
			this.ᜧ.ᜀ().ᜀ(angle, new PointF(0f, 0f));
			this.ᜧ.ᜀ().ᜀ(this.Bounds.Right, this.Bounds.Bottom, MatrixOrder.Append);
			return;
		}
		this.ᜧ.ᜀ(new MatrixTransform(1f * this.Zoom, 0f, 0f, 1f * this.Zoom, 0f, 0f));
		this.ᜧ.ᜀ().ᜀ(this.Bounds.Left, this.Bounds.Bottom, MatrixOrder.Append);
	}

	internal void SetText(string value)
	{
		this.Text = value;
	}

	/// <summary>
	/// When the text is wider than the cell, walks empty neighbours (ᜪ() of length 0) left of the
	/// cell and then right of it. The left walk covers the whole excess and the right walk half of
	/// it plus 1. Text 100 on a cell 60 wide with empty 30-wide neighbours gives left 30 + 10 = 40
	/// and right 40 / 2 + 1 = 21.
	/// </summary>
	private void ComputeOverflow(float textWidth, float cellWidth, ref float leftOverflow, ref float rightOverflow)
	{
		float remaining = textWidth - cellWidth;
		leftOverflow = 0f;
		rightOverflow = 0f;
		if (remaining <= 0f)
		{
			return;
		}
		int startColumn = this.Cell.Border().ᜧ();
		int row = this.Cell.Border().kcp();
		int column = startColumn - 1;
		while (column >= 0 && this.Measurer.ᜄ(row, column, false).ᜪ().Length == 0)
		{
			float columnWidth = (float)(this.Measurer.ovg(column) * 72.0 * this.ScaleFactors[0]);
			if (remaining < columnWidth)
			{
				leftOverflow += remaining;
				break;
			}
			leftOverflow += columnWidth;
			remaining -= columnWidth;
			column--;
		}
		column = startColumn + 1;
		remaining = (textWidth - cellWidth) / 2f + 1f;
		while (column <= this.Measurer.ᜂ((short)0) && this.Measurer.ᜄ(row, column, false).ᜪ().Length == 0)
		{
			float columnWidth = (float)(this.Measurer.ovg(column) * 72.0 * this.ScaleFactors[0]);
			if (remaining < columnWidth)
			{
				rightOverflow += remaining;
				return;
			}
			rightOverflow += columnWidth;
			remaining -= columnWidth;
			column++;
		}
	}

	/// <summary>
	/// Emits one text run at the cell's X, with its y at Y + Height minus font.ᜇ(), and clips it to
	/// the cell unless rasterized. The font size is rounded after scaling and is at least 1, so 11
	/// × 1.5 = 16.5 rounds to even and gives 16.
	/// </summary>
	public void DrawRun(AutoFitItem item)
	{
		float fontSize = Math.Max(1f, (float)Math.Round((double)(item.ᜁ.lia() * (float)this.ScaleFactors[0]), 0));
		Color color = Color.FromArgb(255, item.ᜁ.lid());
		FontStyle style = (item.ᜁ.ᜁ() ? FontStyle.Bold : FontStyle.Regular) | (item.ᜁ.ᜈ() ? FontStyle.Italic : FontStyle.Regular) | (item.ᜁ.ᜏ() ? FontStyle.Strikeout : FontStyle.Regular) | (item.ᜁ.ᜋ() != 0 ? FontStyle.Underline : FontStyle.Regular);
		FontHandle font = FontHandle.ᜁ(item.ᜁ.ᜃ(), fontSize, style);
		TextRun run = new TextRun(font.ᜈ(), color, new PointF(this.X, this.Y + this.Height - font.ᜇ()), item.jhv, item.ᜁ.ᜄ(), item.ᜁ.ᜠ());
		this.ᜧ = new __n35e6670774f1adacf1373d72();
		this.ᜧ.ᜁ(run);
		__n35e6670774f1adacf1373d72 group = new __n35e6670774f1adacf1373d72();
		group.ᜁ(this.ᜧ);
		group.ᜀ(new sprᶂ(new RectangleF(this.X, this.Y, this.Width, this.Height)));
		if (!this.IsRasterized)
		{
			group.ᜀ(new ClipRegion(this.X, this.Y, this.Width, this.Height));
		}
		else
		{
			group.ᜀ((ClipRegion)null);
		}
		this.ᜬ.ᜁ(group);
	}

	/// <summary>
	/// Splits words when the Runs are rich or the cell does not hold plain text, and the root's ᜟ()
	/// is ᜃ. It lays the runs out into ᜧ, computes Bounds and adds the rotation transform. The
	/// group goes into ᜬ with a clip of the cell grown by 0.3 each side plus any centred overflow.
	/// A ClipRegion is attached only when the output is not rasterized and there is no rotation.
	/// </summary>
	public void BuildText()
	{
		bool rich = TextParser.ᜀ(this.Runs);
		if (rich)
		{
			ElementList elements = new ElementList();
			elements.ᜀ(this.Runs);
		}
		if ((rich || this.Cell.Mode() != FillStyle.ᜈ || (this.Cell.Style() != CellKind6.Text2 && this.Cell.Style() != CellKind6.ᜄ)) && this.Cell.Root() != null && this.Cell.Root().ᜟ() == FillStyle.ᜃ)
		{
			sprῨ.SplitWords(this.Runs);
		}
		if (this.IsHighlighted)
		{
			foreach (AutoFitItem item in this.Runs)
			{
				item.ᜁ.ᜀ(Color.Black);
			}
		}
		this.layout = new LayoutInfo(this.Runs, this.Cell, this.PaddingLeft, this.PaddingTop, this.ScaleFactors, rich);
		this.layout.ᜉ = this.wlc;
		this.ᜧ = new __n35e6670774f1adacf1373d72();
		this.layout.ᜀ(this.ᜧ);
		this.LayoutText();
		// The marker carrying ToolTip is added once, and clearing NeedsRedraw keeps the next build
		// from adding another.
		if (this.NeedsRedraw)
		{
			__n819edd2029fdade6edd38daa marker = new __n819edd2029fdade6edd38daa(this.Bounds, this.ToolTip);
			this.ᜬ.ᜁ(marker);
			this.NeedsRedraw = false;
		}
		this.ApplyRotation();
		__n35e6670774f1adacf1373d72 group = new __n35e6670774f1adacf1373d72();
		group.ᜁ(this.ᜧ);
		float overflowLeft = 0f;
		float overflowRight = 0f;
		if (this.Alignment == FillStyle.ᜁ && !this.Cell.Frozen())
		{
			this.ComputeOverflow(this.Bounds.Width, this.Width, ref overflowLeft, ref overflowRight);
		}
		RectangleF clip = new RectangleF(this.X - overflowLeft - 0.3f, this.Y - 0.3f, this.Width + overflowLeft + overflowRight + 0.6f, this.Height + 0.6f);
		group.ᜀ(new sprᶂ(clip));
		if (this.IsRasterized)
		{
			group.ᜀ((ClipRegion)null);
		}
		else if (this.Rotation == 0f)
		{
			group.ᜀ(new ClipRegion(clip));
		}
		this.ᜬ.ᜁ(group);
	}

	/// <summary>
	/// Measures text in the given format with the same font-size rounding and style flags as
	/// DrawRun, returning the SizeF from the run's __n6235e2d6b703075f237d6e78 method.
	/// </summary>
	public SizeF MeasureText(string text, CellFormat9 format)
	{
		AutoFitItem item = new AutoFitItem();
		item.jhv = text;
		item.ᜁ = format;
		float fontSize = Math.Max(1, (int)Math.Round((double)(item.ᜁ.lia() * (float)this.ScaleFactors[0]), 0));
		FontStyle style = (item.ᜁ.ᜁ() ? FontStyle.Bold : FontStyle.Regular) | (item.ᜁ.ᜈ() ? FontStyle.Italic : FontStyle.Regular) | (item.ᜁ.ᜏ() ? FontStyle.Strikeout : FontStyle.Regular) | (item.ᜁ.ᜋ() != 0 ? FontStyle.Underline : FontStyle.Regular);
		FontHandle font = FontHandle.ᜁ(item.ᜁ.ᜃ(), fontSize, style);
		TextRun run = new TextRun(font.ᜈ(), Color.Black, new PointF(0f, 0f), item.jhv, item.ᜁ.ᜄ(), item.ᜁ.ᜠ());
		return run.__n6235e2d6b703075f237d6e78();
	}

	/// <summary>
	/// Same measurement as MeasureText, taking text and format from an existing item.
	/// </summary>
	public SizeF MeasureRun(AutoFitItem item)
	{
		float fontSize = Math.Max(1, (int)Math.Round((double)(item.ᜁ.lia() * (float)this.ScaleFactors[0]), 0));
		FontStyle style = (item.ᜁ.ᜁ() ? FontStyle.Bold : FontStyle.Regular) | (item.ᜁ.ᜈ() ? FontStyle.Italic : FontStyle.Regular) | (item.ᜁ.ᜏ() ? FontStyle.Strikeout : FontStyle.Regular) | (item.ᜁ.ᜋ() != 0 ? FontStyle.Underline : FontStyle.Regular);
		FontHandle font = FontHandle.ᜁ(item.ᜁ.ᜃ(), fontSize, style);
		TextRun run = new TextRun(font.ᜈ(), Color.Black, new PointF(0f, 0f), item.jhv, item.ᜁ.ᜄ(), item.ᜁ.ᜠ());
		return run.__n6235e2d6b703075f237d6e78();
	}

	public void BeginDraw()
	{
	}

	public void EndDraw()
	{
	}

	/// <summary>
	/// Replaces ᜨ on every call but keeps an existing images collection, so cached images survive
	/// until FlushImages.
	/// </summary>
	internal void ResetImageLayer()
	{
		this.ᜨ = new __n35e6670774f1adacf1373d72();
		if (this.images == null)
		{
			this.images = new IndecydaRel();
		}
	}

	public void AddImageElement(IDrawingElement element)
	{
		this.ᜨ.ᜁ(element);
	}

	/// <summary>
	/// When Cell is null the image is added to ᜨ. Otherwise only a ClipRegion of the shadow-offset
	/// image rectangle, or null when rasterized, is passed to ᜨ.ᜀ.
	/// </summary>
	public void DrawImage(Stream stream)
	{
		EmbeddedImage image = EmbeddedImage.ᜀ(new PointF(this.X + this.ShadowX, this.Y + this.ShadowY), new SizeF(this.Width, this.Height), stream);
		RectangleF bounds = new RectangleF(this.X + this.ShadowX, this.Y + this.ShadowY, this.Width, this.Height);
		if (this.Cell == null)
		{
			this.ᜨ.ᜁ(image);
			return;
		}
		if (!this.IsRasterized)
		{
			this.ᜨ.ᜀ(new ClipRegion(bounds));
			return;
		}
		this.ᜨ.ᜀ((ClipRegion)null);
	}

	/// <summary>
	/// Key example: gwu() = 2 and enn() = 7 give (2 + 1) × 100000 + 7 = 300007, distinct per shape
	/// while enn() stays below 100000.
	/// </summary>
	public EmbeddedImage CacheImage(Stream stream, sprẤ shape)
	{
		EmbeddedImage image = EmbeddedImage.ᜀ(new PointF(this.X + this.ShadowX, this.Y + this.ShadowY), new SizeF(this.Width, this.Height), stream);
		this.images.ᜂ((shape.SourceDetails().gwu() + 1) * 100000 + shape.enn(), image);
		return image;
	}

	/// <summary>
	/// Wraps each cached image in its own group clipped by its ᜅ, adds the groups to ᜨ, passes ᜨ to
	/// wki.ᜁ and starts a fresh image collection.
	/// </summary>
	public void FlushImages()
	{
		for (int i = 0; i < this.images.ᜁ(); i++)
		{
			__n35e6670774f1adacf1373d72 group = new __n35e6670774f1adacf1373d72();
			EmbeddedImage image = (EmbeddedImage)this.images.ᜁ(i);
			group.ᜁ(image);
			group.ᜀ(image.ᜅ);
			this.ᜨ.ᜁ(group);
		}
		this.wki.ᜁ(this.ᜨ);
		this.images = new IndecydaRel();
	}

	/// <summary>
	/// For each key in propertyKeys, the matching holder in Cell.properties builds a group from the
	/// cell rectangle, ScaleFactors and alignment, which is added to ᜭ. Cell.Items is cleared
	/// whenever a holder's ᜀ() is false, and missing holders or null groups are skipped.
	/// </summary>
	internal void DrawCellValues()
	{
		if (this.Cell.properties == null || this.Cell.properties.Count <= 0)
		{
			return;
		}
		RectangleF bounds = new RectangleF(this.X, this.Y, this.Width, this.Height);
		string[] keys = propertyKeys;
		for (int i = 0; i < keys.Length; i++)
		{
			object key = keys[i];
			CellValueHolder holder = (CellValueHolder)this.Cell.properties[key];
			if (holder == null)
			{
				continue;
			}
			__n35e6670774f1adacf1373d72 group = holder.ᜀ(bounds, this.ScaleFactors, this.Cell.Alignment());
			if (group == null)
			{
				continue;
			}
			this.ᜭ.ᜁ(group);
			if (!holder.ᜀ() && this.Cell.Items() != null)
			{
				this.Cell.Items().Clear();
			}
		}
	}
}
