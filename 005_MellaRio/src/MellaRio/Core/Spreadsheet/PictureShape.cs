/*
 * Manages a picture shape whose image lives in the drawing store reached through
 * GetContext().DrawingStoreRef().aqls(). The image is referenced by a 1-based index kept in
 * property 16644, where 0 means no image. Property 262 holds the bit field read by Flags2, and
 * property 49413 holds a link. LoadImage tries the embedded bytes first, then the link as an http
 * URL, then the link as a file path.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;

namespace MellaRio.Core.Spreadsheet
{
	internal class PictureShape : ChartShape
	{
		/// <summary>
		/// The value is 1 until RenderOrder(byte) replaces it.
		/// </summary>
		byte m_renderOrder = 1;

		internal PictureShape( ShapeCollection collection )
			: base( collection , ElementKind4.Pic , collection )
		{
		}

		internal void CopyFrom( PictureShape source , CopyOptions options )
		{
			bool samePalette = object.ReferenceEquals( source.GetSourcePalette() , GetSourcePalette() );
			if( source.OwningWorkbook != null )
			{
				// A new ChangeHost receives the source's three fields, so the two shapes do not
				// share one instance.
				OwningWorkbook = new ChangeHost();
				OwningWorkbook.ankj = source.OwningWorkbook.ankj;
				OwningWorkbook.ankk = source.OwningWorkbook.ankk;
				OwningWorkbook.ankl = source.OwningWorkbook.ankl;
			}
			SetPageName( source.GetPageName() );
			GetProperties().awxd( source.GetProperties() );
			if( source.GetTextFormat() != null )
			{
				GetTextFormat().wbg( source.GetTextFormat() );
			}
			// When the palettes differ and options.abzp is off, the copied way value is cleared.
			if( !samePalette && !options.abzp )
			{
				GetTextFormat().way = null;
			}
			if( source.CurrentItem() != null )
			{
				// The source item goes to aoml with its index and the palette flag, and the result
				// becomes this picture's item index.
				ItemIndex( GetContext().DrawingStoreRef()
					.aqls().aoml( source.CurrentItem() , source.ItemIndex() , samePalette ) );
			}
		}

		public void SetPosition( int column , int row )
		{
			// Out-of-range input is ignored: column must be 0 to 65535 and row 0 to 255. Both
			// placement offsets are 0.
			if( column > 65535 || column < 0 || row > 255 || row < 0 )
			{
				return;
			}
			ApplyScaledPlacement( column , 0 , row , 0 );
		}

		public void SetSize( int width , int height )
		{
			AnchorKind2 previousMode = Mode();
			// The mode is set to Intersect only while the size values are written, and the earlier
			// mode is restored at the end.
			ApplyMode( AnchorKind2.Intersect );
			GetProperties().awxj().fqs( 0 );
			GetProperties().awxj().fqy( width );
			int a = GetProperties().awxj().frb();
			// fsg gets height + 1 and the current frb value, and its two results are written back
			// through frb and frd.
			int[] b = fsg( height + 1 , 0 , a );
			GetProperties().awxj().frb( b[0] );
			GetProperties().awxj().frd( b[1] );
			ApplyMode( previousMode );
		}

		internal ShapeItem2 CurrentItem()
		{
			// The stored index is 1-based, so 1 maps to store entry 0; an index of 0 or less
			// yields null.
			if( ItemIndex() >= 1 )
				return this.GetContext().DrawingStoreRef().aqls().aoml( this.ItemIndex() - 1 );
			return null;
		}

		internal spr2818 CurrentItemInfo()
		{
			// This needs an image; with no item, CurrentItem is null and the call throws
			// NullReferenceException.
			return CurrentItem().aqmm();
		}

		public int ItemLeft
		{
			get
			{
				return this.CurrentItem().aqmr();
			}
		}

		public int ItemTop
		{
			get
			{
				return this.CurrentItem().aqmq();
			}
		}

		internal int ItemIndex()
		{
			// A missing property reads as 0, meaning no image.
			return this.GetProperties().awxe().bant( 16644 , 0 );
		}

		internal void ItemIndex( int index )
		{
			this.GetProperties().awxe().banp( 16644 , AccessFlags2.Simple , index );
		}

		public Color FillColor
		{
			get { return this.Margins.adgz(); }
			set { this.Margins.adgu( value ); }
		}

		public double LineWeight
		{
			get { return this.Margins.adhf(); }
			set { this.Margins.adhg( value ); }
		}

		public byte[] ImageData2()
		{
			if( ItemIndex() > 0 )
			{
				ShapeItem2 item = CurrentItem();
				return item.aqmg();
			}
			return null;
		}

		public void ImageData3( byte[] data )
		{
			// The stored index is reset to 0 and the old entry is detached before any new image is
			// added.
			if( ItemIndex() != -1 )
			{
				int index = ItemIndex();
				ItemIndex( 0 );
				GetContext().DetachShapeAt( index );
			}
			// Null data leaves the picture with no image.
			if( data == null )
			{
				return;
			}
			MemoryStream stream = new MemoryStream( data );
			// One is added to the store's 0-based position to keep the 1-based convention.
			ItemIndex( this.GetContext().DrawingStoreRef().aqls().aoml( stream ) + 1 );
		}

		public string ImageLink
		{
			get
			{
				// Mask 10 tests bits 2 and 8; the link is returned when either bit is set.
				if( ( Flags2() & 10 ) != 0 )
					return GetProperties().awxe().banr( 49413 );
				return null;
			}
			set
			{
				GetProperties().awxe().banp( 49413 , AccessFlags2.Complex , value );
				// The value 14 sets bits 2, 4 and 8 and clears bit 1, so HasBorder, IsHidden and
				// HasShadow then report true.
				Flags( 14 );
				// If an embedded image was recorded, aqmp runs on it and property 16644 is
				// removed, so the link takes the place of the embedded data.
				if( GetProperties().awxe().bano( 16644 ) != null )
				{
					CurrentItem().aqmp();
					GetProperties().awxe().banq( 16644 );
				}
			}
		}

		internal int Flags2()
		{
			return this.GetProperties().awxe().bant( 262 , 0 );
		}

		internal void Flags( int value )
		{
			this.GetProperties().awxe().banp( 262 , AccessFlags2.Simple , value );
		}

		internal bool HasBorder()
		{
			return ( this.Flags2() & 2 ) != 0;
		}

		internal bool HasShadow()
		{
			return ( this.Flags2() & 8 ) != 0;
		}

		internal bool IsHidden()
		{
			return ( this.Flags2() & 4 ) != 0;
		}

		internal bool IsVisible4()
		{
			return ( this.Flags2() & 1 ) != 0;
		}

		internal bool HasNoFlags()
		{
			return this.Flags2() == 0;
		}

		internal Image LoadImage
		{
			get
			{
				// Embedded bytes take priority; an empty array yields null.
				if( ImageData2() != null )
				{
					MemoryStream aStream = new MemoryStream( ImageData2() );
					if( aStream.Length != 0 )
						return Image.FromStream( aStream );
					return null;
				}
				// Without bit 8 the link is never consulted.
				if( !HasShadow() )
				{
					return null;
				}
				string linkString = this.ImageLink;
				// A link containing "http:" is downloaded with WebClient, and any exception yields
				// null; other links are treated as file paths.
				if( linkString.IndexOf( "http:" ) >= 0 )
				{
					try
					{
						Stream stream = null;
						Image img = null;
						stream = new WebClient().OpenRead( linkString );
						if( stream != null )
							img = Image.FromStream( stream );
						return img;
					}
					catch
					{
						return null;
					}
				}
				if( File.Exists( linkString ) )
				{
					return Image.FromFile( linkString );
				}
				return null;
			}
		}

		internal byte RenderOrder()
		{
			return ( this.m_renderOrder );
		}

		internal void RenderOrder( byte value )
		{
			this.m_renderOrder = value;
		}

		public System.Drawing.Imaging.ImageFormat ImageFormat
		{
			get
			{
				ShapeItem2 item = CurrentItem();
				// Bmp is reported when there is no item or no item info.
				if( item == null || item.aqmm() == null || item.aqmm().adjc() == null )
					return System.Drawing.Imaging.ImageFormat.Bmp;
				return item.aqmf();
			}
		}

		public double ItemLeftPoints()
		{
			return this.fwu( this.ItemLeft );
		}

		public double ItemTopPoints()
		{
			return this.fwu( this.ItemTop );
		}

		public double ItemLeftInches
		{
			get
			{
				return this.ftk( this.ItemLeft );
			}
		}

		public double ItemTopInches
		{
			get
			{
				return this.ftk( this.ItemTop );
			}
		}
	}
}
