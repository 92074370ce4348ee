/*
 * Renders an export context onto a bitmap and then either writes it to a stream as TIFF, JPEG or
 * another GDI+ format, or returns it to the caller. Export and RenderBitmap share one branch: with
 * a custom DPI setting they render through an EMF render context that records into an in-memory
 * stream, and otherwise they render the context directly. Every save path passes the bitmap
 * through ScaleToDpi, which redraws that recorded EMF at the requested resolution. It does so only
 * when the stream field was filled by the current render. DisposeGraphics and ReleaseImage release
 * the graphics and the bitmap.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Export Emf to Bitmap.
/// </summary>
internal partial class BitmapExporter : ImageExporterBase
{
    /// <summary>
    /// Target bitmap; set to null by ReleaseImage, after which Export does nothing and RenderBitmap
    /// returns null.
    /// </summary>
    private Bitmap m_image;
    private ImageFormat m_format;
    private ConverterSetting m_setting;
    /// <summary>
    /// Destination stream for Export; a null value makes Export return without rendering.
    /// </summary>
    private Stream save;
    /// <summary>
    /// In-memory EMF recording, created only on the custom DPI path; while it is null, ScaleToDpi
    /// returns its input unchanged.
    /// </summary>
    private MemoryStream stream;
    private ExportContext2 m_context;

    /// <summary>
    /// Initializes a new instance of the <see cref="BitmapExporter" /> class.
    /// </summary>
    /// <param name="g">The graphics.</param>
    /// <param name="image">The image which to be saved.</param>
    /// <param name="format">The format of <paramref name="image" />.</param>
    /// <param name="setting">The setting of <see cref="ConverterSetting" /> when save <paramref name="image" /></param>
    /// <param name="stream">The stream to save <paramref name="image" /></param>
    /// <param name="context">The content which is rendered.</param>
    internal BitmapExporter(Graphics g, Bitmap image, ImageFormat format
        , ConverterSetting setting, Stream stream, ExportContext2 context)
        : base(g)
    {
        this.m_image = image;
        this.m_format = format;
        // A null setting is replaced with a default ConverterSetting, so later code can read
        // m_setting without null checks.
        this.m_setting = setting == null ? new ConverterSetting() : setting;
        this.save = stream;
        // Starts with no EMF recording, so nothing is rescaled until a custom DPI render fills it.
        this.stream = null;
        this.m_context = context;
    }

    /// <summary>
    /// Renders the content and saves the image to the output stream.
    /// </summary>
    public override void Export()
    {
        // Both the bitmap and the destination are required; with either missing, nothing is
        // rendered or written.
        if (m_image == null || save == null)
        {
            return;
        }

        try
        {
            if (m_setting.UseCustomDpi)
            {
                stream = new MemoryStream();
                // The render context is created with a null setting, independent of m_setting.
                ConverterSetting setting = null;
                RenderContext renderContext = EmfRenderer.CreateRenderContext(
                    EmfRenderer.ReferenceDevice
                    , m_image.Width
                    , m_image.Height
                    , ImageFormat.Emf
                    , setting
                    , stream
                    , m_context);
                ((EmfRenderTarget)renderContext).KeepStreamOpen = true;
                // The content is recorded as an EMF into the memory stream at the bitmap's pixel
                // size; SaveToFile then redraws it at the configured DPI through ScaleToDpi.
                renderContext.Render();
                SaveToFile(m_image, save);
            }
            else
            {
                m_context.Render();
                SaveToFile(m_image, save);
            }
        }
        finally
        {
            // Runs even when rendering or encoding throws.
            ReleaseRenderResources();
        }
    }

    /// <summary>
    /// Renders the content and returns the resulting bitmap.
    /// </summary>
    public override Bitmap RenderBitmap()
    {
        if (m_image == null)
        {
            return null;
        }

        Bitmap result;
        try
        {
            if (m_setting.UseCustomDpi)
            {
                stream = new MemoryStream();
                ConverterSetting setting = null;
                RenderContext renderContext = EmfRenderer.CreateRenderContext(
                    EmfRenderer.ReferenceDevice,
                    m_image.Width,
                    m_image.Height,
                    ImageFormat.Emf,
                    setting,
                    stream,
                    m_context);
                ((EmfRenderTarget)renderContext).KeepStreamOpen = true;
                renderContext.Render();
                // ScaleToDpi disposes m_image when it builds the new bitmap, so the result here is
                // a fresh bitmap rather than the instance's image.
                result = ScaleToDpi(m_image);
            }
            else
            {
                m_context.Render();
                // Without custom DPI the caller receives the instance's own bitmap, not a copy.
                result = m_image;
            }
        }
        finally
        {
            ResetGraphicsResoure();
        }
        return result;
    }

    /// <summary>
    /// Disposes the graphics of this instance.
    /// </summary>
    public override void DisposeGraphics()
    {
        if (m_graphics != null)
        {
            m_graphics.Dispose();
            // Clearing the field makes a second call a no-op.
            m_graphics = null;
        }
    }

    /// <summary>
    /// Disposes the image to be saved.
    /// </summary>
    public override void ReleaseImage()
    {

        if (m_image != null)
        {
            m_image.Dispose();
            // Clearing the field makes later Export and RenderBitmap calls return early.
            m_image = null;
        }
        ResetGraphicsResoure();
    }

    /// <summary>
    /// Saves the image to the stream in the configured format.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="stream">The stream.</param>
    private void SaveToFile(Bitmap image, Stream stream)
    {

        ImageFormat format = this.m_format;
        // Chooses the encoder path: TIFF uses LZW compression, JPEG uses the configured quality,
        // and any other format is saved directly with m_format.
        if (format != ImageFormat.Tiff)
        {
            if (format != ImageFormat.Jpeg)
            {
                Bitmap image2 = ScaleToDpi(image);
                image2.Save(stream, m_format);
                // ScaleToDpi hands back its input when no scaling applies, so the disposed bitmap
                // can be the caller's own image.
                image2.Dispose();
                return;
            }
            SaveJpegFile(image, stream);
            return;
        }
        SaveImageToTiffFile(image, stream);
    }

    /// <summary>
    /// Saves the JPEG file.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="stream">The stream.</param>
    private void SaveJpegFile(Bitmap image, Stream stream)
    {
        ConverterSetting configure = this.m_setting;
        // Quality must lie in 0 to 100 inclusive; anything else throws before any encoding starts.
        if (configure.JPEGQuality < 0 || configure.JPEGQuality > 100)
        {
            throw new System.ArgumentOutOfRangeException("Jpeg quality");
        }
        EncoderParameter encoderParameter = new EncoderParameter(Encoder.Quality, (long)configure.JPEGQuality);
        // GetCodecForString returns null when no installed encoder has this MIME type.
        var classId = GetCodecForString("image/jpeg");
        EncoderParameters encoderParameters = new EncoderParameters(1);
        encoderParameters.Param[0] = encoderParameter;
        Bitmap scaled = ScaleToDpi(image);
        scaled.Save(stream, classId, encoderParameters);
        scaled.Dispose();
    }

    /// <summary>
    /// Saves the tiff file.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="stream">The stream.</param>
    private void SaveImageToTiffFile(Bitmap image, Stream stream)
    {
        ConverterSetting configure = this.m_setting;
        // TIFF output is always written with LZW compression.
        EncoderValue encoderValue = EncoderValue.CompressionLZW;
        bool isBlackWhite = false;
        Bitmap bitmap;
        if (isBlackWhite)
        {
            Bitmap scaled = ScaleToDpi(image);
            bitmap = ToBlackWhite(scaled, configure);
        }
        else
        {
            // Scaled, or the input itself when no custom DPI recording exists.
            bitmap = ScaleToDpi(image);
        }
        var classId = GetCodecForString("image/tiff");
        EncoderParameters encoderParameters = new EncoderParameters(1);
        EncoderParameter encoderParameter = new EncoderParameter(Encoder.Compression, (long)encoderValue);
        encoderParameters.Param[0] = encoderParameter;
        bitmap.Save(stream, classId, encoderParameters);
        bitmap.Dispose();
    }

    /// <summary>
    /// Redraws the rendered metafile at the configured resolution.
    /// </summary>
    /// <param name="image">The image, disposed when a new one is created.</param>
    /// <returns>The new bitmap, or <paramref name="image" /> when no scaling applies.</returns>
    internal Bitmap ScaleToDpi(Bitmap image)
    {
        ConverterSetting setting = this.m_setting;
        Stream emfStream = this.stream;
        // Scaling needs both the custom DPI flag and an EMF recording from the current render;
        // otherwise the input is returned as is and not disposed.
        if (!setting.UseCustomDpi || emfStream == null)
        {
            return image;
        }

        // Rewinds the recording, because rendering left the stream position at its end.
        emfStream.Seek(0L, SeekOrigin.Begin);
        Image metafile = Image.FromStream(emfStream);
        // Converts the metafile size from reference-device DPI to target DPI, rounded to the
        // nearest pixel. Example: width 960 with DpiX 96 and XDpi 300 gives 960 * 300 / 96 + 0.5 =
        // 3000.5, truncated to 3000.
        int width = (int)(metafile.Width * setting.XDpi / this.m_graphics.DpiX + 0.5f);
        int height = (int)(metafile.Height * setting.YDpi / this.m_graphics.DpiY + 0.5f);
        Bitmap bitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        // Stamps the target DPI into the bitmap so encoders write the requested resolution.
        bitmap.SetResolution((float)setting.XDpi, (float)setting.YDpi);
        Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
        try
        {
            graphics.DrawImage(metafile, 0, 0, bitmap.Width, bitmap.Height);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        // Closing the recording means ScaleToDpi can rescale only once per render; Export and
        // RenderBitmap each create a new stream.
        emfStream.Close();
        if (image != null)
        {
            // The input bitmap is consumed; callers must use the returned bitmap from here on.
            image.Dispose();
        }
        return bitmap;
    }

    #region private method

    /// <summary>
    /// Converts the bitmap to a new Bitmap with 32bpp
    /// </summary>
    /// <param name="image">The image.</param>
    /// <returns></returns>
    private Bitmap ConvertTo32bppArgb(Bitmap image)
    {
        // Same pixel size and resolution, redrawn unscaled, so only the pixel format changes.
        var new_bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
        new_bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        Graphics g = Graphics.FromImage(new_bitmap);
        g.DrawImageUnscaled(image, 0, 0);
        g.Dispose();
        return new_bitmap;
    }

    /// <summary>
    /// Converts image to a black-white image.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="setting">The <see cref="ConverterSetting" />.</param>
    /// <returns></returns>
    private Bitmap ToBlackWhite(Bitmap image, ConverterSetting setting)
    {
        if (image == null)
        {
            return null;
        }

        Bitmap new32bppArgbBitmap = image;
        // The thresholding loop reads 4 bytes per pixel, so any other format is first redrawn into
        // a 32bpp ARGB copy at the setting's DPI.
        if (image.PixelFormat != PixelFormat.Format32bppArgb)
        {
            new32bppArgbBitmap = new Bitmap(image.Width, image.Height, 
                PixelFormat.Format32bppArgb);
            new32bppArgbBitmap.SetResolution((float)setting.XDpi, (float)setting.YDpi);
            Graphics g = Graphics.FromImage(new32bppArgbBitmap);
            try
            {
                g.DrawImageUnscaled(image, 0, 0);
            }
            finally
            {
                if (g != null)
                {
                    g.Dispose();
                }
            }
        }

        BitmapData oldBitmapData = new32bppArgbBitmap.LockBits(
            new Rectangle(0, 0, new32bppArgbBitmap.Width, new32bppArgbBitmap.Height),
               ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        // Stride can include row padding, so the buffer is sized by stride times height rather
        // than width times 4.
        int oldBitmapLength = oldBitmapData.Stride * oldBitmapData.Height;
        byte[] oldValues = new byte[oldBitmapLength];
        System.Runtime.InteropServices.Marshal.Copy(oldBitmapData.Scan0, oldValues, 0, oldBitmapLength);
        new32bppArgbBitmap.UnlockBits(oldBitmapData);

        Bitmap new1bppIndexedBitmap = new System.Drawing.Bitmap(new32bppArgbBitmap.Width,
             new32bppArgbBitmap.Height, PixelFormat.Format1bppIndexed);
        new1bppIndexedBitmap.SetResolution((float)setting.XDpi, (float)setting.YDpi);
        BitmapData newBitmapData = new1bppIndexedBitmap.LockBits(
            new Rectangle(0, 0, new1bppIndexedBitmap.Width, new1bppIndexedBitmap.Height),
            ImageLockMode.WriteOnly,
            PixelFormat.Format1bppIndexed);
        int newBitmapLength = newBitmapData.Stride * newBitmapData.Height;
        byte[] newValues = new byte[newBitmapLength];
        int oldStride = oldBitmapData.Stride;
        int newStride = newBitmapData.Stride;

        int h = new32bppArgbBitmap.Height;
        int w = new32bppArgbBitmap.Width;
        // Threshold on the sum of the three colour bytes, whose maximum is 765. Example: a grey of
        // 170 per channel sums to 510 and sets the bit, while 166 sums to 498 and leaves it clear.
        int border = 500;
        for (int i = 0; i < h; ++i)
        {
            int oldIndex = i * oldStride;
            int newIndex = i * newStride;
            byte newValue = 0;
            int bitMask = 0x80;
            for (int j = 0; j < w; ++j)
            {
                // In 32bpp ARGB memory order the bytes are blue, green and red, then alpha; alpha
                // is ignored.
                int sum = oldValues[oldIndex] + oldValues[oldIndex + 1] + oldValues[oldIndex + 2];
                if (sum > border)
                {
                    // Pixels are packed most significant bit first, 8 per output byte.
                    newValue += (byte)bitMask;
                }

                // After the eighth pixel the finished byte is stored and the mask restarts at the
                // top bit.
                if (bitMask == 1)
                {
                    newValues[newIndex] = newValue;
                    ++newIndex;
                    newValue = 0;
                    bitMask = 0x80;
                }
                else
                {
                    bitMask >>= 1;
                }
                oldIndex += 4;
            }
            // Stores a partly filled last byte when the width is not a multiple of 8; its unused
            // low bits stay 0.
            if (bitMask != 0x80)
            {
                newValues[newIndex] = newValue;
            }
        }
        System.Runtime.InteropServices.Marshal.Copy(newValues, 0, newBitmapData.Scan0, newBitmapLength);
        new1bppIndexedBitmap.UnlockBits(newBitmapData);
        // Only the temporary 32bpp copy is disposed; the caller's image is left alone.
        if (new32bppArgbBitmap != image)
        {
            new32bppArgbBitmap.Dispose();
        }
        return new1bppIndexedBitmap;
    }


    /// <summary>
    /// Gets the codec for string.
    /// </summary>
    /// <param name="mimeType">Type of the MIME.</param>
    private ImageCodecInfo GetCodecForString(string mimeType)
    {
        ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
        int num = 0;
        // Linear search for the first encoder whose MIME type matches exactly, case included.
        while (num < imageEncoders.Length && imageEncoders[num].MimeType != mimeType)
        {
            num++;
        }
        if (num >= imageEncoders.Length)
        {
            return null;
        }
        return imageEncoders[num];
    }
    #endregion
}
