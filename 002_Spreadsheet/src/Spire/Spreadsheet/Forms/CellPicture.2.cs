/*
 * Represents a picture anchored to a worksheet cell, held either as a decoded Image or as encoded
 * bytes in a given ImageFormat that are decoded on first read of Image and then cached. The
 * horizontal and vertical offsets start at 0 and the scale percentages at 100. GetImageSize
 * converts an image's pixel size to the resolution read from Spreadsheet, and the Image
 * constructor uses that size to optionally enlarge the target row and column. Clone copies every
 * field into a fresh instance through the private constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Spire.Spreadsheet.Forms
{
	class CellPicture : CellObjectBase, ICellPicture
	{
		#region Members
		Worksheet2 _Sheet;
		int _Column;
		int _Row;

		internal bool autoSize;
		internal ImageFormat imageFormat;

		internal Image _Image;

		int _HorizontalOffset;
		int _VerticalOffset;

		int _HScalePercent;
		int _VScalePercent;

		internal byte[] imageData;
		internal int width;
		internal int height;
		#endregion

		#region Constructors
		/// <summary>
		/// Computes width and height from the image; when allowResize is set, a null image resets
		/// the row and column to the worksheet defaults, while a real image only ever grows them,
		/// never shrinks them.
		/// </summary>
		internal CellPicture(Worksheet2 worksheet, int row, int column, Image image, bool allowResize)
			: base(worksheet, row, column)
		{
			_Sheet = worksheet;
			_Column = column;
			_Row = row;

			_HorizontalOffset = 0;
			_VerticalOffset = 0;
			_HScalePercent = 100;
			_VScalePercent = 100;

			autoSize = allowResize;
			_Image = image;

			imageFormat = image != null ? image.RawFormat : null;

			if (image != null)
				GetImageSize(image, out width, out height);

			if (allowResize)
			{
				if (image == null)
				{
					_worksheet.Rows[Row].Height = _worksheet.DefaultRowHeight;
					_worksheet.Columns[Column].Width = _worksheet.DefaultColumnWidth;
				}
				else
				{
					if (height > _worksheet.Rows[Row].Height)
						_worksheet.Rows[Row].Height = height;
					if (width > _worksheet.Columns[Column].Width)
						_worksheet.Columns[Column].Width = width;
				}
			}

		}

		/// <summary>
		/// Keeps the encoded bytes without decoding them; width and height are left at their
		/// defaults, and ScaledWidth and ScaledHeight return them unscaled whenever imageData is
		/// set.
		/// </summary>
		internal CellPicture(Worksheet2 worksheet, int row, int column,
			ImageFormat format, byte[] bits)
			: base(worksheet, row, column)
		{
			_Sheet = worksheet;
			_Column = column;
			_Row = row;
			_HorizontalOffset = 0;
			_VerticalOffset = 0;
			_HScalePercent = 100;
			_VScalePercent = 100;

			autoSize = false;
			imageFormat = format;
			imageData = bits;
		}

		/// <summary>
		/// Used by Clone, which sets the remaining fields through an object initializer.
		/// </summary>
		CellPicture(Worksheet2 worksheet, int row, int column)
			: base(worksheet, row, column)
		{
			_Sheet = worksheet;
			_Column = column;
			_Row = row;
			_HorizontalOffset = 0;
			_VerticalOffset = 0;
			_HScalePercent = 100;
			_VScalePercent = 100;

			autoSize = true;
		}
		#endregion

		#region ICellPicture Members
		IWorksheet ICellPicture.Worksheet
		{
			get { return _Sheet; }
		}

		CellAdressInfo ICellPicture.Position
		{
			get { return new CellAdressInfo(_Row, _Column); }
		}

		int ICellPicture.HorizontalOffset
		{
			get { return _HorizontalOffset; }
			set { _HorizontalOffset = value; }
		}

		int ICellPicture.VerticalOffset
		{
			get { return _VerticalOffset; }
			set { _VerticalOffset = value; }
		}

		int ICellPicture.HorizontalScale
		{
			get { return _HScalePercent; }
			set { _HScalePercent = value; }
		}

		int ICellPicture.VerticalScale
		{
			get { return _VScalePercent; }
			set { _VScalePercent = value; }
		}

		Image ICellPicture.Image
		{
			get
			{
				// Decodes imageData only when no Image exists yet, so later reads return the same
				// cached Image object.
				if (_Image == null)
					if (imageData != null)
					{
						MemoryStream str = new MemoryStream(imageData);
						Image img = Image.FromStream(str);
						str.Close();
						_Image = img;
					}

				return _Image;
			}
		}
		#endregion

		#region Internal methods

		internal int ScaledWidth
		{
			get
			{
				if (imageData != null)
					return width;

				// Integer math truncates, e.g. width 201 at 50 percent gives 201 * 50 / 100 = 100.
				return width * _HScalePercent / 100;
			}
		}

		internal int ScaledHeight
		{
			get
			{
				if (imageData != null)
					return height;

				return height * _VScalePercent / 100;
			}
		}
		#endregion

		#region Public methods


		protected internal override CellObjectBase Clone()
		{
			// The Image is cloned so the copy owns its own bitmap, while the imageData array
			// reference is shared between both instances.
			Image image = this._Image;
			if (image != null)
				image = (Image)image.Clone();

			return new CellPicture(_worksheet as Worksheet2, _row, _col)
			{
				_Image = image,
				imageFormat = this.imageFormat,
				_HorizontalOffset = this._HorizontalOffset,
				_VerticalOffset = this._VerticalOffset,
				_HScalePercent = this._HScalePercent,
				_VScalePercent = this._VScalePercent,
				autoSize = this.autoSize,
				imageData = this.imageData,
				width = this.width,
				height = this.height
			};
		}

		/// <summary>
		/// 取得组件认为一个图片应具有的大小
		/// </summary>
		/// <param name="img">一个图片</param>
		/// <param name="width">图片宽度</param>
		/// <param name="height">图片高度</param>
		internal void GetImageSize(Image img, out int width, out int height)
		{
			int azWidth = (int)Spreadsheet.HResolution;
			int azHeight = (int)Spreadsheet.VResolution;

			if (img == null)
			{
				width = 0;
				height = 0;
				return;
			}

			width = img.Width;
			height = img.Height;

			bool rescale = false;
			double hRes;
			double vRes;
			try
			{
				// The image is rescaled from its own DPI if it reports a real DPI or its
				// horizontal DPI differs from the target; otherwise its DPI is taken as 96.
				if ((img.Flags & (int)ImageFlags.HasRealDpi) == (int)ImageFlags.HasRealDpi)
					rescale = true;
				else
					rescale = img.HorizontalResolution != azWidth;

				if (rescale)
				{
					hRes = img.HorizontalResolution;
					vRes = img.VerticalResolution;
				}
				else
				{
					hRes = 96d;
					vRes = 96d;
				}
			}
			catch (Exception)
			{
                // If reading the flags or resolution throws, width and height stay at the raw
                // pixel size.
                return;
			}

			// Rounds to the nearest pixel, e.g. 300 px at 300 DPI with a target of 96 gives 300 *
			// 96 / 300 + 0.5 = 96.5, truncated to 96.
			width = (int)(width * azWidth / hRes + 0.5);
			height = (int)(height * azHeight / vRes + 0.5);
		}

		#endregion
	}
}
