using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Writes a rendered bitmap to a stream in the requested image format.
/// </summary>
/// <remarks>
/// When the rendering options ask for it, the drawing is first recorded into an
/// Emf metafile and then redrawn at the resolution given by the options.
/// Tiff output may be converted to a black and white bitmap, depending on
/// the compression scheme.
/// </remarks>
class BitmapExporter : GraphicsCanvas
{
	private Bitmap m_bitmap;
	private ImageFormat m_imageFormat;
	private ImageOptions m_RenderingOptions;
	private Stream streamOut;
	private MemoryStream m_metafileStream;
	private ExportContext m_slideSizeMediator;

	/// <summary>
	/// Initializes a new instance of the <see cref="BitmapExporter"/> class.
	/// </summary>
	/// <param name="graphics">The graphics object.</param>
	/// <param name="bitmap">The bitmap object.</param>
	/// <param name="imageFormat">The image format.</param>
	/// <param name="options">The rendering options.</param>
	/// <param name="stream">The stream to store data.</param>
	/// <param name="mediator">The export context.</param>
	internal BitmapExporter(System.Drawing.Graphics graphics, Bitmap bitmap, System.Drawing.Imaging.ImageFormat imageFormat, 
														ImageOptions options, Stream stream, ExportContext mediator)
		: base(graphics)
	{
		this.m_bitmap = bitmap;
		this.m_imageFormat = imageFormat;
		
		if (options == null)
			this.m_RenderingOptions = new ImageOptions();
		else
			this.m_RenderingOptions = options;

		this.streamOut = stream;
		this.m_metafileStream = null;
		this.m_slideSizeMediator = mediator;
	}



	/// <summary>
	/// Execute the procedure.
	/// </summary>
	public override void Execute()
	{
		RenderContext rectProc;

		if (streamOut == null)
			return;

		if (m_bitmap == null)
			return;

		try
		{
			if (this.m_RenderingOptions.UseMetafile)
			{
				// create metafile with emf embedded
				this.m_metafileStream = new MemoryStream();
				rectProc = CanvasFactory.CreateImage(CanvasFactory.BitmapKind,
													  m_bitmap.Width, m_bitmap.Height,
													  ImageFormat.Emf, this.m_RenderingOptions,
													  m_metafileStream, this.m_slideSizeMediator
													);
				rectProc.Initialize();
			}
			else
			{
				this.m_slideSizeMediator.Prepare();
			}

			// write the bitmap into the output stream
			WriteBitmap(this.m_bitmap, this.streamOut);
		}
		finally
		{
			Present();
		}
	}

    public override Bitmap ResetClip()
    {
        Bitmap result;

        if (m_bitmap == null)
            return null;

        try
        {
            if (this.m_RenderingOptions.UseMetafile)
            {
                // create metafile with emf embedded
                this.m_metafileStream = new MemoryStream();
                RenderContext rectProc = CanvasFactory.CreateImage(CanvasFactory.BitmapKind,
                                                      m_bitmap.Width, m_bitmap.Height,
                                                      ImageFormat.Emf, this.m_RenderingOptions,
                                                      m_metafileStream, this.m_slideSizeMediator
                                                    );
                rectProc.Initialize();

                result = RenderScaled(this.m_bitmap);
            }
            else
            {
                this.m_slideSizeMediator.Prepare();
                result = this.m_bitmap;
            }
        }
        finally
        {
            ReleaseResources();
        }

        return result;
    }
	
	/// <summary>
	/// Release the drawing surface.
	/// </summary>
	public override void Flush()
	{
		if (this.Surface != null)
		{
			this.Surface.Dispose();
			this.Surface = null;
		}
	}

	/// <summary>
	/// Release the bitmap and the other resources.
	/// </summary>
	public override void UnsafeFree()
	{
		if (m_bitmap != null)
		{
			m_bitmap.Dispose();
			m_bitmap = null;
		}

		ReleaseResources();
	}

