/*
 * Exposes the settings of a wrapped FillFormat2, where each setting's meaning depends on the fill
 * kind returned by bbef(). Each property sends its work to the sub-object for that kind: bbem()
 * for Normal, bben() for Pattern, bbel() for PictureTexture and bbek() for Gradient. The ImageData
 * setter and ApplyGradient switch the kind with bbeg before writing, as do the ForeColor setter
 * (only from Parent or None) and the IsFillVisible setter. Other setters do nothing when the kind
 * does not match.
 */
using System;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
	internal class FillFormat3
	{
		private FillFormat2 m_fill;

		internal FillFormat3( FillFormat2 fill )
		{
			m_fill = fill;
		}

		public Color ForeColor
		{
			get
			{
				// White is returned for kinds with no fore color (Gradient, PictureTexture, None,
				// Parent), and also in place of any color that ColorUtil.afyy flags.
				Color color = Color.White;
				if( m_fill.bbef() == CellTypeKind.Normal )
				{
					color = m_fill.bbem().auhe();
				}
				else if( m_fill.bbef() == CellTypeKind.Pattern )
				{
					color = m_fill.bben().abbe();
				}
				if( ColorUtil.afyy( color ) )
				{
					color = Color.White;
				}
				return color;
			}
			set
			{
				if( m_fill.bbef() == CellTypeKind.Normal )
				{
					m_fill.bbem().auhf( value );
				}
				else if( m_fill.bbef() == CellTypeKind.Pattern )
				{
					m_fill.bben().abbh( value );
				}
				else if( m_fill.bbef() == CellTypeKind.Parent ||
					m_fill.bbef() == CellTypeKind.None )
				{
					// A Parent or None fill becomes a solid Normal fill of the given color;
					// Gradient and PictureTexture fills ignore the value.
					m_fill.bbeg( CellTypeKind.Normal );
					m_fill.bbem().auhf( value );
				}
			}
		}

		public double Transparency
		{
			get
			{
				// The result is rounded to two decimals, so an Opacity of 0.7 gives 0.3 rather
				// than 0.30000000000000004.
				return System.Math.Round( 1.0 - this.Opacity , 2 );
			}
			set
			{
				// Setting 0.25 gives an Opacity of 0.75, which the Opacity setter writes back as 1
				// - 0.75 = 0.25, so the sub-objects store the transparency itself.
				this.Opacity = 1.0 - value;
			}
		}

		internal double Opacity
		{
			get
			{
				// Gradient, None and Parent fills store no value and report fully opaque.
				double result = 1;
				switch( m_fill.bbef() )
				{
					case CellTypeKind.Normal:
						result = 1 - m_fill.bbem().auhf();
						break;

					case CellTypeKind.PictureTexture:
						result = 1 - m_fill.bbel().aght();
						break;

					case CellTypeKind.Pattern:
						result = 1 - m_fill.bben().abbh();
						break;
				}
				return result;
			}
			set
			{
				// For any other kind the value is dropped.
				switch( m_fill.bbef() )
				{
					case CellTypeKind.Normal:
						m_fill.bbem().auhf( 1 - value );
						break;

					case CellTypeKind.PictureTexture:
						m_fill.bbel().aghj( 1 - value );
						break;

					case CellTypeKind.Pattern:
						m_fill.bben().abbe( 1 - value );
						break;
				}
			}
		}

		public Color BackColor
		{
			get
			{
				Color color = Color.White;
				if( this.m_fill.bbef() == CellTypeKind.Pattern )
				{
					color = this.m_fill.bben().abbf();
				}
				if( ColorUtil.afyy( color ) )
				{
					color = Color.White;
				}
				return color;
			}
			set
			{
				// Only Pattern fills have a back color; for other kinds the value is ignored.
				if( this.m_fill.bbef() != CellTypeKind.Pattern )
					return;

				this.m_fill.bben().abbe( value );
			}
		}

		public byte[] ImageData
		{
			get
			{
				byte[] res = null;
				if( this.m_fill.bbef() == CellTypeKind.PictureTexture )
				{
					res = this.m_fill.bbel().aghm();
				}
				return res;
			}
			set
			{
				// Setting image data replaces whatever fill kind was there before.
				this.m_fill.bbeg( CellTypeKind.PictureTexture );
				this.m_fill.bbel().aghj( value );
			}
		}

		internal string ImageLink
		{
			get
			{
				if( this.m_fill.bbef() == CellTypeKind.PictureTexture )
				{
					return this.m_fill.bbel().aghe;
				}
				else
					return "";
			}
			set
			{
				if( this.m_fill.bbef() == CellTypeKind.PictureTexture )
				{
					this.m_fill.bbel().aghe = value;
				}
			}
		}

		internal spr13611 PatternStyle
		{
			get
			{
				if( this.m_fill.bbef() == CellTypeKind.PictureTexture )
				{
					return this.m_fill.bbel().aghf;
				}
				else
					return default( spr13611 );
			}
			set
			{
				if( this.m_fill.bbef() == CellTypeKind.PictureTexture )
				{
					this.m_fill.bbel().aghf = value;
				}
			}
		}

		public void ApplyGradient( Color color, double value, FillStyle style, int index )
		{
			// The kind is switched first so that bbek() returns the gradient data that tup then
			// writes.
			this.m_fill.bbeg( CellTypeKind.Gradient );
			this.m_fill.bbek().tup( color , value , style , index );
		}

		public ElementStyle ColorTransform
		{
			get
			{
				if( this.m_fill.bbef() == CellTypeKind.PictureTexture )
					return this.m_fill.bbel().aghl();

				return ElementStyle.Default;
			}
		}

		public bool IsFillVisible
		{
			get
			{
				bool visible = true;
				// This check only affects the result for kinds not named in the switch below, such
				// as Parent, which reports invisible on a picture shape.
				if( this.m_fill.bbei() is ChartShape && ( (ChartShape)this.m_fill.bbei() ).Dock() == ElementKind4.Pic )
					visible = false;
				switch( this.m_fill.bbef() )
				{
					case CellTypeKind.None:
						return false;

					case CellTypeKind.Normal:
					case CellTypeKind.Gradient:
					case CellTypeKind.PictureTexture:
					case CellTypeKind.Pattern:
						return true;
				}
				return visible;
			}
			set
			{
				if( value )
				{
					// Turning visibility on only changes a None fill to Parent, so an existing
					// fill kind is kept.
					if( this.m_fill.bbef() == CellTypeKind.None )
						this.m_fill.bbeg( CellTypeKind.Parent );
				}
				else
				{
					this.m_fill.bbeg( CellTypeKind.None );
				}
			}
		}
	}
}
