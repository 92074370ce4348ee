using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Threading;

internal class CellRenderer
{
	/// <summary>
	/// Shared rendering context; its xri table caches brushes across calls to GetBrush.
	/// </summary>
	private RenderContext2 context;
	public ColorLayer output;
	public PageContext pageContext;
	/// <summary>
	/// Inclusive bounds of the block being rendered; every row and column loop below runs from
	/// First* to Last*, and some border loops go one past the last value.
	/// </summary>
	public int FirstRow;
	public int FirstColumn;
	public int LastRow;
	public int LastColumn;
	/// <summary>
	/// Geometry of the current target rectangle; the layout and border methods overwrite these
	/// before each draw call, so their values only hold for the cell being drawn.
	/// </summary>
	public float Height;
	public float Width;
	public float X;
	public float Y;
	/// <summary>
	/// ScaleMode and Alignment are passed straight to TextLayoutEngine; an Alignment of 0 makes
	/// RenderText stop before any layout is done.
	/// </summary>
	public int ScaleMode;
	public int Alignment;
	public float PaddingX;
	public float PaddingY;
	public Color FillColor;
	/// <summary>
	/// When true, DrawContent and LayoutCells return without drawing fills, DrawBorderLine forces
	/// every line to black, and RenderText recolours every text run to black.
	/// </summary>
	public bool IsRenderingEnabled;
	/// <summary>
	/// Six slots indexed by side: 0 left, 1 top, 2 right, 3 bottom, 4 diagonal up, 5 diagonal down;
	/// each slot is null or an ArrayList [float width, Color, BorderKind], and LayoutCellGrid
	/// appends a run length as element 3.
	/// </summary>
	public ArrayList BorderStyles;
	public AlignmentKind VerticalAlign;
	public AlignmentKind HorizontalAlign;
	/// <summary>
	/// Text rotation in degrees; zero selects the unrotated branches in ComputeTextBounds,
	/// ApplyRotation and the text clip in RenderText.
	/// </summary>
	public float Rotation;
	public ColorLayer GridLayer;
	public RenderOptions Options;
	public string Label;
	/// <summary>
	/// Computed by ComputeTextBounds and consumed by ApplyRotation, the optional TextBox2 and the
	/// overflow clip.
	/// </summary>
	public RectangleF TextBounds;
	public float OffsetX;
	public float OffsetY;
	private TextLayoutEngine textLayout;
	public BlobResolver Metrics;
	public string Text;
	public Color ForeColor;
	public float LineWidth;
	public bool IsVisible;
	public bool IsHighlighted;
	public bool NeedsRefresh;
	public string Tooltip;
	public ColorLayer TransformLayer;
	public ColorLayer ShapeLayer;
	/// <summary>
	/// The cell being drawn; LayoutCells sets it before DrawContent, and the border, text and
	/// named-range methods all read it, so it must be set before any of them run.
	/// </summary>
	public CellRange5 currentCell;
	public ArrayList Elements;
	/// <summary>
	/// Index 0 scales horizontal sizes and line widths, index 1 scales vertical sizes; both must be
	/// present before any drawing call.
	/// </summary>
	public double[] ZoomFactors;
	public ColorLayer PageLayer;
	public ColorLayer BackgroundLayer;
	public ColorLayer HighlightLayer;
	/// <summary>
	/// Text shrink factor; ComputeTextBounds sets it below 1 only for shrink-to-fit cells, and
	/// Reset restores it to 1.
	/// </summary>
	public float Scale;
	/// <summary>
	/// When true, layers get a null clip instead of a clip rectangle, so content is not cut to the
	/// cell.
	/// </summary>
	public bool IsPrinting;
	private ImageCache imageCache;
	/// <summary>
	/// Three lookup keys into currentCell.atoz, built once by the static constructor.
	/// </summary>
	private static string[] namedRangeKeys;
	/// <summary>
	/// Cell objects of the block keyed by (row &lt;&lt; 10) + column; for example row 3, column 5
	/// gives 3072 + 5 = 3077.
	/// </summary>
	public Hashtable Cells = new Hashtable();
	/// <summary>
	/// Horizontal edge styles keyed by the cell whose top edge they are; the bottom edge of a cell
	/// is stored under the key of the row below.
	/// </summary>
	public Hashtable RowBorders = new Hashtable();
	/// <summary>
	/// Vertical edge styles keyed by the cell whose left edge they are; a right edge is stored
	/// under the key of the next column.
	/// </summary>
	public Hashtable ColumnBorders = new Hashtable();
	/// <summary>
	/// Edge keys already drawn or deliberately suppressed; DrawBorderLine and DrawCellBorders check
	/// it so shared edges between neighbours are not drawn twice.
	/// </summary>
	public Hashtable DrawnKeys = new Hashtable();
	/// <summary>
	/// Per-edge marks written for filled cells: 1 when an edge was first seen without a border,
	/// changed to 0 when a later visit finds a border there.
	/// </summary>
	private Hashtable borderFlags = new Hashtable();

	public CellRenderer(RenderContext2 renderContext)
	{
		context = renderContext;
	}

	/// <summary>
	/// Clears the per-cell text state after a text pass so the next cell starts at scale 1.
	/// </summary>
	private void Reset()
	{
		Label = null;
		Scale = 1f;
	}

	/// <summary>
	/// Renders the current cell's text and then resets, so Scale is 1 again for the next cell.
	/// </summary>
	public void Refresh()
	{
		RenderText();
		Reset();
	}

	/// <summary>
	/// Draws default gridlines around each visible cell of the block wherever no explicit border is
	/// stored; block-boundary edges use the heavier outer style and interior edges the lighter
	/// dashed inner style.
	/// </summary>
	internal void DrawCellBorders(float x, float y)
	{
		Y = y;
		X = x;
		int key = 0;
		ArrayList outerStyle = new ArrayList();
		ArrayList innerStyle = new ArrayList();
		outerStyle.Add(1f * (float)ZoomFactors[0]);
		innerStyle.Add(0.6f * (float)ZoomFactors[0]);
		outerStyle.Add(Color.Black);
		innerStyle.Add(Color.Black);
		outerStyle.Add(BorderKind.Thick);
		innerStyle.Add(BorderKind.Dashed);
		float left = x;
		float top = y;
		// Edges whose borderFlags value, read as a string, equals the value returned by
		// RecordTableEnumerator.b are copied into DrawnKeys first, so the interior branches below
		// skip them.
		IDictionaryEnumerator enumerator = borderFlags.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
				if (entry.Value.ToString() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) && !DrawnKeys.Contains((int)entry.Key))
				{
					DrawnKeys[(int)entry.Key] = 1;
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
		// Zero-height rows are skipped entirely; top does not need advancing because their height
		// adds nothing.
		for (int row = FirstRow; row <= LastRow; row++)
		{
			float rowHeight = (float)ZoomFactors[1] * (float)Metrics.afbn(row);
			if (rowHeight == 0f)
			{
				continue;
			}
			left = x;
			for (int column = FirstColumn; column <= LastColumn; column++)
			{
				// Zero-width columns are skipped before left is advanced, which is correct since
				// they add no width.
				float columnWidth = (float)ZoomFactors[0] * (float)Metrics.afbi(column) * 72f;
				if (columnWidth == 0f)
				{
					continue;
				}
				bool hasBorder = false;
				// Key of this cell's left edge; for row 3, column 5 it is 6144 + 10 + 1 = 6155,
				// and cellKey is 3077.
				key = (row << 11) + (column << 1) + 1;
				int cellKey = (row << 10) + column;
				if (ColumnBorders.ContainsKey(cellKey))
				{
					ArrayList border = ColumnBorders[cellKey] as ArrayList;
					// A stored border of any kind other than None suppresses the gridline on that
					// edge; LayoutCellGrid draws those edges instead.
					if ((BorderKind)border[2] != BorderKind.None)
					{
						hasBorder = true;
					}
				}
				if (!hasBorder)
				{
					// The first column's left edge is the block boundary and always gets the outer
					// style; interior left edges are drawn only if no neighbour already drew them.
					if (column == FirstColumn)
					{
						DrawBorderLine(GridLayer, 0, outerStyle, row, column, left, top, columnWidth, rowHeight);
					}
					else if (!DrawnKeys.Contains(key))
					{
						DrawBorderLine(GridLayer, 0, innerStyle, row, column, left, top, columnWidth, rowHeight);
					}
				}
				// Top edge: horizontal key (flag 0) checked against RowBorders under this cell's
				// own key.
				key = (row << 11) + (column << 1);
				hasBorder = false;
				cellKey = (row << 10) + column;
				if (RowBorders.ContainsKey(cellKey))
				{
					ArrayList border = RowBorders[cellKey] as ArrayList;
					if ((BorderKind)border[2] != BorderKind.None)
					{
						hasBorder = true;
					}
				}
				if (!hasBorder)
				{
					if (row == FirstRow)
					{
						DrawBorderLine(GridLayer, 1, outerStyle, row, column, left, top, columnWidth, rowHeight);
					}
					else if (!DrawnKeys.Contains(key))
					{
						DrawBorderLine(GridLayer, 1, innerStyle, row, column, left, top, columnWidth, rowHeight);
					}
				}
				// Right edge: it shares its key with the left edge of column + 1, so whichever
				// cell is visited first draws it and the other finds it in DrawnKeys.
				key = (row << 11) + (column + 1 << 1) + 1;
				hasBorder = false;
				cellKey = (row << 10) + column + 1;
				if (ColumnBorders.ContainsKey(cellKey))
				{
					ArrayList border = ColumnBorders[cellKey] as ArrayList;
					if ((BorderKind)border[2] != BorderKind.None)
					{
						hasBorder = true;
					}
				}
				if (!hasBorder)
				{
					if (column == LastColumn)
					{
						DrawBorderLine(GridLayer, 2, outerStyle, row, column, left, top, columnWidth, rowHeight);
					}
					else if (!DrawnKeys.Contains(key))
					{
						DrawBorderLine(GridLayer, 2, innerStyle, row, column, left, top, columnWidth, rowHeight);
					}
				}
				// Bottom edge: shares its key with the top edge of row + 1, giving the same
				// once-only drawing.
				key = (row + 1 << 11) + (column << 1);
				hasBorder = false;
				cellKey = (row + 1 << 10) + column;
				if (RowBorders.ContainsKey(cellKey))
				{
					ArrayList border = RowBorders[cellKey] as ArrayList;
					if ((BorderKind)border[2] != BorderKind.None)
					{
						hasBorder = true;
					}
				}
				if (!hasBorder)
				{
					if (row == LastRow)
					{
						DrawBorderLine(GridLayer, 3, outerStyle, row, column, left, top, columnWidth, rowHeight);
					}
					else if (!DrawnKeys.Contains(key))
					{
						DrawBorderLine(GridLayer, 3, innerStyle, row, column, left, top, columnWidth, rowHeight);
					}
				}
				left += columnWidth;
			}
			top += rowHeight;
		}
	}

