/*
 * Holds a picture anchored to one worksheet cell, together with offsets and percent scale factors
 * exposed through ICellPicture. The picture is kept either as a decoded Image or as encoded bytes
 * with a format. The Image constructor converts the pixel size to screen DPI through ScaleToDpi
 * and can grow the anchor row and column to fit. The byte constructor leaves the sizes at zero,
 * and the Image property decodes the bytes on first read. ScaledWidth and ScaledHeight combine the
 * stored size with the scale factors.
 */
using System;
using System.Drawing;

namespace Spire.Spreadsheet.Forms
{
	internal class CellPicture:CellObjectBase,ICellPicture
	{
		/// <summary>
		/// ICellPicture.Worksheet returns _sheet, while the row and column sizing uses the base's
		/// _worksheet.
		/// </summary>
		private Worksheet2 _sheet;  
		private int _pictureRow;
		private int _pictureColumn;
		private int _horizontalOffset;
		private int _verticalOffset;
		/// <summary>
		/// _hsclae and _vsclae are percentages, where 100 means unscaled.
		/// </summary>
		private int _hsclae;
		private int _vsclae;
		internal bool KeepAspect;
		internal System.Drawing.Imaging.ImageFormat Format;
		internal System.Drawing.Image Picture;
		/// <summary>
		/// When ImageBytes is set, Image decodes from it and the scaled size ignores the scale
		/// factors.
		/// </summary>
		internal byte[] ImageBytes;
		/// <summary>
		/// Holds the DPI-converted size; the byte constructor never sets these, so they keep the
		/// default 0 there.
		/// </summary>
		internal int OriginalWidth;
		internal int OriginalHeight;

		internal CellPicture(Worksheet2 workSheet,int row,int col,System.Drawing.Image aImage, bool dymicRow) : base(workSheet, row, col)
		{
			_sheet = workSheet;
			_pictureRow = row;
			_pictureColumn = col;
			_horizontalOffset = 0;
			_verticalOffset = 0;
			_hsclae = 100;
			_vsclae = 100;
			KeepAspect = dymicRow;
			
			this.Picture = aImage;
			if(aImage != null)
			{
				Format = aImage.RawFormat;
				
				ScaleToDpi(aImage, out OriginalWidth, out OriginalHeight);
			}

			// dymicRow serves both as KeepAspect and as the switch for resizing the anchor row and
			// column; when it is false, the layout is untouched.
			if(!dymicRow)
			{
				return;
			}

			// With no image, the anchor row and column are reset to the sheet defaults instead.
			if(aImage == null)
			{
				_worksheet.Rows[Row].Height = _worksheet.DefaultRowHeight;
				_worksheet.Columns[Column].Width = _worksheet.DefaultColumnWidth;
				return;
			}

			// The row and column only grow: a picture 120 high in a row 20 high sets the row to
			// 120, while in a row 150 high nothing changes.
			if(OriginalHeight > _worksheet.Rows[Row].Height)
			{
				_worksheet.Rows[Row].Height = OriginalHeight;
			}
			if(OriginalWidth > _worksheet.Columns[Column].Width)
			{
				_worksheet.Columns[Column].Width = OriginalWidth;
			}
		}
		
		internal CellPicture(Worksheet2 workSheet,int row,int col,System.Drawing.Imaging.ImageFormat aFormat,byte[] bytes) : base(workSheet, row, col)
		{
			_sheet = workSheet;
			_pictureRow = row;
			_pictureColumn = col;
			_horizontalOffset = 0;
			_verticalOffset = 0;
			_hsclae = 100;
			_vsclae = 100;
			KeepAspect = false;

			this.Format = aFormat;
			this.ImageBytes = bytes;
		}

		/// <summary>
		/// Used by Clone, which overwrites each field set here.
		/// </summary>
		private CellPicture(Worksheet2 workSheet,int row,int col) : base(workSheet, row, col)
		{
			_sheet = workSheet;
			_pictureRow = row;
			_pictureColumn = col;
			_horizontalOffset = 0;
			_verticalOffset = 0;
			_hsclae = 100;
			_vsclae = 100;
			KeepAspect = true;
		}

		#region ICellPicture Members
		Spire.Spreadsheet.Forms.IWorksheet ICellPicture.Worksheet
		{
			get 
			{
				return _sheet;
			}
		}

		CellAdressInfo ICellPicture.Position
		{
			get 
			{
				return new CellAdressInfo(_pictureRow,_pictureColumn);
			}
		}

		int ICellPicture.HorizontalOffset
		{
			get
			{
				return _horizontalOffset;
			}
			set
			{
				_horizontalOffset = value;
			}
		}

