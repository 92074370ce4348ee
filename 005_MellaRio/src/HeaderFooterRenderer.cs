/*
 * Turns header or footer text into layout content for one page. Parse hands the text to the
 * current parser state object again and again; each state is built with a reference to this
 * renderer and can use its public members. Characters collect in PendingText, and FlushText emits
 * them as one TextRun with a scaled copy of the current font. Pictures are looked up in the page
 * setup by header or footer side and by section position. They are loaded from the workbook's
 * picture store, cropped if needed, re-encoded, and cached in the caller's Hashtable by zero-based
 * index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class HeaderFooterRenderer
{
    /// <summary>
    /// One state object per parsing mode; CurrentState names the one whose Parse runs next,
    /// starting at TextState.
    /// </summary>
    public HeaderFooterParserState TextState;
    public HeaderFooterParserState ControlState;
    public HeaderFooterParserState FontState;
    public HeaderFooterParserState FontSizeState;
    public HeaderFooterParserState ColorState;
    public HeaderFooterParserState FieldState;
    public HeaderFooterParserState CurrentState;
    /// <summary>
    /// Characters gathered for the next text run; FlushText emits and clears them.
    /// </summary>
    public string PendingText;
    public FontInfo CurrentFont;
    public SheetBase Sheet;
    public int PageNumber;
    public int PageCount;
    public float PageWidth;
    public float PageHeight;
    public float SectionWidth;
    public HeaderFooterLayout Layout;
    /// <summary>
    /// Supplied by the caller and keyed by zero-based picture index, holding encoded MemoryStreams.
    /// </summary>
    private Hashtable pictureCache;
    /// <summary>
    /// Used for crop settings; chart sheets start with the first chart's page setup, and GetPicture
    /// resets it to the sheet's own.
    /// </summary>
    private PageSetupBase pageSetup;
    /// <summary>
    /// Scale[0] multiplies picture widths; Scale[1] multiplies picture heights and font sizes.
    /// </summary>
    public double[] Scale;

    public HeaderFooterRenderer(HeaderFooterLayout layout, SheetBase sheet, Hashtable cache, int pageNumber, int pageCount)
    {
        TextState = new TextParserState(this);
        ControlState = new ControlParserState(this);
        FontState = new FontParserState(this);
        FontSizeState = new FontSizeParserState(this);
        FieldState = new FieldParserState(this);
        ColorState = new ColorParserState(this);
        Sheet = sheet;
        // Starts from the workbook default style's font settings.
        CurrentFont = new FontInfo(sheet.GetApplication(), null);
        CurrentFont.CopyFrom(Sheet.GetWorkbook().GetDefaultStyle().GetFont());
        CurrentState = TextState;
        pictureCache = cache;
        Layout = layout;
        PageNumber = pageNumber;
        PageCount = pageCount;
        Scale = Layout.Scale;
        pageSetup = Sheet.GetPageSetup();
        PendingText = "";

        double width, height;
        PageSizeHelper.GetPaperSize(sheet.GetPageSetup(), out width, out height);
        // The paper size is multiplied by 72, so a width of 8.5 gives 612.
        PageWidth = (float)width * 72f;
        PageHeight = (float)height * 72f;

        SectionPosition position = Layout.Position;
        // Left, center and right sections get 80 percent of the page width, e.g. 489.6 for a
        // 612-wide page; other positions leave SectionWidth at zero.
        if (position == SectionPosition.Center || position == SectionPosition.Left || position == SectionPosition.Right)
            SectionWidth = PageWidth * 0.8f;

        if (Sheet.GetSheetKind() == SheetKind.Chart)
            pageSetup = Sheet.GetCharts().GetItem(0).GetPageSetup();

        Initialize();
    }

    public void ApplyFontSpecification(string specification)
    {
        // With no comma the whole specification is the font name, and bold and italic stay as they
        // were.
        int commaIndex = specification.IndexOf(',');
        if (commaIndex == -1)
        {
            CurrentFont.SetName(specification);
            return;
        }

        CurrentFont.SetName(specification.Substring(0, commaIndex));
        // Names with this prefix are replaced by the workbook default font name.
        if (CurrentFont.GetName().StartsWith("unreadable-prefix"))
            CurrentFont.SetName(Sheet.GetWorkbook().GetDefaultStyle().GetFont().GetName());

        specification = specification.Substring(commaIndex + 1);
        // Style words after the comma are applied in order, so a later word can clear bold or
        // italic set by an earlier one; unrecognized words are ignored.
        string[] styles = specification.Split(new char[] { ' ' });
        for (int i = 0; i < styles.Length; i++)
        {
            switch (styles[i])
            {
                case "unreadable-0":
                case "unreadable-1":
                    CurrentFont.SetBold(true);
                    break;
                case "unreadable-2":
                case "unreadable-3":
                    CurrentFont.SetItalic(true);
                    break;
                case "unreadable-4":
                    CurrentFont.SetBold(true);
                    CurrentFont.SetItalic(true);
                    break;
                case "unreadable-5":
                case "unreadable-6":
                    CurrentFont.SetItalic(false);
                    CurrentFont.SetBold(false);
                    break;
            }
        }
    }

    public ParseResult Parse(ref string text)
    {
        ParseResult result = ParseResult.None;
        try
        {
            // Each state's Parse consumes part of text through the ref parameter; the loop stops
            // when text is empty or a state returns a result other than None.
            while (text.Length > 0 && result == ParseResult.None)
                result = CurrentState.Parse(ref text);
        }
        catch
        {
            // On an exception the result so far is returned and PendingText is not flushed.
            return result;
        }

        if (PendingText.Length > 0)
            FlushText();
        return result;
    }

    public void Initialize()
    {
    }

    public void AddLineBreak()
    {
        Layout.AddLineBreak();
    }

    public void AddPicture()
    {
        HeaderFooterPicture picture = GetPicture();
        // Subtracting one turns the picture's image index into the zero-based index used by the
        // cache and picture store.
        Layout.AddPicture(GetPictureStream(picture.GetImageIndex() - 1),
            new SizeF((float)(picture.GetWidth() * Scale[0]), (float)(picture.GetHeight() * Scale[1])));
    }

    public void FlushText()
    {
        TextRun run = new TextRun();
        run.Font = new FontInfo(Sheet.GetApplication(), null);
        run.Font.CopyFrom(CurrentFont);
        // The size is scaled by Scale[1] and truncated, never below 1: size 10 at scale 0.5 gives
        // 5, at 0.05 it gives 1.
        run.Font.SetSize(Math.Max(1, (int)(run.Font.GetSize() * Scale[1])));
        run.Text = PendingText;

        // If this font cannot render the text, the default style font is tried, then a non-empty
        // workbook DefaultFontName, then the fallback name; the character set is kept.
        if (!FontHelper.CanRender(run.Font.GetName(), run.Font.GetCharSet(), run.Text))
        {
            FontInfo defaultFont = Sheet.GetWorkbook().GetDefaultStyle().GetFont();
            if (FontHelper.CanRender(defaultFont.GetName(), run.Font.GetCharSet(), run.Text))
                run.Font.SetName(defaultFont.GetName());
            else if (Sheet.GetWorkbook().GetSettings().DefaultFontName != null
                && Sheet.GetWorkbook().GetSettings().DefaultFontName.Length > 0)
                run.Font.SetName(Sheet.GetWorkbook().GetSettings().DefaultFontName);
            else
                run.Font.SetName(FontHelper.FallbackFontName);
        }

        Layout.AddTextRun(run);
        PendingText = "";
    }

    private MemoryStream GetPictureStream(int index)
    {
        // A cached stream is rewound because an earlier reader may have left it at its end.
        if (pictureCache[index] != null)
        {
            MemoryStream cached = (MemoryStream)pictureCache[index];
            cached.Seek(0L, SeekOrigin.Begin);
            return cached;
        }

        // An index past the picture store, or a picture with no bytes, yields an empty stream that
        // is not cached.
        if (index >= Sheet.GetWorkbook().GetInternalBook().GetPictureStore().GetPictures().Count)
            return new MemoryStream();

        ImageData data = ImageDataReader.Read(Sheet.GetWorkbook().GetInternalBook().GetPictureStore().GetPictures().GetItem(index));
        MemoryStream stream = new MemoryStream();
        if (data.GetBytes() == null)
            return new MemoryStream();

        stream.Write(data.GetBytes(), 0, data.GetBytes().Length);
        stream.Seek(0L, SeekOrigin.Begin);
        Image image = Image.FromStream(stream);

        PictureCrop crop = pageSetup.GetPictureSettings().GetItem(index).GetCrop();
        double left = crop.GetLeft();
        double right = crop.GetRight();
        double top = crop.GetTop();
        double bottom = crop.GetBottom();

        if (left > 0d || right > 0d || top > 0d || bottom > 0d)
        {
            // Crop fractions scale the pixel size: width 200 with left 0.1 and right 0.2 gives
            // cropX 20 and cropWidth 140.
            float cropX = (float)(image.Size.Width * left);
            float cropY = (float)(image.Size.Height * top);
            float cropWidth = (float)(image.Size.Width * (1d - left - right));
            float cropHeight = (float)(image.Size.Height * (1d - top - bottom));
            int sourceX = 0;
            int sourceY = 0;
            if (left > 0d)
                sourceX = Convert.ToInt32(image.Size.Width * left);
            sourceY = Convert.ToInt32(image.Size.Height * top);

            // The destination grows by half a pixel on each side, and the translate shifts the
            // cropped region to the bitmap origin.
            RectangleF destination = new RectangleF(cropX - 0.5f, cropY - 0.5f, cropWidth + 1f, cropHeight + 1f);
            Bitmap bitmap = new Bitmap((int)cropWidth, (int)cropHeight, PixelFormat.Format24bppRgb);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.TranslateTransform(-cropX, -cropY);
            graphics.DrawImage(image, destination, new Rectangle(sourceX, sourceY, (int)(cropWidth + 1f), (int)(cropHeight + 1f)), GraphicsUnit.Pixel);
            image = bitmap;
        }

        // An uncropped metafile is returned as its original bytes and is not cached.
        if (image is Metafile)
            return stream;

        stream = new MemoryStream();
        // Images under 8 pixels in either dimension go through ImageHelper.Save; larger ones
        // become a bitmap saved as JPEG at quality 90.
        if (image.Width < 8 || image.Height < 8)
        {
            ImageHelper.Save(image, stream);
        }
        else
        {
            image = ImageHelper.ToBitmap(image);
            ImageHelper.SaveAsJpeg(image, stream, 90L);
            stream.Seek(0L, SeekOrigin.Begin);
        }

        // Only re-encoded images reach the cache.
        pictureCache[index] = stream;
        stream.Seek(0L, SeekOrigin.Begin);
        return stream;
    }

    private HeaderFooterPicture GetPicture()
    {
        HeaderFooterPicture picture = null;
        pageSetup = Sheet.GetPageSetup();
        PictureCollection pictures = pageSetup.GetPictures();

        int position = 0;
        // Left maps to 0, Center to 1, Right to 2; any other position is treated as 0.
        SectionPosition sectionPosition = Layout.Position;
        if (sectionPosition == SectionPosition.Center)
            position = 1;
        else if (sectionPosition == SectionPosition.Right)
            position = 2;

        // Any kind other than Header counts as a footer for the lookup.
        bool isFooter = Layout.Kind != HeaderFooterKind.Header;

        if (pictures == null)
            return picture;

        // A negative index means no picture for this side and position; null is also returned when
        // the collection or shape is missing.
        int pictureIndex = pageSetup.GetPictureIndex(isFooter, position);
        if (pictureIndex < 0)
            return null;

        WorksheetShapeBase shape = pictures.GetItem(pictureIndex);
        if (shape == null)
            return picture;

        picture = (HeaderFooterPicture)shape;
        return picture;
    }
}
