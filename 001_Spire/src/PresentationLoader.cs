internal sealed partial class PresentationLoader
{
    // Fields
    internal const string ResourcePrefix = "Spire.Presentation.resources.";
    private const string OdpExtension = ".odp";
    /// <summary>
    /// Relationship type URIs from the Open Packaging Conventions and Office Open XML. A
    /// relationship's type is compared as an exact string, so any change to a character stops that
    /// relationship from being recognised.
    /// </summary>
    private const string OfficeDocumentRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
    private const string ThumbnailRelType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/thumbnail";
    private const string CorePropertiesRelType = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";
    private const string ExtendedPropertiesRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties";
    private const string TableStylesRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/tableStyles";
    internal const string ThemeRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
    internal const string ThemeOverrideRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/themeOverride";
    private const string CustomPropertiesRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties";
    internal const string CommentAuthorsRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/commentAuthors";
    private const string PresPropsRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/presProps";
    private const string ViewPropsRelType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/viewProps";
    private const string DigitalSignatureOriginRelType = "http://schemas.openxmlformats.org/package/2006/relationships/digital-signature/origin";
    /// <summary>
    /// Part names inside the package. Each starts with a slash because package part names are
    /// absolute paths from the package root.
    /// </summary>
    private const string PresentationPartPath = "/ppt/presentation.xml";
    private const string ThumbnailPartPath = "/docProps/thumbnail.jpeg";
    private const string CorePropertiesPartPath = "/docProps/core.xml";
    private const string ExtendedPropertiesPartPath = "/docProps/app.xml";
    private const string TableStylesPartPath = "/ppt/tableStyles.xml";
    private const string PresPropsPartPath = "/ppt/presProps.xml";
    private const string ViewPropsPartPath = "/ppt/viewProps.xml";
    internal const string EmptyName = "empty";
    /// <summary>
    /// Content types for the main presentation part: slideshow, presentation and template, followed
    /// by their macro-enabled forms. The package's content type map gives the main part one of
    /// these, which tells those document kinds apart.
    /// </summary>
    private const string SlideshowContentType = "application/vnd.openxmlformats-officedocument.presentationml.slideshow.main+xml";
    private const string PresentationContentType = "application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml";
    private const string TemplateContentType = "application/vnd.openxmlformats-officedocument.presentationml.template.main+xml";
    private const string MacroSlideshowContentType = "application/vnd.ms-powerpoint.slideshow.macroEnabled.main+xml";
    private const string MacroPresentationContentType = "application/vnd.ms-powerpoint.presentation.macroEnabled.main+xml";
    private const string MacroTemplateContentType = "application/vnd.ms-powerpoint.template.macroEnabled.main+xml";
    private const string PptxExtension = ".pptx";
    /// <summary>
    /// Stream and storage names. The spaces in the directory name belong to the name itself, so
    /// these strings must stay exactly as written.
    /// </summary>
    private const string EncryptedSummaryStream = "EncryptedSummary";
    private const string DualStorageStream = "PP97_DUALSTORAGE";
    private const string PersistentStorageDirectory = "PersistentStorage Directory";

    /// <summary>
    /// Per-instance state follows. The readonly collections below keep the same object for the
    /// loader's whole life, but their contents can still change.
    /// </summary>
    internal PresentationLoader.ExportContext exportContext;
    private Spire.Presentation.ImportDataFormat importFormat;
    private RenderPriority renderPriority;
    private PartWriter2 partWriter;
    internal AllowedFormatType allowedFormat;
    private bool isLoaded;
    private string filePath;
    private bool keepOpen;
    private ContentTypeMap contentTypes;
    /// <summary>
    /// Readonly only fixes the reference. Slides can still be added to or removed from this
    /// collection after construction.
    /// </summary>
    private readonly Spire.Presentation.Collections.SlideCollection slides;
    private readonly MasterLayouts masterLayouts;
    private readonly Spire.Presentation.Collections.MasterSlideCollection masters;
    internal System.Collections.ArrayList pendingParts;
    internal Spire.Presentation.Collections.ImageCollection images;
    private Spire.Presentation.WavAudioCollection audios;
    private Spire.Presentation.Collections.VideoCollection Videos;
    private Spire.Presentation.SlideSize slideSize;
    internal System.Drawing.SizeF pageSize;
    internal LineFormatCollectionBase MasterTitleStyles;
    internal LineFormatCollectionBase MasterBodyStyles;
    internal LineFormatCollectionBase MasterOtherStyles;
    internal LineFormatCollectionBase NotesStyles;
    internal CustomXmlTagHandler ExternalLinks;
    internal LineFormatCollectionBase HandoutStyles;
    internal Spire.Presentation.TextStyle DefaultTextStyle;
    internal ViewSettings ViewProperties;
    internal Spire.Presentation.Drawing.ExtensionList Extensions;
    internal DocumentInfo GuidMap;
    internal Spire.Presentation.MasterTheme DefaultTheme;
    internal Spire.Presentation.Collections.CommentAuthorCollection CommentAuthors;
    private PresentationExporter exporter;
    private ExtensionList2 renderer;
    private string documentName;
    /// <summary>
    /// Loose ArrayLists, like pendingParts above, hold untyped entries, so anything read from them
    /// has to be cast back by the caller.
    /// </summary>
    internal System.Collections.ArrayList PendingRelations;
    internal uint Revision;
    internal uint NextId;
    private uint checksum;
    private ulong fileSize;
    internal System.Collections.Hashtable Properties;
    internal float Scale;
    internal int FirstSlideNumber;
    private bool isSaved;
    private bool isEncrypted;
    private bool isReadOnly;
    private bool isCompressed;
    internal bool IsDirty;
    internal bool HasThumbnail;
    internal bool IsStrict;
    internal bool IsValidated;
    internal int SaveVersion;
    /// <summary>
    /// Static state is shared by every loader instance. The readonly modifier fixes only the
    /// reference, not the contents of a table or array.
    /// </summary>
    internal static readonly Spire.Presentation.TextParagraphProperties DefaultParagraphProperties;
    internal bool HasMacros;
    private bool isPrinting;
    private LayoutContext protection;
    private System.DateTime lastModified;
    private bool hidden;
    private bool locked;
    private uint sequenceNumber;
    private Spire.License.InternalLicense license;
    private Spire.Presentation.SaveToPdfOption pdfOption;
    internal ListContext PrintConfig;
    private static readonly char[] InvalidChars;
    /// <summary>
    /// Unlike its neighbours this static field is not readonly, so the array reference itself can
    /// be replaced at run time.
    /// </summary>
    private static uint[] CrcTable;
    private static readonly string[] KnownExtensions;
    private static readonly System.Collections.Hashtable PartTypeMap;
    private static readonly System.Collections.Hashtable RelTypeMap;
    private static readonly System.Collections.IDictionary ContentTypeLookup;
    private static readonly System.Type[] ConstructorArgTypes;
    private static readonly NamedIndexList DefaultStyles;
    private static readonly NamedIndexList FallbackStyles;
    private static readonly System.Collections.Hashtable ElementCache;

    /// <summary>
    /// Stores the license object as given, with no check and no MarkModified call.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLicense(Spire.License.InternalLicense A_0)
    {
        license = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Spire.License.InternalLicense GetLicense()
    {
        return license;
    }

    /// <summary>
    /// Plain accessors for the protection context. Setting it does not mark the presentation as
    /// modified.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal LayoutContext GetProtection()
    {
        return protection;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetProtection(LayoutContext A_0)
    {
        protection = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.DateTime GetLastModified()
    {
        return lastModified;
    }

    /// <summary>
    /// MarkModified runs only when the new time differs from the stored one, and it runs before the
    /// field is assigned, so it still sees the old value. For example, passing the same DateTime
    /// twice triggers it at most once.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLastModified(System.DateTime A_0)
    {
        if (lastModified != A_0)
        {
            MarkModified();
        }
        lastModified = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetHidden()
    {
        return hidden;
    }

    /// <summary>
    /// Same change-detection rule as SetLastModified. SetHidden(true) while hidden is already true
    /// makes no MarkModified call and leaves the field as it was.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetHidden(bool A_0)
    {
        if (hidden != A_0)
        {
            MarkModified();
        }
        hidden = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetLocked()
    {
        return locked;
    }

    /// <summary>
    /// Marks the presentation as modified only on a real change of the locked flag, before storing
    /// the new value.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLocked(bool A_0)
    {
        if (locked != A_0)
        {
            MarkModified();
        }
        locked = A_0;
    }

    /// <summary>
    /// Returns the stored sequence number. No method in this class assigns it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal uint GetSequenceNumber()
    {
        return sequenceNumber;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsPrinting()
    {
        return isPrinting;
    }

    /// <summary>
    /// Reports the isLoaded flag as stored; this getter performs no loading.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLoaded()
    {
        return isLoaded;
    }

    /// <summary>
    /// Forwards to ViewProperties.IsValid(), so ViewProperties must be assigned before the call, or
    /// a NullReferenceException is thrown.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsViewValid()
    {
        return ViewProperties.IsValid();
    }

    /// <summary>
    /// The exporter is created lazily, the first time it is requested while the field is null. It
    /// receives this loader and is initialised before being returned. Later calls return that same
    /// instance without calling Initialize again.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public PresentationExporter GetExporter()
    {
        if (exporter == null)
        {
            exporter = new PresentationExporter(this);
            exporter.Initialize();
        }
        return exporter;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Spire.Presentation.SaveToPdfOption GetPdfOption()
    {
        return pdfOption;
    }

    /// <summary>
    /// Stores the PDF option as given. Unlike the hidden, locked and last-modified setters, this
    /// one does not compare values or call MarkModified.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetPdfOption(Spire.Presentation.SaveToPdfOption A_0)
    {
        pdfOption = A_0;
    }
}
