/*
 * Renders a spreadsheet into a raster image and writes it to a stream, and also defines a syntax
 * node that carries a single byte code. The exporter either lets the renderer draw directly or
 * first exports the sheet to an in-memory EMF metafile and then rasterizes it at the configured
 * DPI. SaveImage picks TIFF, JPEG or a plain save, and each path first passes the image through
 * ScaleToDpi. RunExport releases the bitmap and the graphics when it finishes, while RenderBitmap
 * releases only the graphics so the caller can keep the returned bitmap.
 */
using System;
using System.IO;
using System.Resources;
using System.Runtime.CompilerServices;
using Microsoft.CSharp;
using System.ComponentModel.Design;
using System.Text;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Security;
using System.Runtime.Remoting;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Xml.Serialization;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Stores one byte and reports it as both code and kind; the constructors only pass the operand and
/// optional children to the base.
/// </summary>
internal class ByteOperationNode : OperationNode {
    private byte code;

    public ByteOperationNode(SyntaxNode operand, byte code) : base(operand) {
        this.code = code;
    }

    public ByteOperationNode(SyntaxNode operand, SyntaxNode left, SyntaxNode right, byte code) : base(operand, left, right) {
        this.code = code;
    }

    public ByteOperationNode(SyntaxNode operand, SyntaxNode[] left, SyntaxNode[] right, byte code) : base(operand, left, right) {
        this.code = code;
    }

    /// <summary>
    /// A byte widens to a non-negative int, so the result is always in 0–255.
    /// </summary>
    public override int GetCode() {
        return code & 0xFF;
    }

    public override int GetKind() {
        return code & 0xFF;
    }

    public override bool HasCode() {
        return true;
    }
}

internal class RasterImageExporter : ExporterBase {
    private Bitmap bitmap;
    private ImageFormat imageFormat;
    /// <summary>
    /// Never null after construction, because a default ConverterSetting replaces a null argument.
    /// </summary>
    private ConverterSetting settings;
    private Stream output;
    /// <summary>
    /// Holds the EMF output between the metafile export and ScaleToDpi; it stays null when
    /// metafiles are off.
    /// </summary>
    private Stream metafileStream;
    private SheetRenderer renderer;

    internal RasterImageExporter(Graphics graphics, Bitmap bitmap, ImageFormat imageFormat, ConverterSetting settings, Stream output, SheetRenderer renderer) : base(graphics) {
        this.bitmap = bitmap;
        this.imageFormat = imageFormat;
        if (settings == null) {
            this.settings = new ConverterSetting();
        } else {
            this.settings = settings;
        }
        this.output = output;
        metafileStream = null;
        this.renderer = renderer;
    }

    /// <summary>
    /// Returns without doing anything when there is no bitmap or no output stream. The finally
    /// block disposes the bitmap and graphics even if an export throws, so an instance supports one
    /// export.
    /// </summary>
    public override void RunExport() {
        if (bitmap == null) {
            return;
        }
        if (output == null) {
            return;
        }
        try {
            if (settings.UseMetafile) {
                metafileStream = new MemoryStream();
                ConverterSetting setting = null;
                ShapeContext context = ImageFactory.CreateExporter(ImageFactory.MeasureGraphics, bitmap.Width, bitmap.Height, ImageFormat.Emf, setting, metafileStream, renderer);
                ((MetafileExporter)context).LeaveStreamOpen = true;
                context.Export();
                SaveImage(bitmap, output);
                return;
            }
            renderer.Draw();
            SaveImage(bitmap, output);
        } finally {
            DisposeAll();
        }
    }

    /// <summary>
    /// Only the graphics is disposed here, so the returned bitmap remains usable; with metafiles
    /// on, it is the new raster made by ScaleToDpi.
    /// </summary>
    public override Bitmap RenderBitmap() {
        if (bitmap == null) {
            return null;
        }
        Bitmap result;
        try {
            if (settings.UseMetafile) {
                metafileStream = new MemoryStream();
                ConverterSetting setting = null;
                ShapeContext context = ImageFactory.CreateExporter(ImageFactory.MeasureGraphics, bitmap.Width, bitmap.Height, ImageFormat.Emf, setting, metafileStream, renderer);
                ((MetafileExporter)context).LeaveStreamOpen = true;
                context.Export();
                result = ScaleToDpi(bitmap);
            } else {
                renderer.Draw();
                result = bitmap;
            }
        } finally {
            DisposeGraphics();
        }
        return result;
    }

