/*
 * Writes a rendered bitmap to an output stream as TIFF, JPEG or another GDI+ format, or hands the
 * bitmap back to the caller. When the PDF/A setting is on, the painter first renders through the
 * factory into a metafile held in a memory stream. ApplyDpiScaling then redraws that metafile at
 * the resolution from the settings, and that redrawn bitmap replaces the raster. Otherwise the
 * painter is flushed and the raster is used as it is. The metafile path reads m_Graph's DPI, so
 * Close must not run before WriteImage or GetResultNoDispose.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

internal class EmfImageExporter : ImageExportBase
{

    #region Конструкторы и деструкторы

    internal EmfImageExporter(Graphics graphics, Bitmap raster, ImageFormat imageFormat, ConverterSetting settings,
        Stream stream, IPartHolder painter) : base(graphics)
    {
        m_Raster = raster;
        m_ImageFormat = imageFormat;
        // Missing settings are replaced with defaults, so later code can read m_settings without
        // null checks.
        if (settings == null)
            m_settings = new ConverterSetting();
        else m_settings = settings;
        m_stream = stream;
        // Stays null until a PDF/A export creates it; ApplyDpiScaling then returns the raster
        // unchanged.
        m_ms = null;
        m_wmfPainter = painter;
    }

    #endregion


    #region Методы

    /// <summary> 
    /// Сохранить изображение в выходной поток.
    /// </summary>
    public override void WriteImage()
    {
        // With no raster or no target stream, nothing is written and the finally block is skipped,
        // so ReleaseResources is not called.
        if (m_Raster == null)
            return;
        if (m_stream == null)
            return;
        try
        {
            if (m_settings.isPdfA)
            {
                // A fresh stream is needed on every call because ApplyDpiScaling closes the one it
                // reads.
                m_ms = new MemoryStream();
                RenderContext2 gr = EmfGraphicsFactory.Create(EmfGraphicsFactory.PDF, m_Raster.Width, m_Raster.Height, ImageFormat.Emf, null, m_ms, m_wmfPainter);
                ((MetafileExporter2)gr).m_IsPrinter = true;
                // Painting starts here and fills m_ms with the metafile that SaveImage reads back
                // through ApplyDpiScaling.
                gr.BeginPaint();
                SaveImage(m_Raster, m_stream);
                return;
            }
            m_wmfPainter.Flush();
            SaveImage(m_Raster, m_stream);
        }
        finally
        {
            ReleaseResources();
        }
    }

    /// <summary>
    /// The returned bitmap is not disposed here. In PDF/A mode it is a new bitmap and the one in
    /// m_Raster has already been disposed by ApplyDpiScaling; otherwise it is the m_Raster object
    /// itself.
    /// </summary>
    public override Bitmap GetResultNoDispose()
    {
        Bitmap Raster = null;
        if (m_Raster == null)
            return null;
        try
        {
            if (m_settings.isPdfA)
            {
                m_ms = new MemoryStream();
                RenderContext2 gr = EmfGraphicsFactory.Create(EmfGraphicsFactory.PDF, m_Raster.Width, m_Raster.Height, ImageFormat.Emf, null, m_ms, m_wmfPainter);
                ((MetafileExporter2)gr).m_IsPrinter = true;
                gr.BeginPaint();
                Raster = ApplyDpiScaling(m_Raster);
            }
            else
            {
                m_wmfPainter.Flush();
                Raster = m_Raster;
            }
            return Raster;
        }
        finally
        {
            ResetState();
        }
    }

    /// <summary>
    /// Освободить занятые ресурсы.
    /// </summary>
    public override void Close()
    {
        if (m_Graph != null)
        {
            m_Graph.Dispose();
            // Clearing the field makes a second Close do nothing.
            m_Graph = null;
        }
    }

    public override void DisposeBitmap()
    {
        if (m_Raster != null)
        {
            m_Raster.Dispose();
            // Clearing the field makes later exports return early instead of using a disposed
            // bitmap.
            m_Raster = null;
        }
        ResetState();
    }

    /// <summary>
    /// Сохранить изображение.
    /// </summary>
    /// <param name="Raster">Изображение для сохранения.</param>
    /// <param name="stream">Поток для сохранения.</param>
    private void SaveImage(Bitmap Raster, Stream stream)
    {
        if (m_ImageFormat == ImageFormat.Tiff)
            SaveTiff(Raster, stream);
        else if (m_ImageFormat == ImageFormat.Jpeg)
            SaveJpeg(Raster, stream);
        else
        {
            // The bitmap from ApplyDpiScaling is disposed after saving, so the one passed in
            // cannot be used afterwards.
            Raster = ApplyDpiScaling(Raster);
            Raster.Save(stream, this.m_ImageFormat);
            Raster.Dispose();
        }
    }

    /// <summary>
    /// Сохранить изображение.
    /// </summary>
    /// <param name="Raster">Изображение для сохранения.</param>
    /// <param name="stream">Поток для сохранения.</param>
    private void SaveJpeg(Bitmap Raster, Stream stream)
    {
        ConverterSetting instance = m_settings;
        // Quality must lie in 0 to 100 inclusive; either bound failing throws before any encoding.
        if (instance.JPEGQuality < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("䭵䯷䱹䳻䵽䷿䂁", 17));
        if (instance.JPEGQuality > 100)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("䭵䯷䱹䳻䵽䷿䂁", 17));
        EncoderParameter encodingParams = new EncoderParameter
                (System.Drawing.Imaging.Encoder.Quality, instance.JPEGQuality);
        // The encoder is looked up by MIME type; if none matches, null is passed to Save.
        ImageCodecInfo jpegCodec = GetEncoderInfo(RecordTableEnumerator.b("䭵䯷䱹䳻䵽", 17));
        EncoderParameters encoderParams = new EncoderParameters(1);
        encoderParams.Param[0] = encodingParams;

        Bitmap raster = ApplyDpiScaling(Raster);
        raster.Save(stream, jpegCodec, encoderParams);
        raster.Dispose();
    }

    /// <summary>
    /// Сохранить изображение.
    /// </summary>
    /// <param name="Raster">Изображение для сохранения.</param>
    /// <param name="stream">Поток для сохранения.</param>
    private void SaveTiff(Bitmap Raster, Stream stream)
    {
        Bitmap raster;
        // TIFF output always uses LZW compression. The enum value goes to the encoder parameter as
        // a long.
        EncoderValue CompressionValue = EncoderValue.CompressionLZW;
        raster = ApplyDpiScaling(Raster);
        ImageCodecInfo jpegCodec = GetEncoderInfo(RecordTableEnumerator.b("䭵䯷䱹䳻䵽", 2));
        System.Drawing.Imaging.Encoder instance2 = System.Drawing.Imaging.Encoder.Compression;
        EncoderParameters encoderParams = new EncoderParameters(1);
        EncoderParameter encodingParams = new EncoderParameter(instance2, (long)(int)CompressionValue);
        encoderParams.Param[0] = encodingParams;

        raster.Save(stream, jpegCodec, encoderParams);
        raster.Dispose();
    }

    /// <summary>
    /// Создается растровое изображение из метафайла с разрешением из настроек.
    /// </summary>
    /// <param name="Raster">Исходное изображение.</param>
    internal Bitmap ApplyDpiScaling(Bitmap Raster)
    {
        ConverterSetting instance = m_settings;
        Stream stream = m_ms;
        if (!instance.isPdfA)
            return Raster;
        if (stream == null)
            return Raster;

        // Writing left the position at the end, so the metafile must be rewound before it can be
        // decoded.
        stream.Seek(0L, SeekOrigin.Begin);
        System.Drawing.Image image2 = System.Drawing.Image.FromStream(stream);

        // The metafile size is converted from screen DPI to the DPI in the settings, then rounded
        // to the nearest pixel. Example: width 100, XDpi 150, DpiX 96 gives 156.25 + 0.5 = 156.75,
        // which truncates to 156.
        int width = (int)(image2.Width * instance.XDpi / m_Graph.DpiX + 0.5f);
        int height = (int)(image2.Height * instance.YDpi / m_Graph.DpiY + 0.5f);

        Bitmap bitmap2 = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bitmap2.SetResolution(instance.XDpi, instance.YDpi);

        Graphics graphics3 = Graphics.FromImage(bitmap2);

        try
        {
            // The metafile is stretched over the whole new bitmap, so its content is redrawn at
            // the target resolution rather than scaled from pixels.
            graphics3.DrawImage(image2, 0, 0, bitmap2.Width, bitmap2.Height);
        }
        finally
        {
            if (graphics3 != null)
            {
                ((IDisposable)graphics3).Dispose();
            }
        }
        // Closing the source stream and disposing the input bitmap means the caller keeps only the
        // returned bitmap.
        stream.Close();
        if (Raster != null)
            Raster.Dispose();

        return bitmap2;
    }

    private ImageCodecInfo GetEncoderInfo(string mimeType)
    {
        System.Drawing.Imaging.ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        // The encoders are searched in order with an exact, case-sensitive string comparison, and
        // the first match is returned.
        for (int i = 0; i < imageEncoders.Length; i++)
        {
            if (imageEncoders[i].MimeType == mimeType)
            {
                return imageEncoders[i];
            }
        }
        return null;
    }

    #endregion
}
