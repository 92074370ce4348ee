/// <summary>
/// Holds a page's size, five axis-bound views, content and zoom areas, label layout and a list of
/// nested PrintLayout sub-pages, and draws them through a RenderContext. Page size lives in
/// pageContent, and its width and height feed GetPageSize, GetInnerBounds, ClampBounds, the clip
/// scaling and DrawBorder. Refresh and Render choose between LayoutHelper and LabelFormatter by the
/// format value tested in HasMultiplePages. Render draws each sub-page through GetRenderer, so
/// SetRenderer must be called first. Most other members are field accessors, often paired as an
/// internal concrete getter and a public interface getter that return the same object.
/// </summary>
internal class PrintLayout : ElementItem2 {
    private RenderContext renderer;
    private AnimationEffect6 pageOne;
    private AnimationEffect6 pageTwo;
    private AnimationEffect6 pageThree;
    private AnimationEffect6 pageFour;
    private EffectTimer zoomSetting;
    /// <summary>
    /// Set to 14 in Initialize. HasMultiplePages returns false for 14, so by default Refresh and
    /// Render go to LabelFormatter.
    /// </summary>
    private SymbolSet format;
    private EntryCollection2 pageList;
    private TextAutoFit pageContent;
    private TextAutoFit zoomContent;
    private PageCountInfo pageCount;
    private bool modified;
    private bool visible;
    private bool enabled;
    private LabelLayout labelLayout;
    private AnimationEffect6 pageFive;
    private int minimumWidth;
    private int maximumWidth;
    private int pageSpacing;
    private int marginValue;
    private int spacing;
    private int maximumHeight;
    private BoxMetrics pageOneHost;
    private BoxMetrics pageTwoHost;
    private BoxMetrics pageThreeHost;
    private ChartFrame pageSettingsHolder;
    private bool modifiedFlag;
    private bool canEdit;
    private bool printable;
    private bool selected;
    private string titleText;
    /// <summary>
    /// Nested PrintLayout pages that RenderSubPages turns into images and draws onto this layout's
    /// renderer.
    /// </summary>
    private ElementCollection2 pageSettings;
    private bool open;
    private int pageIndex;
    private ArcContext pageSettingsObject;
    private int leftMargin;
    private int topMargin;
    private System.Drawing.Font titleFont;
    private int leftOffset;
    private int marginSize;
    private int clipWidthValue;
    /// <summary>
    /// Stored and returned as given; no shown method here reads it.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    private float scaleFactor;
    internal bool isDirty;
    internal AnimationEffect6 pageOneView;
    internal double offsetX;
    internal double offsetY;
    /// <summary>
    /// Clip values are kept in page units; GetClipRectangle converts them to a 0 to 4000 scale on
    /// request.
    /// </summary>
    internal int clipX;
    internal int clipY;
    internal int clipWidth;
    internal int clipHeight;
    internal bool isClipped;

    /// <summary>
    /// A null font is allowed; Initialize then creates a 10 point default title font.
    /// </summary>
    public PrintLayout(System.Drawing.Font font) {
        Initialize(font);
    }

    public PrintLayout() {
        Initialize(null);
    }

