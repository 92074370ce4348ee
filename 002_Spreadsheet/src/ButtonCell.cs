/*
 * Draws a push button inside a worksheet cell and exposes its size, visibility and image through
 * IButtonControl. The Width and Height setters repaint the whole spreadsheet, but only when the
 * value actually changes. Visible reports true only when the stored flag is set and the cell is
 * not active. Draw pins the button to the cell's right edge, centres it vertically, and paints
 * either the image or the centred cell text. Clone copies the position, size and text through the
 * constructor that leaves visible false, and it does not carry the image over.
 */
using System.Drawing;
using Spire.Spreadsheet.Forms;
using System.Windows.Forms;
using IButtonControl = Spire.Spreadsheet.Forms.IButtonControl;

internal class ButtonCell:EmbeddedControlBase,IButtonControl
{
	private int width;
	private int height;
	private bool visible;
	private System.Drawing.Image image;

	internal ButtonCell(Worksheet2 worksheet,int row,int col,int width,int height,string text):base(worksheet,row,col,text)
	{
		this.width = width;
		this.height = height;

		// This constructor leaves the flag false, so the interface Visible reads false until a
		// caller sets it.
		visible = false;
	}
	internal ButtonCell(Worksheet2 worksheet,int row,int col,int width,int height,string text, bool visible ) :base(worksheet,row,col,text)
	{
		this.width = width;
		this.height = height;

		this.visible = visible;
	}

	#region IButtonControl Members

	IWorksheet IButtonControl.Worksheet
	{
		get
		{
			return worksheet;
		}
	}

	CellAdressInfo IButtonControl.Position
	{
		get
		{
			return new CellAdressInfo(Row,Column);
		}
	}

	int IButtonControl.Width
	{
		get
		{
			return width;
		}
		set
		{
			if (width != value)
			{
				width = value;
				_worksheet.Spreadsheet.Invalidate();
			}
		}
	}

	int IButtonControl.Height
	{
		get
		{
			return height;
		}
		set
		{
			if (height != value)
			{
				height = value;
				_worksheet.Spreadsheet.Invalidate();
			}
		}
	}

	bool IButtonControl.Visible
	{
		get
		{
			if (visible)
			{
				// An active cell reports the button as not visible even when the flag is set.
				return !this.IsActive;
			}
			return false;
		}
		set
		{
			visible = value;
		}
	}

	Image IButtonControl.Image
	{
		get
		{
			return image;
		}
		set
		{
			image = value;


		}
	}
	#endregion



	protected internal override void Draw(Graphics g, Rectangle rect)
	{
		ButtonState state = System.Windows.Forms.ButtonState.Normal;
		// Example: a cell at (100,50) of size 80x30 with a 20x20 button gives x = 100+80-20 = 160
		// and y = 50+(30-20)/2 = 55. Intersect clips the button when it is larger than the cell.
		Rectangle r = new Rectangle(rect.Left+rect.Width-width,rect.Top+(rect.Height-height)/2,width,height);
		r.Intersect(rect);
		ControlPaint.DrawButton(g,r,state);

		if(image!=null)
		{
			// The image is placed at the button's top-left corner at its own pixel size, and r is
			// passed as the bounds.
			Rectangle rect1 = new Rectangle(0,0,image.Width, image.Height);
			rect1.X = rect1.X +r.X;
			rect1.Y = rect1.Y +r.Y;
			CellPainter.DrawCellImage(g,rect1,r ,image);

		}
		else
		{

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			Brush fontBrush = new SolidBrush(Color.Black);
			g.DrawString(Text,GetSheetFont(),fontBrush,r,sf);
			sf.Dispose();
			fontBrush.Dispose();
		}
	}

	protected internal override CellObjectBase Clone()
	{
		ButtonCell buttonCell = new ButtonCell(_worksheet as Worksheet2,Row,Column,width,height,Text);
		return buttonCell;
	}

	/// <summary>
	/// Returns the raw flag, unlike the interface Visible, which also hides the button while the
	/// cell is active.
	/// </summary>
	internal bool IsAlwaysShown() { return visible; }
	internal int GetButtonWidth() { return width; }
}
