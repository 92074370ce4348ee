/*
 * Writes an EMF of pageWidth by pageHeight pixels to the output stream, using the device context
 * of a 1×1 bitmap as the reference device. WriteMetafile builds the metafile, wraps a Graphics on
 * it with SetRenderTarget, paints a transparent page and then calls renderContext.Release(). When
 * directOutput is off and ScaleToDpi is on, this first pass records into memory and a second pass
 * redraws that image into the output stream at a size scaled by XDpi and YDpi. AdjustHeaderToDpi
 * then rewrites the size fields in the header of what reached the output stream, and the stream is
 * rewound. metafileGraphics is shared state that ReleaseGraphics and Cleanup dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class EmfImageExporter : ImageExporter {
    /// <summary>
    /// A null setting is replaced by a default ConverterSetting, so later reads of ScaleToDpi, XDpi
    /// and YDpi need no null checks.
    /// </summary>
    internal EmfImageExporter(int width, int height, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, Stream stream, RenderContext context) {
        outputStream = stream;
        pageWidth = width;
        pageHeight = height;
        if (setting == null)
            converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
        else
            converterSetting = setting;
        renderContext = context;
    }
    public override void WriteMetafile() {
        // With no output stream nothing is written and nothing is allocated.
        if (outputStream == null)
            return;
        MemoryStream memoryStream = null;
        Bitmap bitmap = null;
        Graphics graphics = null;
        IntPtr hdc = System.IntPtr.Zero;
        Metafile metafile = null;
        try {
            // The 1×1 bitmap supplies only a reference hdc for the Metafile constructor; the
            // second pass also uses its resolution as the base for DPI scaling.
            bitmap = new Bitmap(1, 1);
            graphics = Graphics.FromImage(bitmap);
            hdc = graphics.GetHdc();
            // The scaled path records into a memory stream first; the second pass below reads it
            // back as an Image.
            if (!directOutput && converterSetting.ScaleToDpi) {
                memoryStream = new MemoryStream();
                metafile = new Metafile(memoryStream, hdc, new RectangleF(0f, 0f, (float)pageWidth, (float)pageHeight), MetafileFrameUnit.Pixel, metafileType);
            }
            else {
                FilledContext filledContext = renderContext as FilledContext;
                // For a solid fill whose alpha is neither 0 nor 255, the metafile is created
                // without metafileType, so GDI+ uses its default type instead of the EmfOnly set
                // in the static constructor.
                if (filledContext != null && filledContext.GetFillKind() == ShapeKind3.Solid
                    && filledContext.GetFill().GetColor().A != byte.MaxValue && filledContext.GetFill().GetColor().A != 0) {
                    metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, (float)pageWidth, (float)pageHeight), MetafileFrameUnit.Pixel);
                }
                else {
                    metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, (float)pageWidth, (float)pageHeight), MetafileFrameUnit.Pixel, metafileType);
                }
            }
            metafileGraphics = Graphics.FromImage(metafile);
            SetRenderTarget(new GraphicsWrapper(metafileGraphics));
            // Color.Empty has all ARGB components zero, so this full-page fill paints nothing
            // visible.
            metafileGraphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, pageWidth, pageHeight);
            // Release runs only after SetRenderTarget, so the metafile Graphics is already the
            // target when it runs.
            renderContext.Release();
        } finally {
            // Disposing the metafile finishes writing it to its stream, which must happen before
            // the header is read back or the stream is rewound.
            if (metafile != null) {
                metafile.Dispose();
            }
            // The hdc is released before its Graphics is disposed; GetHdc and ReleaseHdc must pair
            // on the same Graphics.
            if (hdc != System.IntPtr.Zero) {
                graphics.ReleaseHdc(hdc);
            }
            if (graphics != null) {
                graphics.Dispose();
            }
            if (bitmap != null) {
                bitmap.Dispose();
            }
            // On the scaled path the memory stream is rewound so Image.FromStream reads the
            // recorded metafile from its start.
            if (!directOutput && converterSetting.ScaleToDpi) {
                memoryStream.Seek(0L, SeekOrigin.Begin);
            }
            else {
                // On the direct path the header is patched and the stream rewound here, and the
                // method ends at the check below.
                AdjustHeaderToDpi(outputStream);
                outputStream.Seek(0L, SeekOrigin.Begin);
            }
            Cleanup();
        }
        if (directOutput || !converterSetting.ScaleToDpi || memoryStream == null)
            return;
        Graphics imageGraphics = null;
        try {
            bitmap = new Bitmap(1, 1);
            graphics = Graphics.FromImage(bitmap);
            hdc = graphics.GetHdc();
            Image image = Image.FromStream(memoryStream);
            // Adding 0.5 before the int cast rounds to nearest for positive sizes: an
            // 800-pixel-wide image with XDpi 192 on a 96 dpi reference gives 800*192/96+0.5 =
            // 1600.5, so 1600.
            int scaledWidth = (int)(image.Width * converterSetting.XDpi / bitmap.HorizontalResolution + 0.5f);
            int scaledHeight = (int)(image.Height * converterSetting.YDpi / bitmap.VerticalResolution + 0.5f);
            metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, (float)scaledWidth, (float)scaledHeight), MetafileFrameUnit.Pixel, metafileType);
            imageGraphics = Graphics.FromImage(metafile);
            imageGraphics.DrawImage(image, 0, 0, scaledWidth, scaledHeight);
        } finally {
            if (metafile != null) {
                metafile.Dispose();
            }
            if (hdc != System.IntPtr.Zero) {
                graphics.ReleaseHdc(hdc);
            }
            if (graphics != null) {
                graphics.Dispose();
            }
            if (bitmap != null) {
                bitmap.Dispose();
            }
            // The header is patched only after the second metafile has been disposed and its data
            // is complete in the stream.
            AdjustHeaderToDpi(outputStream);
            outputStream.Seek(0L, SeekOrigin.Begin);
            if (imageGraphics != null) {
                imageGraphics.Dispose();
                imageGraphics = null;
            }
            if (memoryStream != null) {
                memoryStream.Close();
                memoryStream = null;
            }
        }
    }

    /// <summary>
    /// Reads the standard EMF header: rclBounds at offset 8, rclFrame at 24, szlDevice at 72 and
    /// szlMillimeters at 80. The device DPI is pixels divided by (millimeters / 25.4). For example,
    /// 1920 pixels over 508 mm is 20 inches, so 96 dpi; with XDpi 192, scaleX is 0.5. Bounds and
    /// frame are multiplied by the scale, and the device size is divided by it. The stream must be
    /// seekable, readable and writable.
    /// </summary>
    private void AdjustHeaderToDpi(Stream stream) {
        {
            stream.Seek(8, SeekOrigin.Begin);
            byte[] boundsBytes = new byte[16];
            stream.Read(boundsBytes, 0, 16);
            int boundsLeft = System.BitConverter.ToInt32(boundsBytes, 0);
            int boundsTop = System.BitConverter.ToInt32(boundsBytes, 4);
            int boundsRight = System.BitConverter.ToInt32(boundsBytes, 8);
            int boundsBottom = System.BitConverter.ToInt32(boundsBytes, 12);
            stream.Seek(24L, SeekOrigin.Begin);
            byte[] frameBytes = new byte[16];
            stream.Read(frameBytes, 0, 16);
            int frameLeft = System.BitConverter.ToInt32(frameBytes, 0);
            int frameTop = System.BitConverter.ToInt32(frameBytes, 4);
            int frameRight = System.BitConverter.ToInt32(frameBytes, 8);
            int frameBottom = System.BitConverter.ToInt32(frameBytes, 12);
            stream.Seek(72L, SeekOrigin.Begin);
            byte[] deviceBytes = new byte[8];
            stream.Read(deviceBytes, 0, 8);
            int deviceWidth = System.BitConverter.ToInt32(deviceBytes, 0);
            int deviceHeight = System.BitConverter.ToInt32(deviceBytes, 4);
            byte[] millimeterBytes = new byte[8];
            stream.Read(millimeterBytes, 0, 8);
            int millimetersWidth = System.BitConverter.ToInt32(millimeterBytes, 0);
            int millimetersHeight = System.BitConverter.ToInt32(millimeterBytes, 4);
            float deviceDpiX = (float)deviceWidth / ((float)millimetersWidth / 25.4f);
            float deviceDpiY = (float)deviceHeight / ((float)millimetersHeight / 25.4f);
            float scaleX = deviceDpiX / converterSetting.XDpi;
            float scaleY = deviceDpiY / converterSetting.YDpi;
            // The frame lies directly after the bounds, so these eight ints are written
            // contiguously from offset 8 to 40.
            stream.Seek(8, SeekOrigin.Begin);
            stream.Write(System.BitConverter.GetBytes((int)((float)boundsLeft * scaleX)), 0, 4);
            stream.Write(System.BitConverter.GetBytes((int)((float)boundsTop * scaleY)), 0, 4);
            stream.Write(System.BitConverter.GetBytes((int)((float)boundsRight * scaleX)), 0, 4);
            stream.Write(System.BitConverter.GetBytes((int)((float)boundsBottom * scaleY)), 0, 4);
            stream.Write(System.BitConverter.GetBytes((int)((float)frameLeft * scaleX)), 0, 4);
            stream.Write(System.BitConverter.GetBytes((int)((float)frameTop * scaleY)), 0, 4);
            stream.Write(System.BitConverter.GetBytes((int)((float)frameRight * scaleX)), 0, 4);
            stream.Write(System.BitConverter.GetBytes((int)((float)frameBottom * scaleY)), 0, 4);
            // szlMillimeters is left unchanged, so the DPI implied by the new header equals the
            // target: 1920/0.5 = 3840 pixels over 20 inches gives 192.
            stream.Seek(72L, SeekOrigin.Begin);
            stream.Write(System.BitConverter.GetBytes((int)((float)deviceWidth / scaleX)), 0, 4);
            stream.Write(System.BitConverter.GetBytes((int)((float)deviceHeight / scaleY)), 0, 4);
        }
        return;
    }

    public override Bitmap CreatePreviewBitmap() {
        // Preview bitmaps are not produced by this exporter; every call throws.
        throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("戠䈢䤤䬦娨ପ娬崮帰崲刴᜶吸帺䤼圾⹀❂摄", 10));
    }
    /// <summary>
    /// Setting the field to null after Dispose makes repeated calls no-ops.
    /// </summary>
    public override void ReleaseGraphics() {
        if (metafileGraphics != null) {
            metafileGraphics.Dispose();
            metafileGraphics = null;
        }
    }

    public override void Cleanup() {
        ReleaseGraphics();
    }

    /// <summary>
    /// metafileType is shared by all instances and is used for every metafile here except the
    /// semi-transparent fill case.
    /// </summary>
    static EmfImageExporter() {
        metafileType = EmfType.EmfOnly;
    }
}
