/*
 * Holds one outline's color, line-style object, kind and optional brush source (mqt), and turns
 * them into a GDI+ Pen to stroke lines, rectangles or paths through the owner's `ᝀ()` target.
 * Before drawing or cloning, `ᜅ` fills in a default color once, picked from the `sprⱻ` value and a
 * level read from the owner. The color and width count only while the kind is not `sprᴰ.ᜁ`. When
 * the kind is `sprᴰ.ᜃ`, the pen is built from a brush made by `mqt` instead of a plain color.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Spire.Presentation.Collections;

namespace Spire.Presentation
{
	internal class spr᫁ : ICloneable, sprᩈ
	{
		#region Fields & Constants

		private awq mqm;
		private sprⱻ mqn;
		private Color mqo;
		private sprឝ mqp;
		private sprᴰ mqq;
		private bool mqr;
		private clt mqt;
		/// <summary>
		/// While false, `ᜅ` derives nothing and `ᜀ(Color)` only applies a color when the kind is
		/// `sprᴰ.ᜁ`.
		/// </summary>
		private bool mqs = true;
		/// <summary>
		/// Cleared once `ᜅ` has derived the default, so the derivation runs at most once per
		/// instance.
		/// </summary>
		private bool mqu = true;

		#endregion

		internal spr᫁( awq A_0, sprⱻ A_1 )
		{
			mqq = sprᴰ.ᜁ;
			mqm = A_0;
			mqn = A_1;
			mqo = Color.Empty;
			mqp = new sprឝ();
			mqr = false;
		}

		internal awq ᜋ()
		{
			return mqm;
		}

		/// <summary>
		/// The stored color is hidden while the kind is `sprᴰ.ᜁ`, so callers see `Color.Empty` even
		/// if `mqo` is set.
		/// </summary>
		public Color ᜎ()
		{
			Color color = Color.Empty;

			if ( mqq != sprᴰ.ᜁ )
				color = mqo;

			return color;
		}

		Color sprᩈ.ᜀ()
		{
			return this.ᜎ();
		}

		public void ᜁ( Color A_0 )
		{
			mqo = A_0;
		}

		void sprᩈ.ᜀ( Color A_0 )
		{
			this.ᜁ( A_0 );
		}

		public sprឝ ᜊ()
		{
			return mqp;
		}

		public void ᜀ( sprឝ A_0 )
		{
			mqp = A_0;
		}

		public o ᜇ()
		{
			return mqp;
		}

		o sprᩈ.ᜁ()
		{
			return this.ᜇ();
		}

		public bool ᜂ()
		{
			bool result = false;

			if ( mqq != sprᴰ.ᜁ )
				result = true;

			return result;
		}

		/// <summary>
		/// Inactive outlines get width 0; active ones are converted through `wd.ᜃ` and raised to at
		/// least 1, so a converted 0 becomes 1.
		/// </summary>
		internal int ᜁ()
		{
			int fillOpacity = 0;
			
			if ( ᜂ() )
			{
				fillOpacity = wd.ᜃ( mqp.ᜉ() );
				if ( fillOpacity < 1 )
					fillOpacity = 1;
			}
			
			return fillOpacity;
		}

		public sprᴰ ᜃ()
		{
			return mqq;
		}
		sprᴰ sprᩈ.ᜂ()
		{
			return this.ᜃ(); 
		}

		/// <summary>
		/// Any kind other than `sprᴰ.ᜃ` drops `mqt`, so the brush source only survives while the
		/// kind is `ᜃ`.
		/// </summary>
		public void ᜀ( sprᴰ A_0 )
		{
			if ( A_0 != sprᴰ.ᜃ )
			{
				mqt = null;
			}
			mqq = A_0; 
		}

		internal clt ᜄ()
		{
			return mqt;
		}

		internal void ᜀ( clt A_0 )
		{
			mqt = A_0;
		}

		/// <summary>
		/// Reading this has a side effect: if `mqt` is missing, it creates one and switches the
		/// kind to `ᜃ`.
		/// </summary>
		public sprᶔ ᜌ()
		{
			if ( mqt == null )
			{
				mqt = new clt();
				ᜀ( sprᴰ.ᜃ );
			}

			return mqt;
		}
		sprᶔ sprᩈ.ᜃ()
		{
			return this.ᜌ();
		}

		/// <summary>
		/// Two inactive outlines compare equal whatever their other fields hold; active ones
		/// compare kind, then either `mqt` or color plus line style.
		/// </summary>
		public bool ᜀ( spr᫁ A_0 )
		{
			if ( ᜂ() != A_0.ᜂ() )
				return false;
			if ( !ᜂ() || !A_0.ᜂ() )
				return true;
			if ( ᜃ() != A_0.ᜃ() )
				return false;

			if ( ᜃ() == sprᴰ.ᜃ )
				return ᜄ().ᜀ( A_0.ᜄ() );

			Color color = ᜎ();
			if ( !color.Equals( A_0.ᜎ() ) )
				return false;

			return mqp.ᜀ( A_0.ᜊ() );
		}

		internal bool ᜉ()
		{
			return mqr;
		}

		internal void ᜀ( bool A_0 )
		{
			mqr = A_0;
		}
		
		public bool ᜆ()
		{
			return mqs;
		}

		bool sprᩈ.ᜄ()
		{
			return this.ᜆ();
		}

		public void ᜁ( bool A_0 )
		{
			mqs = A_0;
		}

		void sprᩈ.ᜀ( bool A_0 )
		{
			this.ᜁ( A_0 );
		}

		/// <summary>
		/// Applies a color only while overriding is allowed or the kind is `sprᴰ.ᜁ`; otherwise the
		/// call is ignored.
		/// </summary>
		internal void ᜀ( Color A_0 )
		{
			if ( mqs || mqq == sprᴰ.ᜁ )
			{
				ᜁ( A_0 );
			}
		}

		/// <summary>
		/// An early return leaves `mqu` set, so if `mqs` later becomes true the derivation still
		/// runs on the next draw or clone.
		/// </summary>
		internal void ᜅ()
		{
			if ( !mqu )
				return;
			if ( !mqs )
				return;

			sprⱻ tn = mqn;
			switch ( tn )
			{
				case sprⱻ.ᜀ:
				case sprⱻ.ᜂ:
				case sprⱻ.ᜄ:
				case sprⱻ.ᜅ:
				case sprⱻ.ᜍ:
					mqo = mqm.ᜩ().ᜀ().ᜂ( TextLineFormatCollection.b( "", 7 ) );
					mqo = mqm.ᜩ().ᜀ().ᜀ( mqo, 0.75 );
					// Forces alpha to 255 while keeping the scaled RGB.
					mqo = Color.FromArgb( 255, mqo );
					break;
				case sprⱻ.ᜁ:
				case sprⱻ.ᜊ:
				case sprⱻ.ᜋ:
				case sprⱻ.ᜌ:
				case sprⱻ.ᜎ:
				case sprⱻ.ᜏ:
					mqo = Color.Empty;
					break;
				case sprⱻ.ᜆ:
					mqo = Color.Empty;
					break;
				case sprⱻ.ᜃ:
					{
						int level = mqm.__n9ba8e90e2376b82eff7294a5();
						mqo = mqm.ᜩ().ᜀ().ᜂ( TextLineFormatCollection.b( "", 7 ) );
						// Level picks the factor: 41 uses 0.9, 40 or below uses 0.5.
						if ( level > 40 )
							mqo = mqm.ᜩ().ᜀ().ᜀ( mqo, 0.9 );
						else
							mqo = mqm.ᜩ().ᜀ().ᜀ( mqo, 0.5 );
						mqo = Color.FromArgb( 255, mqo );
					}
					break;
				// These kinds keep whatever color is already stored.
				case sprⱻ.ᜇ:
				case sprⱻ.ᜈ:
				case sprⱻ.ᜉ:
					break;
				case sprⱻ.ᜐ:
				case sprⱻ.ᜑ:
					{
						int level = mqm.__n9ba8e90e2376b82eff7294a5();
						// Levels up to 16 or 33–34 take the base color unscaled; 35–40 append
						// `level - 34` to the key, so level 37 appends "3", then scale by 0.25;
						// all other levels get no color.
						if ( level <= 16 || ( level > 32 && level <= 34 ) )
						{
							mqo = mqm.ᜩ().ᜀ().ᜂ( TextLineFormatCollection.b( "", 7 ) );
							mqo = Color.FromArgb( 255, mqo );
						}
						else if ( level > 34 && level <= 40 )
						{
							int num = level - 34;
							mqo = mqm.ᜩ().ᜀ().ᜂ( TextLineFormatCollection.b( "", 7 ) + num.ToString() );
							mqo = mqm.ᜩ().ᜀ().ᜁ( mqo, 0.25 );
							mqo = Color.FromArgb( 255, mqo );
						}
						else
						{
							mqo = Color.Empty;
						}
					}
					break;
				case sprⱻ.ᜠ:
				case sprⱻ.ᜡ:
				case sprⱻ.ᜢ:
				case sprⱻ.ᜣ:
				case sprⱻ.ᜤ:
				case sprⱻ.ᜥ:
					mqo = mqm.ᜩ().ᜀ().ᜂ( TextLineFormatCollection.b( "", 7 ) );
					mqo = Color.FromArgb( 255, mqo );
					break;
				default:
					break;
			}
			mqu = false;
		}

		#region ICloneable Members

		/// <summary>
		/// `ᜅ` runs first so the copy receives the derived default; the line style is cloned, but
		/// the same `mqt` object is assigned, so both instances share it.
		/// </summary>
		public object Clone()
		{
			spr᫁ obj = new spr᫁( mqm, mqn );
			ᜅ();
			obj.ᜁ( ᜎ() );
			obj.ᜁ( ᜆ() );
			obj.ᜀ( (sprឝ)ᜊ().Clone() );
			obj.ᜀ( ᜃ() );
			obj.ᜀ( mqt );
			return obj;
		}

		#endregion

		#region ?

		internal void ᜀ( float A_0, float A_1, float A_2, float A_3 )
		{
			ᜀ( new PointF( A_0, A_1 ), new PointF( A_2, A_3 ) );
		}
		internal void ᜀ( Point A_0, Point A_1 )
		{
			ᜀ( new PointF( (float)A_0.X, (float)A_0.Y ), new PointF( (float)A_1.X, (float)A_1.Y ) );
		}
		internal void ᜀ( PointF A_0, PointF A_1 )
		{
			GraphicsPath path = new GraphicsPath();
			path.AddLine( A_0, A_1 );
			ᜀ( path );
		}

		internal void ᜀ( Rectangle A_0 )
		{
			RectangleF rect = new RectangleF( (float)A_0.X, (float)A_0.Y, (float)A_0.Width, (float)A_0.Height );
			ᜀ( rect );
		}
		internal void ᜀ( RectangleF A_0 )
		{
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle( A_0 );
			ᜀ( path );
		}

		/// <summary>
		/// Does nothing when `ᜍ` reports the outline invisible; the owner gets a copy of the path,
		/// and the pen is disposed here after use.
		/// </summary>
		internal void ᜀ( GraphicsPath A_0 )
		{
			ᜅ();
			if ( !ᜍ() )
				return;
			GraphicsPath pathCopy = (GraphicsPath)A_0.Clone();
			Pen pen = ᜁ( A_0 );
			mqm.ᝀ().ᜀ( pen, pathCopy );
			pen.Dispose();
		}

		/// <summary>
		/// For the `ᜃ` kind, a brush is built from `mqt` for this path and wrapped in a new pen of
		/// the same width, with the same dash and cap setup.
		/// </summary>
		internal Pen ᜁ( GraphicsPath A_0 )
		{
			Pen pen = null;
			ᜅ();
			if ( !ᜍ() )
				return new Pen( Color.Empty );

			pen = ᜀ();
			sprᴰ fillType = ᜃ();
			if ( fillType != sprᴰ.ᜃ )
				return pen;
			if ( ᜌ() == null )
				return pen;

			System.Drawing.Brush brush = ᜄ().ᜀ( A_0, pen, false, 1.0f );
			Pen outline = new Pen( brush, (float)ᜁ() );
			ᜀ( outline );
			return outline;
		}

		private Pen ᜀ()
		{
			if ( !ᜍ() )
				return new Pen( Color.Empty );
			Pen pen = new Pen( ᜎ(), (float)ᜁ() );
			ᜀ( pen );
			return pen;
		}

		/// <summary>
		/// In GDI+, dash lengths are multiples of pen width, so {4, 3} on a 2-unit pen draws 8-unit
		/// dashes with 6-unit gaps.
		/// </summary>
		private void ᜀ( Pen A_0 )
		{
			sprឝ tq = ᜊ();

			A_0.DashCap = System.Drawing.Drawing2D.DashCap.Round;

			switch ( tq.ᜂ() )
			{
				case cfv.ᜀ:
					A_0.DashStyle = DashStyle.Custom;
					A_0.DashPattern = new float[] { 4, 3 };
					break;
				case cfv.ᜁ:
					A_0.DashStyle = DashStyle.Custom;
					A_0.DashPattern = new float[] { 4, 3, 1, 3 };
					break;
				case cfv.ᜂ:
					A_0.DashStyle = DashStyle.Custom;
					A_0.DashPattern = new float[] { 8, 3 };
					break;
				case cfv.ᜃ:
					A_0.DashStyle = DashStyle.Custom;
					A_0.DashPattern = new float[] { 8, 3, 1, 3 };
					break;
				case cfv.ᜄ:
					A_0.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
					A_0.DashPattern = (new float[] { 8f, 3f, 1f, 3f, 1f, 3f });
					break;
				case cfv.ᜅ:
					A_0.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					A_0.DashCap = System.Drawing.Drawing2D.DashCap.Round;
					break;
				case cfv.ᜆ:
					A_0.DashStyle = DashStyle.Solid;
					break;
				case cfv.ᜇ:
					A_0.DashStyle = DashStyle.Custom;
					A_0.DashPattern = (new float[] { 3f, 1f });
					break;
			}

			// Compound entries are pairs of band edges across the width; {0, 0.2, 0.4, 1} draws
			// two strokes, one on 0–20% and one on 40–100%, with a gap between.
			switch ( tq.ᜀ() )
			{
				case bdr.ᜂ:
					A_0.CompoundArray = new float[] { 0, 0.2f, 0.4f, 1f };
					break;
				case bdr.ᜁ:
					A_0.CompoundArray = new float[] { 0, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
					break;
				case bdr.ᜃ:
					A_0.CompoundArray = new float[] { 0, 0.6f, 0.8f, 1.0f };
					break;
				case bdr.ᜄ:
					A_0.CompoundArray = new float[] { 0, 0.33333334f, 0.6666667f, 1.0f };
					break;
				default:
					break;
			}
			ᜀ( A_0, tq );
		}

		/// <summary>
		/// `cfw.ᜀ` means no cap; the start end uses `ᜄ`/`ᜈ`/`ᜅ`, the finish end uses `ᜆ`/`ᜃ`/`ᜋ`.
		/// </summary>
		private void ᜀ( Pen A_0, sprឝ A_1 )
		{
			if ( A_1.ᜄ() != cfw.ᜀ )
			{
				ᜀ( A_0, A_1.ᜄ(), A_1.ᜈ(), A_1.ᜅ(), true );
			}
			if ( A_1.ᜆ() != cfw.ᜀ )
			{
				ᜀ( A_0, A_1.ᜆ(), A_1.ᜃ(), A_1.ᜋ(), false );
			}
		}

		/// <summary>
		/// Both cap sizes map `ᜀ` to 2, `ᜁ` to 3 and anything else to 5; `A_4` selects the start
		/// cap when true and the end cap when false.
		/// </summary>
		private void ᜀ( Pen A_0, cfw A_1, brr A_2, adh A_3, bool A_4 )
		{
			float width = 0, height = 0;
			switch ( A_2 )
			{
				case brr.ᜀ:
					width = 2f;
					break;
				case brr.ᜁ:
					width = 3f;
					break;
				default:
					width = 5f;
					break;
			}

			switch ( A_3 )
			{
				case adh.ᜀ:
					height = 2.0f;
					break;
				case adh.ᜁ:
					height = 3.0f;
					break;
				default:
					height = 5.0f;
					break;
			}

			if ( A_4 )
			{
				if ( A_1 == cfw.ᜅ )
				{
					GraphicsPath path = new GraphicsPath();
					// Two strokes meeting at the origin form an open arrowhead; width 3 with
					// height 2 gives the points (1.5, -2) and (-1.5, -2).
					path.AddLine( new PointF( width / 2f, -height ), new PointF( 0, 0 ) );
					path.AddLine( new PointF( -width / 2f, -height ), new PointF( 0, 0 ) );
					CustomLineCap cap = new CustomLineCap( null, path );
					cap.BaseCap = LineCap.Flat;
					cap.StrokeJoin = LineJoin.Round;
					cap.SetStrokeCaps( LineCap.Round, LineCap.Round );
					A_0.CustomStartCap = cap;
				}
				else if ( A_1 == cfw.ᜃ )
				{
					A_0.StartCap = LineCap.DiamondAnchor;
				}
				else if ( A_1 == cfw.ᜄ )
				{
					A_0.StartCap = LineCap.RoundAnchor;
				}
				else if ( A_1 == cfw.ᜁ || A_1 == cfw.ᜂ )
				{
					AdjustableArrowCap cap2 = new AdjustableArrowCap( width, height );
					if ( A_1 == cfw.ᜂ )
					{
						// Insets the arrow's base to give the second arrow style its notched look.
						cap2.MiddleInset = 0.9f;
					}
					A_0.CustomStartCap = cap2;
				}
			}
			else
			{
				if ( A_1 == cfw.ᜅ )
				{
					GraphicsPath path2 = new GraphicsPath();
					path2.AddLine( new PointF( width / 2f, -height ), new PointF( 0, 0 ) );
					path2.AddLine( new PointF( -width / 2f, -height ), new PointF( 0, 0 ) );
					CustomLineCap cap = new CustomLineCap( null, path2 );
					cap.BaseCap = LineCap.Flat;
					cap.StrokeJoin = LineJoin.Round;
					cap.SetStrokeCaps( LineCap.Round, LineCap.Round );
					A_0.CustomEndCap = cap;
				}
				else if ( A_1 == cfw.ᜃ )
				{
					A_0.EndCap = LineCap.DiamondAnchor;
				}
				else if ( A_1 == cfw.ᜄ )
				{
					A_0.EndCap = LineCap.RoundAnchor;
				}
				else if ( A_1 == cfw.ᜁ || A_1 == cfw.ᜂ )
				{
					AdjustableArrowCap cap2 = new AdjustableArrowCap( width, height );
					if ( A_1 == cfw.ᜂ )
					{
						cap2.MiddleInset = 0.9f;
					}
					A_0.CustomEndCap = cap2;
				}
			}
		}

		/// <summary>
		/// Visible only when active, with a non-empty, non-transparent color and a positive width.
		/// </summary>
		internal bool ᜍ()
		{
			Color color = ᜎ();
			if ( color.IsEmpty )
				return false;
			if ( ᜂ() == false )
				return false;
			if ( ᜁ() <= 0 )
				return false;
			Color color2 = ᜎ();
			if ( color2.A == 0 )
				return false;

			return true;
		}

		#endregion

	}
}
