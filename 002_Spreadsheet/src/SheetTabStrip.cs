/*
 * Paints a bar of four scroll buttons followed by worksheet tabs, and turns mouse input into
 * scrolling or a sheet switch. OnPaint stores its Graphics in grfx, and every drawing helper and
 * GetTextSize works through it. Each paint measures the visible tabs from tabFrom onward into
 * tabWidths. OnMouseMove records the button under the pointer in mouseDown. OnMouseDown then
 * either scrolls by changing tabFrom or hit-tests tabWidths to change selectedWorksheetIndex, and
 * then calls SwitchActiveSheet.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms.Collections;

/// <summary>
/// Draws the worksheet tabs and the buttons that scroll them.
/// </summary>
internal class SheetTabStrip : System.Windows.Forms.Control
{
	internal Font selectedFont, defaultFont;
	private Graphics grfx;
	/// <summary>
	/// tW and tH are the size of one scroll button (14 by 13), and b is both the gap between tabs
	/// and the slant of each tab's sides.
	/// </summary>
	private int tW, tH, b;
	/// <summary>
	/// Four triangles of three points each, one per scroll button, in the order first, left, right,
	/// last.
	/// </summary>
	private Point[][] tScroll;
	/// <summary>
	/// Index 0 to 3 of the scroll button under the pointer, or -1 when the pointer is over none.
	/// </summary>
	private int mouseDown = -1;
	private WorksheetCollection availableTabs;
	private int selectedWorksheetIndex, tabFrom;
	private Spire.Spreadsheet.Forms.Spreadsheet m_spreadsheet;
	/// <summary>
	/// Text widths from the latest paint, indexed by sheet; OnMouseDown hit-tests against them.
	/// </summary>
	private int[] tabWidths = null;

	public SheetTabStrip(Spire.Spreadsheet.Forms.Spreadsheet spreadsheet)
	{
		defaultFont = new Font("Arial", 8);
		tW = 14;
		tH = 13;
		b = 8;
		tScroll = new Point[4][];
		m_spreadsheet = spreadsheet;
	
		SetStyle(ControlStyles.UserPaint, true);
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		SetStyle(ControlStyles.DoubleBuffer, true);

		Init();
	}

	public Spire.Spreadsheet.Forms.Spreadsheet GetSpreadsheet()
	{
		return m_spreadsheet;
	}
	private void Init()
	{
		for (int i = 0; i<4; i++)
			tScroll[i] = new Point[3];
		//first
		tScroll[0][0] = new Point( 6 , 8);
		tScroll[0][1] = new Point( 10, 4);
		tScroll[0][2] = new Point( 10, 12);
		//left
		tScroll[1][0] = new Point( tW+ 6 , 8);
		tScroll[1][1] = new Point( tW+10 , 4);
		tScroll[1][2] = new Point( tW+10 , 12);
		//right
		tScroll[2][0] = new Point( 2*tW+10 , 8);
		tScroll[2][1] = new Point( 2*tW+6 , 4);
		tScroll[2][2] = new Point( 2*tW+6 , 12);
		//last
		tScroll[3][0] = new Point( 3*tW+10, 8);
		tScroll[3][1] = new Point( 3*tW+6, 4);
		tScroll[3][2] = new Point( 3*tW+6, 12);

		availableTabs = new WorksheetCollection(m_spreadsheet);
	}

	public int GetSelectedIndex()
	{
		return selectedWorksheetIndex;
	}

	public void SetSelectedIndex(int value)
	{
		// Values at or beyond Count are ignored and trigger no repaint.
		if (value >=  availableTabs.Count)
			return;
		this.selectedWorksheetIndex = value;
	
		Invalidate();
	}
	/// <summary>
	/// Gets the collection of current worksheet tabs.
	/// </summary>
	public WorksheetCollection GetWorksheets()
	{
		return availableTabs;
	}
	//the count of current worksheet tabs
	public int GetTabCount()
	{
		return availableTabs.Count;
	}

	//draws buttons regions
	private void DrawButtons()
	{
		Rectangle tBound;	// the current scroll button rectangle.
		
		for (int i=0; i<4; i++)
		{	//move pointer through four scroll buttons 
			tBound = new Rectangle(0, 2, tW, tH);
			//here we move region
			tBound.X = i*tW+1;
			//draws button
			DrawTab(tBound, i);
		}
	}

	//draws all worksheet tabs
	private void DrawWorksheetTabs()
	{
		Rectangle tBound; // the current worksheet tab rectangle.
		string tName;	//the current worksheet tab name.
		int tWidth;
		int[] tabLefts;
		int count = availableTabs.Count;
		// Tabs begin after the four buttons plus one gap: 4*14+8 = 64.
		int x = 4*tW + b;

		tBound = new Rectangle(0, 1, 0, 14);
		if (count < 1)
			return;

		tabLefts = new int[count];
		tabWidths = new int[count];
		//measure the visible tabs
		for (int i=tabFrom; i<count; i++)
		{
			if (!availableTabs[i].IsVisible)
				continue;
			// Hidden tabs and tabs before tabFrom keep 0 in tabLefts and tabWidths.
			tabLefts[i] = x;
			tName = availableTabs[i].SheetName;
			tWidth = GetTextSize(tName, GetTabFont(i));
			// Each tab takes its text width plus the gap b. Widths 30 and 40 put the tabs at 64
			// and 102 (64+30+8).
			x += tWidth + b;
			tabWidths[i] = tWidth;
		}
		//draw from the last tab to the first one
		for (int i=count-1; i>=tabFrom; i--)
		{
			if (!availableTabs[i].IsVisible || tabLefts[i] > Width)
				continue;
			tName = availableTabs[i].SheetName;
			tBound.X = tabLefts[i];
			tBound.Width = tabWidths[i];
			DrawTab(tBound, i, b, tName, GetTabFont(i));
		}
		//the selected tab is drawn on top
		if (selectedWorksheetIndex >= tabFrom && selectedWorksheetIndex < count)
		{
			tBound.X = tabLefts[selectedWorksheetIndex];
			tBound.Width = tabWidths[selectedWorksheetIndex];
			// The selected tab is raised one pixel and repainted last so it sits over its
			// neighbours.
			tBound.Y -= 1;
			DrawTab(tBound, b, availableTabs[selectedWorksheetIndex] as Worksheet2, GetTabFont(selectedWorksheetIndex));
		}
	}

	/// <summary>
	/// Here i is the slant width, passed in as b; this overload fills the tab white to mark it as
	/// selected.
	/// </summary>
	private void DrawTab(Rectangle tabRange, int i, Worksheet2 tab, System.Drawing.Font tabFont)
	{
		if (grfx == null)
			return;
		// The caller's as-cast yields null for a non-Worksheet2 sheet, and nothing is drawn then.
		if (tab == null)
			return;

		Graphics g = grfx;

		StringFormat strFormat = new StringFormat(StringFormat.GenericDefault);
		strFormat.Alignment = StringAlignment.Center;

		Point[] points = new Point[4];
		points[0] = new Point(tabRange.Left - i, tabRange.Top);
		points[1] = new Point(tabRange.Left, tabRange.Bottom+1);
		points[2] = new Point(tabRange.Right, tabRange.Bottom+1);
		points[3] = new Point(tabRange.Right + i, tabRange.Top);


		//pen and brushes
		Pen		pen		 = new Pen( Color.Gray );
		Brush	brush1	 = new SolidBrush( Color.White );
		Brush	brush2	 = new SolidBrush( Color.Black );

		g.DrawPolygon(pen,points);
		g.FillPolygon(brush1, points);
		// The caption is taken from the selected worksheet, not from the tab argument.
		g.DrawString(availableTabs[selectedWorksheetIndex].SheetName, tabFont, brush2, tabRange, strFormat);
		pen.Dispose();
		brush1.Dispose();
		brush2.Dispose();
		strFormat.Dispose();
	}
	//draws a scroll button
	private void DrawTab(Rectangle tabRange, int i)
	{
		if (grfx == null)
			return;

		Graphics g = this.grfx;

		// The first and last buttons get a vertical bar beside their triangle. For the last button
		// it sits at x 3*14+11 = 53.
		if (i == 0)
		{
			Pen linePen = new Pen(Color.Black);
			g.DrawLine(linePen, new Point(4,4), new Point(4,12));
			linePen.Dispose();
		}
		else if (i == 3)
		{
			Pen linePen = new Pen(Color.Black);
			g.DrawLine(linePen, new Point(3*tW+11,4), new Point(3*tW+11,12));
			linePen.Dispose();
		}
		Brush	brush1	= new SolidBrush( Color.Black );
		g.FillPolygon(brush1,tScroll[i]);
		brush1.Dispose();

		//when mouse is over us
		if (mouseDown == i)
		{
			Pen	pen = new Pen( Color.Black );
			g.DrawRectangle(pen,tabRange);
			pen.Dispose();
		}
	}

	private void DrawTab(System.Drawing.Rectangle tabRange, int i, int b, string caption, Font tabFont)
	{
		if (grfx == null)
			return;

		Graphics g = grfx;
		StringFormat strFormat = new StringFormat( StringFormat.GenericDefault );
		strFormat.Alignment = StringAlignment.Center;

		Point[] points = new Point[4];
		// The top edge extends b past each side and the bottom stays at the text bounds, giving a
		// trapezoid wider at the top.
		points[0] = new Point(tabRange.Left - b, tabRange.Top);
		points[1] = new Point(tabRange.Left, tabRange.Bottom+1);
		points[2] = new Point(tabRange.Right, tabRange.Bottom+1);
		points[3] = new Point(tabRange.Right + b, tabRange.Top);

		//pen and brushes
		Pen		pen		 = new Pen( Color.Gray );
		Brush	brush1	 = new SolidBrush( SystemColors.Control );
		Brush	brush2	 = new SolidBrush( Color.Black );

		g.DrawPolygon(pen,points);
		g.FillPolygon(brush1, points);
		g.DrawString(caption, tabFont, brush2, tabRange, strFormat);
		pen.Dispose();
		brush1.Dispose();
		brush2.Dispose();
	}


	private Font GetTabFont(int index)
	{
		if (selectedFont != null && selectedWorksheetIndex == index)
			return selectedFont;
		else
			return defaultFont;
	}

	private int GetTextSize(string text, Font tbFont)
	{
		// Adds 2 pixels of padding. This needs grfx, so it can only be relied on once OnPaint has
		// run.
		return grfx.MeasureString(text, tbFont).ToSize().Width + 2;
	}

	//scroll the tabs left to the start.
	private void ScrollTabsStart()
	{
		tabFrom = 0;
		Invalidate();
	}

	private void ScrollTabsLeft()
	{
		if (tabFrom>0)
		{
			tabFrom--;
			Invalidate();
		}
	}

	//scroll the tabs one step right.
	private void ScrollTabsRight()
	{
		if (tabFrom < availableTabs.Count-1) 
		{ 
			tabFrom++;
			Invalidate();
		}
	}

	//scroll the tabs right to the end.
	private void ScrollTabsEnd()
	{
		// Makes the last sheet the first tab shown.
		tabFrom = availableTabs.Count - 1;
		Invalidate();
	}

	override protected void OnPaint(PaintEventArgs e)
	{
		grfx = e.Graphics;
		Pen p = new Pen(SystemColors.ControlDark,1);
		grfx.DrawLine(p,0,0,Width,0);
		p.Dispose();

		DrawWorksheetTabs();
		// Buttons are painted after the tabs.
		DrawButtons();
	}
	
	override protected void OnMouseMove(MouseEventArgs e)
	{
		int x = e.X;
		int buttton = -1;

		base.OnMouseMove (e);

		//checks what button is under mouse.
		if (x < tW) 
			buttton = 0;
		else if (x > tW && x < 2*tW) 
			buttton = 1;
		else if (x > 2*tW && x <3*tW) 
			buttton = 2;
		else if (x > 3*tW && x <4*tW)
			buttton = 3;		

		mouseDown = buttton;
		// Repainting on every move keeps the hover outline in step with the pointer.
		Invalidate();
	}
	//mouse down - scroll or choose a worksheet
	override protected void OnMouseDown(MouseEventArgs e)
	{
		// If the cell being edited cannot be committed, the click is ignored completely.
		if (!GetSpreadsheet().TryEndCellEdit())
			return;

		if (e.Button != MouseButtons.Left)
			return;

		int index, x, w, j;

		switch (mouseDown)
		{
			case 0 :
				ScrollTabsStart();
				return;
			case 1 :
				ScrollTabsLeft();
				return;
			case 2 :
				ScrollTabsRight();
				return;
			case 3 :
				ScrollTabsEnd();
				return;
		}

		x = e.X; 
		// A click in the button area that misses every button only repaints.
		if (x <= 4*tW)
		{
			Invalidate();
			return;
		}

		// Hit-testing starts at 4*tW (56), not 64, and each visible tab claims tabWidths[j]+b.
		// With widths 30 and 40, tab 0 takes 56<x<94 and tab 1 takes 94<x<142.
		w = 4*tW;
		j = tabFrom;

		//choose the new worksheet
		while (j<this.availableTabs.Count)
		{
			if (this.availableTabs[j].IsVisible)
			{
				index = tabWidths[j] + b;
				if (x > w && x < w + index)
				{
					selectedWorksheetIndex = j;
					break;
				}
				w += index;
				// Stops once the tabs run past the control's width.
				if (w > Width)
					break;
			}
			j++;
		}
		// Called whether or not a tab was hit, so the active sheet follows selectedWorksheetIndex,
		// changed or not.
		GetSpreadsheet().SwitchActiveSheet();
		Invalidate();
	}
}