	/// <summary>
	/// Redraws the recorded metafile at the resolution of the options.
	/// </summary>
	/// <param name="bitmap">the bitmap to replace.</param>
	/// <returns>the redrawn bitmap, or the given bitmap when no metafile was recorded.</returns>
	internal Bitmap RenderScaled(Bitmap bitmap)
	{
        ImageOptions options = m_RenderingOptions;
		MemoryStream cache = this.m_metafileStream;

		if (!options.UseMetafile)
			return bitmap;

		if (cache == null)
			return bitmap;


		// See stream as the cached memory
		cache.Seek(0, SeekOrigin.Begin);

		// Read the metafile
		Image image = Image.FromStream(cache);

		int width = (int)((image.Width * options.HorizontalResolution) / 96.0f + 0.5f);
		int height = (int)((image.Height * options.VerticalResolution) / 96.0f + 0.5f);

		Bitmap newBitmap = new Bitmap(width, height, 
							System.Drawing.Imaging.PixelFormat.Format32bppArgb);

		newBitmap.SetResolution(options.HorizontalResolution, options.VerticalResolution);
		System.Drawing.Graphics oldGraph = System.Drawing.Graphics.FromImage(newBitmap);

		try
		{
			oldGraph.DrawImage(image, 0, 0, newBitmap.Width, newBitmap.Height);
		}
		finally
		{
			if (oldGraph != null)
				((IDisposable)oldGraph).Dispose();
		}
		
		cache.Close();

		if (bitmap != null)
			bitmap.Dispose();

		return newBitmap;	
	}

	
	/// <summary>
	/// Write bitmap.
	/// </summary>
	private void WriteBitmap(Bitmap bitmap, System.IO.Stream stream)
	{
		if (m_imageFormat == System.Drawing.Imaging.ImageFormat.Tiff)
			WriteTiffBitmap(bitmap, stream);
		else if(m_imageFormat == System.Drawing.Imaging.ImageFormat.Jpeg)
			WriteJpegBitmap(bitmap, stream);
		else
		{
			// For other formats
			Bitmap newBitmap = this.RenderScaled(bitmap);

			newBitmap.Save(stream, m_imageFormat);
			newBitmap.Dispose();
		}
	}

	/// <summary>
	/// Write *.jpg format.
	/// </summary>
	/// <param name="bitmap">the bitmap to write.</param>
	/// <param name="stream">the stream to output.</param>
    private void WriteJpegBitmap(Bitmap bitmap, System.IO.Stream stream)
	{
        ImageOptions options = m_RenderingOptions;
		if (options.Quality < 0 || options.Quality > 100)
			throw new ArgumentOutOfRangeException("options");

		// Encoder
		EncoderParameter tempEncoder = new EncoderParameter(Encoder.Quality, (long)options.Quality);
		ImageCodecInfo codecInfo = GetCodecInfo("image/jpeg");

		EncoderParameters parameters = new EncoderParameters(1);
		parameters.Param[0] = tempEncoder;

		// Save file
		Bitmap newBitmap = this.RenderScaled(bitmap);

		newBitmap.Save(stream, codecInfo, parameters);
		newBitmap.Dispose();
	}
	

	/// <summary>
	/// Write *.tiff format file.
	/// </summary>
	/// <param name="bitmap">the bitmap to write.</param>
	/// <param name="stream">the stream to output.</param>
    private void WriteTiffBitmap(Bitmap bitmap, System.IO.Stream stream)
	{
		Bitmap tempBitmap = null;

        ImageOptions options = m_RenderingOptions;
		EncoderValue tempValue = EncoderValue.CompressionLZW;
		bool isSetBlackWhite = false;

		switch (options.CompressionScheme)
		{
			case TiffCompression.Uncompressed:
				tempValue = EncoderValue.CompressionNone;
				break;
			case TiffCompression.CompressionG4:
				isSetBlackWhite = true;
				tempValue = EncoderValue.CompressionCCITT4;
				break;
			case TiffCompression.RLE:
				isSetBlackWhite = true;
				tempValue = EncoderValue.CompressionRle;
				break;
			case TiffCompression.LZW:
				tempValue = EncoderValue.CompressionLZW;
				break;
			case TiffCompression.CompressionG3:
				isSetBlackWhite = true;
				tempValue = EncoderValue.CompressionCCITT3;
				break;
		}

		if (isSetBlackWhite)
		{
			Bitmap renderingBitmap = this.RenderScaled(bitmap);
			tempBitmap = ConvertFormat(renderingBitmap, options);
		}
		else
		{
			tempBitmap = this.RenderScaled(bitmap);
		}
			
		
		ImageCodecInfo codecInfo = GetCodecInfo("image/tiff");

		// Encoder
		Encoder tempEncoder = System.Drawing.Imaging.Encoder.Compression;

		EncoderParameters parameters = new EncoderParameters(1);
		EncoderParameter tempEncoderParameter = new EncoderParameter(tempEncoder, (long)tempValue);
		parameters.Param[0] = tempEncoderParameter;

		tempBitmap.Save(stream, codecInfo, parameters);
		tempBitmap.Dispose();
	}

	// ********* Helper functions *********

	/// <summary>
	/// Helper, determine the codec information for the given image
	/// </summary>
	/// <param name="codecType">the given image type.</param>
	/// <returns>the codec information for the given image.</returns>
	private System.Drawing.Imaging.ImageCodecInfo GetCodecInfo(string codecType)
	{
		// Get image codecs for all image encoders
		ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
					
		// Find the correct image codec
		for (int i = 0; i < info.Length; ++i)
		{
			if (info[i].MimeType == codecType)
				return info[i];
		}

		return null;
	}

