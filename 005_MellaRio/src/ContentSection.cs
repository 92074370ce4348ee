/*
 * Holds a stack of entries (rows of cell and image renderers), measures them and places them on a
 * drawing canvas inside margin-bounded content bounds. The constructor derives those bounds and
 * the scale factors from the page setup and the PageLayout. AddCell and AddImage append to the
 * last entry and re-measure every time. AddEntry and AddBlankEntry start new rows. ArrangeEntries
 * is called after filling, to position each row by the two alignments.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;

internal class ContentSection
{
	protected ArrayList Entries;
	/// <summary>
	/// Passed by ref to each entry's Arrange in ArrangeEntries.
	/// </summary>
	protected DrawingGroup Canvas;
	/// <summary>
	/// Width is the largest entry totalHeight and Height is the sum of entry minTop values.
	/// </summary>
	protected SizeF ContentSize;
	protected PageLayout Layout;
	protected RectangleF ContentBounds;
	public LineStyle3 ItemAlignment;
	public LineStyle3 ContentAlignment;
	/// <summary>
	/// Stays {1, 1} unless the page setup's wie() is true. Index 0 and 1 mirror Layout.Scale.
	/// </summary>
	public double[] ScaleFactors = new double[] { 1.0, 1.0 };
	private WorkbookContext3 context;

	public ContentSection(DrawingGroup canvas, PageLayout layout, CellFormat11 pageSetup, LineStyle3 itemAlignment, LineStyle3 contentAlignment, WorkbookContext3 workbookContext)
	{
		Entries = new ArrayList();
		// Seeding one blank entry guarantees that Entries[Count - 1] exists for AddCell and
		// AddImage.
		AddBlankEntry();
		Canvas = canvas;
		Layout = layout;
		ItemAlignment = itemAlignment;
		ContentAlignment = contentAlignment;
		context = workbookContext;
		float left;
		// When wig() is false, both side margins fall back to 54.
		if (pageSetup.wig())
		{
			left = (float)pageSetup.whn() * 72f;
		}
		else
		{
			left = 54f;
		}
		// Clamped to at least 1 so that a zero top or bottom setting still leaves a margin.
		float top = Math.Max((float)pageSetup.whu() * 72f, 1f);
		float bottom = Math.Max((float)pageSetup.whs() * 72f, 1f);
		float right;
		if (pageSetup.wig())
		{
			right = (float)pageSetup.whe() * 72f;
		}
		else
		{
			right = 54f;
		}
		PointF location = new PointF(left, top);
		double width = 0.0;
		double height = 0.0;
		CellFilter.acag(pageSetup, out width, out height);
		// A width of 8.5 with 54 margins gives 612 - 54 - 54 = 504.
		SizeF size = new SizeF((float)(width * 72.0 - left - right), (float)(height * 72.0 - top - bottom));
		if (workbookContext.afom() != null && workbookContext.afom().SheetFitToPage)
		{
			// For fit-to-page, the full page is rebuilt from PrintableArea plus the centimetre
			// margins (scaled by 72 / 2.54), then the same side margins are removed.
			size = new SizeF((float)Layout.PrintableArea.Width + (float)Layout.LeftMarginCm * 72f / 2.54f + (float)Layout.RightMarginCm * 72f / 2.54f - left - right, (float)Layout.PrintableArea.Height + (float)Layout.TopMarginCm * 72f / 2.54f + (float)Layout.BottomMarginCm * 72f / 2.54f - top - bottom);
		}
		ContentBounds = new RectangleF(location, size);
		if (!pageSetup.wie())
		{
			return;
		}
		if (pageSetup.wik() != 100)
		{
			// Assigns the same array, so later writes to ScaleFactors also change Layout.Scale.
			ScaleFactors = Layout.Scale;
			return;
		}
		// wil() decides which of wif() and wid() controls which axis. The non-Left branch swaps
		// the mapping.
		if (pageSetup.wil() == HorizontalAlign2.Left)
		{
			if (pageSetup.wif() != 0)
			{
				ScaleFactors[0] = Layout.Scale[0];
			}
			if (pageSetup.wid() != 0)
			{
				ScaleFactors[1] = Layout.Scale[1];
			}
		}
		else
		{
			if (pageSetup.wif() != 0)
			{
				ScaleFactors[1] = Layout.Scale[1];
			}
			if (pageSetup.wid() != 0)
			{
				ScaleFactors[0] = Layout.Scale[0];
			}
		}
	}

	public void AddEntry(ElementStack entry)
	{
		Entries.Add(entry);
		// Sizes are kept incrementally here, whereas AddCell and AddImage recompute them from all
		// entries.
		ContentSize.Height += entry.minTop;
		if (ContentSize.Width < entry.totalHeight)
		{
			ContentSize.Width = entry.totalHeight;
		}
	}

	public void AddBlankEntry()
	{
		Entries.Add(new ElementStack());
	}

	private SizeF MeasureContent()
	{
		SizeF result = SizeF.Empty;
		foreach (ElementStack entry in Entries)
		{
			if (result.Width < entry.totalHeight)
			{
				result.Width = entry.totalHeight;
			}
			result.Height += entry.minTop;
		}
		return result;
	}

	public void AddCell(TextRun3 cell)
	{
		ElementStack entry = (ElementStack)Entries[Entries.Count - 1];
		if (!Validator2.apyk(cell.Text))
		{
			entry.AddItem(new CellRenderer(cell));
			// Recomputes the size from scratch, because adding an item can change the last entry's
			// measurements.
			ContentSize = MeasureContent();
			return;
		}
		CellExpander expander = new CellExpander();
		// When apyk accepts the text, the cell is expanded into several runs and each gets its own
		// renderer.
		ArrayList runs = expander.zay(cell);
		foreach (TextRun3 run in runs)
		{
			run.Format.xqy(CellError.baro);
			entry.AddItem(new CellRenderer(run));
		}
		ContentSize = MeasureContent();
	}

	public void AddImage(MemoryStream image, SizeF size)
	{
		ElementStack entry = (ElementStack)Entries[Entries.Count - 1];
		entry.AddItem(new ImageRenderer(image, size));
		ContentSize = MeasureContent();
	}

	public void ArrangeEntries()
	{
		float x = 0f;
		float y = 0f;
		LineStyle3 vertical = ContentAlignment;
		if (vertical == LineStyle3.Bottom)
		{
			// Other ContentAlignment values leave y at 0.
			y = ContentBounds.Bottom - ContentSize.Height;
		}
		else if (vertical == LineStyle3.Top)
		{
			y = ContentBounds.Top - 6f;
		}
		foreach (ElementStack entry in Entries)
		{
			LineStyle3 horizontal = ItemAlignment;
			if (horizontal == LineStyle3.Center)
			{
				// Left 54, width 500 and entry width 100 give 54 + 250 - 50 = 254.
				x = ContentBounds.Left + (ContentBounds.Width / 2f - entry.totalHeight / 2f);
			}
			else if (horizontal == LineStyle3.Left)
			{
				x = ContentBounds.Left + 2f;
			}
			else if (horizontal == LineStyle3.Right)
			{
				// If no case matches, x keeps its previous value, which starts at 0.
				x = ContentBounds.Right - entry.totalHeight - 2f;
			}
			entry.Arrange(ref Canvas, new PointF(x, y));
			y += entry.minTop;
		}
	}
}