    public override void DisposeGraphics() {
        if (graphics != null) {
            graphics.Dispose();
            graphics = null;
        }
    }

    public override void DisposeAll() {
        if (bitmap != null) {
            bitmap.Dispose();
            bitmap = null;
        }
        DisposeGraphics();
    }

    /// <summary>
    /// When metafiles are off, ScaleToDpi returns the same instance, so the Dispose after Save
    /// releases the caller's image.
    /// </summary>
    private void SaveImage(Bitmap image, Stream stream) {
        if (imageFormat == ImageFormat.Tiff) {
            SaveTiff(image, stream);
            return;
        }
        if (imageFormat == ImageFormat.Jpeg) {
            SaveJpeg(image, stream);
            return;
        }
        Bitmap scaled = ScaleToDpi(image);
        scaled.Save(stream, imageFormat);
        scaled.Dispose();
    }

    private void SaveJpeg(Bitmap image, Stream stream) {
        ConverterSetting setting = settings;
        // Quality must be in 0–100 inclusive; a value outside that range throws before anything is
        // written to the stream.
        if (setting.JPEGQuality < 0) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("悤悋悊忌怍怎怏態怗急怑", 11));
        }
        if (setting.JPEGQuality > 100) {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("悤悋悊忌怍怎怏態怗急怑", 11));
        }
        EncoderParameter quality = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long) setting.JPEGQuality);
        ImageCodecInfo codec = GetEncoder(RecordTableEnumerator.GetString("怢急恏忏応急怗快恎", 11));
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;
        Bitmap scaled = ScaleToDpi(image);
        scaled.Save(stream, codec, parameters);
        scaled.Dispose();
    }

    private void SaveTiff(Bitmap image, Stream stream) {
        // TIFF output always uses LZW compression.
        EncoderValue compression = EncoderValue.CompressionLZW;
        Bitmap scaled = ScaleToDpi(image);
        ImageCodecInfo codec = GetEncoder(RecordTableEnumerator.GetString("悤忔快応員怤急", 13));
        System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Compression;
        EncoderParameters parameters = new EncoderParameters(1);
        EncoderParameter parameter = new EncoderParameter(encoder, (long) compression);
        parameters.Param[0] = parameter;
        scaled.Save(stream, codec, parameters);
        scaled.Dispose();
    }

    /// <summary>
    /// Rasterizes the stored metafile only when metafiles are on and a stream exists; otherwise it
    /// returns the input unchanged.
    /// </summary>
    internal Bitmap ScaleToDpi(Bitmap image) {
        ConverterSetting setting = settings;
        Stream stream = metafileStream;
        if (setting.UseMetafile) {
            if (stream != null) {
                stream.Seek(0, SeekOrigin.Begin);
                Image metafile = Image.FromStream(stream);
                // Size scales from screen DPI to target DPI, rounded half up; for example, 960 ×
                // 300 / 96 = 3000, plus 0.5, truncates to 3000 pixels. Graphics must not have been
                // disposed yet.
                int width = (int) (metafile.Width * setting.XDpi / graphics.DpiX + 0.5f);
                int height = (int) (metafile.Height * setting.YDpi / graphics.DpiY + 0.5f);
                Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                result.SetResolution(setting.XDpi, setting.YDpi);
                using (Graphics target = Graphics.FromImage(result)) {
                    target.DrawImage(metafile, 0, 0, result.Width, result.Height);
                }
                // Closing the stream and disposing the input means the caller must use only the
                // returned bitmap.
                stream.Close();
                if (image != null) {
                    image.Dispose();
                }
                return result;
            }
        }
        return image;
    }

    /// <summary>
    /// Scans the installed encoders and returns the first one whose MimeType exactly matches the
    /// string, or null when none matches.
    /// </summary>
    private ImageCodecInfo GetEncoder(string mimeType) {
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (int index = 0; index < encoders.Length; index++) {
            if (encoders[index].MimeType != mimeType) {
                continue;
            }
            return encoders[index];
        }
        return null;
    }
}