	/// <summary>
	/// Fills the current cell with a two-colour pattern built by PatternFactory from the cell
	/// format's colours and its anhf()/anil() values.
	/// </summary>
	internal void DrawBackground(RectangleF bounds)
	{
		// Both colours are forced to full opacity; the second becomes white when anfy.gpz() is
		// true, the same rule DrawPattern uses.
		Color color = Color.FromArgb(255, currentCell.atqm().angw());
		Color color2 = Color.FromArgb(255, currentCell.atqm().anhc());
		if (currentCell.atqm().anfy.gpz())
		{
			color2 = Color.White;
		}
		ArrayList shapes = PatternFactory.aaql(color, color2, bounds, currentCell.atqm().anhf(), currentCell.atqm().anil());
		ColorLayer layer = new ColorLayer();
		// The clip to bounds is applied only on screen; printing clears the clip.
		if (!IsPrinting)
		{
			layer.__nad57366865126e55649ecb23(new ClipRectangle(bounds));
		}
		else
		{
			layer.__nad57366865126e55649ecb23((ClipRectangle)null);
		}
		layer.__nad57366865126e55649ecb23(CompositeShape.__n37834f2f25762f23e1f74a53(bounds));
		IEnumerator enumerator = shapes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CompositeShape shape = (CompositeShape)enumerator.Current;
				((DrawingContainer)layer).__nad57366865126e55649ecb23(shape);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		((DrawingContainer)BackgroundLayer).__nad57366865126e55649ecb23(layer);
	}

	/// <summary>
	/// Returns a brush for the colour, creating it once per ARGB value and caching it in the shared
	/// context table.
	/// </summary>
	private BrushBase GetBrush(Color color)
	{
		BrushBase result;
		Hashtable brushes = context.xri;
		// The Monitor lock on the table serializes lookup and insert, so concurrent callers on one
		// context never create two brushes for the same colour.
		Monitor.Enter(brushes);
		try
		{
			BrushBase brush = (BrushBase)context.xri[color.ToArgb()];
			if (brush == null)
			{
				brush = new SolidBrushWrapper(ColorConverter2.__ne7f6c011776e8db7cd330b54(color));
				context.xri[color.ToArgb()] = brush;
			}
			result = brush;
		}
		finally
		{
			Monitor.Exit(brushes);
		}
		return result;
	}

	/// <summary>
	/// Fills the cell rectangle with the solid FillColor, skipping white and empty colours, since a
	/// white fill would look the same as no fill.
	/// </summary>
	internal void DrawOutline(RectangleF bounds)
	{
		Color color = Color.FromArgb(255, FillColor);
		// Color.Empty forced to alpha 255 becomes opaque black, not white, so the separate IsEmpty
		// test below is still needed.
		if (color.R == 255 && color.G == 255 && color.B == 255)
		{
			return;
		}
		if (FillColor.IsEmpty)
		{
			return;
		}
		// Width and height are enlarged by 0.15 so fills of adjacent cells overlap slightly; the
		// rectangle uses X and Y, not the inset bounds, which only serve as the clip.
		CompositeShape shape = CompositeShape.__nad57366865126e55649ecb23(new RectangleF(X, Y, Width + 0.15f, Height + 0.15f), true);
		color = Color.FromArgb(255, FillColor);
		shape.__nad57366865126e55649ecb23(GetBrush(color));
		ColorLayer layer = new ColorLayer();
		((DrawingContainer)layer).__nad57366865126e55649ecb23(shape);
		if (!IsPrinting)
		{
			layer.__nad57366865126e55649ecb23(new ClipRectangle(bounds));
		}
		else
		{
			layer.__nad57366865126e55649ecb23((ClipRectangle)null);
		}
		((DrawingContainer)BackgroundLayer).__nad57366865126e55649ecb23(layer);
	}

	/// <summary>
	/// Fills the cell with a hatch brush whose style comes from the format's angy() value, mapped
	/// by ColorMapper.aaqi.
	/// </summary>
	internal void DrawPattern(RectangleF bounds)
	{
		CompositeShape shape = CompositeShape.__nad57366865126e55649ecb23(bounds, true);
		System.Drawing.Drawing2D.HatchStyle hatchStyle = ColorMapper.aaqi(currentCell.atqm().angy());
		Color foreColor = Color.FromArgb(255, currentCell.atqm().angw());
		Color backColor = Color.FromArgb(255, currentCell.atqm().anhc());
		if (currentCell.atqm().anfy.gpz())
		{
			backColor = Color.White;
		}
		HatchBrush brush = new HatchBrush(hatchStyle, ColorConverter2.__ne7f6c011776e8db7cd330b54(foreColor), ColorConverter2.__ne7f6c011776e8db7cd330b54(backColor));
		shape.__nad57366865126e55649ecb23((BrushBase)brush);
		ColorLayer layer = new ColorLayer();
		((DrawingContainer)layer).__nad57366865126e55649ecb23(shape);
		if (!IsPrinting)
		{
			layer.__nad57366865126e55649ecb23(new ClipRectangle(bounds));
		}
		else
		{
			layer.__nad57366865126e55649ecb23((ClipRectangle)null);
		}
		((DrawingContainer)BackgroundLayer).__nad57366865126e55649ecb23(layer);
	}

	/// <summary>
	/// Picks one of three fill paths for the current cell: anik() true selects DrawBackground;
	/// otherwise a pattern kind of None or Solid selects DrawOutline, and any other kind selects
	/// DrawPattern.
	/// </summary>
	internal void DrawContent()
	{
		if (IsRenderingEnabled)
		{
			return;
		}
		// The clip rectangle is inset by 0.3 on each side; for X = 10 and Width = 50 it spans 10.3
		// to 59.7.
		RectangleF bounds = new RectangleF(X + 0.3f, Y + 0.3f, Width - 0.6f, Height - 0.6f);
		if (currentCell.atqm().anik())
		{
			DrawBackground(bounds);
			return;
		}
		if (currentCell.atqm().angy() == Kind.None || currentCell.atqm().angy() == Kind.Solid)
		{
			DrawOutline(bounds);
			return;
		}
		DrawPattern(bounds);
	}

	internal void InitPageLayer()
	{
		PageLayer = new ColorLayer();
	}

	/// <summary>
	/// Recreates the fill layer and all cell and border tables; the caller must repopulate Cells
	/// after this, since LayoutCells reads only Cells.
	/// </summary>
	internal void InitCaches()
	{
		BackgroundLayer = new ColorLayer();
		Cells = new Hashtable();
		RowBorders = new Hashtable();
		ColumnBorders = new Hashtable();
	}

	/// <summary>
	/// Resets GridLayer together with both edge tables, so each grid pass starts with no edges
	/// drawn or flagged.
	/// </summary>
	internal void InitBorderCaches()
	{
		GridLayer = new ColorLayer();
		DrawnKeys = new Hashtable();
		borderFlags = new Hashtable();
	}

	/// <summary>
	/// Draws default gridlines only when Metrics.afbb().uzr() is true, appends GridLayer to output
	/// in either case, then clears DrawnKeys; borderFlags stays until InitBorderCaches.
	/// </summary>
	internal void FlushGridLayer(float x, float y)
	{
		if (Metrics.afbb().uzr())
		{
			DrawCellBorders(x, y);
		}
		((DrawingContainer)output).__nad57366865126e55649ecb23(GridLayer);
		DrawnKeys.Clear();
	}

	/// <summary>
	/// Draws cell fills in two phases: first it groups neighbouring cells with identical fill into
	/// rectangular ranges, then it measures each range and fills it once through DrawContent.
	/// </summary>
	internal void LayoutCells(float x, float y, PageContext page)
	{
		if (IsRenderingEnabled)
		{
			return;
		}
		float left = x;
		float top = y;
		// covered marks cell keys already absorbed into a range, so they never start a range of
		// their own; merged maps each range's top-left key to its CellRange5.
		Hashtable covered = new Hashtable();
		Hashtable merged = new Hashtable();
		for (int row = FirstRow; row <= LastRow; row++)
		{
			for (int column = FirstColumn; column <= LastColumn; column++)
			{
				int key = (row << 10) + column;
				if (!Cells.Contains(key))
				{
					continue;
				}
				CellRange5 cell = Cells[key] as CellRange5;
				CellRange5 range = new CellRange5(row, column);
				range.atqd(cell.atrb());
				range.atqh(cell.atqd());
				// A cell spanning more than one row or column is kept as its own range, with its
				// span copied from the cell.
				if (cell.atqd() > 1 || cell.atrb() > 1)
				{
					merged[key] = range;
					covered[key] = 1;
					continue;
				}
				if (covered.Contains(key))
				{
					continue;
				}
				// Growing starts from the cell's own span, and every following cell scanned must
				// be present, uncovered, unmerged and filled identically.
				int rowCount = cell.atrb();
				int columnCount = cell.atqd();
				for (int nextRow = row; nextRow <= LastRow; nextRow++)
				{
					// On rows after the first the count restarts at 0, because each later row must
					// match the width found on the first row.
					if (nextRow > row)
					{
						columnCount = 0;
					}
					for (int nextColumn = column; nextColumn <= LastColumn; nextColumn++)
					{
						int otherKey = (nextRow << 10) + nextColumn;
						if (key == otherKey)
						{
							continue;
						}
						// Cells inside the starting cell's own span are skipped, as they belong to
						// it already.
						if (nextRow < row + cell.atrb() && nextColumn < column + cell.atqd())
						{
							continue;
						}
						// On later rows, columns beyond the width found on the first row are
						// skipped.
						if (nextRow > row && nextColumn > column + range.atqd())
						{
							continue;
						}
						bool stop;
						if (covered.Contains(otherKey) || !Cells.Contains(otherKey))
						{
							stop = true;
						}
						else
						{
							CellRange5 other = Cells[otherKey] as CellRange5;
							if (other.atqd() > 1 || other.atrb() > 1)
							{
								stop = true;
							}
							else if (cell.atqm().anik())
							{
								stop = other.atqm().angw() != cell.atqm().angw() || other.atqm().anhc() != cell.atqm().anhc() || other.atqm().anhf() != cell.atqm().anhf() || other.atqm().anil() != cell.atqm().anil() || other.atqm().anik() != cell.atqm().anik() || other.atqm().anfy.gpz() != cell.atqm().anfy.gpz();
							}
							else
							{
								stop = other.atqm().angw() != cell.atqm().angw() || other.atqm().anhc() != cell.atqm().anhc() || other.atqm().angy() != cell.atqm().angy();
							}
						}
						if (stop)
						{
							break;
						}
						columnCount++;
					}
					// A later row joins the range only when its count equals the value
					// range.atqd() returns; the first row with a different count ends the growth.
					if (nextRow != row)
					{
						if (columnCount != range.atqd())
						{
							break;
						}
						rowCount++;
					}
					else
					{
						range.atqh(columnCount);
					}
					// Cells counted on this row are marked covered so later iterations of the
					// outer loops skip them.
					for (int coveredColumn = column; coveredColumn < column + columnCount; coveredColumn++)
					{
						covered[(nextRow << 10) + coveredColumn] = 1;
					}
				}
				range.atqd(rowCount);
				merged[key] = range;
			}
		}
		// Second phase: walks the block again, keeping left and top as running pixel positions,
		// and draws each range found at its top-left cell.
		for (int row = FirstRow; row <= LastRow; row++)
		{
			float rowHeight = (float)ZoomFactors[1] * (float)Metrics.afbn(row);
			if (rowHeight == 0f)
			{
				continue;
			}
			left = x;
			for (int column = FirstColumn; column <= LastColumn; column++)
			{
				float columnWidth = (float)ZoomFactors[0] * (float)Metrics.afbi(column) * 72f;
				int key = (row << 10) + column;
				if (merged.Contains(key))
				{
					CellRange5 range = merged[key] as CellRange5;
					float width = 0f;
					float height = 0f;
					int spanRow = range.atqz();
					// Height adds the zoomed height of each spanned row; the loops stop at the
					// block edge, so a range crossing LastRow or LastColumn is cut there.
					for (int i = 0; i < range.atrb(); i++)
					{
						float rowSize = (float)Metrics.afbn(spanRow);
						height += (float)ZoomFactors[1] * rowSize;
						if (spanRow == range.atqz())
						{
							int spanColumn = range.atra();
							int counted = 0;
							// Only columns with non-zero width count toward the span, so hidden
							// columns add no width and do not use up the count.
							while (counted < range.atqd())
							{
								float columnSize = (float)Metrics.afbi(spanColumn);
								width += (float)ZoomFactors[0] * columnSize * 72f;
								if (columnSize > 0f)
								{
									counted++;
								}
								spanColumn++;
								if (spanColumn > LastColumn)
								{
									break;
								}
							}
						}
						spanRow++;
						if (spanRow > LastRow)
						{
							break;
						}
					}
					// When page.azoy.kva() is true, X is mirrored inside page.azpa.opz; with Left
					// 0, Right 500, left 100 and width 50, X = 500 - 100 - 50 + 1 = 351.
					if (page.azoy.kva())
					{
						X = page.azpa.opz.Right - (left - page.azpa.opz.Left) - width + 1f;
					}
					else
					{
						X = left;
					}
					Y = top;
					Height = height;
					Width = width;
					currentCell = Cells[key] as CellRange5;
					// FillColor is set before DrawContent because DrawOutline reads it rather than
					// the cell format.
					FillColor = ColorMapper.aaqi((Cells[key] as CellRange5).atqm());
					DrawContent();
				}
				left += columnWidth;
			}
			top += rowHeight;
		}
	}