	/// <summary>
	/// Copy the bitmap onto a new 32bpp ARGB bitmap
	/// </summary>
	/// <param name="bitmap">Source bitmap</param>
	/// <returns>The copied bitmap</returns>
	private Bitmap FillBackground(Bitmap bitmap)
	{
		Bitmap tempBitmap = new Bitmap(bitmap.Width, bitmap.Height,
			System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		tempBitmap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
		
		System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(tempBitmap);

		graph.DrawImageUnscaled(bitmap, 0, 0);
		graph.Dispose();

		return tempBitmap;
	}

	/// <summary>
	/// Convert the source bitmap to a black and white bitmap.
	/// </summary>
	/// <param name="sourceBitmap">the bitmap to convert.</param>
	/// <param name="options">the render option.</param>
	/// <returns>the bitmap be converted from source bitmap.</returns>
	private Bitmap ConvertFormat(Bitmap sourceBitmap, ImageOptions options)
	{
		Bitmap bitmapToConvert = null;
		Bitmap convertedBitmap = null;
		BitmapData bitmapSourceData = null;
		BitmapData bitmapDestData = null;
		byte[] bitmapData = null;

		if (sourceBitmap != null)
		{
			if (sourceBitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
			{
				bitmapToConvert = sourceBitmap;
			}
			else
			{
				// Redraw the source bitmap in 32bpp ARGB format
				bitmapToConvert = new Bitmap(sourceBitmap.Width, sourceBitmap.Height,
					System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				bitmapToConvert.SetResolution(options.HorizontalResolution, options.VerticalResolution);
				System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(bitmapToConvert);

				try
				{
					graph.DrawImageUnscaled(sourceBitmap, 0, 0);
				}
				finally
				{
					if (graph != null)
						((IDisposable)graph).Dispose();
				}
			}
				
			Rectangle sourceSize = new Rectangle(0, 0, bitmapToConvert.Width, bitmapToConvert.Height);

			bitmapSourceData = bitmapToConvert.LockBits(sourceSize, ImageLockMode.ReadOnly,
														System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// Get the read-only source data
			int bitmapSize = bitmapSourceData.Stride * bitmapSourceData.Height;
			byte[] sourceData = new byte[bitmapSize];

			Marshal.Copy(bitmapSourceData.Scan0, sourceData, 0, bitmapSize);
			bitmapToConvert.UnlockBits(bitmapSourceData);

			// Create new bitmap format
			convertedBitmap = new Bitmap(bitmapToConvert.Width, bitmapToConvert.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
			convertedBitmap.SetResolution(options.HorizontalResolution, options.VerticalResolution);
			Rectangle rect = new Rectangle(0, 0, convertedBitmap.Width, convertedBitmap.Height);
			bitmapDestData = convertedBitmap.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
			// Create specific destination data
			bitmapSize = bitmapDestData.Stride * bitmapDestData.Height;
			bitmapData = new byte[bitmapSize];

			// Parameter
			int fromByte = 0;
			int toByte = 0;
			byte tempByte = 0x0;
			byte tempMask = 0x80;
			int rows = bitmapToConvert.Height;
			int colums = bitmapToConvert.Width;
			int grayMaxValue = 500;
			int indexRows = 0;
			int indexColums;
			int cValue;

			while (indexRows < rows)
			{
				fromByte = indexRows * bitmapSourceData.Stride;
				toByte = indexRows * bitmapDestData.Stride;
				tempByte = 0x0;
				tempMask = 0x80;

				indexColums = 0;
				while (indexColums < colums)
				{
					cValue = sourceData[fromByte] + sourceData[fromByte + 1] + sourceData[fromByte + 2];

					// Convert the 32bpp pixel to black and white
					if (cValue > grayMaxValue)
					{
						tempByte += (byte)tempMask;
					}
					tempMask >>= 1;
					fromByte += 4;
					if (tempMask == 0)
					{
						bitmapData[toByte] = tempByte;
						toByte++;
						tempByte = 0x0;
						tempMask = 0x80;
					}
					indexColums++;
				}

				// If a line is complete, the rest of the bits in tempByte
				// are written before going to the next line.
				if (tempMask != 0x80)
				{
					bitmapData[toByte] = tempByte;
				}
				indexRows++;
			}

			// Write data into bitmap
			System.Runtime.InteropServices.Marshal.Copy(bitmapData, 0, bitmapDestData.Scan0, bitmapSize);
			convertedBitmap.UnlockBits(bitmapDestData);

			if (bitmapToConvert != sourceBitmap)
				bitmapToConvert.Dispose();
		}
		
		return convertedBitmap;
	}
}
