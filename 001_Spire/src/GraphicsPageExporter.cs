using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

/**
 <summary>
 Exports a rendered page bitmap as an image
 </summary>
*/
internal class GraphicsPageExporter : PageRenderer {
    /**
     <summary>
     Constructs GraphicsPageExporter object
     </summary>
     <param name="dc">The device context</param>
     <param name="m">source bitmap</param>
     <param name="format">The image format</param>
     <param name="cfg">The image export configuration</param>
     <param name="outStream">The stream to output the image</param>
     <param name="progress">The export progress</param>
    */
    internal GraphicsPageExporter (Graphics dc, Bitmap m, ImageFormat format, ExportOptions cfg, Stream outStream, ExportProgress progress) : base(dc) {
        sourceBitmap = m;
        imageFormat = format;
        options = cfg != null ? cfg : new ExportOptions();
        outputStream = outStream;
        emfStream = null;
        this.progress = progress;
    }

    /**
     <summary>
     Saves the image to the output stream
     </summary>
    */
    public override void Export () {
        if (sourceBitmap != null && outputStream != null) {
            try {
                if (options.UseMetafile) {
                    emfStream = new MemoryStream();
                    LayoutContext context = ImageGenerator.CreateImage(ImageGenerator.dummyGraphics,
                        sourceBitmap.Width, sourceBitmap.Height, ImageFormat.Emf,
                        options, emfStream, progress);
                    context.Render();
                    Save(sourceBitmap, outputStream);
                } else {
                    progress.Generate();
                    Save(sourceBitmap, outputStream);
                }
            } finally {
                Cleanup();
            }
        }
    }

    /**
     <summary>
     Creates an image
     </summary>
     <returns>
     1. null, when there is no source bitmap
     <para></para>
     2. the bitmap drawn from the metafile at the export resolution, when a metafile is used
     <para></para>
     3. the source bitmap otherwise
     </returns>
    */
    public override Bitmap ToBitmap () {
        if (sourceBitmap != null) {
            try {
                if (options.UseMetafile) {
                    emfStream = new MemoryStream();
                    LayoutContext context = ImageGenerator.CreateImage(ImageGenerator.dummyGraphics,
                        sourceBitmap.Width, sourceBitmap.Height, ImageFormat.Emf,
                        options, emfStream, progress);
                    context.Render();
                    return RenderAtResolution (sourceBitmap);
                }
                progress.Generate();
                return sourceBitmap;
            } finally {
                ReleaseAuxiliary();
            }
        } else
            return null;
    }

    /**
     <summary>
     Releases the auxiliary resource
     </summary>
    */
    public override void ReleaseAuxiliary () {
        if (ung != null) {
            ung.Dispose ();
            ung = null;
        }
    }

    /**
     <summary>
     Disposes of the source bitmap and the auxiliary resource
     </summary>
    */
    public override void Cleanup () {
        if (sourceBitmap != null) {
            sourceBitmap.Dispose ();
            sourceBitmap = null;
        }

        ReleaseAuxiliary();
    }

    /**
     <summary>
     Saves an image
     </summary>
     <param name="image">
     image to be save
     </param>
     <param name="imageStream">
     the stream used to save the image
     </param>
    */
    private void Save (Bitmap image, Stream imageStream) {
        if (imageFormat == ImageFormat.Jpeg) {
            ExportJpeg (image, imageStream);
            return;
        }

        if (imageFormat == ImageFormat.Tiff) {
            ExportTiff (image, imageStream);
            return;
        }
        
        image = RenderAtResolution (image);
        image.Save (imageStream, imageFormat);
        image.Dispose ();   
    }

    /**
     <summary>
     Exports the image to JPEG 
     </summary>
     <param name="image">
     image to be save
     </param>
     <param name="imageStream">
     the stream used to save the image
     </param>
    */
    private void ExportJpeg (Bitmap image, Stream imageStream) {
        const string MIME_TYPE = @"image/jpeg";

        if (options.GetJpegQuality() < 0 ||
            options.GetJpegQuality() > 100)
            throw new ArgumentOutOfRangeException ();

        EncoderParameter p = new EncoderParameter (Encoder.Quality, (long) options.GetJpegQuality());
        ImageCodecInfo jpegCodec = GetEncoder (MIME_TYPE);
        EncoderParameters ps = new EncoderParameters(1);
        ps.Param [0] = p;

        image = RenderAtResolution (image);
        image.Save (imageStream, jpegCodec, ps);
        image.Dispose ();
    }

    /**
     <summary>
     Exports the image to TIFF 
     </summary>
     <param name="image">
     image to be save
     </param>
     <param name="imageStream">
     the stream used to save the image
     </param>
    */
    private void ExportTiff (Bitmap image, Stream imageStream) {
        const string TIFF_TYPE = "image/tiff";
        Bitmap res;
        EncoderValue compression = EncoderValue.CompressionLZW;
        bool mono = false;
        TiffCompression ch = options.GetTiffCompression();

        switch (ch) {
            case TiffCompression.None:
                compression = EncoderValue.CompressionNone;
                break;
            case TiffCompression.RLE:
                mono = true;
                compression = EncoderValue.CompressionRle;
                break;
            case TiffCompression.LZW:
                compression = EncoderValue.CompressionLZW;
                break;
            case TiffCompression.CCITT3:
                mono = true;
                compression = EncoderValue.CompressionCCITT3;
                break;
            case TiffCompression.CCITT4:
                mono = true;
                compression = EncoderValue.CompressionCCITT4;
                break;
            default:
                compression = EncoderValue.CompressionLZW;
                break;
        }

        if (mono)
            res = ToMonochrome(RenderAtResolution(image), options);
        else
            res = RenderAtResolution(image);

        using (EncoderParameters encoderParams = new EncoderParameters(1))
        using (EncoderParameter encoderParam = new EncoderParameter(Encoder.Compression, (long) compression))
        {
            encoderParams.Param[0] = encoderParam;
            
            res.Save(imageStream, GetEncoder(TIFF_TYPE), encoderParams);                
            res.Dispose();
        }
    }