	internal void AddBackgroundLayer()
	{
		((DrawingContainer)output).__nad57366865126e55649ecb23(BackgroundLayer);
	}

	internal void AddHighlightLayer()
	{
		if (HighlightLayer != null)
		{
			((DrawingContainer)output).__nad57366865126e55649ecb23(HighlightLayer);
		}
	}

	internal void AddPageLayer()
	{
		((DrawingContainer)output).__nad57366865126e55649ecb23(PageLayer);
	}

	/// <summary>
	/// A cell is on the left edge when it starts in FirstColumn, unless pageContext.azpr is not
	/// negative and FirstColumn lies beyond it, in which case the start column is compared with
	/// pageContext.azpp.
	/// </summary>
	private bool IsAtLeftEdge(CellRange5 cell)
	{
		if (pageContext.azpr < 0)
		{
			return cell.atra() == FirstColumn;
		}
		if (FirstColumn > pageContext.azpr)
		{
			return cell.atra() == pageContext.azpp;
		}
		return cell.atra() == FirstColumn;
	}

	/// <summary>
	/// True when the cell's last spanned column reaches LastColumn; a cell at column 8 spanning 3
	/// columns with LastColumn 10 gives 8 + 3 - 1 = 10, so true.
	/// </summary>
	private bool IsAtRightEdge(CellRange5 cell)
	{
		if (cell.atra() + cell.atqd() - 1 >= LastColumn)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same rule as IsAtLeftEdge applied to rows, keyed on pageContext.azpp.
	/// </summary>
	private bool IsAtTopEdge(CellRange5 cell)
	{
		if (pageContext.azpp < 0)
		{
			return cell.atqz() == FirstRow;
		}
		if (FirstRow > pageContext.azpp)
		{
			return cell.atqz() == pageContext.azpp;
		}
		return cell.atqz() == FirstRow;
	}

	/// <summary>
	/// True when the cell's last spanned row reaches LastRow.
	/// </summary>
	private bool IsAtBottomEdge(CellRange5 cell)
	{
		if (cell.atqz() + cell.atrb() - 1 >= LastRow)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// For each side in the order left, top, right, bottom, reads the neighbour's format from
	/// Metrics and sets that side of borders to Dashed when neither the cell nor the neighbour has
	/// a border of weight 0.5 or more and neither has a fill; a cell on the block edge then gets
	/// Medium on that side instead.
	/// </summary>
	private void AdjustNeighbourBorders(CellRange5 cell, BorderSet borders)
	{
		int row = cell.atqz();
		int column = cell.atra();
		BorderSegment leftNeighbourBorder = null;
		BorderSegment rightNeighbourBorder = null;
		BorderSegment topNeighbourBorder = null;
		BorderSegment bottomNeighbourBorder = null;
		Color leftFill = Color.Empty;
		Color rightFill = Color.Empty;
		Color topFill = Color.Empty;
		Color bottomFill = Color.Empty;
		Color cellFill = cell.atqm().angw();
		BorderSet cellBorders = cell.atqm().anha();
		CellXfData neighbour = Metrics.afcb(row, column - 1);
		if (neighbour.anha() != null)
		{
			if (borders != null)
			{
				leftNeighbourBorder = neighbour.anha().zqp(BorderSide.Right);
			}
			leftFill = neighbour.angw();
		}
		BorderSegment side = cellBorders == null ? null : cellBorders.zqp(BorderSide.Left);
		if (BorderMath.aqmg(side) < 0.5 && BorderMath.aqmg(leftNeighbourBorder) < 0.5 && leftFill.IsEmpty && cellFill.IsEmpty)
		{
			borders.zqp(BorderSide.Left).azbw(BorderKind.Dashed);
		}
		if (IsAtLeftEdge(cell))
		{
			borders.zqp(BorderSide.Left).azbw(BorderKind.Medium);
		}
		neighbour = Metrics.afcb(row - 1, column);
		if (neighbour.anha() != null)
		{
			if (borders != null)
			{
				topNeighbourBorder = neighbour.anha().zqp(BorderSide.Bottom);
			}
			topFill = neighbour.angw();
		}
		side = cellBorders == null ? null : cellBorders.zqp(BorderSide.Top);
		if (BorderMath.aqmg(side) < 0.5 && BorderMath.aqmg(topNeighbourBorder) < 0.5 && topFill.IsEmpty && cellFill.IsEmpty)
		{
			borders.zqp(BorderSide.Top).azbw(BorderKind.Dashed);
		}
		if (IsAtTopEdge(cell))
		{
			borders.zqp(BorderSide.Top).azbw(BorderKind.Medium);
		}
		// The right and bottom neighbours lie past the cell's span, at column + span and row + row
		// span, so merged cells look past their whole area.
		neighbour = Metrics.afcb(row, column + cell.atqd());
		if (neighbour.anha() != null)
		{
			if (borders != null)
			{
				rightNeighbourBorder = neighbour.anha().zqp(BorderSide.Left);
			}
			rightFill = neighbour.angw();
		}
		side = cellBorders == null ? null : cellBorders.zqp(BorderSide.Right);
		if (BorderMath.aqmg(side) < 0.5 && BorderMath.aqmg(rightNeighbourBorder) < 0.5 && rightFill.IsEmpty && cellFill.IsEmpty)
		{
			borders.zqp(BorderSide.Right).azbw(BorderKind.Dashed);
		}
		if (IsAtRightEdge(cell))
		{
			borders.zqp(BorderSide.Right).azbw(BorderKind.Medium);
		}
		neighbour = Metrics.afcb(row + cell.atrb(), column);
		if (neighbour.anha() != null)
		{
			if (borders != null)
			{
				bottomNeighbourBorder = neighbour.anha().zqp(BorderSide.Top);
			}
			bottomFill = neighbour.angw();
		}
		side = cellBorders == null ? null : cellBorders.zqp(BorderSide.Bottom);
		if (BorderMath.aqmg(side) < 0.5 && BorderMath.aqmg(bottomNeighbourBorder) < 0.5 && bottomFill.IsEmpty && cellFill.IsEmpty)
		{
			borders.zqp(BorderSide.Bottom).azbw(BorderKind.Dashed);
		}
		if (IsAtBottomEdge(cell))
		{
			borders.zqp(BorderSide.Bottom).azbw(BorderKind.Medium);
		}
	}

	/// <summary>
	/// Gathers the border styles of the current cell, which may span several rows and columns, into
	/// RowBorders and ColumnBorders, marks interior edges of the span as drawn, and draws any
	/// diagonal borders at once.
	/// </summary>
	internal void CollectBorders()
	{
		new DeferredAction();
		// Diagonal borders are drawn immediately over the whole cell rectangle, through slots 4
		// and 5 filled by GetDiagonalBorders.
		if ((currentCell.atpe != null && currentCell.atpe.azbv() != BorderKind.None) || (currentCell.atpf != null && currentCell.atpf.azbv() != BorderKind.None))
		{
			GetDiagonalBorders(currentCell.atqm().anha());
			DrawBorderLines(BorderStyles, currentCell.atqz(), currentCell.atra(), X, Y, Width, Height);
		}
		int startColumn;
		// A negative atqb means the span extends leftward from atra(); for atra() 5 and a span of
		// 3 the start is column 3, clamped at 0.
		if (currentCell.atqb >= 0)
		{
			startColumn = currentCell.atra();
		}
		else
		{
			startColumn = currentCell.atra() - (currentCell.atqd() - 1);
			if (startColumn < 0)
			{
				startColumn = 0;
			}
		}
		int hiddenColumns = 0;
		int hiddenRows = 0;
		int key = 0;
		// The loop bound grows with hiddenRows, so each zero-height row inside the span adds one
		// more row to visit and the span still covers its visible rows.
		for (int row = currentCell.atqz(); row < currentCell.atqz() + currentCell.atrb() + hiddenRows; row++)
		{
			float rowHeight = (float)(Metrics.afbw(row) * ZoomFactors[1] * 72d);
			if (rowHeight == 0f)
			{
				hiddenRows++;
			}
			// Hidden columns are counted only on the first row and extend the column range the
			// same way; the index is capped at 16383.
			for (int column = startColumn; column < startColumn + currentCell.atqd() + hiddenColumns && column <= 16383; column++)
			{
				float columnWidth = (float)(Metrics.afbi(column) * ZoomFactors[0] * 72d);
				if (row == currentCell.atqz() && columnWidth == 0f)
				{
					hiddenColumns++;
				}
				// The grid cell's own format supplies the base borders, and a fresh format from
				// Metrics.afcd() is the default when none exists.
				CellXfData source = Metrics.afbn(row, column).tcz(false);
				BorderSet borders = new BorderSet(new CellXfData(Metrics.afcd()));
				if (source != null)
				{
					borders.zqp(source.anha());
				}
				// The current cell's non-None sides override the base, but only for single cells
				// or when atre() is true.
				if (currentCell.atqm() != null && currentCell.atqm().anha() != null && ((currentCell.atqd() == 1 && currentCell.atrb() == 1) || currentCell.atre()))
				{
					BorderSet cellBorders = currentCell.atqm().anha();
					if (cellBorders.zqp(BorderSide.Left).azbv() != BorderKind.None)
					{
						borders.zqp(BorderSide.Left).azbw(cellBorders.zqp(BorderSide.Left).azbv());
						borders.zqp(BorderSide.Left).azbv(cellBorders.zqp(BorderSide.Left).azbu());
					}
					if (cellBorders.zqp(BorderSide.Top).azbv() != BorderKind.None)
					{
						borders.zqp(BorderSide.Top).azbw(cellBorders.zqp(BorderSide.Top).azbv());
						borders.zqp(BorderSide.Top).azbv(cellBorders.zqp(BorderSide.Top).azbu());
					}
					if (cellBorders.zqp(BorderSide.Right).azbv() != BorderKind.None)
					{
						borders.zqp(BorderSide.Right).azbw(cellBorders.zqp(BorderSide.Right).azbv());
						borders.zqp(BorderSide.Right).azbv(cellBorders.zqp(BorderSide.Right).azbu());
					}
					if (cellBorders.zqp(BorderSide.Bottom).azbv() != BorderKind.None)
					{
						borders.zqp(BorderSide.Bottom).azbw(cellBorders.zqp(BorderSide.Bottom).azbv());
						borders.zqp(BorderSide.Bottom).azbv(cellBorders.zqp(BorderSide.Bottom).azbu());
					}
				}
				// Inside a multi-column span, every column but the first loses its left edge and
				// every column but the last loses its right edge, and those edges enter DrawnKeys
				// so no gridline is drawn through the merged area.
				if (currentCell.atqd() > 1)
				{
					if (column != startColumn)
					{
						key = (row << 11) + (column << 1) + 1;
						if (!DrawnKeys.Contains(key))
						{
							DrawnKeys[key] = 1;
						}
						borders.zqp(BorderSide.Left).azbw(BorderKind.None);
					}
					if (column != startColumn + currentCell.atqd() - 1 + hiddenColumns)
					{
						key = (row << 11) + (column + 1 << 1) + 1;
						if (!DrawnKeys.Contains(key))
						{
							DrawnKeys[key] = 1;
						}
						borders.zqp(BorderSide.Right).azbw(BorderKind.None);
					}
				}
				// The same suppression for multi-row spans, using the horizontal edge keys of the
				// top and bottom edges.
				if (currentCell.atrb() > 1)
				{
					if (row != currentCell.atqz())
					{
						key = (row << 11) + (column << 1);
						if (!DrawnKeys.Contains(key))
						{
							DrawnKeys[key] = 1;
						}
						borders.zqp(BorderSide.Top).azbw(BorderKind.None);
					}
					if (row != currentCell.atqz() + currentCell.atrb() - 1 + hiddenRows)
					{
						key = (row + 1 << 11) + (column << 1);
						if (!DrawnKeys.Contains(key))
						{
							DrawnKeys[key] = 1;
						}
						borders.zqp(BorderSide.Bottom).azbw(BorderKind.None);
					}
				}
				// For a filled cell each of the four edges is flagged: 1 on first sight without a
				// border, reset to 0 if a later visit finds a border; the first sight with a
				// border sets nothing.
				if (currentCell.atqm() != null && currentCell.atqm().angw() != Color.Empty)
				{
					key = (row << 11) + (column << 1);
					bool known = borderFlags.Contains(key);
					if (!known && borders.zqp(BorderSide.Top).azbv() == BorderKind.None)
					{
						borderFlags[key] = 1;
					}
					else if (known && borders.zqp(BorderSide.Top).azbv() != BorderKind.None)
					{
						borderFlags[key] = 0;
					}
					key = (row << 11) + (column << 1) + 1;
					known = borderFlags.Contains(key);
					if (!known && borders.zqp(BorderSide.Left).azbv() == BorderKind.None)
					{
						borderFlags[key] = 1;
					}
					else if (known && borders.zqp(BorderSide.Left).azbv() != BorderKind.None)
					{
						borderFlags[key] = 0;
					}
					key = (row + 1 << 11) + (column << 1);
					known = borderFlags.Contains(key);
					if (!known && borders.zqp(BorderSide.Bottom).azbv() == BorderKind.None)
					{
						borderFlags[key] = 1;
					}
					else if (known && borders.zqp(BorderSide.Bottom).azbv() != BorderKind.None)
					{
						borderFlags[key] = 0;
					}
					key = (row << 11) + (column + 1 << 1) + 1;
					known = borderFlags.Contains(key);
					if (!known && borders.zqp(BorderSide.Right).azbv() == BorderKind.None)
					{
						borderFlags[key] = 1;
					}
					else if (known && borders.zqp(BorderSide.Right).azbv() != BorderKind.None)
					{
						borderFlags[key] = 0;
					}
				}
				// edges holds styles by side: 0 left, 1 top, 2 right, 3 bottom, with null where
				// there is no border.
				ArrayList edges = GetEdgeBorders(borders);
				int cellKey = (row << 10) + column;
				// Top and left edges compete through StoreBorder, where the heavier kind wins.
				if (edges[1] != null)
				{
					StoreBorder((ArrayList)edges[1], RowBorders, cellKey, borders.zqp(BorderSide.Top).azbv());
				}
				if (edges[0] != null)
				{
					StoreBorder((ArrayList)edges[0], ColumnBorders, cellKey, borders.zqp(BorderSide.Left).azbv());
				}
				if (edges[2] != null)
				{
					// Right and bottom edges are stored under the neighbour's key and only if
					// nothing is there yet, so the neighbour's own left or top border, stored
					// later through StoreBorder, can still replace them.
					int rightKey = (row << 10) + column + 1;
					if (!ColumnBorders.ContainsKey(rightKey))
					{
						ColumnBorders.Add(rightKey, edges[2]);
					}
				}
				if (edges[3] != null)
				{
					int bottomKey = (row + 1 << 10) + column;
					if (!RowBorders.ContainsKey(bottomKey))
					{
						RowBorders.Add(bottomKey, edges[3]);
					}
				}
			}
			// A single-row cell returns after its first row, so hidden rows never extend it.
			if (currentCell.atrb() == 1)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Keeps the style with the higher BorderKind value when two cells claim one edge; the enum
	/// order ranks Double highest, and on a tie the existing style stays; for example an existing
	/// Thin (6) is replaced by Medium (11).
	/// </summary>
	internal void StoreBorder(ArrayList style, Hashtable table, int key, BorderKind kind)
	{
		if (table.ContainsKey(key))
		{
			ArrayList existing = (ArrayList)table[key];
			BorderKind existingKind = (BorderKind)existing[2];
			if (existingKind < kind)
			{
				table.Remove(key);
				table.Add(key, style);
			}
			return;
		}
		table.Add(key, style);
	}

	/// <summary>
	/// True only when exactly one of the cell's four edges has a stored non-None border and it is
	/// the one asked for: 1 top, 2 bottom, 3 left, 4 right, a numbering different from the 0..5
	/// slots used elsewhere.
	/// </summary>
	internal bool HasBorderAt(int row, int column, int side)
	{
		bool left = false;
		bool right = false;
		bool top = false;
		bool bottom = false;
		bool result = false;
		// Returns false when either table is missing.
		if (ColumnBorders == null || RowBorders == null)
		{
			return result;
		}
		int key = (row << 10) + column + 1;
		if (ColumnBorders.Contains(key) && (BorderKind)(ColumnBorders[key] as ArrayList)[2] != BorderKind.None)
		{
			right = true;
		}
		key = (row << 10) + column;
		if (ColumnBorders.Contains(key) && (BorderKind)(ColumnBorders[key] as ArrayList)[2] != BorderKind.None)
		{
			left = true;
		}
		key = (row + 1 << 10) + column;
		if (RowBorders.Contains(key) && (BorderKind)(RowBorders[key] as ArrayList)[2] != BorderKind.None)
		{
			bottom = true;
		}
		key = (row << 10) + column;
		if (RowBorders.Contains(key) && (BorderKind)(RowBorders[key] as ArrayList)[2] != BorderKind.None)
		{
			top = true;
		}
		if (side == 1 && top && !bottom && !left && !right)
		{
			result = true;
		}
		if (side == 2 && !top && bottom && !left && !right)
		{
			result = true;
		}
		if (side == 3 && !top && !bottom && left && !right)
		{
			result = true;
		}
		if (side == 4 && !top && !bottom && !left && right)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Draws stored borders as runs: horizontal edges first, then vertical edges, joining
	/// neighbouring edges with the same kind, width and colour so each run becomes one line.
	/// </summary>
	internal void LayoutCellGrid(float x, float y, PageContext page)
	{
		float top;
		float left;
		if (RowBorders != null)
		{
			top = y;
			left = x;
			ArrayList mergedRows = new ArrayList();
			Hashtable rowRuns = new Hashtable();
			// Rows go to LastRow + 1 so the bottom edge of the last row, stored under the row
			// below, is included.
			for (int row = FirstRow; row <= LastRow + 1; row++)
			{
				for (int column = FirstColumn; column <= LastColumn; column++)
				{
					int key = (row << 10) + column;
					if (!RowBorders.Contains(key))
					{
						continue;
					}
					ArrayList style = RowBorders[key] as ArrayList;
					// mergedRows holds keys already absorbed into an earlier run, so they never
					// start a run themselves.
					if (mergedRows.Contains(key) || style == null)
					{
						continue;
					}
					int length = 1;
					for (int next = column; next <= LastColumn; next++)
					{
						int nextKey = (row << 10) + next;
						if (key == nextKey)
						{
							if (next == LastColumn)
							{
								// A run starting in the last column has length 1; the run length
								// is appended to the stored list as element 3.
								style.Add(length);
								rowRuns[key] = style;
							}
							continue;
						}
						bool differs = false;
						if (mergedRows.Contains(nextKey) || !RowBorders.Contains(nextKey))
						{
							differs = true;
						}
						else
						{
							ArrayList other = RowBorders[nextKey] as ArrayList;
							if (other == null)
							{
								differs = true;
							}
							else if ((BorderKind)style[2] != BorderKind.None && ((BorderKind)style[2] != (BorderKind)other[2] || (float)style[0] != (float)other[0] || (Color)style[1] != (Color)other[1]))
							{
								differs = true;
							}
						}
						if (differs)
						{
							style.Add(length);
							rowRuns[key] = style;
							break;
						}
						length++;
						mergedRows.Add(nextKey);
						if (next == LastColumn)
						{
							style.Add(length);
							rowRuns[key] = style;
							break;
						}
					}
				}
			}
			for (int row = FirstRow; row <= LastRow + 1; row++)
			{
				// Row indices above 1048575 are not drawn.
				if (row > 1048575)
				{
					break;
				}
				float rowHeight = (float)ZoomFactors[1] * (float)Metrics.afbn(row);
				left = x;
				for (int column = FirstColumn; column <= LastColumn; column++)
				{
					float columnWidth = (float)ZoomFactors[0] * (float)Metrics.afbi(column) * 72f;
					int key = (row << 10) + column;
					if (rowRuns.Contains(key))
					{
						ArrayList style = rowRuns[key] as ArrayList;
						int length = (int)style[3];
						// A run of length 1 on a zero-width column is not drawn; longer runs sum
						// the widths of all their columns.
						if (columnWidth != 0f || length != 1)
						{
							float width = 0f;
							for (int i = column; i < column + length; i++)
							{
								width += (float)ZoomFactors[0] * (float)Metrics.afbi(i) * 72f;
							}
							if (page.azoy.kva())
							{
								X = page.azpa.opz.Right - (left - page.azpa.opz.Left) - width + 1f;
							}
							else
							{
								X = left;
							}
							Y = top;
							// One call draws the whole run, so only the starting column's edge key
							// enters DrawnKeys; FlushGridLayer still skips the other edges because
							// they have stored non-None styles.
							DrawBorderLine(GridLayer, 1, style, row, column, X, Y, width, width);
						}
					}
					left += columnWidth;
				}
				top += rowHeight;
			}
		}
		if (ColumnBorders == null)
		{
			return;
		}
		top = y;
		left = x;
		ArrayList mergedColumns = new ArrayList();
		Hashtable columnRuns = new Hashtable();
		for (int column = FirstColumn; column <= LastColumn + 1; column++)
		{
			// Vertical pass: columns go to LastColumn + 1 so the right boundary of the block is
			// included, capped at column 16383.
			if (column > 16383)
			{
				break;
			}
			for (int row = FirstRow; row <= LastRow; row++)
			{
				int key = (row << 10) + column;
				if (!ColumnBorders.Contains(key))
				{
					continue;
				}
				ArrayList style = ColumnBorders[key] as ArrayList;
				if (mergedColumns.Contains(key) || style == null)
				{
					continue;
				}
				int length = 1;
				for (int next = row; next <= LastRow; next++)
				{
					int nextKey = (next << 10) + column;
					if (key == nextKey)
					{
						if (next == LastRow)
						{
							style.Add(length);
							columnRuns[key] = style;
						}
						continue;
					}
					bool differs = false;
					if (mergedColumns.Contains(nextKey) || !ColumnBorders.Contains(nextKey))
					{
						differs = true;
					}
					else
					{
						ArrayList other = ColumnBorders[nextKey] as ArrayList;
						if (other == null)
						{
							differs = true;
						}
						else if ((BorderKind)style[2] != BorderKind.None && ((BorderKind)style[2] != (BorderKind)other[2] || (float)style[0] != (float)other[0] || (Color)style[1] != (Color)other[1]))
						{
							differs = true;
						}
					}
					if (differs)
					{
						style.Add(length);
						columnRuns[key] = style;
						break;
					}
					length++;
					mergedColumns.Add(nextKey);
					if (next == LastRow)
					{
						style.Add(length);
						columnRuns[key] = style;
						break;
					}
				}
			}
		}
		for (int column = FirstColumn; column <= LastColumn + 1; column++)
		{
			float columnWidth = (float)ZoomFactors[0] * (float)Metrics.afbi(column) * 72f;
			// Zero-width columns are skipped, except the column past LastColumn, whose left edge
			// is the block's right boundary.
			if (columnWidth == 0f && column < LastColumn + 1)
			{
				continue;
			}
			top = y;
			for (int row = FirstRow; row <= LastRow; row++)
			{
				float rowHeight = (float)ZoomFactors[1] * (float)Metrics.afbn(row);
				int key = (row << 10) + column;
				if (columnRuns.Contains(key))
				{
					ArrayList style = columnRuns[key] as ArrayList;
					int length = (int)style[3];
					if (rowHeight != 0f || length != 1)
					{
						float height = 0f;
						for (int i = row; i < row + length; i++)
						{
							height += (float)ZoomFactors[1] * (float)Metrics.afbn(i);
						}
						if (page.azoy.kva())
						{
							// For mirrored pages a vertical line subtracts the line width stored
							// in style[0] rather than a span width.
							X = page.azpa.opz.Right - (left - page.azpa.opz.Left) - (float)style[0] + 1f;
						}
						else
						{
							X = left;
						}
						Y = top;
						DrawBorderLine(GridLayer, 0, style, row, column, X, Y, height, height);
					}
				}
				top += rowHeight;
			}
			left += columnWidth;
		}
	}

	/// <summary>
	/// Turns a border segment into a style list at slot index: base width 2 is halved for the
	/// dotted, hair, dashed and thin kinds, raised to 3 for Thick, set to about 1.33 for Double,
	/// kept at 2 for the rest, then multiplied by the horizontal zoom.
	/// </summary>
	private void SetBorderStyle(BorderSegment segment, int index)
	{
		float width = 2f;
		switch (segment.azbv())
		{
		case BorderKind.Dotted:
		case BorderKind.Hair:
		case BorderKind.DashDotDot:
		case BorderKind.DashDot:
		case BorderKind.Dashed:
		case BorderKind.Thin:
			width *= 0.5f;
			break;
		case BorderKind.Thick:
			width *= 1.5f;
			break;
		case BorderKind.Double:
			width *= 0.667f;
			break;
		}
		ArrayList style = new ArrayList(4);
		style.Add((float)(width * ZoomFactors[0]));
		// Colour is forced to full opacity, and the kind is stored as element 2 for the
		// comparisons in StoreBorder and LayoutCellGrid.
		Color color = Color.FromArgb(255, segment.azbu());
		style.Add(color);
		style.Add(segment.azbv());
		BorderStyles[index] = style;
	}

	/// <summary>
	/// Replaces BorderStyles with six empty slots and fills slots 0 to 3 from the set's four
	/// straight sides; sides of kind None stay null.
	/// </summary>
	private ArrayList GetEdgeBorders(BorderSet borders)
	{
		BorderStyles = new ArrayList(6);
		for (int i = 0; i < 6; i++)
		{
			BorderStyles.Add(null);
		}
		if (borders.zqp(BorderSide.Top).azbv() != BorderKind.None)
		{
			SetBorderStyle(borders.zqp(BorderSide.Top), 1);
		}
		if (borders.zqp(BorderSide.Bottom).azbv() != BorderKind.None)
		{
			SetBorderStyle(borders.zqp(BorderSide.Bottom), 3);
		}
		if (borders.zqp(BorderSide.Left).azbv() != BorderKind.None)
		{
			SetBorderStyle(borders.zqp(BorderSide.Left), 0);
		}
		if (borders.zqp(BorderSide.Right).azbv() != BorderKind.None)
		{
			SetBorderStyle(borders.zqp(BorderSide.Right), 2);
		}
		return BorderStyles;
	}

	/// <summary>
	/// Replaces BorderStyles with six empty slots and fills only the diagonal slots 4 and 5, so
	/// DrawBorderLines draws nothing else.
	/// </summary>
	private ArrayList GetDiagonalBorders(BorderSet borders)
	{
		BorderStyles = new ArrayList(6);
		for (int i = 0; i < 6; i++)
		{
			BorderStyles.Add(null);
		}
		if (borders.zqp(BorderSide.DiagonalUp).azbv() != BorderKind.None)
		{
			SetBorderStyle(borders.zqp(BorderSide.DiagonalUp), 4);
		}
		if (borders.zqp(BorderSide.DiagonalDown).azbv() != BorderKind.None)
		{
			SetBorderStyle(borders.zqp(BorderSide.DiagonalDown), 5);
		}
		return BorderStyles;
	}

	/// <summary>
	/// Adds one border line for the given side (0 left, 1 top, 2 right, 3 bottom, 4 and 5
	/// diagonals) to layer, with a pen built from the style; Double borders take a separate
	/// three-line path.
	/// </summary>
	private void DrawBorderLine(ColorLayer layer, int side, ArrayList style, int row, int column, float left, float top, float width, float height)
	{
		if (style == null)
		{
			return;
		}
		Color color = (Color)style[1];
		float lineWidth = (float)style[0];
		if (IsRenderingEnabled)
		{
			color = Color.Black;
		}
		Pen2 pen = new Pen2(color, lineWidth);
		pen.__n8527a891e224136950ff32ca(1f);
		// Pattern lengths scale with line width: dash 5w, dot 2w, gap 2w, so at width 1 a dashed
		// line repeats every 7 units.
		float dashLength = lineWidth * 5f;
		float dotLength = lineWidth * 2f;
		float gapLength = lineWidth * 2f;
		bool squareCaps = true;
		// Square caps are turned off when pageContext.azoy.kvz().uym() is below 100.
		if (pageContext != null && pageContext.azoy != null && pageContext.azoy.kvz() != null && pageContext.azoy.kvz().uym() < 100)
		{
			squareCaps = false;
		}
		switch ((BorderKind)style[2])
		{
		case BorderKind.Dotted:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dotLength, gapLength });
			// Each custom pattern is given left modulo its pattern length, so the value depends on
			// the absolute x position and not on where the segment starts.
			pen.__n4523540f1504cd17100c4835(left % (dotLength + gapLength));
			break;
		case BorderKind.Hair:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Solid);
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(left % (dashLength + gapLength));
			break;
		case BorderKind.DashDotDot:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength, dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(left % (dashLength + gapLength + dotLength + gapLength + dotLength + gapLength));
			break;
		case BorderKind.DashDot:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength });
			break;
		case BorderKind.Dashed:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength });
			pen.__n4523540f1504cd17100c4835(left % (dashLength + gapLength));
			if (squareCaps)
			{
				pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
			}
			break;
		case BorderKind.Thin:
		case BorderKind.Medium:
		case BorderKind.Thick:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Solid);
			if (squareCaps)
			{
				pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.DashCap.Flat);
			}
			break;
		case BorderKind.MediumDashDotDot:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength, dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(left % (dashLength + gapLength + dotLength + gapLength + dotLength + gapLength));
			if (squareCaps)
			{
				pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
			}
			break;
		case BorderKind.SlantedDashDot:
		case BorderKind.MediumDashDot:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(left % (dashLength + gapLength + dotLength + gapLength));
			if (squareCaps)
			{
				pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
			}
			break;
		case BorderKind.MediumDashed:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength });
			pen.__n4523540f1504cd17100c4835(left % (dashLength + gapLength));
			if (squareCaps)
			{
				pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);
			}
			break;
		case BorderKind.Double:
			pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.DashStyle.Solid);
			if (squareCaps)
			{
				pen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.DashCap.Flat);
			}
			break;
		}
		float offset = lineWidth;
		int key = 0;
		// Straight kinds become one LineSegment; vertical x and horizontal y are rounded to 3
		// decimals.
		if ((BorderKind)style[2] != BorderKind.Double)
		{
			LineSegment line = null;
			switch (side)
			{
			case 0:
				key = (row << 11) + (column << 1) + 1;
				// Vertical edges are drawn again even when already in DrawnKeys if
				// Metrics.afaz().kva() is true; horizontal edges never are.
				if (!DrawnKeys.Contains(key) || Metrics.afaz().kva())
				{
					DrawnKeys[key] = 1;
					line = new LineSegment(new PointF((float)Math.Round((double)left, 3), top), new PointF((float)Math.Round((double)left, 3), top + height));
				}
				break;
			case 1:
				key = (row << 11) + (column << 1);
				if (!DrawnKeys.Contains(key))
				{
					DrawnKeys[key] = 1;
					line = new LineSegment(new PointF(left, (float)Math.Round((double)top, 3)), new PointF(left + width, (float)Math.Round((double)top, 3)));
				}
				break;
			case 2:
				key = (row << 11) + (column + 1 << 1) + 1;
				if (!DrawnKeys.Contains(key) || Metrics.afaz().kva())
				{
					DrawnKeys[key] = 1;
					line = new LineSegment(new PointF((float)Math.Round((double)(left + width), 3), top), new PointF((float)Math.Round((double)(left + width), 3), top + height));
				}
				break;
			case 3:
				key = (row + 1 << 11) + (column << 1);
				if (!DrawnKeys.Contains(key))
				{
					DrawnKeys[key] = 1;
					line = new LineSegment(new PointF(left, (float)Math.Round((double)(top + height), 3)), new PointF(left + width, (float)Math.Round((double)(top + height), 3)));
				}
				break;
			// Diagonals carry no edge key: slot 4 runs bottom-left to top-right and slot 5
			// top-left to bottom-right.
			case 4:
				line = new LineSegment(new PointF(left, top + height), new PointF(left + width, top));
				break;
			case 5:
				line = new LineSegment(new PointF(left, top), new PointF(left + width, top + height));
				break;
			}
			if (line != null)
			{
				line.__n7f2253d7e228b22a08bda1f0 = pen;
				((DrawingContainer)layer).__nad57366865126e55649ecb23(line);
			}
			return;
		}
		// Double borders are two parallel lines with a white line between them; the ends are
		// shortened by BorderMath values taken from the neighbouring cells so corners meet the
		// adjacent borders.
		float innerStart;
		float innerEnd;
		float outerStart;
		float outerEnd;
		float middleStart;
		float middleEnd;
		CompositeShape firstLine = new CompositeShape();
		CompositeShape secondLine = new CompositeShape();
		CompositeShape middleLine = new CompositeShape();
		switch (side)
		{
		case 0:
			key = (row << 11) + (column << 1) + 1;
			if (!DrawnKeys.Contains(key))
			{
				DrawnKeys[key] = 1;
				// For vertical sides the trims are scaled by ZoomFactors[1], for horizontal sides
				// by ZoomFactors[0].
				innerStart = BorderMath.aqmf(Metrics, row, column, row, column - 1, BorderSide.Top) * (float)ZoomFactors[1];
				innerEnd = BorderMath.aqmf(Metrics, row, column, row, column - 1, BorderSide.Bottom) * (float)ZoomFactors[1];
				outerStart = BorderMath.aqmg(Metrics, row, column, row, column - 1, BorderSide.Top) * (float)ZoomFactors[1];
				outerEnd = BorderMath.aqmg(Metrics, row, column, row, column - 1, BorderSide.Bottom) * (float)ZoomFactors[1];
				middleStart = BorderMath.aqmf(Metrics, row, column, row, column - 1, BorderSide.Top, row - 1, column, BorderSide.Left) * (float)ZoomFactors[1];
				middleEnd = BorderMath.aqmf(Metrics, row, column, row, column - 1, BorderSide.Bottom, row + currentCell.atrb(), column, BorderSide.Left) * (float)ZoomFactors[1];
				// Left and top lines sit at ±lineWidth/2 from the edge, while right and bottom
				// lines sit at ±lineWidth.
				firstLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left - offset / 2f, top + outerStart), new PointF(left - offset / 2f, top + height - outerEnd));
				secondLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + offset / 2f, top + innerStart), new PointF(left + offset / 2f, top + height - innerEnd));
				middleLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left, top + middleStart), new PointF(left, top + height - middleEnd));
			}
			break;
		case 1:
			key = (row << 11) + (column << 1);
			if (!DrawnKeys.Contains(key))
			{
				DrawnKeys[key] = 1;
				innerStart = BorderMath.aqmf(Metrics, row, column, row - 1, column, BorderSide.Left) * (float)ZoomFactors[0];
				innerEnd = BorderMath.aqmf(Metrics, row, column, row - 1, column, BorderSide.Right) * (float)ZoomFactors[0];
				outerStart = BorderMath.aqmg(Metrics, row, column, row - 1, column, BorderSide.Left) * (float)ZoomFactors[0];
				outerEnd = BorderMath.aqmg(Metrics, row, column, row - 1, column, BorderSide.Right) * (float)ZoomFactors[0];
				middleStart = BorderMath.aqmf(Metrics, row, column, row - 1, column, BorderSide.Left, row, column - 1, BorderSide.Top) * (float)ZoomFactors[0];
				middleEnd = BorderMath.aqmf(Metrics, row, column, row - 1, column, BorderSide.Right, row, column + currentCell.atqd(), BorderSide.Top) * (float)ZoomFactors[0];
				firstLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + innerStart, top + offset / 2f), new PointF(left + width - innerEnd, top + offset / 2f));
				secondLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + outerStart, top - offset / 2f), new PointF(left + width - outerEnd, top - offset / 2f));
				middleLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + middleStart, top), new PointF(left + width - middleEnd, top));
			}
			break;
		case 2:
			key = (row << 11) + (column + 1 << 1) + 1;
			if (!DrawnKeys.Contains(key))
			{
				DrawnKeys[key] = 1;
				// Right and bottom trims use the last row and column of currentCell's span, so
				// merged cells are measured at their far corner.
				int lastColumn = currentCell.atqd() == 1 ? column : column + currentCell.atqd() - 1;
				int lastRow = currentCell.atrb() == 1 ? row : row + currentCell.atrb() - 1;
				innerStart = BorderMath.aqmf(Metrics, lastRow, lastColumn, lastRow, lastColumn + 1, BorderSide.Top) * (float)ZoomFactors[1];
				innerEnd = BorderMath.aqmf(Metrics, lastRow, lastColumn, lastRow, lastColumn + 1, BorderSide.Bottom) * (float)ZoomFactors[1];
				outerStart = BorderMath.aqmg(Metrics, lastRow, lastColumn, lastRow, lastColumn + 1, BorderSide.Top) * (float)ZoomFactors[1];
				outerEnd = BorderMath.aqmg(Metrics, lastRow, lastColumn, lastRow, lastColumn + 1, BorderSide.Bottom) * (float)ZoomFactors[1];
				middleStart = BorderMath.aqmf(Metrics, lastRow, lastColumn, lastRow, lastColumn + 1, BorderSide.Top, lastRow - 1, lastColumn, BorderSide.Right) * (float)ZoomFactors[1];
				middleEnd = BorderMath.aqmf(Metrics, lastRow, lastColumn, lastRow, lastColumn + 1, BorderSide.Bottom, lastRow + 1, lastColumn, BorderSide.Right) * (float)ZoomFactors[1];
				firstLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left - offset + width, top + outerStart), new PointF(left - offset + width, top + height - outerEnd));
				secondLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + offset + width, top + innerStart), new PointF(left + offset + width, top + height - innerEnd));
				middleLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + width, top + middleStart), new PointF(left + width, top + height - middleEnd));
			}
			break;
		case 3:
			key = (row + 1 << 11) + (column << 1);
			if (!DrawnKeys.Contains(key))
			{
				DrawnKeys[key] = 1;
				int lastColumn = currentCell.atqd() == 1 ? column : column + currentCell.atqd() - 1;
				int lastRow = currentCell.atrb() == 1 ? row : row + currentCell.atrb() - 1;
				innerStart = BorderMath.aqmf(Metrics, lastRow, lastColumn, lastRow + 1, lastColumn, BorderSide.Left) * (float)ZoomFactors[0];
				innerEnd = BorderMath.aqmf(Metrics, lastRow, lastColumn, lastRow + 1, lastColumn, BorderSide.Right) * (float)ZoomFactors[0];
				outerStart = BorderMath.aqmg(Metrics, lastRow, lastColumn, lastRow + 1, lastColumn, BorderSide.Left) * (float)ZoomFactors[0];
				outerEnd = BorderMath.aqmg(Metrics, lastRow, lastColumn, lastRow + 1, lastColumn, BorderSide.Right) * (float)ZoomFactors[0];
				middleStart = BorderMath.aqmf(Metrics, lastRow, lastColumn, lastRow + 1, lastColumn, BorderSide.Left, lastRow, lastColumn - 1, BorderSide.Bottom) * (float)ZoomFactors[0];
				middleEnd = BorderMath.aqmf(Metrics, lastRow, lastColumn, lastRow + 1, lastColumn, BorderSide.Right, lastRow, lastColumn + currentCell.atqd(), BorderSide.Bottom) * (float)ZoomFactors[0];
				firstLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + innerStart, top + height - offset), new PointF(left + width - innerEnd, top + height - offset));
				secondLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + outerStart, top + height + offset), new PointF(left + width - outerEnd, top + height + offset));
				middleLine = CompositeShape.__nad57366865126e55649ecb23(new PointF(left + middleStart, top + height), new PointF(left + width - middleEnd, top + height));
			}
			break;
		}
		firstLine.__nad57366865126e55649ecb23(pen);
		secondLine.__nad57366865126e55649ecb23(pen);
		((DrawingContainer)layer).__nad57366865126e55649ecb23(firstLine);
		((DrawingContainer)layer).__nad57366865126e55649ecb23(secondLine);
		// The middle line is white at lineWidth / 1.6 with flat caps, laid over the gap between
		// the two outer lines.
		Pen2 gapPen = new Pen2(Color.White, lineWidth / 1.6f);
		gapPen.__n8527a891e224136950ff32ca(System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.LineCap.Flat, System.Drawing.Drawing2D.DashCap.Flat);
		middleLine.__nad57366865126e55649ecb23(gapPen);
		((DrawingContainer)layer).__nad57366865126e55649ecb23(middleLine);
	}

	/// <summary>
	/// Draws each slot of styles at its own index as the side; null slots are passed on and ignored
	/// by DrawBorderLine.
	/// </summary>
	private void DrawBorderLines(ArrayList styles, int row, int column, float x, float y, float width, float height)
	{
		int index = -1;
		if (styles == null)
		{
			return;
		}
		IEnumerator enumerator = styles.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ArrayList style = (ArrayList)enumerator.Current;
				index++;
				DrawBorderLine(GridLayer, index, style, row, column, x, y, width, height);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Works out TextBounds from the laid-out text size, the rotation, optional shrink-to-fit and
	/// the alignment inside the cell rectangle.
	/// </summary>
	private void ComputeTextBounds()
	{
		float height = 0f;
		float width = 0f;
		float left = 0f;
		float top = 0f;
		Scale = 1f;
		if (Math.Abs(Rotation) < float.Epsilon)
		{
			height = textLayout.hpv;
			width = textLayout.hpu;
		}
		else
		{
			// The rotated box is the absolute value of h·sinθ + w·cosθ for width and w·sinθ +
			// h·cosθ for height; at 90 degrees width and height swap.
			width = Math.Abs(textLayout.hpv * (float)Math.Sin(Math.PI * Rotation / 180d) + textLayout.hpu * (float)Math.Cos(Math.PI * Rotation / 180d));
			height = Math.Abs(textLayout.hpu * (float)Math.Sin(Math.PI * Rotation / 180d) + textLayout.hpv * (float)Math.Cos(Math.PI * Rotation / 180d));
		}
		// Shrink-to-fit applies only when anhj() is true and the text overflows; Width 50, Height
		// 20 with text 96 by 10 gives min(48 / 96, 20 / 10) = 0.5.
		if (currentCell.atqm().anhj() && (width > Width || height > Height))
		{
			Scale = GetFitScale(Width, Height, width, height);
			width *= Scale;
			height *= Scale;
		}
		switch (VerticalAlign)
		{
		// Bottom and Top alignment leave a 1-unit margin, while Center and any other value centre
		// the text vertically.
		case AlignmentKind.Bottom:
			top = Y + Height - height - 1f;
			break;
		case AlignmentKind.Center:
			top = Y + (Height - height) * 0.5f;
			break;
		default:
			if (VerticalAlign == AlignmentKind.Top)
			{
				top = Y + 1f;
			}
			else
			{
				top = Y + (Height - height) * 0.5f;
			}
			break;
		}
		// General is resolved from the cell and written back to HorizontalAlign, so the resolved
		// value stays for later calls.
		if (HorizontalAlign == AlignmentKind.General)
		{
			HorizontalAlign = currentCell.atqt();
		}
		// Rotated, centred text wider than the cell is placed at the left margin instead of being
		// centred.
		if (Width < width && (HorizontalAlign == AlignmentKind.Center || HorizontalAlign == AlignmentKind.CenterAcrossSelection) && Rotation != 0f)
		{
			left = X + 1f;
		}
		else
		{
			switch (HorizontalAlign)
			{
			case AlignmentKind.Center:
			case AlignmentKind.CenterAcrossSelection:
				left = X + (Width - width) * 0.5f;
				break;
			case AlignmentKind.Left:
			case AlignmentKind.Distributed:
				left = X + 1f;
				break;
			case AlignmentKind.Right:
				left = X + (Width - width - 1f);
				break;
			}
		}
		TextBounds = new RectangleF(left, top, width, height);
	}

	/// <summary>
	/// The width keeps a 2-unit margin but is never less than 1, and the smaller of the two ratios
	/// keeps the text inside both dimensions.
	/// </summary>
	private float GetFitScale(float width, float height, float textWidth, float textHeight)
	{
		return Math.Min(Math.Max(width - 2f, 1f) / textWidth, height / textHeight);
	}

	/// <summary>
	/// Half the size lost by scaling; scale 0.5 on size 40 gives 10.
	/// </summary>
	private float GetCenterOffset(float scale, float size)
	{
		return size * (1f - scale) * 0.5f;
	}

	/// <summary>
	/// Rebuilds the text transform: a uniform Scale matrix, then the negated rotation about the
	/// origin, then, appended, the anchor point of TextBounds.
	/// </summary>
	public void ApplyRotation()
	{
		TransformLayer.__nad57366865126e55649ecb23((AffineMatrix)null);
		if (Rotation < -float.Epsilon)
		{
			float angle = -Rotation;
			TransformLayer.__nad57366865126e55649ecb23(new AffineMatrix(Scale, 0f, 0f, Scale, 0f, 0f));
			TransformLayer.__n37834f2f25762f23e1f74a53().__n2c624232cdd221771294dfbb(angle, new PointF(0f, 0f));
			double radians = Rotation * Math.PI / 180d;
			// Negative rotation anchors at the top-left, moved left by the box height times cos of
			// the angle; positive rotation uses the bottom-right the same way, and no rotation
			// uses the bottom-left.
			TransformLayer.__n37834f2f25762f23e1f74a53().__n2c624232cdd221771294dfbb(TextBounds.Left - (float)(TextBounds.Height * Math.Cos(radians)), TextBounds.Top, System.Drawing.Drawing2D.MatrixOrder.Append);
			return;
		}
		if (Rotation > float.Epsilon)
		{
			float angle = -Rotation;
			TransformLayer.__nad57366865126e55649ecb23(new AffineMatrix(Scale, 0f, 0f, Scale, 0f, 0f));
			TransformLayer.__n37834f2f25762f23e1f74a53().__n2c624232cdd221771294dfbb(angle, new PointF(0f, 0f));
			double radians = Rotation * Math.PI / 180d;
			TransformLayer.__n37834f2f25762f23e1f74a53().__n2c624232cdd221771294dfbb(TextBounds.Right - (float)(TextBounds.Height * Math.Cos(radians)), TextBounds.Bottom, System.Drawing.Drawing2D.MatrixOrder.Append);
			return;
		}
		TransformLayer.__nad57366865126e55649ecb23(new AffineMatrix(Scale, 0f, 0f, Scale, 0f, 0f));
		TransformLayer.__n37834f2f25762f23e1f74a53().__n2c624232cdd221771294dfbb(TextBounds.Left, TextBounds.Bottom, System.Drawing.Drawing2D.MatrixOrder.Append);
	}

	internal void SetText(string text)
	{
		Text = text;
	}

	/// <summary>
	/// When text is wider than the cell, lets the clip reach into empty neighbouring cells of the
	/// same row; the left side takes the full overflow and the right side half of it plus 1.
	/// </summary>
	private void ComputeOverflow(float textWidth, float cellWidth, ref float leftExtra, ref float rightExtra)
	{
		float remaining = textWidth - cellWidth;
		leftExtra = 0f;
		rightExtra = 0f;
		if (remaining <= 0f)
		{
			return;
		}
		int column = currentCell.atqv().tdh();
		int row = currentCell.atqv().tda();
		int index = column - 1;
		// Walks left while neighbours have empty text: text 100 in cell 60 leaves 40; an empty
		// 30-wide neighbour gives 30, and the next 50-wide one gives the remaining 10.
		while (index >= 0 && Metrics.afbo(row, index, false).tds().Length == 0)
		{
			float width = (float)(Metrics.afbi(index) * 72d * ZoomFactors[0]);
			if (remaining < width)
			{
				leftExtra += remaining;
				break;
			}
			leftExtra += width;
			remaining -= width;
			index--;
		}
		index = column + 1;
		remaining = (textWidth - cellWidth) / 2f + 1f;
		// Walks right up to column Metrics.afbk(0); the same example starts with 21 and stops in
		// the first neighbour wider than that.
		while (index <= Metrics.afbk((short)0) && Metrics.afbo(row, index, false).tds().Length == 0)
		{
			float width = (float)(Metrics.afbi(index) * 72d * ZoomFactors[0]);
			if (remaining < width)
			{
				rightExtra += remaining;
				return;
			}
			rightExtra += width;
			remaining -= width;
			index++;
		}
	}

	/// <summary>
	/// Draws one text run as a single element at the cell's bottom, raised by font.nqn(); the font
	/// size is the zoomed size rounded, at least 1, and the style flags come from the run's format.
	/// </summary>
	public void BuildTextShape(TextShape shape)
	{
		float size = Math.Max(1f, (float)Math.Round((double)(shape.rel.wif() * (float)ZoomFactors[0]), 0));
		Color color = Color.FromArgb(255, shape.rel.wii());
		FontStyle style = shape.rel.whr() ? FontStyle.Bold : FontStyle.Regular;
		if (shape.rel.whq())
		{
			style |= FontStyle.Italic;
		}
		if (shape.rel.whu())
		{
			style |= FontStyle.Strikeout;
		}
		if ((int)shape.rel.wib() != 0)
		{
			style |= FontStyle.Underline;
		}
		FontFactory font = FontFactory.nqd(shape.rel.wic(), size, style);
		TextElement element = new TextElement(font.nqq(), color, new PointF(X, Y + Height - font.nqn()), shape.rek, shape.rel.whx(), shape.rel.why());
		// TransformLayer is replaced here, so any earlier transform is dropped; the wrapping layer
		// is clipped to the cell unless printing.
		TransformLayer = new ColorLayer();
		((DrawingContainer)TransformLayer).__nad57366865126e55649ecb23(element);
		ColorLayer layer = new ColorLayer();
		((DrawingContainer)layer).__nad57366865126e55649ecb23(TransformLayer);
		layer.__nad57366865126e55649ecb23(CompositeShape.__n37834f2f25762f23e1f74a53(new RectangleF(X, Y, Width, Height)));
		if (!IsPrinting)
		{
			layer.__nad57366865126e55649ecb23(new ClipRectangle(X, Y, Width, Height));
		}
		else
		{
			layer.__nad57366865126e55649ecb23((ClipRectangle)null);
		}
		((DrawingContainer)PageLayer).__nad57366865126e55649ecb23(layer);
	}

	/// <summary>
	/// Renders the current cell's text runs in Elements: preprocesses rich text and fill alignment,
	/// lays the runs out, positions and rotates them, then clips to the cell plus any overflow
	/// space and appends the result to PageLayer.
	/// </summary>
	public void RenderText()
	{
		bool isRich = ShapeProcessor.aocx(Elements);
		if (isRich)
		{
			ShapeWriter writer = new ShapeWriter();
			writer.xrx(Elements);
		}
		// Right-aligned numbers and errors that are not rich text keep their runs even when the
		// format's anhz() is Fill.
		bool keepShapes = !isRich && currentCell.atqt() == AlignmentKind.Right && (currentCell.atqw() == ValueKind6.Number || currentCell.atqw() == ValueKind6.Error);
		if (!keepShapes && currentCell.atqm() != null && currentCell.atqm().anhz() == AlignmentKind.Fill)
		{
			ShapeRemover.ore(Elements);
		}
		if (IsRenderingEnabled)
		{
			IEnumerator enumerator = Elements.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					TextShape shape = (TextShape)enumerator.Current;
					shape.rel.who(Color.Black);
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
		}
		// With Alignment 0 only the preprocessing above takes effect and nothing is drawn.
		if (Alignment == 0)
		{
			return;
		}
		textLayout = new TextLayoutEngine(Elements, currentCell, ScaleMode, Alignment, ZoomFactors, isRich);
		textLayout.hqb = Options;
		TransformLayer = new ColorLayer();
		textLayout.hqe(TransformLayer);
		// ComputeTextBounds must run before ApplyRotation and the clip, since both read TextBounds
		// and Scale.
		ComputeTextBounds();
		// The text box is added once; clearing NeedsRefresh keeps later calls from adding it
		// again.
		if (NeedsRefresh)
		{
			TextBox2 textBox = new TextBox2(TextBounds, Tooltip);
			((DrawingContainer)PageLayer).__nad57366865126e55649ecb23(textBox);
			NeedsRefresh = false;
		}
		ApplyRotation();
		ColorLayer layer = new ColorLayer();
		((DrawingContainer)layer).__nad57366865126e55649ecb23(TransformLayer);
		float leftExtra = 0f;
		float rightExtra = 0f;
		// Overflow space is added only for centred text when atre() is false.
		if (HorizontalAlign == AlignmentKind.Center && !currentCell.atre())
		{
			ComputeOverflow(TextBounds.Width, Width, ref leftExtra, ref rightExtra);
		}
		RectangleF clip = new RectangleF(X - leftExtra - 0.3f, Y - 0.3f, Width + leftExtra + rightExtra + 0.6f, Height + 0.6f);
		layer.__nad57366865126e55649ecb23(CompositeShape.__n37834f2f25762f23e1f74a53(clip));
		if (!IsPrinting)
		{
			// Rotated text gets no clip rectangle on screen.
			if (Rotation == 0f)
			{
				layer.__nad57366865126e55649ecb23(new ClipRectangle(clip));
			}
		}
		else
		{
			layer.__nad57366865126e55649ecb23((ClipRectangle)null);
		}
		((DrawingContainer)PageLayer).__nad57366865126e55649ecb23(layer);
	}

	/// <summary>
	/// Measures text with the same font rules as BuildTextShape, at the origin in black, without
	/// drawing; the size is rounded to a whole number and kept at least 1.
	/// </summary>
	public SizeF MeasureText(string text, CellFormat6 format)
	{
		TextShape shape = new TextShape();
		shape.rek = text;
		shape.rel = format;
		float size = Math.Max(1, (int)Math.Round((double)(shape.rel.wif() * (float)ZoomFactors[0]), 0));
		FontStyle style = shape.rel.whr() ? FontStyle.Bold : FontStyle.Regular;
		if (shape.rel.whq())
		{
			style |= FontStyle.Italic;
		}
		if (shape.rel.whu())
		{
			style |= FontStyle.Strikeout;
		}
		if ((int)shape.rel.wib() != 0)
		{
			style |= FontStyle.Underline;
		}
		FontFactory font = FontFactory.nqd(shape.rel.wic(), size, style);
		TextElement element = new TextElement(font.nqq(), Color.Black, new PointF(0f, 0f), shape.rek, shape.rel.whx(), shape.rel.why());
		return element.__n89aa1e580023722db67646e8();
	}

	/// <summary>
	/// The same measurement for an existing text run.
	/// </summary>
	public SizeF MeasureText(TextShape shape)
	{
		float size = Math.Max(1, (int)Math.Round((double)(shape.rel.wif() * (float)ZoomFactors[0]), 0));
		FontStyle style = shape.rel.whr() ? FontStyle.Bold : FontStyle.Regular;
		if (shape.rel.whq())
		{
			style |= FontStyle.Italic;
		}
		if (shape.rel.whu())
		{
			style |= FontStyle.Strikeout;
		}
		if ((int)shape.rel.wib() != 0)
		{
			style |= FontStyle.Underline;
		}
		FontFactory font = FontFactory.nqd(shape.rel.wic(), size, style);
		TextElement element = new TextElement(font.nqq(), Color.Black, new PointF(0f, 0f), shape.rek, shape.rel.whx(), shape.rel.why());
		return element.__n89aa1e580023722db67646e8();
	}

	public void ReservedStepA()
	{
	}

	public void ReservedStepB()
	{
	}

	/// <summary>
	/// Creates a new ShapeLayer on each call but keeps an existing image cache; FlushImageCache
	/// needs this call first, since it reads imageCache.
	/// </summary>
	internal void InitShapeLayers()
	{
		ShapeLayer = new ColorLayer();
		if (imageCache == null)
		{
			imageCache = new ImageCache();
		}
	}

	public void AddShape(DrawingElement element)
	{
		((DrawingContainer)ShapeLayer).__nad57366865126e55649ecb23(element);
	}

	/// <summary>
	/// Adds a picture at the offset cell position directly to ShapeLayer when there is no current
	/// cell; otherwise ShapeLayer's clip is set to the picture's rectangle, or cleared when
	/// printing.
	/// </summary>
	public void WriteImage(Stream stream)
	{
		Picture2 picture = Picture2.__nad57366865126e55649ecb23(new PointF(X + OffsetX, Y + OffsetY), new SizeF(Width, Height), stream);
		RectangleF bounds = new RectangleF(X + OffsetX, Y + OffsetY, Width, Height);
		if (currentCell == null)
		{
			((DrawingContainer)ShapeLayer).__nad57366865126e55649ecb23(picture);
			return;
		}
		if (!IsPrinting)
		{
			ShapeLayer.__nad57366865126e55649ecb23(new ClipRectangle(bounds));
			return;
		}
		ShapeLayer.__nad57366865126e55649ecb23((ClipRectangle)null);
	}

	/// <summary>
	/// Caches a picture under the key (kws() + 1) * 100000 + fir(); for kws() 2 and fir() 37 the
	/// key is 300037, and a repeated key goes to acdf again.
	/// </summary>
	public Picture2 CacheImage(Stream stream, CellObject cellObject)
	{
		Picture2 picture = Picture2.__nad57366865126e55649ecb23(new PointF(X + OffsetX, Y + OffsetY), new SizeF(Width, Height), stream);
		imageCache.acdf((cellObject.fkh().kws() + 1) * 100000 + cellObject.fir(), picture);
		return picture;
	}

	/// <summary>
	/// Wraps each cached picture in its own layer inside ShapeLayer, appends ShapeLayer to output,
	/// then starts a new empty cache.
	/// </summary>
	public void FlushImageCache()
	{
		for (int i = 0; i < imageCache.acdf(); i++)
		{
			ColorLayer layer = new ColorLayer();
			Picture2 picture = (Picture2)imageCache.acdm(i);
			((DrawingContainer)layer).__nad57366865126e55649ecb23(picture);
			layer.__nad57366865126e55649ecb23(picture.__ne7f6c011776e8db7cd330b54);
			((DrawingContainer)ShapeLayer).__nad57366865126e55649ecb23(layer);
		}
		((DrawingContainer)output).__nad57366865126e55649ecb23(ShapeLayer);
		imageCache = new ImageCache();
	}

	/// <summary>
	/// For each key that maps to a renderer in currentCell.atoz and whose parameterless check
	/// returns false, clears currentCell.atri(); an empty or missing table returns at once.
	/// </summary>
	internal void ResolveNamedRanges()
	{
		if (currentCell.atoz == null || currentCell.atoz.Count <= 0)
		{
			return;
		}
		string[] keys = namedRangeKeys;
		for (int i = 0; i < keys.Length; i++)
		{
			object key = keys[i];
			RendererBase renderer = (RendererBase)currentCell.atoz[key];
			if (renderer == null || renderer.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}
			if (currentCell.atri() != null)
			{
				currentCell.atri().Clear();
			}
		}
	}

	/// <summary>
	/// Renders each renderer found under the keys into a layer for the cell rectangle and gathers
	/// the results in HighlightLayer, which is created on first use; then applies the same atri()
	/// clearing rule as ResolveNamedRanges.
	/// </summary>
	internal void ApplyNamedRanges()
	{
		if (currentCell.atoz == null || currentCell.atoz.Count <= 0)
		{
			return;
		}
		RectangleF bounds = new RectangleF(X, Y, Width, Height);
		string[] keys = namedRangeKeys;
		for (int i = 0; i < keys.Length; i++)
		{
			object key = keys[i];
			RendererBase renderer = (RendererBase)currentCell.atoz[key];
			if (renderer == null)
			{
				continue;
			}
			// ChartItemRenderer entries are skipped when Metrics.afaz().kug().aeae() is 0.
			if (renderer is ChartItemRenderer && (int)Metrics.afaz().kug().aeae() == 0)
			{
				continue;
			}
			ColorLayer layer = renderer.__n5feceb66ffc86f38d952786c(bounds, ZoomFactors, currentCell.atqu());
			if (layer == null)
			{
				continue;
			}
			if (HighlightLayer == null)
			{
				HighlightLayer = new ColorLayer();
			}
			((DrawingContainer)HighlightLayer).__nad57366865126e55649ecb23(layer);
			if (renderer.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}
			if (currentCell.atri() != null)
			{
				currentCell.atri().Clear();
			}
		}
	}

	/// <summary>
	/// Builds the three lookup keys once for the type, before any instance uses them.
	/// </summary>
	static CellRenderer()
	{
		namedRangeKeys = new string[]
		{
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
		};
	}
}