		int ICellPicture.VerticalOffset
		{
			get
			{
				return _verticalOffset;
			}

			set
			{
				_verticalOffset = value;
			}
		}

		int ICellPicture.HorizontalScale
		{
			get
			{
				return _hsclae;
			}
			set
			{
				_hsclae = value;
			}
		}

		int ICellPicture.VerticalScale
		{
			get
			{
				return _vsclae;
			}
			set
			{
				_vsclae = value;
			}
		}

		System.Drawing.Image ICellPicture.Image
		{
			get 
			{
				// An Image-backed picture returns Picture directly. A byte-backed one decodes
				// ImageBytes once and caches the result in Picture, so later reads skip decoding.
				if(ImageBytes == null)
				{
					return Picture;
				}

				if(Picture != null)
				{
					return Picture;
				}

				System.IO.MemoryStream ms = new System.IO.MemoryStream(ImageBytes);

				System.Drawing.Image retrieved = System.Drawing.Image.FromStream(ms);

				ms.Close();

				Picture = retrieved;

				return Picture;
			}
		}
		#endregion

		/// <summary>
		/// The real picture width with scalling factor
		/// </summary>
		/// <returns></returns>
		internal int ScaledWidth()
		{
			// Integer math truncates: a width of 333 at 50 percent gives 333 * 50 / 100 = 166.
			if(ImageBytes != null) return OriginalWidth;
			else return OriginalWidth * _hsclae / 100;
		}

		/// <summary>
		/// The real picture height with scalling factor.
		/// </summary>
		/// <returns></returns>
		internal int ScaledHeight()
		{
			if(ImageBytes != null) return OriginalHeight;
			else return OriginalHeight * _vsclae / 100;
		}

		protected internal override CellObjectBase Clone()
		{
			// The Image is cloned for the copy, while ImageBytes is shared by reference between
			// both instances.
			System.Drawing.Image previewPic = Picture;
			if(previewPic != null)
			{
				previewPic = (System.Drawing.Image)previewPic.Clone();
			}

			CellPicture cellPicture = new CellPicture(_worksheet as Worksheet2,_row,_col);
			cellPicture.Picture = previewPic;
			cellPicture.Format = Format;
			cellPicture._horizontalOffset = _horizontalOffset;
			cellPicture._verticalOffset = _verticalOffset;
			cellPicture._hsclae = _hsclae;
			cellPicture._vsclae = _vsclae;
			cellPicture.KeepAspect = KeepAspect;
			cellPicture.ImageBytes = ImageBytes;

			cellPicture.OriginalWidth = OriginalWidth;
			cellPicture.OriginalHeight = OriginalHeight;

			return cellPicture;
		}

		/// <summary>
		/// Gets the picture size scaled to the screen resolution.
		/// </summary>
		/// <param name="aImage"></param>
		/// <param name="aWidth"></param>
		/// <param name="aHeight"></param>
		internal void ScaleToDpi(System.Drawing.Image aImage, out int aWidth, out int aHeight)
		{
			int sysHRes = (int)Spreadsheet.DpiX, sysVRes = (int)Spreadsheet.DpiY;

			if(aImage == null)
			{
				aWidth = 0;
				aHeight = 0;
				return;
			}

			aWidth = aImage.Width;
			aHeight = aImage.Height;

			double srcHRes, srcVRes;
			try
			{
				bool condition;
				// The image's own resolution is used when the image is flagged as real DPI or when
				// its horizontal resolution differs from the screen's. Otherwise 96 is assumed.
				if((aImage.Flags & (int)System.Drawing.Imaging.ImageFlags.HasRealDpi) == (int)System.Drawing.Imaging.ImageFlags.HasRealDpi)
				{
					condition = true;
				}
				else
				{
					condition = !(aImage.HorizontalResolution == sysHRes);
				}

				if(condition)
				{
					srcHRes = aImage.HorizontalResolution;
					srcVRes = aImage.VerticalResolution;
				}
				else
				{
					srcHRes = 96d;
					srcVRes = 96d;
				}
			}
			catch(System.Exception)
			{
				// If reading the resolution throws, the raw pixel size set above is kept.
				return;
			}

			// For example, 300 pixels at 300 DPI on a 96 DPI screen gives 300 * 96 / 300.0 + 0.5 =
			// 96.5, truncated to 96; adding 0.5 rounds to the nearest value.
			aWidth = (int)(aWidth * sysHRes / srcHRes + 0.5);
			aHeight = (int)(aHeight * sysVRes / srcVRes + 0.5);
		}
	}
}
