// Written for this build: the button control that the forms of this program create and that no file held.
namespace Spire.TransKing.Utils
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	/// <summary>
	/// Shapes and colour styles of an <see cref="XPButton"/>.
	/// </summary>
	public class emunType
	{
		public enum BtnShape
		{
			Rectangle
		}

		public enum XPStyle
		{
			Default
		}
	}

	/// <summary>
	/// A push button drawn in the XP manner: a rounded, light gradient face with a border
	/// that turns orange while the mouse is over it.
	/// </summary>
	public class XPButton : Button
	{
		private Point m_AdjustImageLocation = new Point(0, 0);
		private emunType.BtnShape m_BtnShape = emunType.BtnShape.Rectangle;
		private emunType.XPStyle m_BtnStyle = emunType.XPStyle.Default;
		private bool m_Hot;
		private bool m_Pressed;

		public XPButton()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>Offset of the image from the place that ImageAlign gives it.</summary>
		public Point AdjustImageLocation
		{
			get { return m_AdjustImageLocation; }
			set { m_AdjustImageLocation = value; Invalidate(); }
		}

		public emunType.BtnShape BtnShape
		{
			get { return m_BtnShape; }
			set { m_BtnShape = value; Invalidate(); }
		}

		public emunType.XPStyle BtnStyle
		{
			get { return m_BtnStyle; }
			set { m_BtnStyle = value; Invalidate(); }
		}

		protected override void OnMouseEnter(System.EventArgs e) { m_Hot = true; Invalidate(); base.OnMouseEnter(e); }
		protected override void OnMouseLeave(System.EventArgs e) { m_Hot = false; m_Pressed = false; Invalidate(); base.OnMouseLeave(e); }
		protected override void OnMouseDown(MouseEventArgs e) { m_Pressed = e.Button == MouseButtons.Left; Invalidate(); base.OnMouseDown(e); }
		protected override void OnMouseUp(MouseEventArgs e) { m_Pressed = false; Invalidate(); base.OnMouseUp(e); }

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			Color back = Parent != null ? Parent.BackColor : SystemColors.Control;
			if (back.A < 255)
				back = SystemColors.Control;
			g.Clear(back);
			Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
			using (GraphicsPath path = RoundRect(r, 3))
			{
				Color top = m_Pressed ? Color.FromArgb(226, 226, 218) : Color.White;
				Color bottom = m_Pressed ? Color.White : Color.FromArgb(214, 208, 197);
				using (LinearGradientBrush brush = new LinearGradientBrush(r, top, bottom, LinearGradientMode.Vertical))
					g.FillPath(brush, path);
				Color border = !Enabled ? Color.FromArgb(201, 199, 186) : (m_Hot ? Color.FromArgb(230, 139, 44) : Color.FromArgb(0, 60, 116));
				using (Pen pen = new Pen(border))
					g.DrawPath(pen, path);
			}
			if (Image != null)
			{
				Rectangle ir = Align(ImageAlign, Image.Size);
				ir.Offset(m_AdjustImageLocation);
				if (Enabled)
					g.DrawImage(Image, ir);
				else
					ControlPaint.DrawImageDisabled(g, Image, ir.X, ir.Y, back);
			}
			TextRenderer.DrawText(g, Text, Font, new Rectangle(4, 2, Width - 8, Height - 4), Enabled ? ForeColor : SystemColors.GrayText, Flags(TextAlign));
			if (Focused && ShowFocusCues)
				ControlPaint.DrawFocusRectangle(g, new Rectangle(3, 3, Width - 6, Height - 6));
		}

		private Rectangle Align(ContentAlignment align, Size size)
		{
			int x = (Width - size.Width) / 2, y = (Height - size.Height) / 2;
			if ((align & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0) x = 4;
			if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) x = Width - size.Width - 4;
			if ((align & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0) y = 4;
			if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0) y = Height - size.Height - 4;
			return new Rectangle(new Point(x, y), size);
		}

		private static TextFormatFlags Flags(ContentAlignment align)
		{
			TextFormatFlags f = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
			if ((align & (ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft)) != 0) f |= TextFormatFlags.Left;
			else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) f |= TextFormatFlags.Right;
			else f |= TextFormatFlags.HorizontalCenter;
			if ((align & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0) f |= TextFormatFlags.Top;
			else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0) f |= TextFormatFlags.Bottom;
			else f |= TextFormatFlags.VerticalCenter;
			return f;
		}

		internal static GraphicsPath RoundRect(Rectangle r, int radius)
		{
			GraphicsPath path = new GraphicsPath();
			int d = radius * 2;
			path.AddArc(r.X, r.Y, d, d, 180, 90);
			path.AddArc(r.Right - d, r.Y, d, d, 270, 90);
			path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
			path.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
			path.CloseFigure();
			return path;
		}
	}
}