    /// <summary>
    /// Every child object gets this layout as its owner, so the children exist before any getter
    /// can hand them out.
    /// </summary>
    private void Initialize(System.Drawing.Font font) {
        if (font == null) {
            titleFont = new System.Drawing.Font(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), 10f);
        } else {
            titleFont = font;
        }
        pageIndex = 2;
        pageSettingsObject = new ArcContext();
        pageOne = new AnimationEffect6(this, AxisDirection.Category);
        pageTwo = new AnimationEffect6(this, AxisDirection.SecondaryCategory);
        // pageTwo, pageFour and pageFive are switched off with IsPreserved(false); pageOne and
        // pageThree keep whatever AnimationEffect6 starts with.
        pageTwo.IsPreserved(false);
        pageThree = new AnimationEffect6(this, AxisDirection.Value);
        pageFour = new AnimationEffect6(this, AxisDirection.SecondaryValue);
        pageFour.IsPreserved(false);
        pageFive = new AnimationEffect6(this, AxisDirection.Series);
        pageFive.IsPreserved(false);
        pageContent = new TextAutoFit(this, this, RenderStage.Page, EffectKind3.Page);
        // The default page is 480 by 288. GetPageSize and every clip or clamp calculation start
        // from this size.
        pageContent.SetWidth(480);
        pageContent.SetHeight(288);
        pageCount = new PageCountInfo(this);
        modified = false;
        visible = true;
        enabled = true;
        labelLayout = new LabelLayout(this, this, RenderStage.Label);
        pageList = new EntryCollection2(this);
        zoomContent = new TextAutoFit(this, this, RenderStage.Zoom, EffectKind3.Zoom);
        zoomSetting = new EffectTimer(this, this, RenderStage.Title, EffectKind3.Title);
        format = (SymbolSet)14;
        minimumWidth = 100;
        maximumWidth = 150;
        pageSpacing = 150;
        maximumHeight = 100;
        marginValue = 15;
        spacing = 20;
        pageOneHost = new BoxMetrics(this);
        pageTwoHost = new BoxMetrics(this);
        pageThreeHost = new BoxMetrics(this);
        pageSettingsHolder = new ChartFrame(this);
        modifiedFlag = false;
        canEdit = true;
        printable = true;
        selected = false;
        titleText = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
        pageSettings = new ElementCollection2();
        open = true;
    }

    /// <summary>
    /// Returns 1 instead of 0 so the divisions in GetClipRectangle cannot divide by zero. Any other
    /// value, including a negative one, is returned unchanged.
    /// </summary>
    public int GetPageWidthValue() {
        if (pageContent.Width() == 0) {
            return 1;
        } else {
            return pageContent.Width();
        }
    }

    /// <summary>
    /// Values below 1 throw instead of being stored, so this setter never writes a zero or negative
    /// width.
    /// </summary>
    public void SetPageWidth(int value) {
        if (value < 1) {
            throw new System.Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13));
        }

        pageContent.SetWidth(value);
    }

    public int GetPageHeightValue() {
        if (pageContent.Height() == 0) {
            return 1;
        } else {
            return pageContent.Height();
        }
    }

    /// <summary>
    /// Same rule as SetPageWidth: heights below 1 throw and are not stored.
    /// </summary>
    public void SetPageHeight(int value) {
        if (value < 1) {
            throw new System.Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13));
        }

        pageContent.SetHeight(value);
    }

    public int LeftMargin() {
        return leftMargin;
    }

    /// <summary>
    /// Writes leftMargin, which LeftMargin returns and RenderSubPages uses as the x position of a
    /// sub-page on its parent.
    /// </summary>
    public void SetPageCount(int value) {
        leftMargin = value;
    }

    public int TopMargin() {
        return topMargin;
    }

    /// <summary>
    /// topMargin is the y position RenderSubPages uses when it draws this layout as a sub-page.
    /// </summary>
    public void SetTopMargin(int value) {
        topMargin = value;
    }

    internal AnimationEffect6 GetPageOneView() {
        return pageOne;
    }

    public IRenderOptions FirstPage() {
        return pageOne;
    }

    internal AnimationEffect6 GetPageTwoView() {
        return pageTwo;
    }

    public IRenderOptions GetAlternatePage() {
        return pageTwo;
    }

    internal TextAutoFit GetPageWidthHeight() {
        return pageContent;
    }

    public ContentNode PageContent() {
        return pageContent;
    }

    internal PageCountInfo GetPageCountValue() {
        return pageCount;
    }

    public IPageCountInfo PageCountView() {
        return pageCount;
    }

    public int MinimumWidth() {
        return minimumWidth;
    }

    /// <summary>
    /// Values outside 20 to 2000 are ignored without an error, and the old value stays.
    /// </summary>
    public void SetMinimumWidth(int value) {
        if (value >= 20) {
            if (value <= 2000) {
                minimumWidth = value;
            }
        }
    }

    public int MaximumWidth() {
        return maximumWidth;
    }

    /// <summary>
    /// Accepts 0 to 500; other values are ignored without an error.
    /// </summary>
    public void SetMaximumWidth(int value) {
        if (value >= 0) {
            if (value <= 500) {
                maximumWidth = value;
            }
        }
    }

    public int PageSpacingValue() {
        return pageSpacing;
    }

    /// <summary>
    /// Accepts 0 to 500. An accepted value is stored and also pushed to every entry in pageList.
    /// The foreach casts each entry to ChartSeries2, so an entry of another type throws
    /// InvalidCastException.
    /// </summary>
    public void SetPageSpacing(int value) {
        if (value < 0) {
            return;
        }
        if (value <= 500) {
            pageSpacing = value;
            foreach (ChartSeries2 series in pageList) {
                series.SetSpacing(value);
            }
        }
    }

    public int MarginValue() {
        return marginValue;
    }

    /// <summary>
    /// No range check, unlike the spacing and width setters above.
    /// </summary>
    public void SetMarginValue(int value) {
        marginValue = value;
    }

    public int MaximumHeight() {
        return maximumHeight;
    }

    public void SetMaximumHeight(int value) {
        maximumHeight = value;
    }

    public bool IsPrintable() {
        return printable;
    }

    public void SetPrintable(bool value) {
        printable = value;
    }

    public bool CanEdit() {
        return canEdit;
    }

    public void SetCanEdit(bool value) {
        canEdit = value;
    }

    internal ChartFrame GetPageSettingsHolder() {
        return pageSettingsHolder;
    }

    public ChartObject GetPageFormat() {
        return pageSettingsHolder;
    }

    public bool IsModified() {
        return modified;
    }

    public void SetDirty(bool value) {
        modified = value;
    }

    public bool IsVisible() {
        return visible;
    }

    public void SetFirstPageVisible(bool value) {
        visible = value;
    }

    public bool IsEnabled() {
        return enabled;
    }

    public void SetEnabled(bool value) {
        enabled = value;
    }

    internal LabelLayout GetLabelLayout() {
        return labelLayout;
    }

    public IDisplayUnit LabelDisplay() {
        return labelLayout;
    }

    internal EntryCollection2 GetPageList() {
        return pageList;
    }

    public INodeCollection Pages() {
        return pageList;
    }

    internal TextAutoFit GetZoomControl() {
        return zoomContent;
    }

    public ContentNode ZoomContent() {
        return zoomContent;
    }

    public bool IsSelected() {
        return selected;
    }

    public void SetSelected(bool value) {
        selected = value;
    }

    public int SpacingValue() {
        return spacing;
    }

    public void SetSpacing(int value) {
        spacing = value;
    }

    internal AnimationEffect6 GetPageThreeView() {
        return pageThree;
    }

    public IRenderOptions GetThirdPage() {
        return pageThree;
    }

    internal AnimationEffect6 GetPageFourView() {
        return pageFour;
    }

    public IRenderOptions GetSecondPage() {
        return pageFour;
    }

    internal AnimationEffect6 GetPageFiveView() {
        return pageFive;
    }

    public IRenderOptions GetFifthPage() {
        return pageFive;
    }

    internal EffectTimer GetZoomSetting() {
        return zoomSetting;
    }

    public ITextSettings ZoomText() {
        return zoomSetting;
    }

    public SymbolSet GetColorScheme() {
        return format;
    }

    public void SetFormat(SymbolSet value) {
        format = value;
    }

    internal BoxMetrics GetPageOneHost() {
        return pageOneHost;
    }

    public IPageSource PageOneSource() {
        return pageOneHost;
    }

    internal BoxMetrics GetPageTwoHost() {
        return pageTwoHost;
    }

    public IPageSource PageTwoSource() {
        return pageTwoHost;
    }

    internal BoxMetrics GetPageThreeHost() {
        return pageThreeHost;
    }

    public IPageSource PageThreeSource() {
        return pageThreeHost;
    }

    public bool IsModifiedFlag() {
        return modifiedFlag;
    }

    /// <summary>
    /// Writes modifiedFlag, the value IsModifiedFlag returns, not printable.
    /// </summary>
    public void SetIsPrintable(bool value) {
        modifiedFlag = value;
    }

    public string TitleText() {
        return titleText;
    }

    public void SetTitleText(string value) {
        titleText = value;
    }

    public bool IsOpen() {
        return open;
    }

    public void SetOpen(bool value) {
        open = value;
    }

    public IElementList GetPageSettings() {
        return pageSettings;
    }

    public int PageIndexValue() {
        return pageIndex;
    }

    public void SetPageIndex(int value) {
        pageIndex = value;
    }

    internal ArcContext GetPageSettingsObject() {
        return pageSettingsObject;
    }

    /// <summary>
    /// Replaces the colors on the ArcContext's paths. It does not change format, which
    /// GetColorScheme returns.
    /// </summary>
    public void SetColorScheme(System.Drawing.Color[] colors) {
        pageSettingsObject.Paths().SetColors(colors);
    }

    /// <summary>
    /// Returns true only for the values that have a return true case. Every other value, including
    /// the default 14, unlisted values and the break cases, falls through to false. For example, 3
    /// sends Refresh and Render to LayoutHelper, and 14 sends them to LabelFormatter.
    /// </summary>
    internal bool HasMultiplePages() {
        switch (GetColorScheme()) {
        case (SymbolSet)3:
            return true;
        case (SymbolSet)4:
            return true;
        case (SymbolSet)5:
            return true;
        case (SymbolSet)6:
            break;
        case (SymbolSet)7:
            break;
        case (SymbolSet)8:
            break;
        case (SymbolSet)9:
            return true;
        case (SymbolSet)10:
            return true;
        case (SymbolSet)11:
            return true;
        case (SymbolSet)12:
            break;
        case (SymbolSet)13:
            break;
        case (SymbolSet)14:
            break;
        case (SymbolSet)15:
            break;
        case (SymbolSet)16:
            break;
        case (SymbolSet)17:
            return true;
        case (SymbolSet)18:
            return true;
        case (SymbolSet)19:
            return true;
        case (SymbolSet)20:
            return true;
        case (SymbolSet)21:
            return true;
        case (SymbolSet)22:
            return true;
        case (SymbolSet)23:
            return true;
        case (SymbolSet)24:
            return true;
        case (SymbolSet)25:
            return true;
        case (SymbolSet)26:
            return true;
        case (SymbolSet)27:
            return true;
        case (SymbolSet)28:
            return true;
        case (SymbolSet)29:
            return true;
        case (SymbolSet)30:
            return true;
        case (SymbolSet)31:
            return true;
        case (SymbolSet)32:
            return true;
        case (SymbolSet)33:
            return true;
        case (SymbolSet)34:
            return true;
        case (SymbolSet)35:
            break;
        case (SymbolSet)36:
            break;
        case (SymbolSet)37:
            break;
        case (SymbolSet)38:
            break;
        case (SymbolSet)39:
            break;
        case (SymbolSet)40:
            break;
        case (SymbolSet)41:
            break;
        case (SymbolSet)42:
            break;
        case (SymbolSet)43:
            return true;
        case (SymbolSet)44:
            break;
        case (SymbolSet)45:
            return true;
        case (SymbolSet)46:
            break;
        case (SymbolSet)47:
            break;
        case (SymbolSet)48:
            return true;
        case (SymbolSet)49:
            break;
        case (SymbolSet)50:
            return true;
        case (SymbolSet)51:
            return true;
        case (SymbolSet)52:
            return true;
        case (SymbolSet)53:
            return true;
        case (SymbolSet)54:
            return true;
        case (SymbolSet)55:
            return true;
        case (SymbolSet)56:
            return true;
        case (SymbolSet)57:
            break;
        case (SymbolSet)58:
            break;
        case (SymbolSet)59:
            break;
        case (SymbolSet)60:
            break;
        case (SymbolSet)61:
            break;
        case (SymbolSet)62:
            break;
        case (SymbolSet)63:
            break;
        case (SymbolSet)64:
            break;
        case (SymbolSet)65:
            break;
        case (SymbolSet)66:
            break;
        case (SymbolSet)67:
            break;
        case (SymbolSet)68:
            break;
        case (SymbolSet)69:
            return true;
        case (SymbolSet)70:
            return true;
        case (SymbolSet)71:
            return true;
        case (SymbolSet)72:
            return true;
        }

        return false;
    }

    internal System.Drawing.Font GetTitleFont() {
        return titleFont;
    }

    internal void SetTitleFont(System.Drawing.Font value) {
        titleFont = value;
    }

    /// <summary>
    /// Reads leftOffset, the field SetLeftMargin writes. It is separate from leftMargin, which
    /// LeftMargin returns.
    /// </summary>
    internal int GetOffsetX() {
        return leftOffset;
    }

    internal void SetLeftMargin(int value) {
        leftOffset = value;
    }

    internal int GetMargin() {
        return marginSize;
    }

    internal void SetMargin(int value) {
        marginSize = value;
    }

    internal int GetClipWidth() {
        return clipWidthValue;
    }

    internal void SetClipWidth(int value) {
        clipWidthValue = value;
    }

    internal System.Drawing.RectangleF GetBounds() {
        return bounds;
    }

    internal void SetBounds(System.Drawing.RectangleF value) {
        bounds = value;
    }

    internal float GetScaleFactor() {
        return scaleFactor;
    }

    internal void SetScaleFactor(float value) {
        scaleFactor = value;
    }

    /// <summary>
    /// Maps each clip value to a 0 to 4000 scale of the page size and rounds by adding 0.5 and then
    /// truncating. For example, on a 480 wide page, clipX 120 gives 120 * 4000 / 480 = 1000, and
    /// clipWidth 240 gives 2000. Truncation goes toward zero, so negative results do not round half
    /// up.
    /// </summary>
    internal System.Drawing.Rectangle GetClipRectangle() {
        GetPageWidthValue();
        return new System.Drawing.Rectangle((int)(clipX * 4000f / GetPageWidthValue() + 0.5), (int)(clipY * 4000f / GetPageHeightValue() + 0.5), (int)(clipWidth * 4000f / GetPageWidthValue() + 0.5), (int)(clipHeight * 4000f / GetPageHeightValue() + 0.5));
    }

    /// <summary>
    /// Stores raw page-unit values. No scaling or range check happens here.
    /// </summary>
    internal void SetClipRectangle(int x, int y, int width, int height) {
        clipX = x;
        clipY = y;
        clipWidth = width;
        clipHeight = height;
    }

    /// <summary>
    /// Updates the layout first so the line width read next is current. A line wider than 1 adds
    /// its full width to both sides of the size, so the outline DrawBorder insets by half a line
    /// still fits. For example, 480 by 288 with a 4 pixel line gives 484 by 292.
    /// </summary>
    public System.Drawing.Size GetPageSize() {
        GetPageWidthHeight().Layout().Update();
        int lineWidth = GetPageWidthHeight().Layout().LineWidth();
        if (lineWidth > 1) {
            return new System.Drawing.Size(GetPageWidthValue() + lineWidth, GetPageHeightValue() + lineWidth);
        } else {
            return new System.Drawing.Size(GetPageWidthValue(), GetPageHeightValue());
        }
    }

    /// <summary>
    /// Integer halving sets the inset: a line width of 5 gives an inset of 2, and 1 gives 0. The
    /// rectangle keeps the plain page width and height.
    /// </summary>
    internal System.Drawing.Rectangle GetInnerBounds() {
        GetPageWidthHeight().Layout().Update();
        int lineWidth = GetPageWidthHeight().Layout().LineWidth();
        int inset = lineWidth / 2;
        return new System.Drawing.Rectangle(inset, inset, GetPageWidthValue(), GetPageHeightValue());
    }

    /// <summary>
    /// Clamps the left and top edges first, then shifts the rectangle back if its right or bottom
    /// edge passes the page. A rectangle larger than the page ends up with a negative origin. For
    /// example, on a 480 wide page, X -10 with width 500 becomes X 0 and then X -20.
    /// </summary>
    internal void ClampBounds(ref System.Drawing.RectangleF rect) {
        if (rect.X < 0f) {
            rect.X = 0f;
        }

        if (rect.Y < 0f) {
            rect.Y = 0f;
        }

        if (rect.Right > GetPageWidthValue()) {
            rect.X = GetPageWidthValue() - rect.Width;
        }

        if (rect.Bottom > GetPageHeightValue()) {
            rect.Y = GetPageHeightValue() - rect.Height;
        }
    }

    /// <summary>
    /// Uses the same format test as Render, so both methods always go through the same helper.
    /// </summary>
    public void Refresh() {
        if (HasMultiplePages()) {
            LayoutHelper.Refresh(this);
        } else {
            LabelFormatter.Refresh(this);
        }
    }

    public RenderContext GetRenderer() {
        return renderer;
    }

    public void SetRenderer(RenderContext value) {
        renderer = value;
    }

    /// <summary>
    /// Order matters: the border and clip region are set first, then the main content is drawn,
    /// then the sub-page images are painted on top of it.
    /// </summary>
    public void Render() {
        DrawBorder();
        if (HasMultiplePages()) {
            LayoutHelper.Render(this);
        } else {
            LabelFormatter.Render(this);
        }

        RenderSubPages();
        SetZoom(100);
    }

    /// <summary>
    /// The line width is read here for the outline choice. GetPageSize updates the layout again and
    /// adds the line width when that width is above 1.
    /// </summary>
    private void DrawBorder() {
        System.Drawing.Rectangle area;
        System.Drawing.RectangleF outline;
        int lineWidth = GetPageWidthHeight().Layout().LineWidth();
        GetPageWidthHeight().Layout().Update();
        GetPageWidthHeight().Painter().Reset();
        System.Drawing.Size size = GetPageSize();
        area = new System.Drawing.Rectangle(0, 0, size.Width, size.Height);
        // A thick line puts the outline half a line in from the edge. Otherwise the outline
        // shrinks by one pixel so its right and bottom edges stay inside the area.
        if (lineWidth > 1) {
            outline = new System.Drawing.RectangleF(lineWidth / 2f, lineWidth / 2f, GetPageWidthValue(), GetPageHeightValue());
        } else {
            outline = new System.Drawing.RectangleF(0f, 0f, GetPageWidthValue() - 1, GetPageHeightValue() - 1);
        }

        // When enabled, both the painter region and the layout outline are rectangles. When
        // disabled, both use a rounded path with a 13 pixel corner radius.
        if (IsEnabled()) {
            GetPageWidthHeight().Painter().SetRegion(area);
            GetPageWidthHeight().Layout().SetOutline(outline);
        } else {
            DrawRoundedBorder(outline.X, outline.Y, outline.Width, outline.Height, 13f);
        }
    }

    /// <summary>
    /// Builds one closed figure clockwise from the top-left: top edge, top-right arc from 270
    /// degrees, right edge, bottom-right arc, bottom edge, bottom-left arc, left edge and top-left
    /// arc. The same path is given to both the painter region and the layout outline.
    /// </summary>
    private void DrawRoundedBorder(float x, float y, float width, float height, float radius) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddLine(x + radius, y, x + width - radius * 2f, y);
        path.AddArc(x + width - radius * 2f, y, radius * 2f, radius * 2f, 270f, 90f);
        path.AddLine(x + width, y + radius, x + width, y + height - radius * 2f);
        path.AddArc(x + width - radius * 2f, y + height - radius * 2f, radius * 2f, radius * 2f, 0f, 90f);
        path.AddLine(x + width - radius * 2f, y + height, x + radius, y + height);
        path.AddArc(x, y + height - radius * 2f, radius * 2f, radius * 2f, 90f, 90f);
        path.AddLine(x, y + height - radius * 2f, x, y + radius);
        path.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
        path.CloseFigure();
        GetPageWidthHeight().Painter().SetRegion(path);
        GetPageWidthHeight().Layout().SetOutline(path);
    }

    private void SetZoom(int value) {
    }

    /// <summary>
    /// Each nested layout is rendered to an in-memory EMF image at its GetPageSize size. The image
    /// is then drawn on this layout's renderer at that page's LeftMargin and TopMargin, scaled to
    /// its page width and height without the line width.
    /// </summary>
    private void RenderSubPages() {
        PrintLayout page;
        System.IO.MemoryStream stream;
        System.Drawing.Image image;
        for (int index = 0; index < GetPageSettings().Count; index++) {
            page = pageSettings.GetListItem(index);
            stream = new System.IO.MemoryStream();
            try {
                int kind = CanvasFactory.BitmapKind;
                RenderContext context = CanvasFactory.CreateImage(kind, page.GetPageSize().Width, page.GetPageSize().Height, System.Drawing.Imaging.ImageFormat.Emf, null, stream, page);
                // The context is closed before the stream is checked or read.
                context.Close();
                // An empty stream is skipped because Image.FromStream throws when it gets no image
                // data.
                if (stream.Length != 0L) {
                    // Writing leaves the position at the end of the stream, and Image.FromStream
                    // reads from the current position, so the stream is rewound first.
                    stream.Seek(0L, System.IO.SeekOrigin.Begin);
                    image = System.Drawing.Image.FromStream(stream);
                    try {
                        GetRenderer().DrawImage(image, page.LeftMargin(), page.TopMargin(), page.GetPageWidthValue(), page.GetPageHeightValue());
                    } finally {
                        // The image and the stream are disposed in finally blocks, so a failure in
                        // DrawImage does not leak them.
                        if (image != null) {
                            image.Dispose();
                        }
                    }
                }
            } finally {
                if (stream != null) {
                    stream.Dispose();
                }
            }
        }
    }
}