/// <summary>
/// Numeric order matters: StoreBorder keeps the higher value, so Double outranks Thick, which
/// outranks Medium.
/// </summary>
internal enum BorderKind
{
	None = 0,
	Dotted = 1,
	Hair = 2,
	DashDotDot = 3,
	DashDot = 4,
	Dashed = 5,
	Thin = 6,
	MediumDashDotDot = 7,
	SlantedDashDot = 8,
	MediumDashDot = 9,
	MediumDashed = 10,
	Medium = 11,
	Thick = 12,
	Double = 13
}

/// <summary>
/// Bit values for the six border sides, read through BorderSet.zqp.
/// </summary>
internal enum BorderSide
{
	Left = 1,
	Right = 2,
	Top = 4,
	Bottom = 8,
	DiagonalDown = 16,
	DiagonalUp = 32
}

/// <summary>
/// Bottom and Top serve vertical alignment; the others serve horizontal alignment in
/// ComputeTextBounds.
/// </summary>
internal enum AlignmentKind
{
	Bottom = 0,
	Center = 1,
	CenterAcrossSelection = 2,
	Fill = 3,
	Justify = 4,
	General = 5,
	Left = 6,
	Distributed = 7,
	Right = 8,
	Top = 9
}

/// <summary>
/// Pattern kinds drawn as a solid fill by DrawContent; every other angy() value selects
/// DrawPattern.
/// </summary>
internal enum Kind
{
	None = 0,
	Solid = 1
}

/// <summary>
/// Value kinds that keep their text runs under right alignment in RenderText.
/// </summary>
internal enum ValueKind6
{
	Number = 1,
	Error = 4
}
