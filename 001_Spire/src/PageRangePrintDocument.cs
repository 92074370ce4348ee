/// <summary>
/// Prints slides from either an sprṑ or a PartSerializer, chosen by which constructor ran and
/// remembered in usesSerializer. OnBeginPrint sets currentPage and lastPage from the printer's
/// range. Each OnPrintPage call then renders one slide image, fits it to the page keeping its
/// aspect ratio, draws it and advances currentPage until it passes lastPage.
/// </summary>
internal class PageRangePrintDocument : System.Drawing.Printing.PrintDocument {
    private readonly bool usesSerializer;

    private readonly sprṑ presentation;

    private readonly PartSerializer serializer;

    private int currentPage;

    private int lastPage;

    public PageRangePrintDocument(sprṑ source) {
        if (source == null)
            throw new System.ArgumentNullException(Spire.Presentation.Collections.GradientStopDataCollection.b("", 19));
        presentation = source;
        usesSerializer = false;
    }

    public PageRangePrintDocument(PartSerializer source) {
        if (source == null)
            throw new System.ArgumentNullException(Spire.Presentation.Collections.GradientStopDataCollection.b("", 13));
        serializer = source;
        usesSerializer = true;
    }

    protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e) {
        base.OnBeginPrint(e);
        // Only AllPages and SomePages are handled. Selection, CurrentPage or any other range
        // throws InvalidOperationException before any page prints.
        switch (PrinterSettings.PrintRange) {
            case System.Drawing.Printing.PrintRange.AllPages:
                currentPage = 1;
                if (usesSerializer)
                    lastPage = serializer.zhb().Count;
                else
                    lastPage = presentation.abcz().ᜃ();
                return;
            case System.Drawing.Printing.PrintRange.SomePages:
                currentPage = PrinterSettings.FromPage;
                lastPage = PrinterSettings.ToPage;
                return;
            default:
                throw new System.InvalidOperationException(Spire.Presentation.Collections.GradientStopDataCollection.b("", 7));
        }
    }

    protected override void OnPrintPage(System.Drawing.Printing.PrintPageEventArgs e) {
        base.OnPrintPage(e);
        // PageSettings.Bounds is in hundredths of an inch, so multiplying by dots per inch and
        // dividing by 100 gives device dots.
        float printableWidth = e.PageSettings.Bounds.Width * e.PageSettings.PrinterResolution.X / 100f;
        float printableHeight = e.PageSettings.Bounds.Height * e.PageSettings.PrinterResolution.Y / 100f;
        float width;
        if (usesSerializer)
            width = serializer.ᜢ().Size.Width;
        else
            width = presentation.ᜟ().Width;
        float height;
        if (usesSerializer)
            height = serializer.ᜢ().Size.Height;
        else
            height = presentation.ᜟ().Height;
        float widthScale = printableWidth / width;
        float heightScale = printableHeight / height;
        float aspect = width / height;
        // The axis with the smaller scale limits the fit. Example: a 960 by 540 slide on an 850 by
        // 1100 page at 600 dpi gives scales of 5.31 and 12.22, so width becomes 850 and height
        // becomes 850 / 1.78, about 478.
        if (widthScale < heightScale) {
            width = e.PageSettings.Bounds.Width;
            height = width / aspect;
        } else {
            height = e.PageSettings.Bounds.Height;
            width = height * aspect;
        }
        // 2.5 times each hard margin is taken off the fitted width and height. With a margin of
        // 25, the example above becomes 787.5 by about 415.6.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0f, 0f, width - e.PageSettings.HardMarginX * 2.5f, height - e.PageSettings.HardMarginY * 2.5f);
        System.Drawing.Image image;
        // The serializer list is indexed from zero, hence currentPage - 1, while the sprṑ path
        // passes currentPage itself.
        if (usesSerializer)
            image = (serializer.zhb()[currentPage - 1] as DeckSlide).ᜀ(2f, 2f);
        else
            image = presentation.ᜀ(currentPage).ᜀ(2d, 2d);
        e.Graphics.DrawImage(image, bounds);
        currentPage += 1;
        e.HasMorePages = currentPage <= lastPage;
    }

    protected override void OnQueryPageSettings(System.Drawing.Printing.QueryPageSettingsEventArgs e) {
        base.OnQueryPageSettings(e);
    }
}
