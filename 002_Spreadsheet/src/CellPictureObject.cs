/*
 * Represents a picture anchored to one worksheet cell, holding either a decoded Image or its raw
 * bytes, plus offsets and percentage scales exposed through ICellPicture. The image constructor
 * measures the picture in screen pixels through GetImageSize and, for original-size pictures,
 * adjusts the host row and column to fit it. The bytes constructor defers decoding until the Image
 * property is first read. ScaledWidth and ScaledHeight combine the measured size with the scales,
 * and Clone copies this state onto a new object for the same cell.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;

internal partial class CellPictureObject : CellObjectBase, ICellPicture
{
    private Worksheet2 sheet;
    private int rowIndex;
    private int columnIndex;
    private int horizontalOffset;
    private int verticalOffset;
    private int horizontalScale;
    private int verticalScale;
    internal bool isOriginalSize;
    internal ImageFormat rawFormat;
    internal Image image;
    internal byte[] imageBytes;
    internal int imageWidth;
    internal int imageHeight;

    internal CellPictureObject(Worksheet2 sheet, int row, int column, Image image, bool originalSize) : base(sheet, row, column)
    {
        this.sheet = sheet;
        this.rowIndex = row;
        this.columnIndex = column;
        this.horizontalOffset = 0;
        this.verticalOffset = 0;
        // Scales are percentages, so 100 leaves the measured size unchanged.
        this.horizontalScale = 100;
        this.verticalScale = 100;
        this.isOriginalSize = originalSize;
        this.image = image;
        this.rawFormat = image != null ? image.RawFormat : null;
        if (image != null)
        {
            this.GetImageSize(image, out this.imageWidth, out this.imageHeight);
        }
        // With an image, the row and column are only enlarged, never reduced; a null image instead
        // resets both to the sheet defaults.
        if (!originalSize)
        {
            return;
        }
        if (image == null)
        {
            this._worksheet.Rows[this.Row].Height = this._worksheet.DefaultRowHeight;
            this._worksheet.Columns[this.Column].Width = this._worksheet.DefaultColumnWidth;
            return;
        }
        if (this.imageHeight > this._worksheet.Rows[this.Row].Height)
        {
            this._worksheet.Rows[this.Row].Height = this.imageHeight;
        }
        if (this.imageWidth > this._worksheet.Columns[this.Column].Width)
        {
            this._worksheet.Columns[this.Column].Width = this.imageWidth;
        }
    }

    internal CellPictureObject(Worksheet2 sheet, int row, int column, ImageFormat format, byte[] bytes) : base(sheet, row, column)
    {
        this.sheet = sheet;
        this.rowIndex = row;
        this.columnIndex = column;
        this.horizontalOffset = 0;
        this.verticalOffset = 0;
        this.horizontalScale = 100;
        this.verticalScale = 100;
        // No size is computed from the bytes here, and isOriginalSize is false, so the sheet
        // layout is left alone.
        this.isOriginalSize = false;
        this.rawFormat = format;
        this.imageBytes = bytes;
    }

    /// <summary>
    /// Sets placement defaults only; Clone fills in the image, format, sizes and bytes afterwards.
    /// </summary>
    private CellPictureObject(Worksheet2 sheet, int row, int column) : base(sheet, row, column)
    {
        this.sheet = sheet;
        this.rowIndex = row;
        this.columnIndex = column;
        this.horizontalOffset = 0;
        this.verticalOffset = 0;
        this.horizontalScale = 100;
        this.verticalScale = 100;
        this.isOriginalSize = true;
    }

    IWorksheet ICellPicture.Worksheet
    {
        get
        {
            return this.sheet;
        }
    }

    CellAdressInfo ICellPicture.Position
    {
        get
        {
            return new CellAdressInfo(this.rowIndex, this.columnIndex);
        }
    }

    int ICellPicture.HorizontalOffset
    {
        get
        {
            return this.horizontalOffset;
        }
        set
        {
            this.horizontalOffset = value;
        }
    }

    int ICellPicture.VerticalOffset
    {
        get
        {
            return this.verticalOffset;
        }
        set
        {
            this.verticalOffset = value;
        }
    }

    int ICellPicture.HorizontalScale
    {
        get
        {
            return this.horizontalScale;
        }
        set
        {
            this.horizontalScale = value;
        }
    }

    int ICellPicture.VerticalScale
    {
        get
        {
            return this.verticalScale;
        }
        set
        {
            this.verticalScale = value;
        }
    }

    Image ICellPicture.Image
    {
        get
        {
            // The bytes are decoded on the first read and cached in image, so later reads return
            // the same object.
            if (this.imageBytes != null && this.image == null)
            {
                MemoryStream stream = new MemoryStream(this.imageBytes);
                Image loaded = Image.FromStream(stream);
                stream.Close();
                this.image = loaded;
            }
            return this.image;
        }
    }

    /// <summary>
    /// With raw bytes held, the stored width is returned as is and horizontalScale is ignored;
    /// otherwise an imageWidth of 200 at a scale of 150 gives 200 * 150 / 100 = 300, with integer
    /// division truncating.
    /// </summary>
    internal int ScaledWidth()
    {
        if (this.imageBytes != null)
        {
            return this.imageWidth;
        }
        return this.imageWidth * this.horizontalScale / 100;
    }

    internal int ScaledHeight()
    {
        if (this.imageBytes != null)
        {
            return this.imageHeight;
        }
        return this.imageHeight * this.verticalScale / 100;
    }

    protected internal override CellObjectBase Clone()
    {
        // The Image is cloned, while the imageBytes array reference is shared between the original
        // and the copy.
        Image copyImage = this.image;
        if (copyImage != null)
        {
            copyImage = (Image)copyImage.Clone();
        }
        CellPictureObject copy = new CellPictureObject(this._worksheet as Worksheet2, this._row, this._col);
        copy.image = copyImage;
        copy.rawFormat = this.rawFormat;
        copy.horizontalOffset = this.horizontalOffset;
        copy.verticalOffset = this.verticalOffset;
        copy.horizontalScale = this.horizontalScale;
        copy.verticalScale = this.verticalScale;
        copy.isOriginalSize = this.isOriginalSize;
        copy.imageBytes = this.imageBytes;
        copy.imageWidth = this.imageWidth;
        copy.imageHeight = this.imageHeight;
        return copy;
    }

    /// <summary>
    /// Converts pixel size to screen pixels: if the image reports real DPI or its horizontal
    /// resolution differs from the screen's, its own resolution is used, otherwise 96. For example,
    /// 300 pixels at 72 dpi on a 96 dpi screen gives 300 * 96 / 72 + 0.5 = 400.5, truncated to 400.
    /// </summary>
    internal void GetImageSize(Image source, out int width, out int height)
    {
        int dpiX = (int)Spreadsheet.DpiX;
        int dpiY = (int)Spreadsheet.DpiY;
        if (source == null)
        {
            width = 0;
            height = 0;
            return;
        }
        width = source.Width;
        height = source.Height;
        bool useImageResolution = false;
        double resolutionX;
        double resolutionY;
        try
        {
            if ((source.Flags & (int)ImageFlags.HasRealDpi) == (int)ImageFlags.HasRealDpi)
            {
                useImageResolution = true;
            }
            else
            {
                useImageResolution = !(source.HorizontalResolution == dpiX);
            }
            if (useImageResolution)
            {
                resolutionX = source.HorizontalResolution;
                resolutionY = source.VerticalResolution;
            }
            else
            {
                resolutionX = 96d;
                resolutionY = 96d;
            }
        }
        catch (Exception)
        {
            // If reading the flags or resolution throws, the raw pixel width and height already
            // assigned are returned unconverted.
            return;
        }
        // Adding 0.5 before the cast rounds positive sizes to the nearest pixel.
        width = (int)(width * dpiX / resolutionX + 0.5);
        height = (int)(height * dpiY / resolutionY + 0.5);
    }
}
