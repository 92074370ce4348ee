// Written for this build: the progress bar that frmProgress creates and that no file held.
namespace Spire.TransKing.Utils
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	/// <summary>
	/// A progress bar with a glossy green bar, drawn from the centre colour out to the border colour,
	/// and the percentage written over it with a light shadow.
	/// </summary>
	public class XPProgressBar : Control
	{
		private Color m_ColorBackGround = Color.White;
		private Color m_ColorBarBorder = Color.FromArgb(170, 240, 170);
		private Color m_ColorBarCenter = Color.FromArgb(10, 150, 10);
		private Color m_ColorText = Color.Black;
		private int m_Position;
		private int m_PositionMin;
		private int m_PositionMax = 100;
		private byte m_TextShadowAlpha = 150;

		public XPProgressBar()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public Color ColorBackGround { get { return m_ColorBackGround; } set { m_ColorBackGround = value; Invalidate(); } }
		public Color ColorBarBorder { get { return m_ColorBarBorder; } set { m_ColorBarBorder = value; Invalidate(); } }
		public Color ColorBarCenter { get { return m_ColorBarCenter; } set { m_ColorBarCenter = value; Invalidate(); } }
		public Color ColorText { get { return m_ColorText; } set { m_ColorText = value; Invalidate(); } }
		public byte TextShadowAlpha { get { return m_TextShadowAlpha; } set { m_TextShadowAlpha = value; Invalidate(); } }

		public int PositionMin { get { return m_PositionMin; } set { m_PositionMin = value; Position = m_Position; } }
		public int PositionMax { get { return m_PositionMax; } set { m_PositionMax = value; Position = m_Position; } }

		/// <summary>The current value, kept between PositionMin and PositionMax.</summary>
		public int Position
		{
			get { return m_Position; }
			set
			{
				m_Position = Math.Max(m_PositionMin, Math.Min(m_PositionMax, value));
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
			using (SolidBrush b = new SolidBrush(m_ColorBackGround))
				g.FillRectangle(b, r);
			int range = Math.Max(1, m_PositionMax - m_PositionMin);
			int w = (int)((long)(Width - 4) * (m_Position - m_PositionMin) / range);
			if (w > 0)
			{
				Rectangle bar = new Rectangle(2, 2, w, Height - 4);
				using (LinearGradientBrush b = new LinearGradientBrush(bar, m_ColorBarBorder, m_ColorBarBorder, LinearGradientMode.Vertical))
				{
					ColorBlend blend = new ColorBlend();
					blend.Colors = new Color[] { m_ColorBarBorder, m_ColorBarCenter, m_ColorBarBorder };
					blend.Positions = new float[] { 0f, 0.5f, 1f };
					b.InterpolationColors = blend;
					g.FillRectangle(b, bar);
				}
			}
			using (Pen p = new Pen(SystemColors.ControlDark))
				g.DrawRectangle(p, r);
			string text = (100 * (m_Position - m_PositionMin) / range) + "%";
			Rectangle tr = new Rectangle(0, 0, Width, Height);
			TextRenderer.DrawText(g, text, Font, new Rectangle(1, 1, Width, Height), Color.FromArgb(m_TextShadowAlpha, Color.White), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			TextRenderer.DrawText(g, text, Font, tr, m_ColorText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}
}
