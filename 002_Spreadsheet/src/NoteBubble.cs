/// <summary>
/// Shows a cell comment as a yellow note with an arrow pointing to its cell, and lets the user edit
/// the note's text in place. The outer panel keeps a 20-pixel strip on the left for the arrow, and
/// an inner bordered panel holds a hidden rich text box that fills it. Assigning Note sets both
/// panels' sizes, and OnPaint draws the arrow and the note's text. Clicking the note or calling
/// ShowNote loads the text into the editor and focuses it. Losing focus, pressing Escape or hiding
/// the editor writes the text back through ApplyText.
/// </summary>
internal class NoteBubble : System.Windows.Forms.Panel
{

	private CellComment _currentCell;

	private bool arrowEnabled;

	private System.Windows.Forms.Panel shadowLayer;

	private System.Windows.Forms.RichTextBox editBox;

	/// <summary>
	/// End point of the arrow, which runs from the inner panel's top-left corner at (20, 0)
	/// down-left to (0, 20).
	/// </summary>
	private System.Drawing.Point shadowPoint = new System.Drawing.Point(0, 20);

	internal NoteBubble()
	{
		int fontKey = 7;
		base.BackColor = System.Drawing.Color.Transparent;
		base.BorderStyle = System.Windows.Forms.BorderStyle.None;
		base.Size = new System.Drawing.Size(160, 120);
		this.shadowLayer = new System.Windows.Forms.Panel();
		// The 20-pixel offset matches the extra 20 pixels the Note setter adds to the outer width.
		this.shadowLayer.Left = 20;
		this.shadowLayer.Top = 0;
		this.shadowLayer.Width = 140;
		this.shadowLayer.Height = 120;
		this.shadowLayer.BackColor = System.Drawing.Color.LightGoldenrodYellow;
		this.shadowLayer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.shadowLayer.Click += shadowLayer_Click;
		base.Controls.Add(this.shadowLayer);
		this.editBox = new System.Windows.Forms.RichTextBox();
		this.editBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.editBox.WordWrap = true;
		this.editBox.Multiline = true;
		this.editBox.Dock = System.Windows.Forms.DockStyle.Fill;
		this.editBox.Font = new System.Drawing.Font(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", fontKey), 9f);
		this.editBox.BackColor = System.Drawing.Color.LightGoldenrodYellow;
		this.editBox.LostFocus += editBox_LostFocus;
		this.editBox.VisibleChanged += editBox_VisibleChanged;
		this.editBox.KeyPress += editBox_KeyPress;
		this.editBox.Enter += editBox_Enter;
		this.editBox.Visible = false;
		this.shadowLayer.Controls.Add(this.editBox);
		base.Visible = false;
		// Custom painting with double buffering, so the arrow and text drawn in OnPaint do not
		// flicker.
		SetStyle(System.Windows.Forms.ControlStyles.UserPaint, value: true);
		SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, value: true);
		SetStyle(System.Windows.Forms.ControlStyles.DoubleBuffer, value: true);
	}

	public CellComment Note
	{
		get
		{
			return _currentCell;
		}
		set
		{
			CellComment previousCell = _currentCell;
			_currentCell = value;
			// A null or re-assigned note leaves the sizes as they were. For example, a 140x120
			// note makes the outer panel 160x120 and the inner panel 140x120.
			if (_currentCell == null || previousCell == value)
			{
				return;
			}
			Width = _currentCell.Width + 20;
			Height = _currentCell.Height;
			shadowLayer.Width = _currentCell.Width;
			shadowLayer.Height = _currentCell.Height;
		}
	}

	public bool ArrowEnabled
	{
		get
		{
			return arrowEnabled;
		}
		set
		{
			arrowEnabled = value;
		}
	}

	public void ShowNote()
	{
		editBox.Text = _currentCell.Text;
		editBox.Visible = true;
		editBox.Focus();
	}

	public void HideEditor()
	{
		editBox.Visible = false;
	}

	public bool EditorVisible
	{
		get
		{
			return editBox.Visible;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			shadowLayer.Dispose();
		}
		base.Dispose(disposing);
	}

	protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{
		base.OnPaint(e);
		System.Drawing.Graphics graphics = e.Graphics;
		System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1f);
		DrawArrow(graphics, pen, shadowLayer.Left, shadowLayer.Top, shadowPoint.X, shadowPoint.Y);
		pen.Dispose();
		// The text is drawn onto the inner panel through its own Graphics. That Graphics comes
		// from CreateGraphics, so it is disposed here.
		graphics = shadowLayer.CreateGraphics();
		System.Drawing.Brush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
		graphics.DrawString(_currentCell.Text, editBox.Font, brush, shadowLayer.ClientRectangle);
		brush.Dispose();
		graphics.Dispose();
	}

	private void DrawArrow(System.Drawing.Graphics graphics, System.Drawing.Pen pen, int startX, int startY, int endX, int endY)
	{
		System.Drawing.Point point = new System.Drawing.Point(startX, startY);
		System.Drawing.Point point2 = new System.Drawing.Point(endX, endY);
		graphics.DrawLine(pen, point, point2);
		DrawArrowHead(graphics, pen, startX, startY, endX, endY);
	}

	private void DrawArrowHead(System.Drawing.Graphics graphics, System.Drawing.Pen pen, int startX, int startY, int endX, int endY)
	{
		System.Drawing.Point start = new System.Drawing.Point(startX, startY);
		System.Drawing.Point end = new System.Drawing.Point(endX, endY);
		double pi = 3.14159;
		int deltaY = end.Y - start.Y;
		int deltaX = end.X - start.X;
		double length = System.Math.Sqrt((double)(deltaY * deltaY + deltaX * deltaX));
		double angle;
		// Gets the line's direction in radians. Asin covers rightward lines. Acos covers the rest,
		// and it is mirrored past pi when the line points up-left. For the default arrow, dx=-20
		// and dy=20, so acos(-0.707) gives about 135 degrees.
		if (deltaX > 0)
		{
			angle = System.Math.Asin(deltaY / length);
		}
		else
		{
			angle = System.Math.Acos(deltaX / length);
			if (deltaX < 0 && deltaY < 0)
			{
				angle = 2.0 * pi - angle;
			}
		}
		// Each barb sits 25 degrees either side of the line's direction and is 10 pixels long.
		double spread = 25.0 * pi / 180.0;
		int headLength = 10;
		double leftAngle = angle - spread;
		double rightAngle = angle + spread;
		double leftX = System.Math.Cos(leftAngle) * (double)headLength;
		double leftY = System.Math.Sin(leftAngle) * (double)headLength;
		int leftOffsetX = (int)leftX;
		int leftOffsetY = (int)leftY;
		// The casts truncate toward zero, and negating the offsets turns the barbs back from the
		// tip toward the start. At 110 degrees the offsets are (-3, 9), which become (3, -9), so
		// the left barb ends at (3, 11) and the right barb at (9, 17).
		leftOffsetX *= -1;
		leftOffsetY *= -1;
		System.Drawing.Point leftPoint = new System.Drawing.Point(end.X + leftOffsetX, end.Y + leftOffsetY);
		graphics.DrawLine(pen, end, leftPoint);
		double rightX = System.Math.Cos(rightAngle) * (double)headLength;
		double rightY = System.Math.Sin(rightAngle) * (double)headLength;
		int rightOffsetX = (int)rightX;
		int rightOffsetY = (int)rightY;
		rightOffsetX *= -1;
		rightOffsetY *= -1;
		System.Drawing.Point rightPoint = new System.Drawing.Point(end.X + rightOffsetX, end.Y + rightOffsetY);
		graphics.DrawLine(pen, end, rightPoint);
	}

	private void shadowLayer_Click(object sender, System.EventArgs e)
	{
		editBox.Text = _currentCell.Text;
		editBox.Visible = true;
		editBox.Focus();
	}

	private void editBox_LostFocus(object sender, System.EventArgs e)
	{
		// Hiding the editor also raises VisibleChanged, which applies the same text a second time.
		_currentCell.ApplyText(editBox.Text, true);
		editBox.Visible = false;
	}

	private void editBox_VisibleChanged(object sender, System.EventArgs e)
	{
		// Covers any hide that does not come from LostFocus or Escape, including HideEditor.
		if (!editBox.Visible && _currentCell != null)
		{
			_currentCell.ApplyText(editBox.Text, true);
		}
	}

	private void editBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		// Escape keeps the edited text and then repaints so the static text shows again.
		if (e.KeyChar == '\x001b')
		{
			_currentCell.ApplyText(editBox.Text, true);
			editBox.Visible = false;
			Invalidate();
		}
	}

	private void editBox_Enter(object sender, System.EventArgs e)
	{
		// Resets the selection font so that typed text uses the editor's base font.
		editBox.SelectionFont = editBox.Font;
	}

	internal void SetReadOnly(bool readOnly)
	{
		editBox.ReadOnly = readOnly;
	}

	internal System.Windows.Forms.RichTextBox GetEditor()
	{
		return editBox;
	}
}
