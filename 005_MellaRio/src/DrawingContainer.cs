/*
 * Turns a block of report cells into drawing groups: cell fills and gradient frames, default and
 * styled border lines, rotated and clipped cell text, per-cell attribute renderings and cached
 * images. Callers first set the public range, scale and current-cell fields, then call the render
 * methods, which write into plotContainer, foregroundGroup, backgroundGroup, overlayGroup and
 * outputGroup; the Attach and Flush methods add those groups to rootGroup. Border work takes two
 * stages: RenderCellSegments resolves each edge's style into the leftSegments and edgeSegments
 * tables, and RenderGrid joins neighbouring equal edges into runs and draws them. DrawSegment
 * records every horizontal or vertical edge it draws in renderedKeys, so an edge shared by two
 * cells is drawn once per pass.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

/// <summary>
/// Most methods take their input from the shared fields (left, top, areaWidth, areaHeight,
/// currentCell, scaleFactors, scaleMetrics) rather than from parameters, so each caller must set
/// those fields before the call that reads them.
/// </summary>
internal class DrawingContainer
{
	/// <summary>
	/// Supplies BrushCache, which GetSolidFill shares and locks across every container built with
	/// the same config.
	/// </summary>
	private ExportConfig config;

	public DrawingGroup rootGroup;

	public CellTextLayout layout;

	/// <summary>
	/// The row range firstRow..lastRow and the column range firstColumn..columnLimit are inclusive:
	/// each loop uses &lt;=, and RenderGrid also visits lastRow + 1 and columnLimit + 1 to reach
	/// the closing edges.
	/// </summary>
	public int firstRow;

	public int firstColumn;

	public int lastRow;

	public int columnLimit;

	/// <summary>
	/// With left and top, these describe the rectangle being drawn; LayoutAndRender and RenderGrid
	/// overwrite all four for each area or run before they draw it.
	/// </summary>
	public float areaHeight;

	public float areaWidth;

	public float left;

	public float top;

	public int layoutFlags;

	/// <summary>
	/// When this is zero, BuildLabelGroups returns before building a layout engine, so no text is
	/// drawn.
	/// </summary>
	public int layoutSize;

	public float paddingLeft;

	public float paddingRight;

	public System.Drawing.Color borderColor;

	/// <summary>
	/// When set, RenderCurrent and LayoutAndRender draw no fills, DrawSegment draws every line in
	/// black, and BuildLabelGroups makes each text run black.
	/// </summary>
	public bool blackAndWhite;

	/// <summary>
	/// Six slots indexed like the DrawSegment sides: 0 left, 1 top, 2 right, 3 bottom, 4 diagonal
	/// up, 5 diagonal down; an empty slot holds null. BuildSideSegments and BuildDiagonalSegments
	/// replace the whole list on each call.
	/// </summary>
	public System.Collections.ArrayList segmentStyles;

	public LineStyle3 verticalAlignment;

	public LineStyle3 alignment;

    public float rotationAngle;

	public DrawingGroup plotContainer;

	public ChartExporter seriesFormat;

	/// <summary>
	/// Keyed by (row &lt;&lt; 10) + column; for example row 3, column 2 gives 3072 + 2 = 3074.
	/// </summary>
	public System.Collections.Hashtable cellsByKey = new System.Collections.Hashtable();

	/// <summary>
	/// Despite the name, holds horizontal edges: a cell's top edge sits under its own cell key and
	/// its bottom edge under the key of the row below. Each value is an ArrayList of pen width,
	/// Color and PatternKind, and RenderGrid appends a run length at index 3.
	/// </summary>
	public System.Collections.Hashtable leftSegments = new System.Collections.Hashtable();

	/// <summary>
	/// Holds vertical edges in the same list layout as leftSegments: a cell's left edge under its
	/// own key and its right edge under the key of column + 1.
	/// </summary>
	public System.Collections.Hashtable edgeSegments = new System.Collections.Hashtable();

	public string caption;

	/// <summary>
	/// Text rectangle produced by ComputeTextBounds; ApplyRotation and BuildLabelGroups read it
	/// afterwards.
	/// </summary>
	public System.Drawing.RectangleF bounds;

	/// <summary>
	/// offsetX and offsetY shift only the image positions in DrawImageToOutput and CacheImage.
	/// </summary>
	public float offsetX;

	public float offsetY;

	private LayoutEngine textEngine;

	public RecordTable3 scaleMetrics;

	public string formatText;

	public System.Drawing.Color textColor;

	public float lineWidth;

	public bool isVisible;

	public bool isHighlighted;

	public bool needsRedraw;

	public string labelText;

	public DrawingGroup labelGroup;

	public DrawingGroup outputGroup;

	public ReportCell currentCell;

	public System.Collections.ArrayList items;

	/// <summary>
	/// Index 0 scales horizontal lengths and pen widths, index 1 scales row heights.
	/// </summary>
	public double[] scaleFactors;

	/// <summary>
	/// Edge keys are (row &lt;&lt; 11) + (column &lt;&lt; 1) + bit, where bit 1 marks the vertical
	/// edge at the left of the column and bit 0 the horizontal edge at the top of the row. For
	/// example, the left edge of row 3, column 2 is 6144 + 4 + 1 = 6149.
	/// </summary>
	public System.Collections.Hashtable renderedKeys = new System.Collections.Hashtable();

	/// <summary>
	/// Uses the edge keys of renderedKeys; RenderCellSegments stores 1 for an edge first seen
	/// without a border and 0 once a border appears on it, and RenderCells reads these values.
	/// </summary>
	private System.Collections.Hashtable segmentStates = new System.Collections.Hashtable();

	public DrawingGroup backgroundGroup;

	public DrawingGroup foregroundGroup;

	public DrawingGroup overlayGroup;

	/// <summary>
	/// Scale applied to the text group by ApplyRotation; ComputeTextBounds sets it to 1 and lowers
	/// it when the text must shrink to fit.
	/// </summary>
	public float zoomFactor;

	/// <summary>
	/// While printing, every group gets a null BoundsBox instead of one built from its area.
	/// </summary>
	public bool isPrinting;

	/// <summary>
	/// Maps keys built in CacheImage to images until FlushImageCache draws them and starts a new
	/// table.
	/// </summary>
	private CellOffsetTable imageCache;

	/// <summary>
	/// Filled by the static constructor with three fixed keys that ApplyLabelNames and
	/// RenderDataLabels look up in currentCell.Attributes.
	/// </summary>
	private static string[] attributeKeys;

	public DrawingContainer(ExportConfig config)
	{
		this.config = config;
	}

	private void ResetState()
	{
		caption = null;
		zoomFactor = 1f;
	}

	/// <summary>
	/// BuildLabelGroups runs first, because ApplyRotation inside it reads the zoomFactor that
	/// ComputeTextBounds has just set; ResetState then restores zoomFactor to 1 and clears caption
	/// for the next cell.
	/// </summary>
	public void Reset()
	{
		BuildLabelGroups();
		ResetState();
	}

	/// <summary>
	/// Draws default gridlines round every visible cell in the range, but only on edges that carry
	/// no styled border in the segment tables. Edges on the outer boundary of the range use the
	/// outer style, inner edges use the inner style.
	/// </summary>
	internal void RenderCells(float x, float y)
	{
		top = y;
		left = x;
		ArrayList outerLine = new ArrayList();
		ArrayList innerLine = new ArrayList();
		outerLine.Add(1f * (float)scaleFactors[0]);
		innerLine.Add(0.6f * (float)scaleFactors[0]);
		outerLine.Add(Color.Black);
		innerLine.Add(Color.Black);
		outerLine.Add(PatternKind.Thick);
		innerLine.Add(PatternKind.Dashed);
		float cellX = x;
		float cellY = y;
		// Before drawing, each edge whose segmentStates value matches the string returned by
		// RecordTableEnumerator.b is marked in renderedKeys, which suppresses the inner gridline
		// on that edge below.
		IDictionaryEnumerator enumerator = segmentStates.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
				if (entry.Value.ToString() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) && !renderedKeys.Contains((int)entry.Key))
				{
					renderedKeys[(int)entry.Key] = 1;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Rows of zero height and columns of zero width are skipped without moving cellY or cellX,
		// so hidden rows and columns take no space.
		for (int row = firstRow; row <= lastRow; row++)
		{
			// The row height is the GetColumnWidth value for the row times scaleFactors[1]; column
			// widths are GetColumnWidthCharsRatio × 72 × scaleFactors[0].
			float rowHeight = (float)scaleFactors[1] * (float)scaleMetrics.GetColumnWidth(row);
			if (rowHeight == 0f)
			{
				continue;
			}
			cellX = x;
			for (int column = firstColumn; column <= columnLimit; column++)
			{
				float columnWidth = (float)scaleFactors[0] * (float)scaleMetrics.GetColumnWidthCharsRatio(column) * 72f;
				if (columnWidth == 0f)
				{
					continue;
				}
				// The left edge of row 3, column 2 gives key 6149 and segment key 3074; these
				// point to the same edge in renderedKeys and edgeSegments.
				int key = (row << 11) + (column << 1) + 1;
				int segmentKey = (row << 10) + column;
				// An edge counts as covered only when its table entry has a pattern other than
				// None; an entry whose pattern is None still lets the gridline through.
				bool covered = edgeSegments.ContainsKey(segmentKey) && (PatternKind)(edgeSegments[segmentKey] as ArrayList)[2] != PatternKind.None;
				if (!covered)
				{
					// On the range boundary the outer line is drawn even when the key is in
					// renderedKeys, although DrawSegment itself may still skip an edge it has
					// already recorded.
					if (column == firstColumn)
					{
						DrawSegment(plotContainer, 0, outerLine, row, column, cellX, cellY, columnWidth, rowHeight);
					}
					else if (!renderedKeys.Contains(key))
					{
						DrawSegment(plotContainer, 0, innerLine, row, column, cellX, cellY, columnWidth, rowHeight);
					}
				}
				key = (row << 11) + (column << 1);
				segmentKey = (row << 10) + column;
				covered = leftSegments.ContainsKey(segmentKey) && (PatternKind)(leftSegments[segmentKey] as ArrayList)[2] != PatternKind.None;
				if (!covered)
				{
					if (row == firstRow)
					{
						DrawSegment(plotContainer, 1, outerLine, row, column, cellX, cellY, columnWidth, rowHeight);
					}
					else if (!renderedKeys.Contains(key))
					{
						DrawSegment(plotContainer, 1, innerLine, row, column, cellX, cellY, columnWidth, rowHeight);
					}
				}
				// The right edge uses column + 1, so it has the same key as the left edge of the
				// next cell, and DrawSegment draws the shared line once.
				key = (row << 11) + (column + 1 << 1) + 1;
				segmentKey = (row << 10) + column + 1;
				covered = leftSegments.ContainsKey(segmentKey) && (PatternKind)(leftSegments[segmentKey] as ArrayList)[2] != PatternKind.None;
				if (!covered)
				{
					if (column == columnLimit)
					{
						DrawSegment(plotContainer, 2, outerLine, row, column, cellX, cellY, columnWidth, rowHeight);
					}
					else if (!renderedKeys.Contains(key))
					{
						DrawSegment(plotContainer, 2, innerLine, row, column, cellX, cellY, columnWidth, rowHeight);
					}
				}
				// The bottom edge uses row + 1, which is the same key as the top edge of the cell
				// below.
				key = (row + 1 << 11) + (column << 1);
				segmentKey = (row + 1 << 10) + column;
				covered = leftSegments.ContainsKey(segmentKey) && (PatternKind)(leftSegments[segmentKey] as ArrayList)[2] != PatternKind.None;
				if (!covered)
				{
					if (row == lastRow)
					{
						DrawSegment(plotContainer, 3, outerLine, row, column, cellX, cellY, columnWidth, rowHeight);
					}
					else if (!renderedKeys.Contains(key))
					{
						DrawSegment(plotContainer, 3, innerLine, row, column, cellX, cellY, columnWidth, rowHeight);
					}
				}
				cellX += columnWidth;
			}
			cellY += rowHeight;
		}
	}

	/// <summary>
	/// Fills the area with shapes from ShapeBorderBuilder.BuildShapes using two colors and the
	/// formula's apcq and apdw values. The shapes are clipped to the area and added to
	/// foregroundGroup.
	/// </summary>
	internal void RenderFrame(System.Drawing.RectangleF area)
	{
		Color startColor = Color.FromArgb(255, currentCell.GetFormula().apch());
		Color endColor = Color.FromArgb(255, currentCell.GetFormula().apcn());
		// When apbj.hai() is true the second color is replaced by white; LayoutAndRender compares
		// the same values when it groups frame cells.
		if (currentCell.GetFormula().apbj.hai())
		{
			endColor = Color.White;
		}
		ArrayList shapes = ShapeBorderBuilder.BuildShapes(startColor, endColor, area, currentCell.GetFormula().apcq(), currentCell.GetFormula().apdw());
		DrawingGroup group = new DrawingGroup();
		if (isPrinting)
		{
			group.__n454f63ac30c8322997ef025e((BoundsBox)null);
		}
		else
		{
			group.__n454f63ac30c8322997ef025e(new BoundsBox(area));
		}
		group.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(area));
		foreach (BitmapSurface shape in shapes)
		{
			((Container)group).__n454f63ac30c8322997ef025e(shape);
		}
		((Container)foregroundGroup).__n454f63ac30c8322997ef025e(group);
	}

	/// <summary>
	/// Returns one fill per ARGB value and reuses it, under a lock on the shared BrushCache, so
	/// concurrent containers on the same config build each color once.
	/// </summary>
	private IFillOperation GetSolidFill(System.Drawing.Color color)
	{
		lock (config.BrushCache)
		{
			IFillOperation fill = (IFillOperation)config.BrushCache[color.ToArgb()];
			if (fill == null)
			{
				fill = new SolidFillOperation(ColorConverter2.__ne7f6c011776e8db7cd330b54(color));
				config.BrushCache[color.ToArgb()] = fill;
			}
			return fill;
		}
	}

	/// <summary>
	/// Fills the current rectangle with borderColor as a solid fill; the area parameter is used
	/// only for the bounds box.
	/// </summary>
	internal void RenderBorder(System.Drawing.RectangleF area)
	{
		Color color = Color.FromArgb(255, borderColor);
		// The check runs on an opaque copy, so any color whose RGB is white is skipped whatever
		// its alpha; the IsEmpty check is still needed because Color.Empty has RGB 0, 0, 0 and
		// passes the white test.
		if (color.R == 255 && color.G == 255 && color.B == 255)
		{
			return;
		}
		if (borderColor.IsEmpty)
		{
			return;
		}
		// The fill rectangle starts at left and top and is 0.15 larger in each direction than the
		// area, so fills of neighbouring areas slightly overlap.
		BitmapSurface surface = BitmapSurface.__n454f63ac30c8322997ef025e(new RectangleF(left, top, areaWidth + 0.15f, areaHeight + 0.15f), true);
		color = Color.FromArgb(255, borderColor);
		surface.__n454f63ac30c8322997ef025e(GetSolidFill(color));
		DrawingGroup group = new DrawingGroup();
		((Container)group).__n454f63ac30c8322997ef025e(surface);
		if (isPrinting)
		{
			group.__n454f63ac30c8322997ef025e((BoundsBox)null);
		}
		else
		{
			group.__n454f63ac30c8322997ef025e(new BoundsBox(area));
		}
		((Container)foregroundGroup).__n454f63ac30c8322997ef025e(group);
	}

	/// <summary>
	/// Fills the area with a hatch whose style comes from CellFilter.ToHatchStyle(apcj()), drawn in
	/// the apch color over the apcn color, or over white when apbj.hai() is true.
	/// </summary>
	internal void RenderHatchedArea(System.Drawing.RectangleF area)
	{
		BitmapSurface surface = BitmapSurface.__n454f63ac30c8322997ef025e(area, true);
		HatchStyle hatchStyle = CellFilter.ToHatchStyle(currentCell.GetFormula().apcj());
		Color foreColor = Color.FromArgb(255, currentCell.GetFormula().apch());
		Color backColor = Color.FromArgb(255, currentCell.GetFormula().apcn());
		if (currentCell.GetFormula().apbj.hai())
		{
			backColor = Color.White;
		}
		IFillOperation hatch = new StrokeStyle2(hatchStyle, ColorConverter2.__ne7f6c011776e8db7cd330b54(foreColor), ColorConverter2.__ne7f6c011776e8db7cd330b54(backColor));
		surface.__n454f63ac30c8322997ef025e(hatch);
		DrawingGroup group = new DrawingGroup();
		((Container)group).__n454f63ac30c8322997ef025e(surface);
		if (isPrinting)
		{
			group.__n454f63ac30c8322997ef025e((BoundsBox)null);
		}
		else
		{
			group.__n454f63ac30c8322997ef025e(new BoundsBox(area));
		}
		((Container)foregroundGroup).__n454f63ac30c8322997ef025e(group);
	}

	/// <summary>
	/// Chooses one fill path for the current rectangle: a frame when apdv() is true, a plain solid
	/// fill when apcj() is None or Solid, and a hatch otherwise.
	/// </summary>
	internal void RenderCurrent()
	{
		if (blackAndWhite)
		{
			return;
		}
		// Insets by 0.3 on each side; for example left 10 and width 50 give x 10.3 and width 49.4.
		RectangleF area = new RectangleF(left + 0.3f, top + 0.3f, areaWidth - 0.6f, areaHeight - 0.6f);
		if (currentCell.GetFormula().apdv())
		{
			RenderFrame(area);
			return;
		}
		if (currentCell.GetFormula().apcj() == ValueKind2.None || currentCell.GetFormula().apcj() == ValueKind2.Solid)
		{
			RenderBorder(area);
			return;
		}
		RenderHatchedArea(area);
	}

	internal void CreateBackgroundGroup()
	{
		backgroundGroup = new DrawingGroup();
	}

	/// <summary>
	/// Clears the cell and segment tables; call it before RenderCellSegments fills them again, or
	/// old edges carry over.
	/// </summary>
	internal void InitializeGroups()
	{
		foregroundGroup = new DrawingGroup();
		cellsByKey = new Hashtable();
		leftSegments = new Hashtable();
		edgeSegments = new Hashtable();
	}

	/// <summary>
	/// Starts a new plotContainer and clears renderedKeys and segmentStates, so the next border
	/// pass draws every edge again.
	/// </summary>
	internal void ResetRenderTracking()
	{
		plotContainer = new DrawingGroup();
		renderedKeys = new Hashtable();
		segmentStates = new Hashtable();
	}

	/// <summary>
	/// Draws default gridlines only when scaleMetrics.agqm().wip() is true, attaches plotContainer
	/// to rootGroup, and then clears renderedKeys.
	/// </summary>
	internal void RenderAll(float x, float y)
	{
		if (scaleMetrics.agqm().wip())
		{
			RenderCells(x, y);
		}
		((Container)rootGroup).__n454f63ac30c8322997ef025e(plotContainer);
		renderedKeys.Clear();
    }

	/// <summary>
	/// Fills cell backgrounds in two passes. The first groups neighbouring single cells with equal
	/// fill values into rectangles, and the second measures each rectangle and sends it through
	/// RenderCurrent.
	/// </summary>
	internal void LayoutAndRender(float x, float y, CellTextLayout textLayout)
	{
		if (blackAndWhite)
		{
			return;
		}
		float cellX = x;
		float cellY = y;
		// covered marks cells already taken into a rectangle, and merged maps each rectangle's
		// top-left key to a ReportCell that carries its row and column counts.
		Hashtable covered = new Hashtable();
		Hashtable merged = new Hashtable();
		for (int row = firstRow; row <= lastRow; row++)
		{
			for (int column = firstColumn; column <= columnLimit; column++)
			{
				int key = (row << 10) + column;
				if (!cellsByKey.Contains(key))
				{
					continue;
				}
				ReportCell cell = cellsByKey[key] as ReportCell;
				ReportCell area = new ReportCell(row, column);
				area.SetRowStep(cell.GetRowStep());
				area.SetColumnStep(cell.GetColumnStep());
				// A cell that already spans several rows or columns becomes its own rectangle and
				// is never joined with neighbours.
				if (cell.GetColumnStep() > 1 || cell.GetRowStep() > 1)
				{
					merged[key] = area;
					covered[key] = 1;
					continue;
				}
				if (covered.Contains(key))
				{
					continue;
				}
				// The rectangle grows right along the first row, and each later row must match
				// that width exactly. Example: if columns 0–2 match in rows 0 and 1 and column 3
				// differs in both, the width is 3 and rowCount becomes 2.
				int rowCount = cell.GetRowStep();
				int columnCount = cell.GetColumnStep();
				for (int nextRow = row; nextRow <= lastRow; nextRow++)
				{
					if (nextRow > row)
					{
						// On each later row the count starts at zero and must climb back to the
						// first row's width.
						columnCount = 0;
					}
					for (int nextColumn = column; nextColumn <= columnLimit; nextColumn++)
					{
						int otherKey = (nextRow << 10) + nextColumn;
						if (key == otherKey)
						{
							continue;
						}
						// Cells inside the starting cell's own span are skipped, not compared.
						if (nextRow < row + cell.GetRowStep() && nextColumn < column + cell.GetColumnStep())
						{
							continue;
						}
						// On later rows only columns up to column + width are compared; a match
						// one column past the width makes the count too large, which ends the
						// rectangle.
						if (nextRow > row && nextColumn > column + area.GetColumnStep())
						{
							continue;
						}
						bool differs;
						// A missing, already covered or spanning neighbour ends the run.
						if (covered.Contains(otherKey) || !cellsByKey.Contains(otherKey))
						{
							differs = true;
						}
						else
						{
							ReportCell other = cellsByKey[otherKey] as ReportCell;
							if (other.GetColumnStep() > 1 || other.GetRowStep() > 1)
							{
								differs = true;
							}
							else if (cell.GetFormula().apdv())
							{
								// For frame cells every value RenderFrame reads must match; for
								// other cells the two colors and the apcj value that picks the
								// fill path are compared.
								differs = other.GetFormula().apch() != cell.GetFormula().apch()
									|| other.GetFormula().apcn() != cell.GetFormula().apcn()
									|| other.GetFormula().apcq() != cell.GetFormula().apcq()
									|| other.GetFormula().apdw() != cell.GetFormula().apdw()
									|| other.GetFormula().apdv() != cell.GetFormula().apdv()
									|| other.GetFormula().apbj.hai() != cell.GetFormula().apbj.hai();
							}
							else
							{
								differs = other.GetFormula().apch() != cell.GetFormula().apch()
									|| other.GetFormula().apcn() != cell.GetFormula().apcn()
									|| other.GetFormula().apcj() != cell.GetFormula().apcj();
							}
						}
						if (differs)
						{
							break;
						}
						columnCount++;
					}
					if (nextRow != row)
					{
						// A later row whose matching width differs from the first row's ends the
						// rectangle, and that row is left unmarked so it can start its own.
						if (columnCount != area.GetColumnStep())
						{
							break;
						}
						rowCount++;
					}
					else
					{
						area.SetColumnStep(columnCount);
					}
					// Marks the matched cells of this row as covered so the outer loop does not
					// start a second rectangle on them.
					for (int index = column; index < column + columnCount; index++)
					{
						covered[(nextRow << 10) + index] = 1;
					}
				}
				area.SetRowStep(rowCount);
				merged[key] = area;
			}
		}
		// Second pass: walks the range again, keeping cellX and cellY in step with visible sizes,
		// and draws each rectangle found above at its top-left cell.
		for (int row = firstRow; row <= lastRow; row++)
		{
			float rowHeight = (float)scaleFactors[1] * (float)scaleMetrics.GetColumnWidth(row);
			if (rowHeight == 0f)
			{
				continue;
			}
			cellX = x;
			for (int column = firstColumn; column <= columnLimit; column++)
			{
				float columnWidth = (float)scaleFactors[0] * (float)scaleMetrics.GetColumnWidthCharsRatio(column) * 72f;
				int key = (row << 10) + column;
				if (merged.Contains(key))
				{
					ReportCell area = merged[key] as ReportCell;
					float width = 0f;
					float height = 0f;
					// Height adds every spanned row, hidden rows included; width is summed only on
					// the first spanned row.
					int spanRow = area.GetFirstRow();
					for (int countedRows = 0; countedRows < area.GetRowStep(); countedRows++)
					{
						float rowSize = (float)scaleMetrics.GetColumnWidth(spanRow);
						height += (float)scaleFactors[1] * rowSize;
						if (spanRow == area.GetFirstRow())
						{
							// The column walk starts at area.GetLastRow() and counts only columns
							// with positive width. Zero-width columns add nothing and do not
							// count, so the walk goes on until it has enough visible columns or
							// passes columnLimit.
							int spanColumn = area.GetLastRow();
							int countedColumns = 0;
							while (countedColumns < area.GetColumnStep())
							{
								float columnSize = (float)scaleMetrics.GetColumnWidthCharsRatio(spanColumn);
								width += (float)scaleFactors[0] * columnSize * 72f;
								if (columnSize > 0f)
								{
									countedColumns++;
								}
								spanColumn++;
								if (spanColumn > columnLimit)
								{
									break;
								}
							}
						}
						spanRow++;
						if (spanRow > lastRow)
						{
							break;
						}
					}
					// When textLayout.Book.lpa() is true, the x position is mirrored inside
					// CurrentRange.plp: the distance from its left side is measured back from its
					// right side, less the width, plus 1.
					if (!textLayout.Book.lpa())
					{
						left = cellX;
					}
					else
					{
						left = textLayout.CurrentRange.plp.Right - (cellX - textLayout.CurrentRange.plp.Left) - width + 1f;
					}
					top = cellY;
					areaHeight = height;
					areaWidth = width;
					currentCell = cellsByKey[key] as ReportCell;
					// RenderCurrent reads currentCell and borderColor, so both are set from the
					// rectangle's top-left cell before the call.
					borderColor = CellFilter.GetCellFillColor((cellsByKey[key] as ReportCell).GetFormula());
					RenderCurrent();
				}
				cellX += columnWidth;
			}
			cellY += rowHeight;
		}
    }

	/// <summary>
	/// Each Attach method adds one group to rootGroup; AttachOverlay adds nothing when no data
	/// label was drawn.
	/// </summary>
	internal void AttachOutput()
	{
		((Container)rootGroup).__n454f63ac30c8322997ef025e(foregroundGroup);
	}

	internal void AttachOverlay()
	{
		if (overlayGroup != null)
		{
			((Container)rootGroup).__n454f63ac30c8322997ef025e(overlayGroup);
		}
	}

	internal void AttachLabels()
	{
		((Container)rootGroup).__n454f63ac30c8322997ef025e(backgroundGroup);
	}

	/// <summary>
	/// Resolves the borders of currentCell, across its whole span, into the leftSegments and
	/// edgeSegments tables and marks the interior edges of merged cells as drawn. Diagonal borders
	/// are drawn at once into plotContainer. includeTop and includeLeft bring in the borders of the
	/// cells above and to the left.
	/// </summary>
	internal void RenderCellSegments(bool includeTop, bool includeLeft)
	{
		// Diagonal lines are drawn when Begin or avng has a pattern other than None; they use the
		// formula's own border set and are never deduplicated.
		if ((currentCell.Begin != null && currentCell.Begin.bbce() != PatternKind.None)
			|| (currentCell.avng != null && currentCell.avng.bbce() != PatternKind.None))
		{
			BuildDiagonalSegments(currentCell.GetFormula().apcl());
			DrawSegments(segmentStyles, currentCell.GetFirstRow(), currentCell.GetLastRow(), left, top, areaWidth, areaHeight);
		}
		int startColumn;
		// When avoc is negative, the span is taken to end at GetLastRow(), so the start column
		// backs off by the column count minus one and is clamped to 0.
		if (currentCell.avoc >= 0)
		{
			startColumn = currentCell.GetLastRow();
		}
		else
		{
			startColumn = currentCell.GetLastRow() - (currentCell.GetColumnStep() - 1);
			if (startColumn < 0)
			{
				startColumn = 0;
			}
		}
		BorderSet above = null;
		BorderSet beside = null;
		int extraColumns = 0;
		int extraRows = 0;
		// Each zero-height row in the span adds one to extraRows, which stretches the loop so the
		// span still covers GetRowStep() visible rows.
		for (int row = currentCell.GetFirstRow(); row < currentCell.GetFirstRow() + currentCell.GetRowStep() + extraRows; row++)
		{
			float rowHeight = (float)(scaleMetrics.GetColumnWidthInInches(row) * scaleFactors[1] * 72d);
			if (rowHeight == 0f)
			{
				extraRows++;
			}
			for (int column = startColumn; column < startColumn + currentCell.GetColumnStep() + extraColumns && column <= 16383; column++)
			{
				float columnWidth = (float)(scaleMetrics.GetColumnWidthCharsRatio(column) * scaleFactors[0] * 72d);
				// Hidden columns are counted only on the first row, so every row scans the same
				// widened column range.
				if (row == currentCell.GetFirstRow() && columnWidth == 0f)
				{
					extraColumns++;
				}
				CellStyle2 style = scaleMetrics.agqy(row, column).uaw(false);
				CellStyle2 styleAbove = null;
				CellStyle2 styleBeside = null;
				if (includeTop)
				{
					styleAbove = scaleMetrics.agqy(row - 1, column).uaw(false);
				}
				if (includeLeft)
				{
					styleBeside = scaleMetrics.agqy(row, column - 1).uaw(false);
				}
				// A new border set is built for each cell, filled from the sheet style when one
				// exists, so changes here never reach the stored styles.
				BorderSet borders = new BorderSet(new CellStyle2(scaleMetrics.Book()));
				if (style != null)
				{
					borders.CopyFrom(style.apcl());
				}
				if (includeTop)
				{
					above = new BorderSet(new CellStyle2(scaleMetrics.Book()));
					above.CopyFrom(styleAbove.apcl());
				}
				if (includeLeft)
				{
					beside = new BorderSet(new CellStyle2(scaleMetrics.Book()));
					beside.CopyFrom(styleBeside.apcl());
				}
				// The cell's own borders override the sheet style only for a single cell or a
				// selected cell. Each side that has a pattern replaces the side in borders.
				if (currentCell.GetFormula() != null && currentCell.GetFormula().apcl() != null
					&& ((currentCell.GetColumnStep() == 1 && currentCell.GetRowStep() == 1) || currentCell.GetIsSelected()))
				{
					BorderSet cellBorders = currentCell.GetFormula().apcl();
					if (cellBorders.abai(BorderSide.Left).bbce() != PatternKind.None)
					{
						borders.abai(BorderSide.Left).bbcf(cellBorders.abai(BorderSide.Left).bbce());
						borders.abai(BorderSide.Left).bbce(cellBorders.abai(BorderSide.Left).bbcd());
					}
					// When a cell has no left border of its own but has a bottom or right one, the
					// left side takes the right border of the cell beside it; the top side below
					// works the same way with the cell above.
					if (includeLeft && beside != null
						&& cellBorders.abai(BorderSide.Left).bbce() == PatternKind.None
						&& borders.abai(BorderSide.Left).bbce() == PatternKind.None
						&& (borders.abai(BorderSide.Bottom).bbce() != PatternKind.None || borders.abai(BorderSide.Right).bbce() != PatternKind.None))
					{
						borders.abai(BorderSide.Left).bbcf(beside.abai(BorderSide.Right).bbce());
						borders.abai(BorderSide.Left).bbce(beside.abai(BorderSide.Right).bbcd());
					}
					if (cellBorders.abai(BorderSide.Top).bbce() != PatternKind.None)
					{
						borders.abai(BorderSide.Top).bbcf(cellBorders.abai(BorderSide.Top).bbce());
						borders.abai(BorderSide.Top).bbce(cellBorders.abai(BorderSide.Top).bbcd());
					}
					if (includeTop && above != null
						&& cellBorders.abai(BorderSide.Top).bbce() == PatternKind.None
						&& borders.abai(BorderSide.Top).bbce() == PatternKind.None
						&& (borders.abai(BorderSide.Bottom).bbce() != PatternKind.None || borders.abai(BorderSide.Right).bbce() != PatternKind.None))
					{
						borders.abai(BorderSide.Top).bbcf(above.abai(BorderSide.Bottom).bbce());
						borders.abai(BorderSide.Top).bbce(above.abai(BorderSide.Bottom).bbcd());
					}
					if (cellBorders.abai(BorderSide.Right).bbce() != PatternKind.None)
					{
						borders.abai(BorderSide.Right).bbcf(cellBorders.abai(BorderSide.Right).bbce());
						borders.abai(BorderSide.Right).bbce(cellBorders.abai(BorderSide.Right).bbcd());
					}
					if (cellBorders.abai(BorderSide.Bottom).bbce() != PatternKind.None)
					{
						borders.abai(BorderSide.Bottom).bbcf(cellBorders.abai(BorderSide.Bottom).bbce());
						borders.abai(BorderSide.Bottom).bbce(cellBorders.abai(BorderSide.Bottom).bbcd());
					}
				}
				// In a span several columns wide, vertical edges inside the span are recorded as
				// drawn and their pattern cleared, so neither RenderCells nor RenderGrid draws
				// them.
				if (currentCell.GetColumnStep() > 1)
				{
					if (column != startColumn)
					{
						renderedKeys[(row << 11) + (column << 1) + 1] = 1;
						borders.abai(BorderSide.Left).bbcf(PatternKind.None);
					}
					if (column != startColumn + currentCell.GetColumnStep() - 1 + extraColumns)
					{
						renderedKeys[(row << 11) + (column + 1 << 1) + 1] = 1;
						borders.abai(BorderSide.Right).bbcf(PatternKind.None);
					}
					// A span several columns wide with no top border takes the bottom border of
					// the cell above on every column, even when the cell is neither single nor
					// selected.
					if (currentCell.GetFormula() != null && currentCell.GetFormula().apcl() != null && includeTop && above != null
						&& currentCell.GetFormula().apcl().abai(BorderSide.Top).bbce() == PatternKind.None
						&& borders.abai(BorderSide.Top).bbce() == PatternKind.None)
					{
						borders.abai(BorderSide.Top).bbcf(above.abai(BorderSide.Bottom).bbce());
						borders.abai(BorderSide.Top).bbce(above.abai(BorderSide.Bottom).bbcd());
					}
				}
				// In a span several rows tall, horizontal edges between its rows are recorded as
				// drawn and cleared in the same way.
				if (currentCell.GetRowStep() > 1)
				{
					if (row != currentCell.GetFirstRow())
					{
						renderedKeys[(row << 11) + (column << 1)] = 1;
						borders.abai(BorderSide.Top).bbcf(PatternKind.None);
					}
					if (row != currentCell.GetFirstRow() + currentCell.GetRowStep() - 1 + extraRows)
					{
						renderedKeys[(row + 1 << 11) + (column << 1)] = 1;
						borders.abai(BorderSide.Bottom).bbcf(PatternKind.None);
					}
				}
				// segmentStates is kept only when apch() returns a color: 1 for an edge first seen
				// without a border, and 0 when a later visit finds a border on an edge already
				// recorded.
				if (currentCell.GetFormula() != null && currentCell.GetFormula().apch() != Color.Empty)
				{
					int stateKey = (row << 11) + (column << 1);
					bool known = segmentStates.Contains(stateKey);
					if (!known && borders.abai(BorderSide.Top).bbce() == PatternKind.None)
					{
						segmentStates[stateKey] = 1;
					}
					else if (known && borders.abai(BorderSide.Top).bbce() != PatternKind.None)
					{
						segmentStates[stateKey] = 0;
					}
					stateKey = (row << 11) + (column << 1) + 1;
					known = segmentStates.Contains(stateKey);
					if (!known && borders.abai(BorderSide.Left).bbce() == PatternKind.None)
					{
						segmentStates[stateKey] = 1;
					}
					else if (known && borders.abai(BorderSide.Left).bbce() != PatternKind.None)
					{
						segmentStates[stateKey] = 0;
					}
					stateKey = (row + 1 << 11) + (column << 1);
					known = segmentStates.Contains(stateKey);
					if (!known && borders.abai(BorderSide.Bottom).bbce() == PatternKind.None)
					{
						segmentStates[stateKey] = 1;
					}
					else if (known && borders.abai(BorderSide.Bottom).bbce() != PatternKind.None)
					{
						segmentStates[stateKey] = 0;
					}
					stateKey = (row << 11) + (column + 1 << 1) + 1;
					known = segmentStates.Contains(stateKey);
					if (!known && borders.abai(BorderSide.Right).bbce() == PatternKind.None)
					{
						segmentStates[stateKey] = 1;
					}
					else if (known && borders.abai(BorderSide.Right).bbce() != PatternKind.None)
					{
						segmentStates[stateKey] = 0;
					}
				}
				// sides uses the slot order of segmentStyles.
				ArrayList sides = BuildSideSegments(borders);
				int cellKey = (row << 10) + column;
				if (sides[1] != null)
				{
					// Top and left edges compete by GetStylePriority, so the heavier of two
					// borders meeting on a shared edge wins.
					AddSegmentEntry((ArrayList)sides[1], leftSegments, cellKey, borders.abai(BorderSide.Top).bbce());
				}
				if (sides[0] != null)
				{
					AddSegmentEntry((ArrayList)sides[0], edgeSegments, cellKey, borders.abai(BorderSide.Left).bbce());
				}
				// Right and bottom edges are stored only when the key is still empty, so they
				// never replace a line stored earlier.
				if (sides[2] != null)
				{
					int rightKey = (row << 10) + column + 1;
					if (!edgeSegments.ContainsKey(rightKey))
					{
						edgeSegments.Add(rightKey, sides[2]);
					}
				}
				if (sides[3] != null)
				{
					int bottomKey = (row + 1 << 10) + column;
					if (!leftSegments.ContainsKey(bottomKey))
					{
						leftSegments.Add(bottomKey, sides[3]);
					}
				}
			}
			// A single-row cell stops after its first row, even when that row was hidden and
			// raised extraRows.
			if (currentCell.GetRowStep() == 1)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Stores the segment when the key is new, and replaces an existing one only when the new style
	/// has strictly higher priority; on a tie the first segment stays.
	/// </summary>
	internal void AddSegmentEntry(System.Collections.ArrayList segment, System.Collections.Hashtable table, int key, PatternKind style)
	{
		if (!table.ContainsKey(key))
		{
			table.Add(key, segment);
			return;
		}
		ArrayList existing = (ArrayList)table[key];
		PatternKind existingStyle = (PatternKind)existing[2];
		if (GetStylePriority(existingStyle) < GetStylePriority(style))
		{
			table.Remove(key);
			table.Add(key, segment);
		}
    }

	/// <summary>
	/// Ranks patterns for AddSegmentEntry from Double at 13 down to Hair at 1; None and any
	/// unlisted pattern rank 0, so any listed pattern beats them.
	/// </summary>
	private int GetStylePriority(PatternKind style)
	{
		switch (style)
		{
		case PatternKind.Thin:
			return 6;
		case PatternKind.Medium:
			return 11;
		case PatternKind.Dashed:
			return 5;
		case PatternKind.Dotted:
			return 2;
		case PatternKind.Thick:
			return 12;
		case PatternKind.Double:
			return 13;
		case PatternKind.Hair:
			return 1;
		case PatternKind.MediumDashed:
			return 10;
		case PatternKind.DashDot:
			return 4;
		case PatternKind.MediumDashDot:
			return 9;
		case PatternKind.DashDotDot:
			return 3;
		case PatternKind.MediumDashDotDot:
			return 7;
		case PatternKind.SlantedDashDot:
			return 8;
		default:
			return 0;
		}
    }

	/// <summary>
	/// Returns true only when exactly one side of the cell has a stored segment with a pattern, and
	/// that side is the one asked for. Here 1 is top, 2 bottom, 3 left and 4 right, unlike the
	/// DrawSegment side numbers, and missing tables give false.
	/// </summary>
	internal bool HasSegmentAt(int row, int column, int side)
	{
		bool hasLeft = false;
		bool hasRight = false;
		bool hasTop = false;
		bool hasBottom = false;
		bool result = false;
		if (edgeSegments == null || leftSegments == null)
		{
			return result;
		}
		int key = (row << 10) + column + 1;
		if (edgeSegments.Contains(key) && (PatternKind)(edgeSegments[key] as ArrayList)[2] != PatternKind.None)
		{
			hasRight = true;
		}
		key = (row << 10) + column;
		if (edgeSegments.Contains(key) && (PatternKind)(edgeSegments[key] as ArrayList)[2] != PatternKind.None)
		{
			hasLeft = true;
		}
		key = (row + 1 << 10) + column;
		if (leftSegments.Contains(key) && (PatternKind)(leftSegments[key] as ArrayList)[2] != PatternKind.None)
		{
			hasBottom = true;
		}
		key = (row << 10) + column;
		if (leftSegments.Contains(key) && (PatternKind)(leftSegments[key] as ArrayList)[2] != PatternKind.None)
		{
			hasTop = true;
		}
		if (side == 1 && hasTop && !hasBottom && !hasLeft && !hasRight)
		{
			result = true;
		}
		if (side == 2 && !hasTop && hasBottom && !hasLeft && !hasRight)
		{
			result = true;
		}
		if (side == 3 && !hasTop && !hasBottom && hasLeft && !hasRight)
		{
			result = true;
		}
		if (side == 4 && !hasTop && !hasBottom && !hasLeft && hasRight)
		{
			result = true;
		}
		return result;
    }

	/// <summary>
	/// Draws the stored border segments, merging runs of equal neighbours into single lines: first
	/// horizontal runs along each row, then vertical runs down each column.
	/// </summary>
	internal void RenderGrid(float x, float y, CellTextLayout textLayout)
	{
		float cellX;
		float cellY;
		if (leftSegments != null)
		{
			cellY = y;
			cellX = x;
			ArrayList joined = new ArrayList();
			Hashtable runs = new Hashtable();
			// Rows run to lastRow + 1 so the bottom edge of the last row is reached.
			for (int row = firstRow; row <= lastRow + 1; row++)
			{
				for (int column = firstColumn; column <= columnLimit; column++)
				{
					int key = (row << 10) + column;
					if (!leftSegments.Contains(key))
					{
						continue;
					}
					ArrayList segment = leftSegments[key] as ArrayList;
					if (joined.Contains(key) || segment == null)
					{
						continue;
					}
					// A run keeps growing while the next key holds an unjoined segment with the
					// same pattern, width and color. A segment whose pattern is None accepts any
					// following segment.
					int count = 1;
					for (int next = column; next <= columnLimit; next++)
					{
						int nextKey = (row << 10) + next;
						if (nextKey == key)
						{
							if (next == columnLimit)
							{
								// The run length is appended to the segment list stored in the
								// table, so index 3 holds it. A later call on the same tables
								// appends again, but only index 3 is read.
								segment.Add(count);
								runs[key] = segment;
							}
							continue;
						}
						bool differs = false;
						if (joined.Contains(nextKey) || !leftSegments.Contains(nextKey))
						{
							differs = true;
						}
						else
						{
							ArrayList other = leftSegments[nextKey] as ArrayList;
							if (other == null)
							{
								differs = true;
							}
							else if ((PatternKind)segment[2] != PatternKind.None
								&& ((PatternKind)segment[2] != (PatternKind)other[2] || (float)segment[0] != (float)other[0] || (Color)segment[1] != (Color)other[1]))
							{
								differs = true;
							}
						}
						if (differs)
						{
							segment.Add(count);
							runs[key] = segment;
							break;
						}
						count++;
						// joined is a list, so each Contains check scans every key joined so far.
						joined.Add(nextKey);
						if (next == columnLimit)
						{
							segment.Add(count);
							runs[key] = segment;
							break;
						}
					}
				}
			}
			for (int row = firstRow; row <= lastRow + 1 && row <= 1048575; row++)
			{
				float rowHeight = (float)scaleFactors[1] * (float)scaleMetrics.GetColumnWidth(row);
				cellX = x;
				for (int column = firstColumn; column <= columnLimit; column++)
				{
					float columnWidth = (float)scaleFactors[0] * (float)scaleMetrics.GetColumnWidthCharsRatio(column) * 72f;
					int key = (row << 10) + column;
					if (runs.Contains(key))
					{
						ArrayList run = runs[key] as ArrayList;
						int count = (int)run[3];
						// A one-cell run in a hidden column is skipped; a longer run starting
						// there is still drawn.
						if (columnWidth != 0f || count != 1)
						{
							float length = 0f;
							// Example: a run of three columns 40, 40 and 20 wide before scaling
							// gives length (40 + 40 + 20) × scaleFactors[0] × 72.
							for (int index = column; index < column + count; index++)
							{
								length += (float)scaleFactors[0] * (float)scaleMetrics.GetColumnWidthCharsRatio(index) * 72f;
							}
							// The same mirroring as in LayoutAndRender, done here for each run.
							if (!textLayout.Book.lpa())
							{
								left = cellX;
							}
							else
							{
								left = textLayout.CurrentRange.plp.Right - (cellX - textLayout.CurrentRange.plp.Left) - length + 1f;
							}
							top = cellY;
							DrawSegment(plotContainer, 1, run, row, column, left, top, length, length);
						}
					}
					cellX += columnWidth;
				}
				cellY += rowHeight;
			}
		}
		if (edgeSegments == null)
		{
			return;
		}
		cellY = y;
		cellX = x;
		ArrayList joinedEdges = new ArrayList();
		Hashtable edgeRuns = new Hashtable();
		// Columns run to columnLimit + 1 so the right edge of the last column is reached, capped
		// at column 16383.
		for (int column = firstColumn; column <= columnLimit + 1 && column <= 16383; column++)
		{
			for (int row = firstRow; row <= lastRow; row++)
			{
				int key = (row << 10) + column;
				if (!edgeSegments.Contains(key))
				{
					continue;
				}
				ArrayList segment = edgeSegments[key] as ArrayList;
				if (joinedEdges.Contains(key) || segment == null)
				{
					continue;
				}
				int count = 1;
				for (int next = row; next <= lastRow; next++)
				{
					int nextKey = (next << 10) + column;
					if (nextKey == key)
					{
						if (next == lastRow)
						{
							segment.Add(count);
							edgeRuns[key] = segment;
						}
						continue;
					}
					bool differs = false;
					if (joinedEdges.Contains(nextKey) || !edgeSegments.Contains(nextKey))
					{
						differs = true;
					}
					else
					{
						ArrayList other = edgeSegments[nextKey] as ArrayList;
						if (other == null)
						{
							differs = true;
						}
						else if ((PatternKind)segment[2] != PatternKind.None
							&& ((PatternKind)segment[2] != (PatternKind)other[2] || (float)segment[0] != (float)other[0] || (Color)segment[1] != (Color)other[1]))
						{
							differs = true;
						}
					}
					if (differs)
					{
						segment.Add(count);
						edgeRuns[key] = segment;
						break;
					}
					count++;
					joinedEdges.Add(nextKey);
					if (next == lastRow)
					{
						segment.Add(count);
						edgeRuns[key] = segment;
						break;
					}
				}
			}
		}
		for (int column = firstColumn; column <= columnLimit + 1; column++)
		{
			if (column > 16383)
			{
				continue;
			}
			float columnWidth = (float)scaleFactors[0] * (float)scaleMetrics.GetColumnWidthCharsRatio(column) * 72f;
			// Hidden columns are skipped, except columnLimit + 1, which holds the closing right
			// edges.
			if (columnWidth == 0f && column < columnLimit + 1)
			{
				continue;
			}
			cellY = y;
			for (int row = firstRow; row <= lastRow; row++)
			{
				float rowHeight = (float)scaleFactors[1] * (float)scaleMetrics.GetColumnWidth(row);
				int key = (row << 10) + column;
				if (edgeRuns.Contains(key))
				{
					ArrayList run = edgeRuns[key] as ArrayList;
					int count = (int)run[3];
					if (rowHeight != 0f || count != 1)
					{
						float length = 0f;
						// The length sums the scaled heights of the rows in the run; the start
						// cell's hidden rows add nothing.
						for (int index = row; index < row + count; index++)
						{
							length += (float)scaleFactors[1] * (float)scaleMetrics.GetColumnWidth(index);
						}
						if (!textLayout.Book.lpa())
						{
							left = cellX;
						}
						else
						{
							// In the mirrored case the offset subtracts run[0], the pen width,
							// rather than a column width.
							left = textLayout.CurrentRange.plp.Right - (cellX - textLayout.CurrentRange.plp.Left) - (float)run[0] + 1f;
						}
						top = cellY;
						DrawSegment(plotContainer, 0, run, row, column, left, top, length, length);
					}
				}
				cellY += rowHeight;
			}
			cellX += columnWidth;
		}
	}

	/// <summary>
	/// Derives the pen width from the pattern: base 2, times 0.5 for thin, dashed, dotted, hair and
	/// the thin dash-dot kinds, 1.5 for Thick, 0.667 for Double, and unchanged for the medium
	/// kinds. It is then scaled by scaleFactors[0]; for example Thick at 1.5 gives 2 × 1.5 × 1.5 =
	/// 4.5.
	/// </summary>
	private void StoreSegmentStyle(BorderLine line, int index)
	{
		float width = 2f;
		switch (line.bbce())
		{
		case PatternKind.Thin:
		case PatternKind.Dashed:
		case PatternKind.Dotted:
		case PatternKind.Hair:
		case PatternKind.DashDot:
		case PatternKind.DashDotDot:
			width *= 0.5f;
			break;
		case PatternKind.Thick:
			width *= 1.5f;
			break;
		case PatternKind.Double:
			width *= 0.667f;
			break;
		}
		// The list holds pen width, color (made opaque) and pattern in the order DrawSegment and
		// RenderGrid read them.
		ArrayList style = new ArrayList(4);
		style.Add((float)(width * scaleFactors[0]));
		Color color = Color.FromArgb(255, line.bbcd());
		style.Add(color);
		style.Add(line.bbce());
		segmentStyles[index] = style;
	}

	/// <summary>
	/// Sides with pattern None leave their slot null, and callers test for null before storing an
	/// edge.
	/// </summary>
	private ArrayList BuildSideSegments(BorderSet borders)
	{
		segmentStyles = new ArrayList(6);
		for (int i = 0; i < 6; i++)
		{
			segmentStyles.Add(null);
		}
		if (borders.abai(BorderSide.Top).bbce() != PatternKind.None)
		{
			StoreSegmentStyle(borders.abai(BorderSide.Top), 1);
		}
		if (borders.abai(BorderSide.Bottom).bbce() != PatternKind.None)
		{
			StoreSegmentStyle(borders.abai(BorderSide.Bottom), 3);
		}
		if (borders.abai(BorderSide.Left).bbce() != PatternKind.None)
		{
			StoreSegmentStyle(borders.abai(BorderSide.Left), 0);
		}
		if (borders.abai(BorderSide.Right).bbce() != PatternKind.None)
		{
			StoreSegmentStyle(borders.abai(BorderSide.Right), 2);
		}
		return segmentStyles;
	}

	/// <summary>
	/// Fills only slots 4 and 5, so DrawSegments passes null for the straight sides and DrawSegment
	/// returns for them.
	/// </summary>
	private ArrayList BuildDiagonalSegments(BorderSet borders)
	{
		segmentStyles = new ArrayList(6);
		for (int i = 0; i < 6; i++)
		{
			segmentStyles.Add(null);
		}
		if (borders.abai(BorderSide.DiagonalUp).bbce() != PatternKind.None)
		{
			StoreSegmentStyle(borders.abai(BorderSide.DiagonalUp), 4);
		}
		if (borders.abai(BorderSide.DiagonalDown).bbce() != PatternKind.None)
		{
			StoreSegmentStyle(borders.abai(BorderSide.DiagonalDown), 5);
		}
		return segmentStyles;
	}

	/// <summary>
	/// Draws one side of the rectangle (x, y, width, height): 0 left, 1 top, 2 right, 3 bottom, 4
	/// and 5 the diagonals. Sides 0–3 are recorded in renderedKeys so later calls skip them. Double
	/// lines become two parallel strokes with a white stroke between them.
	/// </summary>
	private void DrawSegment(DrawingGroup target, int side, ArrayList style, int row, int column, float x, float y, float width, float height)
	{
		if (style == null)
		{
			return;
		}
		Color color = (Color)style[1];
		float penWidth = (float)style[0];
		if (blackAndWhite)
		{
			color = Color.Black;
		}
		PenStyle pen = new PenStyle(color, penWidth);
		pen.__n8527a891e224136950ff32ca(1f);
		// Dash lengths follow the pen width: dash 5, dot 2 and gap 2 times the width, so a width
		// of 1 gives a dashed pattern of 5 on, 2 off.
		float dashLength = penWidth * 5f;
		float dotLength = penWidth * 2f;
		float gapLength = penWidth * 2f;
		bool adjustCaps = true;
		// Line caps are left at their defaults when layout.Book.lpz().wik() is below 100.
		if (layout != null && layout.Book != null && layout.Book.lpz() != null && layout.Book.lpz().wik() < 100)
		{
			adjustCaps = false;
		}
		switch ((PatternKind)style[2])
		{
		case PatternKind.Thin:
		case PatternKind.Medium:
		case PatternKind.Thick:
			pen.__n8527a891e224136950ff32ca(DashStyle.Solid);
			if (adjustCaps)
			{
				pen.__n8527a891e224136950ff32ca(LineCap.Flat, LineCap.Flat, DashCap.Flat);
			}
			break;
		case PatternKind.Dashed:
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength });
			// The dash offset is x modulo the pattern length, so the phase depends on where the
			// line starts.
			pen.__n4523540f1504cd17100c4835(x % (dashLength + gapLength));
			if (adjustCaps)
			{
				pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		case PatternKind.Dotted:
			pen.__n8527a891e224136950ff32ca(DashStyle.Solid);
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(x % (dashLength + gapLength));
			break;
		case PatternKind.Double:
			pen.__n8527a891e224136950ff32ca(DashStyle.Solid);
			if (adjustCaps)
			{
				pen.__n8527a891e224136950ff32ca(LineCap.Flat, LineCap.Flat, DashCap.Flat);
			}
			break;
		case PatternKind.Hair:
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(x % (dotLength + gapLength));
			break;
		case PatternKind.MediumDashed:
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength });
			pen.__n4523540f1504cd17100c4835(x % (dashLength + gapLength));
			if (adjustCaps)
			{
				pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		case PatternKind.DashDot:
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength });
			break;
		case PatternKind.MediumDashDot:
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(x % (dashLength + gapLength + dotLength + gapLength));
			if (adjustCaps)
			{
				pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		case PatternKind.DashDotDot:
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength, dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(x % (dashLength + gapLength + dotLength + gapLength + dotLength + gapLength));
			break;
		case PatternKind.MediumDashDotDot:
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength, dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(x % (dashLength + gapLength + dotLength + gapLength + dotLength + gapLength));
			if (adjustCaps)
			{
				pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		case PatternKind.SlantedDashDot:
			pen.__n8527a891e224136950ff32ca(DashStyle.Custom);
			pen.__ne629fa6598d732768f7c726b(new float[] { dashLength, gapLength, dotLength, gapLength });
			pen.__n4523540f1504cd17100c4835(x % (dashLength + gapLength + dotLength + gapLength));
			if (adjustCaps)
			{
				pen.__n8527a891e224136950ff32ca(LineCap.Square, LineCap.Square, DashCap.Flat);
			}
			break;
		}
		float offset = penWidth;
		int key;
		// Single-stroke lines: horizontal and vertical sides are drawn once per edge key, and the
		// fixed coordinate is rounded to three decimals so lines on the same edge line up.
		if ((PatternKind)style[2] != PatternKind.Double)
		{
			LineSegment segment = null;
			switch (side)
			{
			case 0:
				key = (row << 11) + (column << 1) + 1;
				// Vertical edges are redrawn even when already recorded if
				// scaleMetrics.agqk().lpa() is true.
				if (!renderedKeys.Contains(key) || scaleMetrics.agqk().lpa())
				{
					renderedKeys[key] = 1;
					segment = new LineSegment(new PointF((float)Math.Round((double)x, 3), y), new PointF((float)Math.Round((double)x, 3), y + height));
				}
				break;
			case 1:
				key = (row << 11) + (column << 1);
				if (!renderedKeys.Contains(key))
				{
					renderedKeys[key] = 1;
					segment = new LineSegment(new PointF(x, (float)Math.Round((double)y, 3)), new PointF(x + width, (float)Math.Round((double)y, 3)));
				}
				break;
			case 2:
				key = (row << 11) + (column + 1 << 1) + 1;
				if (!renderedKeys.Contains(key) || scaleMetrics.agqk().lpa())
				{
					renderedKeys[key] = 1;
					segment = new LineSegment(new PointF((float)Math.Round((double)(x + width), 3), y), new PointF((float)Math.Round((double)(x + width), 3), y + height));
				}
				break;
			case 3:
				key = (row + 1 << 11) + (column << 1);
				if (!renderedKeys.Contains(key))
				{
					renderedKeys[key] = 1;
					segment = new LineSegment(new PointF(x, (float)Math.Round((double)(y + height), 3)), new PointF(x + width, (float)Math.Round((double)(y + height), 3)));
				}
				break;
			// Diagonals span the whole rectangle and are drawn on every call.
			case 4:
				segment = new LineSegment(new PointF(x, y + height), new PointF(x + width, y));
				break;
			case 5:
				segment = new LineSegment(new PointF(x, y), new PointF(x + width, y + height));
				break;
			}
			if (segment != null)
			{
				segment.__n8722616204217eddb39e7df9 = pen;
				((Container)target).__n454f63ac30c8322997ef025e(segment);
			}
			return;
		}
		// Double lines: the two outer strokes sit offset/2 (left and top) or a full offset (right
		// and bottom) each side of the edge, and their ends are pulled in by the SegmentMath
		// amounts for the neighbouring cells.
		BitmapSurface first = new BitmapSurface();
		BitmapSurface second = new BitmapSurface();
		BitmapSurface middle = new BitmapSurface();
		float innerStart;
		float innerEnd;
		float outerStart;
		float outerEnd;
		float middleStart;
		float middleEnd;
		int edgeRow;
		int edgeColumn;
		switch (side)
		{
		case 0:
			key = (row << 11) + (column << 1) + 1;
			if (!renderedKeys.Contains(key))
			{
				renderedKeys[key] = 1;
				// Each trim amount is scaled by scaleFactors[1] for vertical edges and by
				// scaleFactors[0] for horizontal ones.
				innerStart = SegmentMath.asja(scaleMetrics, row, column, row, column - 1, BorderSide.Top) * (float)scaleFactors[1];
				innerEnd = SegmentMath.asja(scaleMetrics, row, column, row, column - 1, BorderSide.Bottom) * (float)scaleFactors[1];
				outerStart = SegmentMath.asjb(scaleMetrics, row, column, row, column - 1, BorderSide.Top) * (float)scaleFactors[1];
				outerEnd = SegmentMath.asjb(scaleMetrics, row, column, row, column - 1, BorderSide.Bottom) * (float)scaleFactors[1];
				middleStart = SegmentMath.asja(scaleMetrics, row, column, row, column - 1, BorderSide.Top, row - 1, column, BorderSide.Left) * (float)scaleFactors[1];
				middleEnd = SegmentMath.asja(scaleMetrics, row, column, row, column - 1, BorderSide.Bottom, row + currentCell.GetRowStep(), column, BorderSide.Left) * (float)scaleFactors[1];
				first = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x - offset / 2f, y + outerStart), new PointF(x - offset / 2f, y + height - outerEnd));
				second = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + offset / 2f, y + innerStart), new PointF(x + offset / 2f, y + height - innerEnd));
				middle = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x, y + middleStart), new PointF(x, y + height - middleEnd));
			}
			break;
		case 1:
			key = (row << 11) + (column << 1);
			if (!renderedKeys.Contains(key))
			{
				renderedKeys[key] = 1;
				innerStart = SegmentMath.asja(scaleMetrics, row, column, row - 1, column, BorderSide.Left) * (float)scaleFactors[0];
				innerEnd = SegmentMath.asja(scaleMetrics, row, column, row - 1, column, BorderSide.Right) * (float)scaleFactors[0];
				outerStart = SegmentMath.asjb(scaleMetrics, row, column, row - 1, column, BorderSide.Left) * (float)scaleFactors[0];
				outerEnd = SegmentMath.asjb(scaleMetrics, row, column, row - 1, column, BorderSide.Right) * (float)scaleFactors[0];
				middleStart = SegmentMath.asja(scaleMetrics, row, column, row - 1, column, BorderSide.Left, row, column - 1, BorderSide.Top) * (float)scaleFactors[0];
				middleEnd = SegmentMath.asja(scaleMetrics, row, column, row - 1, column, BorderSide.Right, row, column + currentCell.GetColumnStep(), BorderSide.Top) * (float)scaleFactors[0];
				first = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + innerStart, y + offset / 2f), new PointF(x + width - innerEnd, y + offset / 2f));
				second = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + outerStart, y - offset / 2f), new PointF(x + width - outerEnd, y - offset / 2f));
				middle = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + middleStart, y), new PointF(x + width - middleEnd, y));
			}
			break;
		case 2:
			key = (row << 11) + (column + 1 << 1) + 1;
			if (!renderedKeys.Contains(key))
			{
				renderedKeys[key] = 1;
				// For right and bottom edges of a merged cell, the neighbour lookups use the last
				// spanned row and column instead of the top-left one.
				edgeColumn = currentCell.GetColumnStep() == 1 ? column : column + currentCell.GetColumnStep() - 1;
				edgeRow = currentCell.GetRowStep() == 1 ? row : row + currentCell.GetRowStep() - 1;
				innerStart = SegmentMath.asja(scaleMetrics, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, BorderSide.Top) * (float)scaleFactors[1];
				innerEnd = SegmentMath.asja(scaleMetrics, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, BorderSide.Bottom) * (float)scaleFactors[1];
				outerStart = SegmentMath.asjb(scaleMetrics, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, BorderSide.Top) * (float)scaleFactors[1];
				outerEnd = SegmentMath.asjb(scaleMetrics, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, BorderSide.Bottom) * (float)scaleFactors[1];
				middleStart = SegmentMath.asja(scaleMetrics, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, BorderSide.Top, edgeRow - 1, edgeColumn, BorderSide.Right) * (float)scaleFactors[1];
				middleEnd = SegmentMath.asja(scaleMetrics, edgeRow, edgeColumn, edgeRow, edgeColumn + 1, BorderSide.Bottom, edgeRow + 1, edgeColumn, BorderSide.Right) * (float)scaleFactors[1];
				first = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x - offset + width, y + outerStart), new PointF(x - offset + width, y + height - outerEnd));
				second = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + offset + width, y + innerStart), new PointF(x + offset + width, y + height - innerEnd));
				middle = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + width, y + middleStart), new PointF(x + width, y + height - middleEnd));
			}
			break;
		case 3:
			key = (row + 1 << 11) + (column << 1);
			if (!renderedKeys.Contains(key))
			{
				renderedKeys[key] = 1;
				edgeColumn = currentCell.GetColumnStep() == 1 ? column : column + currentCell.GetColumnStep() - 1;
				edgeRow = currentCell.GetRowStep() == 1 ? row : row + currentCell.GetRowStep() - 1;
				innerStart = SegmentMath.asja(scaleMetrics, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, BorderSide.Left) * (float)scaleFactors[0];
				innerEnd = SegmentMath.asja(scaleMetrics, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, BorderSide.Right) * (float)scaleFactors[0];
				outerStart = SegmentMath.asjb(scaleMetrics, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, BorderSide.Left) * (float)scaleFactors[0];
				outerEnd = SegmentMath.asjb(scaleMetrics, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, BorderSide.Right) * (float)scaleFactors[0];
				middleStart = SegmentMath.asja(scaleMetrics, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, BorderSide.Left, edgeRow, edgeColumn - 1, BorderSide.Bottom) * (float)scaleFactors[0];
				middleEnd = SegmentMath.asja(scaleMetrics, edgeRow, edgeColumn, edgeRow + 1, edgeColumn, BorderSide.Right, edgeRow, edgeColumn + currentCell.GetColumnStep(), BorderSide.Bottom) * (float)scaleFactors[0];
				first = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + innerStart, y + height - offset), new PointF(x + width - innerEnd, y + height - offset));
				second = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + outerStart, y + height + offset), new PointF(x + width - outerEnd, y + height + offset));
				middle = BitmapSurface.__n454f63ac30c8322997ef025e(new PointF(x + middleStart, y + height), new PointF(x + width - middleEnd, y + height));
			}
			break;
		}
		first.__n454f63ac30c8322997ef025e(pen);
		second.__n454f63ac30c8322997ef025e(pen);
		((Container)target).__n454f63ac30c8322997ef025e(first);
		((Container)target).__n454f63ac30c8322997ef025e(second);
		// The middle stroke is white and penWidth / 1.6 wide; for a Double line at scale 1 (width
		// 1.334) that is about 0.83.
		PenStyle middlePen = new PenStyle(Color.White, penWidth / 1.6f);
		middlePen.__n8527a891e224136950ff32ca(LineCap.Flat, LineCap.Flat, DashCap.Flat);
		middle.__n454f63ac30c8322997ef025e(middlePen);
		((Container)target).__n454f63ac30c8322997ef025e(middle);
	}

	/// <summary>
	/// Passes each list index as the side number, so a six-slot list draws slots 0–5 as sides 0–5
	/// and null slots draw nothing.
	/// </summary>
	private void DrawSegments(ArrayList styles, int row, int column, float x, float y, float width, float height)
	{
		int index = -1;
		if (styles == null)
		{
			return;
		}
		foreach (ArrayList style in styles)
		{
			index++;
			DrawSegment(plotContainer, index, style, row, column, x, y, width, height);
		}
	}

	/// <summary>
	/// Sets bounds for the laid-out text: it takes the engine's size (iae as width, iaf as height),
	/// works out a rotated box when needed, shrinks the text when the cell asks for it, and places
	/// the box by vertical and horizontal alignment.
	/// </summary>
	private void ComputeTextBounds()
	{
		float height = 0f;
		float width = 0f;
		float boundsX = 0f;
		float boundsY = 0f;
		zoomFactor = 1f;
		if (Math.Abs(rotationAngle) < float.Epsilon)
		{
			height = textEngine.iaf;
			width = textEngine.iae;
		}
		else
		{
			width = Math.Abs(textEngine.iaf / (float)Math.Sin(Math.PI * rotationAngle / 180d) + textEngine.iae * (float)Math.Cos(Math.PI * rotationAngle / 180d));
			height = Math.Abs(textEngine.iae * (float)Math.Sin(Math.PI * rotationAngle / 180d) + textEngine.iaf * (float)Math.Cos(Math.PI * rotationAngle / 180d));
		}
		// Shrinking happens only when apcu() is true and the text overflows in either direction.
		if (currentCell.GetFormula().apcu() && (width > areaWidth || height > areaHeight))
		{
			zoomFactor = ComputeZoom(areaWidth, areaHeight, width, height);
			width *= zoomFactor;
			height *= zoomFactor;
		}
		float textHeight = 0f;
		if (verticalAlignment == LineStyle3.Bottom)
		{
			// Multi-line text taller than the area is placed by the height of its lines up to
			// about 85% of the area, from AccumulateOffset, instead of by its full height.
			if (areaHeight < height && textEngine.iai.Count > 1)
			{
				textHeight = AccumulateOffset(textHeight);
				boundsY = top + areaHeight - textHeight;
			}
			else
			{
				boundsY = top + areaHeight - height - 1f;
			}
		}
		else if (verticalAlignment == LineStyle3.Top)
		{
			boundsY = top + 1f;
		}
		else if (areaHeight < height && textEngine.iai.Count > 1)
		{
			textHeight = AccumulateOffset(textHeight);
			boundsY = top + (areaHeight - textHeight) * 0.5f + 1f;
		}
		else
		{
			boundsY = top + (areaHeight - height) * 0.5f;
		}
		// General alignment is replaced by the cell's own state, and the field keeps the replaced
		// value afterwards.
		if (alignment == LineStyle3.General)
		{
			alignment = currentCell.GetState();
		}
		// Rotated centered text wider than the area is left-aligned with a one-point margin
		// instead of being centered.
		if (areaWidth < width && (alignment == LineStyle3.Center || alignment == LineStyle3.CenterAcrossSelection) && rotationAngle != 0f)
		{
			boundsX = left + 1f;
		}
		else
		{
			// Alignments not listed here leave boundsX at 0.
			switch (alignment)
			{
			case LineStyle3.Center:
			case LineStyle3.CenterAcrossSelection:
				boundsX = left + (areaWidth - width) * 0.5f;
				break;
			case LineStyle3.Justify:
			case LineStyle3.Left:
				boundsX = left + 1f;
				break;
			case LineStyle3.Right:
				boundsX = left + (areaWidth - width - 1f);
				break;
			}
		}
		bounds = new RectangleF(boundsX, boundsY, width, height);
	}

	/// <summary>
	/// Takes the smaller of the two ratios, leaving 2 points of width (at least 1) free. Example:
	/// area 100 × 20 and text 196 × 10 give min(98 / 196, 20 / 10) = 0.5.
	/// </summary>
	private float ComputeZoom(float availableWidth, float availableHeight, float width, float height)
	{
		return Math.Min(Math.Max(availableWidth - 2f, 1f) / width, availableHeight / height);
	}

	/// <summary>
	/// Rebuilds the label transform from nothing: scale by zoomFactor, turn by -rotationAngle about
	/// the origin, then an appended move to a corner of bounds. Negative angles anchor near the
	/// top-left, positive ones near the bottom-right, and zero uses the bottom-left corner.
	/// </summary>
	public void ApplyRotation()
	{
		float angle = 0f;
		labelGroup.__n454f63ac30c8322997ef025e((Matrix2)null);
		if (rotationAngle < -float.Epsilon)
		{
			angle = -rotationAngle;
			labelGroup.__n454f63ac30c8322997ef025e(new Matrix2(zoomFactor, 0f, 0f, zoomFactor, 0f, 0f));
			labelGroup.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(angle, new PointF(0f, 0f));
			double radians = rotationAngle * Math.PI / 180d;
			labelGroup.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(bounds.Left - (float)(bounds.Height * Math.Cos(radians)), bounds.Top, MatrixOrder.Append);
			return;
		}
		if (rotationAngle > float.Epsilon)
		{
			angle = -rotationAngle;
			labelGroup.__n454f63ac30c8322997ef025e(new Matrix2(zoomFactor, 0f, 0f, zoomFactor, 0f, 0f));
			labelGroup.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(angle, new PointF(0f, 0f));
			double radians = rotationAngle * Math.PI / 180d;
			labelGroup.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(bounds.Right - (float)(bounds.Height * Math.Cos(radians)), bounds.Bottom, MatrixOrder.Append);
			return;
		}
		labelGroup.__n454f63ac30c8322997ef025e(new Matrix2(zoomFactor, 0f, 0f, zoomFactor, 0f, 0f));
		labelGroup.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(bounds.Left, bounds.Bottom, MatrixOrder.Append);
	}

	internal void SetFormatText(string text)
	{
		formatText = text;
	}

	/// <summary>
	/// Works out how far centered text may spill into empty neighbour columns. The left side walks
	/// left while the neighbour cell's ubp() text is empty, using up the full excess. The right
	/// side walks right up to ResolveFormatIndex(0), starting with half the excess plus 1.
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
		int column = currentCell.GetSheet().ube();
		int row = currentCell.GetSheet().uax();
		int index = column - 1;
		float width;
		while (index >= 0 && scaleMetrics.agqz(row, index, false).ubp().Length == 0)
		{
			// Example: excess 30 and two empty left neighbours 20 wide: the first adds 20, leaving
			// 10, and the second adds the remaining 10, so leftExtra is 30.
			width = (float)(scaleMetrics.GetColumnWidthCharsRatio(index) * 72d * scaleFactors[0]);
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
		while (index <= scaleMetrics.ResolveFormatIndex((short)0) && scaleMetrics.agqz(row, index, false).ubp().Length == 0)
		{
			width = (float)(scaleMetrics.GetColumnWidthCharsRatio(index) * 72d * scaleFactors[0]);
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
	/// Draws one text run without the layout engine, set on the bottom of the area minus the font's
	/// oma() value, clipped to the area and added to backgroundGroup.
	/// </summary>
	public void BuildTextGroup(TextRun3 run)
	{
		// The scaled font size is rounded to a whole number and kept at least 1; the measuring
		// methods below use the same rule.
		float size = Math.Max(1f, (float)Math.Round((double)(run.Format.xrg() * (float)scaleFactors[0]), 0));
		Color color = Color.FromArgb(255, run.Format.xrj());
		FontStyle style = (run.Format.xqs() ? FontStyle.Bold : FontStyle.Regular)
			| (run.Format.xqr() ? FontStyle.Italic : FontStyle.Regular)
			| (run.Format.xqv() ? FontStyle.Strikeout : FontStyle.Regular)
			| (run.Format.xrc() != 0 ? FontStyle.Underline : FontStyle.Regular);
		FontDescriptor descriptor = FontDescriptor.olq(run.Format.xrd(), size, style);
		RenderedRun rendered = new RenderedRun(descriptor.omd(), color, new PointF(left, top + areaHeight - descriptor.oma()), run.Text, run.Format.xqy(), run.Format.xqz());
		labelGroup = new DrawingGroup();
		((Container)labelGroup).__n454f63ac30c8322997ef025e(rendered);
		DrawingGroup group = new DrawingGroup();
		((Container)group).__n454f63ac30c8322997ef025e(labelGroup);
		group.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(new RectangleF(left, top, areaWidth, areaHeight)));
		if (isPrinting)
		{
			group.__n454f63ac30c8322997ef025e((BoundsBox)null);
		}
		else
		{
			group.__n454f63ac30c8322997ef025e(new BoundsBox(left, top, areaWidth, areaHeight));
		}
		((Container)backgroundGroup).__n454f63ac30c8322997ef025e(group);
	}

	/// <summary>
	/// Lays out and draws the current cell's text into backgroundGroup. It prepares the runs,
	/// builds a LayoutEngine, computes bounds, applies rotation and then clips, widening the clip
	/// for centered text that spills over.
	/// </summary>
	public void BuildLabelGroups()
	{
		bool expand = Validator2.apyk(items);
		if (expand)
		{
			CellExpander expander = new CellExpander();
			expander.zay(items);
		}
		// Runs are split on breaks only for Distributed cells, and only when the text was
		// expanded, the cell is not right-aligned, or its kind is neither Number nor DateTime.
		if (expand || currentCell.GetState() != LineStyle3.Right
			|| (currentCell.GetWorkbook() != CellKind6.Number && currentCell.GetWorkbook() != CellKind6.DateTime))
		{
			if (currentCell.GetFormula() != null && currentCell.GetFormula().apdk() == LineStyle3.Distributed)
			{
				TextLayoutEngine.SplitOnBreaks(items);
			}
		}
		// The run formats themselves are made black, so this change stays on the items list after
		// the call.
		if (blackAndWhite)
		{
			foreach (TextRun3 run in items)
			{
				run.Format.xqp(Color.Black);
			}
		}
		// This return comes after the runs were already expanded, split and recolored.
		if (layoutSize == 0)
		{
			return;
		}
		textEngine = new LayoutEngine(items, currentCell, layoutFlags, layoutSize, scaleFactors, expand);
		textEngine.ial = seriesFormat;
		labelGroup = new DrawingGroup();
		textEngine.iao(labelGroup);
		ComputeTextBounds();
		// The label shape is added once, and clearing needsRedraw keeps the next call from adding
		// it again.
		if (needsRedraw)
		{
			LabelShape shape = new LabelShape(bounds, labelText);
			((Container)backgroundGroup).__n454f63ac30c8322997ef025e(shape);
			needsRedraw = false;
		}
		ApplyRotation();
		DrawingGroup group = new DrawingGroup();
		((Container)group).__n454f63ac30c8322997ef025e(labelGroup);
		float leftExtra = 0f;
		float rightExtra = 0f;
		// Only centered cells that are not selected may spill into neighbour columns.
		if (alignment == LineStyle3.Center && !currentCell.GetIsSelected())
		{
			ComputeOverflow(bounds.Width, areaWidth, ref leftExtra, ref rightExtra);
		}
		// The clip adds the spill widths plus 0.3 on each side, so it is 0.6 wider and taller than
		// the area before the spill is added.
		RectangleF clip = new RectangleF(left - leftExtra - 0.3f, top - 0.3f, areaWidth + leftExtra + rightExtra + 0.6f, areaHeight + 0.6f);
		group.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(clip));
		// Rotated text gets no bounds box when not printing, only the clip.
		if (isPrinting)
		{
			group.__n454f63ac30c8322997ef025e((BoundsBox)null);
		}
		else if (rotationAngle == 0f)
		{
			group.__n454f63ac30c8322997ef025e(new BoundsBox(clip));
		}
		((Container)backgroundGroup).__n454f63ac30c8322997ef025e(group);
	}

	/// <summary>
	/// Measures a string with the given font at the current horizontal scale, using the same font
	/// rule as BuildTextGroup but drawing nothing.
	/// </summary>
	public System.Drawing.SizeF MeasureText(string text, FontInfo4 font)
	{
		TextRun3 run = new TextRun3();
		run.Text = text;
		run.Format = font;
		float size = Math.Max(1, (int)Math.Round((double)(run.Format.xrg() * (float)scaleFactors[0]), 0));
		FontStyle style = (run.Format.xqs() ? FontStyle.Bold : FontStyle.Regular)
			| (run.Format.xqr() ? FontStyle.Italic : FontStyle.Regular)
			| (run.Format.xqv() ? FontStyle.Strikeout : FontStyle.Regular)
			| (run.Format.xrc() != 0 ? FontStyle.Underline : FontStyle.Regular);
		FontDescriptor descriptor = FontDescriptor.olq(run.Format.xrd(), size, style);
		RenderedRun rendered = new RenderedRun(descriptor.omd(), Color.Black, new PointF(0f, 0f), run.Text, run.Format.xqy(), run.Format.xqz());
		return rendered.__n6affdae3b3c1aa6aa7689e9b();
    }

	/// <summary>
	/// Measures a run that is already built, with the same size and style rules as MeasureText.
	/// </summary>
	public System.Drawing.SizeF MeasureTextStyle(TextRun3 run)
	{
		float size = Math.Max(1, (int)Math.Round((double)(run.Format.xrg() * (float)scaleFactors[0]), 0));
		FontStyle style = (run.Format.xqs() ? FontStyle.Bold : FontStyle.Regular)
			| (run.Format.xqr() ? FontStyle.Italic : FontStyle.Regular)
			| (run.Format.xqv() ? FontStyle.Strikeout : FontStyle.Regular)
			| (run.Format.xrc() != 0 ? FontStyle.Underline : FontStyle.Regular);
		FontDescriptor descriptor = FontDescriptor.olq(run.Format.xrd(), size, style);
		RenderedRun rendered = new RenderedRun(descriptor.omd(), Color.Black, new PointF(0f, 0f), run.Text, run.Format.xqy(), run.Format.xqz());
		return rendered.__n6affdae3b3c1aa6aa7689e9b();
    }

	public void ClearLabelState()
	{
	}

	public void ReleaseResources()
	{
	}

	/// <summary>
	/// Starts a new output group on each call but keeps an existing image cache, so images cached
	/// before the call are still flushed into the new group.
	/// </summary>
	internal void EnsureOutputGroup()
	{
		outputGroup = new DrawingGroup();
		if (imageCache == null)
		{
			imageCache = new CellOffsetTable();
		}
	}

	public void AddToOutput(DrawingElement element)
	{
		((Container)outputGroup).__n454f63ac30c8322997ef025e(element);
	}

	/// <summary>
	/// Builds an image at the offset rectangle. Without a current cell it is added to outputGroup;
	/// with one, only outputGroup's bounds box is set, null when printing.
	/// </summary>
	public void DrawImageToOutput(System.IO.Stream stream)
	{
		ImageDocument image = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(left + offsetX, top + offsetY), new SizeF(areaWidth, areaHeight), stream);
		RectangleF area = new RectangleF(left + offsetX, top + offsetY, areaWidth, areaHeight);
		if (currentCell == null)
		{
			((Container)outputGroup).__n454f63ac30c8322997ef025e(image);
			return;
		}
		if (isPrinting)
		{
			outputGroup.__n454f63ac30c8322997ef025e((BoundsBox)null);
			return;
		}
		outputGroup.__n454f63ac30c8322997ef025e(new BoundsBox(area));
	}

	/// <summary>
	/// The cache key is (lqs() + 1) × 100000 + fta(); for example lqs() = 2 and fta() = 7 give
	/// 300007. EnsureOutputGroup must run first so imageCache exists.
	/// </summary>
	public ImageDocument CacheImage(System.IO.Stream stream, DrawingShape shape)
	{
		ImageDocument image = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(left + offsetX, top + offsetY), new SizeF(areaWidth, areaHeight), stream);
		imageCache.adsl((shape.Metrics().lqs() + 1) * 100000 + shape.fta(), image);
		return image;
	}

	/// <summary>
	/// Wraps each cached image in its own group, adds the groups to outputGroup, attaches
	/// outputGroup to rootGroup and starts an empty cache.
	/// </summary>
	public void FlushImageCache()
	{
		for (int i = 0; i < imageCache.adsl(); i++)
		{
			DrawingGroup group = new DrawingGroup();
			ImageDocument image = (ImageDocument)imageCache.adss(i);
			((Container)group).__n454f63ac30c8322997ef025e(image);
			group.__n454f63ac30c8322997ef025e(image.__ne7f6c011776e8db7cd330b54);
			((Container)outputGroup).__n454f63ac30c8322997ef025e(group);
		}
		((Container)rootGroup).__n454f63ac30c8322997ef025e(outputGroup);
		imageCache = new CellOffsetTable();
	}

	/// <summary>
	/// For each attribute key with a value whose parameterless call returns false, the cell's item
	/// list is cleared.
	/// </summary>
	internal void ApplyLabelNames()
	{
		if (currentCell.Attributes == null || currentCell.Attributes.Count <= 0)
		{
			return;
		}
		string[] keys = attributeKeys;
		for (int i = 0; i < keys.Length; i++)
		{
			ItemValue value = (ItemValue)currentCell.Attributes[keys[i]];
			if (value != null && !value.__n5feceb66ffc86f38d952786c() && currentCell.GetItems() != null)
			{
				currentCell.GetItems().Clear();
			}
		}
	}

	/// <summary>
	/// Renders each attribute value found under the fixed keys into the cell rectangle and collects
	/// the groups in overlayGroup, creating it on first use.
	/// </summary>
	internal void RenderDataLabels()
	{
		if (currentCell.Attributes == null || currentCell.Attributes.Count <= 0)
		{
			return;
		}
		RectangleF area = new RectangleF(left, top, areaWidth, areaHeight);
		string[] keys = attributeKeys;
		for (int i = 0; i < keys.Length; i++)
		{
			ItemValue value = (ItemValue)currentCell.Attributes[keys[i]];
			if (value == null)
			{
				continue;
			}
			// PictureRenderer values are skipped when scaleMetrics.agqk().lof().afpp() is 0.
			if (value is PictureRenderer && scaleMetrics.agqk().lof().afpp() == 0)
			{
				continue;
			}
			DrawingGroup group = value.__n5feceb66ffc86f38d952786c(area, scaleFactors, currentCell.GetPreviousState());
			if (group == null)
			{
				continue;
			}
			if (overlayGroup == null)
			{
				overlayGroup = new DrawingGroup();
			}
			((Container)overlayGroup).__n454f63ac30c8322997ef025e(group);
			if (!value.__n5feceb66ffc86f38d952786c() && currentCell.GetItems() != null)
			{
				currentCell.GetItems().Clear();
			}
		}
	}

	/// <summary>
	/// Adds line heights to offset and stops after the first line that reaches 85% of areaHeight.
	/// Example: areaHeight 40 gives a limit of 34, so lines of 15 each stop at 45.
	/// </summary>
	internal float AccumulateOffset(float offset)
	{
		foreach (TextLayout2 line in textEngine.iai)
		{
			offset += line.TotalHeight;
			if (offset >= areaHeight * 0.85f)
			{
				break;
			}
		}
		return offset;
	}

	/// <summary>
	/// Fills attributeKeys with three fixed keys shared by every instance.
	/// </summary>
	static DrawingContainer()
	{
		attributeKeys = new string[3] { "Microsoft Excel ", "Total Workbook for S", "Spreadsheet stream" };
	}
}
