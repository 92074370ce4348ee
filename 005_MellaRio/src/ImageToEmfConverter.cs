/*
 * Draws the source object onto a GDI+ surface and writes the result to the output stream, either
 * as an EMF metafile or, for shapes that need a bitmap, as a PNG. Render picks the metafile type
 * and the drawing target, wraps the Graphics for the base class and lets the source draw itself.
 * When DPI scaling is on and the converter is not closed, the first pass records into a memory
 * buffer. A second pass then redraws that picture into a metafile sized for the configured DPI.
 * AdjustEmfHeader then rescales the size fields in the written EMF header.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ImageToEmfConverter : EmfExporterBase {
    /// <summary>
    /// A null settings argument falls back to a default ConverterSetting, so later reads of
    /// converterSettings need no null check.
    /// </summary>
    internal ImageToEmfConverter(int width, int height, ConverterSetting settings, Stream stream, ExportContext context) {
        outputStream = stream;
        widthPixels = width;
        heightPixels = height;
        converterSettings = settings ?? new ConverterSetting();
        sourceImage = context;
    }

    public override void Render() {
        // Without a stream there is nothing to write, so Render returns before creating any GDI
        // resources.
        if (outputStream == null)
            return;
        MemoryStream buffer = null;
        Bitmap bitmap = null;
        Graphics screen = null;
        IntPtr hdc = IntPtr.Zero;
        Metafile metafile = null;
        bool savedAsPng = false;
        try {
            // The 1x1 bitmap only supplies a device context, which the Metafile constructors need
            // as the reference device.
            bitmap = new Bitmap(1, 1);
            screen = Graphics.FromImage(bitmap);
            hdc = screen.GetHdc();
            ShapeFormat shape = sourceImage as ShapeFormat;
            // EMF+-only is used only when the save format is EmfPlus and the source is one of the
            // two renderable kinds; emfType is static, so this choice is shared by every instance.
            if (converterSettings.SaveFormat == ExcelSaveFormat.EmfPlus && (sourceImage is PlusOnlyRenderable || sourceImage is EmfOnlyRenderable))
                emfType = EmfType.EmfPlusOnly;
            else
                emfType = EmfType.EmfOnly;
            // A nonzero size unit means the width and height are in that unit; charts and pictures
            // keep their values, and other kinds are converted to pixels in place.
            if (shape != null && shape.GetSizeUnit() != 0) {
                int unit = shape.GetSizeUnit();
                if (shape.GetDataType() != CellDataType.Chart && shape.GetDataType() != CellDataType.Picture)
                    ImageUnitHelper.ConvertToPixels(unit, widthPixels, heightPixels, out widthPixels, out heightPixels);
            }
            // With DPI scaling the first recording goes to a memory buffer rather than the output,
            // so the second pass can redraw it at the target size.
            if (!isClosed && converterSettings.ScaleByDpi) {
                buffer = new MemoryStream();
                metafile = new Metafile(buffer, hdc, new RectangleF(0, 0, widthPixels, heightPixels), MetafileFrameUnit.Pixel, emfType);
            } else if (shape == null) {
                metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, widthPixels, heightPixels), MetafileFrameUnit.Pixel, emfType);
            } else if ((shape.GetDataType() == CellDataType.Shape || shape.GetDataType() == CellDataType.TextBox)
                && shape.GetFillFormat().GetColor().A != 255
                && shape.GetFillFormat().GetColor().A != 0) {
                metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, widthPixels, heightPixels), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
            } else if (ImageUnitHelper.RequiresBitmap(shape)) {
                bitmap = new Bitmap(widthPixels, heightPixels);
            } else {
                metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, widthPixels, heightPixels), MetafileFrameUnit.Pixel, emfType);
            }
            // On the bitmap path, antialiasing is turned on and the surface starts fully
            // transparent.
            if (metafile == null) {
                graphics = Graphics.FromImage(bitmap);
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, widthPixels, heightPixels));
            } else {
                graphics = Graphics.FromImage(metafile);
            }
            // The wrapper must be set before Draw, because the source draws through the base
            // class's graphics.
            SetGraphics(new GraphicsWrapper(graphics));
            graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, widthPixels, heightPixels);
            sourceImage.Draw();
        } finally {
            // Disposing the metafile completes the recording in its stream, so the header can only
            // be read back after this.
            if (metafile != null) {
                metafile.Dispose();
            } else {
                // The flag keeps the EMF header rewrite from running on PNG data.
                savedAsPng = true;
                bitmap.Save(outputStream, ImageFormat.Png);
            }
            // The device context is released before its Graphics is disposed, as GDI+ requires.
            if (hdc != IntPtr.Zero) screen.ReleaseHdc(hdc);
            if (screen != null) screen.Dispose();
            if (bitmap != null) bitmap.Dispose();
            // In scaling mode only the buffer is rewound for reading; otherwise the output is
            // final, so its header is adjusted and the stream rewound.
            if (!isClosed && converterSettings.ScaleByDpi) {
                buffer.Seek(0, SeekOrigin.Begin);
            } else {
                if (!savedAsPng) AdjustEmfHeader(outputStream);
                outputStream.Seek(0, SeekOrigin.Begin);
            }
            // EndRender runs even when drawing throws.
            EndRender();
        }
        // The second pass runs only in scaling mode and only when a buffer was recorded.
        if (isClosed || !converterSettings.ScaleByDpi || buffer == null)
            return;
        Graphics target = null;
        try {
            bitmap = new Bitmap(1, 1);
            screen = Graphics.FromImage(bitmap);
            hdc = screen.GetHdc();
            Image image = Image.FromStream(buffer);
            // Adding 0.5 before truncating rounds to nearest: width 200, XDpi 192, reference
            // resolution 96 gives 400.5, which becomes 400.
            int width = (int)(image.Width * converterSettings.XDpi / bitmap.HorizontalResolution + 0.5f);
            int height = (int)(image.Height * converterSettings.YDpi / bitmap.VerticalResolution + 0.5f);
            metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, width, height), MetafileFrameUnit.Pixel, emfType);
            target = Graphics.FromImage(metafile);
            target.DrawImage(image, 0, 0, width, height);
        } finally {
            if (metafile != null) metafile.Dispose();
            if (hdc != IntPtr.Zero) screen.ReleaseHdc(hdc);
            if (screen != null) screen.Dispose();
            if (bitmap != null) bitmap.Dispose();
            // The header is rewritten after the final metafile is disposed, once its bytes exist
            // in the stream.
            AdjustEmfHeader(outputStream);
            outputStream.Seek(0, SeekOrigin.Begin);
            if (target != null) {
                target.Dispose();
                target = null;
            }
            if (buffer != null) {
                buffer.Close();
                buffer = null;
            }
        }
    }

    /// <summary>
    /// Uses the standard EMF header layout: bounds at offset 8, frame at 24, device size in pixels
    /// at 72 and in millimetres at 80, which the second read reaches without a seek.
    /// </summary>
    private void AdjustEmfHeader(Stream stream) {
        outputStream.Seek(8, SeekOrigin.Begin);
        var boundsBytes = new byte[16];
        outputStream.Read(boundsBytes, 0, 16);
        var boundsLeft = BitConverter.ToInt32(boundsBytes, 0);
        var boundsTop = BitConverter.ToInt32(boundsBytes, 4);
        var boundsRight = BitConverter.ToInt32(boundsBytes, 8);
        var boundsBottom = BitConverter.ToInt32(boundsBytes, 12);
        outputStream.Seek(24, SeekOrigin.Begin);
        var frameBytes = new byte[16];
        outputStream.Read(frameBytes, 0, 16);
        var frameLeft = BitConverter.ToInt32(frameBytes, 0);
        var frameTop = BitConverter.ToInt32(frameBytes, 4);
        var frameRight = BitConverter.ToInt32(frameBytes, 8);
        var frameBottom = BitConverter.ToInt32(frameBytes, 12);
        outputStream.Seek(72, SeekOrigin.Begin);
        var devicePixelBytes = new byte[8];
        outputStream.Read(devicePixelBytes, 0, 8);
        var devicePixelsX = BitConverter.ToInt32(devicePixelBytes, 0);
        var devicePixelsY = BitConverter.ToInt32(devicePixelBytes, 4);
        var deviceMillimeterBytes = new byte[8];
        outputStream.Read(deviceMillimeterBytes, 0, 8);
        var deviceMillimetersX = BitConverter.ToInt32(deviceMillimeterBytes, 0);
        var deviceMillimetersY = BitConverter.ToInt32(deviceMillimeterBytes, 4);
        // Pixels divided by inches gives DPI: 1920 pixels over 508 mm (20 inches) is 96.
        var deviceDpiX = devicePixelsX / (deviceMillimetersX / 25.4f);
        var deviceDpiY = devicePixelsY / (deviceMillimetersY / 25.4f);
        // Device DPI 96 with a target of 192 gives a scale of 0.5, which halves bounds and frame
        // and doubles the device pixel size.
        var scaleX = deviceDpiX / converterSettings.XDpi;
        var scaleY = deviceDpiY / converterSettings.YDpi;
        // Bounds and frame lie next to each other from offset 8, so eight writes in a row cover
        // both; products are truncated to int.
        outputStream.Seek(8, SeekOrigin.Begin);
        outputStream.Write(BitConverter.GetBytes((int)(boundsLeft * scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(boundsTop * scaleY)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(boundsRight * scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(boundsBottom * scaleY)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(frameLeft * scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(frameTop * scaleY)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(frameRight * scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(frameBottom * scaleY)), 0, 4);
        // Only the pixel size is rewritten and the millimetres stay, so the DPI read back matches
        // the setting: 3840 pixels over 508 mm is 192.
        outputStream.Seek(72, SeekOrigin.Begin);
        outputStream.Write(BitConverter.GetBytes((int)(devicePixelsX / scaleX)), 0, 4);
        outputStream.Write(BitConverter.GetBytes((int)(devicePixelsY / scaleY)), 0, 4);
    }

    /// <summary>
    /// Output goes only to the stream and no bitmap is kept, so asking for an image always throws.
    /// </summary>
    public override Bitmap GetImage() {
        throw new InvalidOperationException();
    }

    /// <summary>
    /// Setting the field to null makes a repeated call do nothing.
    /// </summary>
    public override void DisposeGraphics() {
        if (graphics != null) {
            graphics.Dispose();
            graphics = null;
        }
    }

    public override void Finish() {
        EndExport();
    }

    /// <summary>
    /// Gives the shared static emfType plain EMF as its value before any instance renders.
    /// </summary>
    static ImageToEmfConverter() {
        emfType = EmfType.EmfOnly;
    }
}