    /**
     <summary>
     Draws the metafile at the export resolution
     </summary>
     <param name="image">
     image to be replaced
     </param>
     <returns>
     The image itself when no metafile is used, otherwise a new bitmap drawn from the
     metafile; in that case the input image is disposed of
     </returns>
    */
    internal Bitmap RenderAtResolution (Bitmap image) {
        Image metafile;
        Bitmap res;
        int w, h;

        if (!options.UseMetafile || emfStream == null)
            return image;

        emfStream.Seek(0L, SeekOrigin.Begin);
        metafile = Image.FromStream(emfStream);
        w = (int)(metafile.Width * options.GetHorizontalResolution() / 96f + 0.5f);
        h = (int)(metafile.Height * options.GetVerticalResolution() / 96f + 0.5f);
        res = new Bitmap(w, h, PixelFormat.Format32bppArgb);
        res.SetResolution((float)options.GetHorizontalResolution(), (float)options.GetVerticalResolution());

        using (Graphics g = Graphics.FromImage(res)) {
            g.DrawImage(metafile, 0, 0, res.Width, res.Height);
        }

        emfStream.Close();

        if (image != null)
            image.Dispose();

        return res;
    }

    /**
     <summary>
     Converts an image to a bilevel image
     </summary>
     <param name="image">
     image to be converred
     </param>
     <param name="cfg">
     Bitmap export configuration
     </param>
     <returns>
     1. null, when the input bitmap is null
     <para></para>
     2. the 1 bit per pixel image otherwise
     </returns>
    */
    private Bitmap ToMonochrome (Bitmap image, ExportOptions cfg) {
        Bitmap res;
        const int cyNorm = 128;
        const int threshold = 500;
        byte[] gray;
        byte[] bw;
        int grayCount, bwCount;
        int w, h;

        if (image == null)
            return image;

        if (image.PixelFormat != PixelFormat.Format32bppArgb) {
            res = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            res.SetResolution((float)cfg.GetHorizontalResolution(), (float)cfg.GetVerticalResolution());
            using (Graphics g = Graphics.FromImage(res)) {
                g.DrawImageUnscaled(image, 0, 0);
            }
        } else
            res = image;

        BitmapData bmd = res.LockBits(new Rectangle(0, 0, res.Width, res.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        grayCount = bmd.Stride * bmd.Height;
        gray = new byte [grayCount];
        Marshal.Copy(bmd.Scan0, gray, 0, grayCount);
        res.UnlockBits(bmd);

        Bitmap bm = new Bitmap(res.Width, res.Height, PixelFormat.Format1bppIndexed);
        bm.SetResolution((float)cfg.GetHorizontalResolution(), (float)cfg.GetVerticalResolution());
        BitmapData bmbw = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height),
                                      ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
        bwCount = bmbw.Stride * bmbw.Height;
        bw = new byte [bwCount];
        h = res.Height;
        w = res.Width;

        for (int row = 0; row < h; row++) {
            int k = row * bmd.Stride;
            int x = row * bmbw.Stride;
            byte y = 0;
            int cy = cyNorm;

            for (int col = 0; col < w; col++) {
                int blu = gray[k] + gray[k + 1] + gray[k + 2];
                if (blu > threshold)
                    y += (byte) cy;
                if (cy == 1) {
                    bw [x] = y;
                    x++;
                    y = 0;
                    cy = cyNorm;
                } else
                    cy = cy >> 1;
                k += 4;
            }

            if (cy != cyNorm)
                bw [x] = y;
        }

        Marshal.Copy(bw, 0, bmbw.Scan0, bwCount);
        bm.UnlockBits(bmbw);

        if (res != image)
            res.Dispose();

        return bm;
    }

    /**
     <summary>
     Gets the encoder for a MIME type 
     </summary>
     <param name="mimeType">
     MIME type
     </param>
     <returns>
     The image encoder
     </returns>
     <remark>
     If there is no match, returns null.
     </remark>
    */
    private ImageCodecInfo GetEncoder (string mimeType) {
        ImageCodecInfo[] encoders;

        encoders = ImageCodecInfo.GetImageEncoders();
        for (int j = 0; j < encoders.Length; ++j) {
            if (encoders[j].MimeType == mimeType) {
                return encoders[j];
            }
        }            

        return null;
    }

    private Bitmap sourceBitmap;                     // image source
    private ImageFormat imageFormat;                 // image format
    private ExportOptions options;                   // image export configuration
    private Stream emfStream;                        // EMF stream
    private Stream outputStream;                     // stream to output image
    private ExportProgress progress;                 // export progress
}
