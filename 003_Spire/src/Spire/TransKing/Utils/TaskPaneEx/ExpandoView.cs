// Written for this build: the collapsible group that frmMain creates and that no file held.
namespace Spire.TransKing.Utils.TaskPaneEx
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	/// <summary>
	/// A group with a title bar and a body holding its <see cref="Items"/>. A click on the title bar
	/// collapses the group to its title bar or expands it back to <see cref="ExpandoHeight"/>.
	/// </summary>
	public class ExpandoView : ContainerControl, ISupportInitialize
	{
		internal const int TitleHeight = 25;
		private readonly TitleStyle m_ContentPanel;
		private readonly BodyStyle m_ContentStyle;
		private int m_ExpandoHeight = 100;
		private bool m_Collapsed;
		private bool m_BoldTitle = true;

		public ExpandoView()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
			m_ContentPanel = new TitleStyle(this);
			m_ContentStyle = new BodyStyle(this);
		}

		/// <summary>How the title bar is drawn.</summary>
		public TitleStyle ContentPanel
		{
			get { return m_ContentPanel; }
		}

		/// <summary>How the body is drawn.</summary>
		public BodyStyle ContentStyle
		{
			get { return m_ContentStyle; }
		}

		/// <summary>The controls in the body; their places count from the top left corner of the group.</summary>
		public ControlCollection Items
		{
			get { return Controls; }
		}

		public bool BoldTitle
		{
			get { return m_BoldTitle; }
			set { m_BoldTitle = value; Invalidate(); }
		}

		/// <summary>The height of the expanded group, title bar included.</summary>
		public int ExpandoHeight
		{
			get { return m_ExpandoHeight; }
			set
			{
				m_ExpandoHeight = value;
				if (!m_Collapsed)
					Height = value;
			}
		}

		public bool Collapsed
		{
			get { return m_Collapsed; }
			set
			{
				m_Collapsed = value;
				Height = value ? TitleHeight : Math.Min(m_ExpandoHeight, MaximumSize.Height > 0 ? MaximumSize.Height : int.MaxValue);
				Invalidate();
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			if (!m_Collapsed)
				Height = m_ExpandoHeight;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left && e.Y < TitleHeight)
				Collapsed = !m_Collapsed;
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (BackColor.A < 255 && Parent != null)
			{
				Color parentBack = Parent.BackColor;
				using (SolidBrush b = new SolidBrush(parentBack.A < 255 ? Color.FromArgb(99, 117, 214) : parentBack))
					e.Graphics.FillRectangle(b, ClientRectangle);
			}
			else
				base.OnPaintBackground(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle title = new Rectangle(0, 0, Width, TitleHeight);
			Color titleBack = m_ContentPanel.UseSystemTitleBarColor ? SystemColors.ActiveCaption : m_ContentPanel.TitleBackColor;
			using (LinearGradientBrush b = new LinearGradientBrush(title, m_ContentPanel.BackColor2, titleBack, LinearGradientMode.Horizontal))
			using (GraphicsPath path = XPButton.RoundRect(new Rectangle(0, 0, Width - 1, TitleHeight + 4), 3))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.FillPath(b, path);
				g.SmoothingMode = SmoothingMode.Default;
			}
			using (Font f = new Font(m_ContentPanel.Font, m_BoldTitle ? FontStyle.Bold : FontStyle.Regular))
				TextRenderer.DrawText(g, Text, f, new Rectangle(8, 0, Width - 32, TitleHeight), m_ContentPanel.TitleForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			DrawChevron(g, new Point(Width - 16, TitleHeight / 2), m_Collapsed, m_ContentPanel.TitleForeColor);
			if (Height > TitleHeight)
			{
				Rectangle body = new Rectangle(0, TitleHeight, Width - 1, Height - TitleHeight - 1);
				Color fill = m_ContentStyle.BackColor.A == 0 ? Color.FromArgb(214, 223, 247) : m_ContentStyle.BackColor;
				using (SolidBrush b = new SolidBrush(fill))
					g.FillRectangle(b, body);
				using (Pen p = new Pen(m_ContentStyle.BorderColor))
					g.DrawRectangle(p, body);
			}
			base.OnPaint(e);
		}

		private static void DrawChevron(Graphics g, Point c, bool down, Color color)
		{
			int d = down ? 1 : -1;
			using (Pen p = new Pen(color, 2))
			{
				g.DrawLines(p, new Point[] { new Point(c.X - 4, c.Y - 2 * d), new Point(c.X, c.Y + 2 * d), new Point(c.X + 4, c.Y - 2 * d) });
			}
		}

		/// <summary>Colours and font of the title bar of an <see cref="ExpandoView"/>.</summary>
		public class TitleStyle
		{
			private readonly Control m_Owner;
			private Font m_Font;
			private Color m_BackColor = Color.White;
			private Color m_BackColor2 = Color.White;
			private Color m_TitleBackColor = Color.FromArgb(199, 211, 247);
			private Color m_TitleForeColor = Color.FromArgb(33, 93, 198);
			private bool m_UseSystemTitleBarColor;

			internal TitleStyle(Control owner)
			{
				m_Owner = owner;
			}

			public Font Font { get { return m_Font ?? m_Owner.Font; } set { m_Font = value; m_Owner.Invalidate(); } }
			public Color BackColor { get { return m_BackColor; } set { m_BackColor = value; m_Owner.Invalidate(); } }
			public Color BackColor2 { get { return m_BackColor2; } set { m_BackColor2 = value; m_Owner.Invalidate(); } }
			public Color TitleBackColor { get { return m_TitleBackColor; } set { m_TitleBackColor = value; m_Owner.Invalidate(); } }
			public Color TitleForeColor { get { return m_TitleForeColor; } set { m_TitleForeColor = value; m_Owner.Invalidate(); } }
			public bool UseSystemTitleBarColor { get { return m_UseSystemTitleBarColor; } set { m_UseSystemTitleBarColor = value; m_Owner.Invalidate(); } }
		}

		/// <summary>Colours of the body of an <see cref="ExpandoView"/>.</summary>
		public class BodyStyle
		{
			private readonly Control m_Owner;
			private Color m_BackColor = Color.FromArgb(214, 223, 247);
			private Color m_BorderColor = Color.White;

			internal BodyStyle(Control owner)
			{
				m_Owner = owner;
			}

			public Color BackColor { get { return m_BackColor; } set { m_BackColor = value; m_Owner.Invalidate(); } }
			public Color BorderColor { get { return m_BorderColor; } set { m_BorderColor = value; m_Owner.Invalidate(); } }
		}
	}
}
