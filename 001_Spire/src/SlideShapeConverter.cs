/*
 * Holds the document-level state of a loaded presentation: fixed Open XML package relationship
 * types, part paths and main-part content types, plus fields for slides, masters, media, styles,
 * ids and options. Three public setters (LastModifiedDate, IsHidden, IsLocked) call akhx only when
 * the new value differs from the stored one. CachedExporter builds a PackageExporter bound to this
 * instance on first read, calls awll on it once, then reuses it.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.License;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class SlideShapeConverter
{
	internal const string ResourcePrefix = "Spire.Presentation.resources.";
	private const string OdpExtension = ".odp";
	/// <summary>
	/// Standard Open XML relationship type URIs. The officeDocument type links the package root to
	/// the main presentation part, the others link to metadata, theme and presentation-level parts.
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
	/// Absolute part names inside the package. Each begins with a slash, as package part URIs do,
	/// and several pair with a relationship type above.
	/// </summary>
	private const string PresentationPartPath = "/ppt/presentation.xml";
	private const string ThumbnailPath = "/docProps/thumbnail.jpeg";
	private const string CorePropertiesPath = "/docProps/core.xml";
	private const string ExtendedPropertiesPath = "/docProps/app.xml";
	private const string TableStylesPath = "/ppt/tableStyles.xml";
	private const string PresPropsPath = "/ppt/presProps.xml";
	private const string ViewPropsPath = "/ppt/viewProps.xml";
	internal const string EmptyMarker = "empty";
	/// <summary>
	/// The six main-part content types: slideshow, presentation and template, each in a plain and a
	/// macro-enabled form.
	/// </summary>
	private const string SlideshowContentType = "application/vnd.openxmlformats-officedocument.presentationml.slideshow.main+xml";
	private const string PresentationContentType = "application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml";
	private const string TemplateContentType = "application/vnd.openxmlformats-officedocument.presentationml.template.main+xml";
	private const string MacroSlideshowContentType = "application/vnd.ms-powerpoint.slideshow.macroEnabled.main+xml";
	private const string MacroPresentationContentType = "application/vnd.ms-powerpoint.presentation.macroEnabled.main+xml";
	private const string MacroTemplateContentType = "application/vnd.ms-powerpoint.template.macroEnabled.main+xml";
	private const string PptxExtension = ".pptx";
	private const string EncryptedSummaryName = "EncryptedSummary";
	private const string DualStorageName = "PP97_DUALSTORAGE";
	private const string PersistentStorageName = "PersistentStorage Directory";

	internal LoadState State;
	private ImportDataFormat ImportFormat;
	private ExportOptions exportOptions;
	private NamespaceNode rootNode;
	internal ChunkCollection Chunks;
	private bool isInitialized;
	private string documentName;
	private bool optionFlag;
	private FallbackRenderer fallbackRenderer;
	private readonly SlideCollection slides;
	private readonly MasterLayouts masterLayouts;
	private readonly MasterSlideCollection Masters;
	internal ArrayList ObjectList;
	internal ImageCollection Images;
	private WavAudioCollection audios;
	private VideoCollection Videos;
	private SlideSize SlideSize;
	internal SizeF PageSize;
	internal AttributeWriterBase DefaultFillStyles;
	internal AttributeWriterBase SecondaryWriter;
	internal AttributeWriterBase TertiaryWriter;
	internal AttributeWriterBase DefaultTextStyles;
	internal CustomPropertyBag PresentationTags;
	internal AttributeWriterBase AuxiliaryWriter;
	internal TextStyle DefaultTextStyle;
	internal PasswordProtection Protection;
	internal ExtensionList Extensions;
	internal IdMapper Ids;
	internal MasterTheme Theme;
	internal CommentAuthorCollection CommentAuthors;
	private PackageExporter cachedExporter;
	private ThemeDescriptor ContentTypes;
	private string documentPath;
	internal ArrayList Entries;
	/// <summary>
	/// Running counters for assigning ids. They are uint, so they wrap to zero rather than throw
	/// past uint.MaxValue in unchecked code.
	/// </summary>
	internal uint IdCounter;
	internal uint SlideIdCounter;
	private uint BuildVersion;
	private ulong FileSize;
	internal Hashtable PartsByName;
	internal float Scale;
	internal int SlideIndex;
	private bool IsSaving;
	private bool IsModified;
	private bool HasMacros;
	private bool IsCompressed;
	internal bool InternalFlag;
	internal bool KeepSourceFormat;
	internal bool AuxiliaryFlag;
	internal bool ExtraFlag;
	internal int CurrentSlideNumber;
	/// <summary>
	/// Static and shared by every instance. Each static readonly field can be assigned only in a
	/// static initializer, so its reference never changes after type setup.
	/// </summary>
	internal static readonly TextParagraphProperties DefaultParagraphProperties;
	internal bool SpareFlag;
	private bool isCustomized;
	private ColorMap outputOptions;
	private DateTime lastModifiedDate;
	private bool isHidden;
	private bool isLocked;
	private uint revision;
	private InternalLicense license;
	private SaveToPdfOption pdfSaveOptions;
	internal BulletContext ActiveRenderer;
	/// <summary>
	/// Static arrays and hashtables shared by all instances. FlagBuffer is the only one not
	/// readonly, so its array reference can be replaced at run time.
	/// </summary>
	private static readonly char[] PathSeparators;
	private static uint[] FlagBuffer;
	private static readonly string[] DefaultKeys;
	private static readonly Hashtable FirstKeyTable;
	private static readonly Hashtable Mappings;
	private static readonly IDictionary LookupDictionary;
	private static readonly Type[] ConstructorArgTypes;
	private static readonly AttributeNameSet PrimaryNameGroup;
	private static readonly AttributeNameSet SecondaryNameGroup;
	private static readonly Hashtable CachedTable;

	internal InternalLicense License
	{
		get
		{
			return license;
		}
		set
		{
			license = value;
		}
	}

	internal ColorMap OutputOptions
	{
		get
		{
			return outputOptions;
		}
		set
		{
			outputOptions = value;
		}
	}

	public DateTime LastModifiedDate
	{
		get
		{
			return lastModifiedDate;
		}
		// The comparison runs before the assignment, so akhx is called while the old date is still
		// stored. Setting the same value skips akhx entirely.
		set
		{
			if (lastModifiedDate != value)
			{
				akhx();
			}
			lastModifiedDate = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			// As with LastModifiedDate: akhx runs only on a real change. Setting false when
			// already false calls nothing, and setting true then calls akhx once before storing
			// true.
			if (isHidden != value)
			{
				akhx();
			}
			isHidden = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			// Same change-only rule: akhx runs, then the new lock state is stored.
			if (isLocked != value)
			{
				akhx();
			}
			isLocked = value;
		}
	}

	/// <summary>
	/// Read-only here. Nothing in this part assigns revision, so it stays at its default of zero
	/// unless other code sets the field.
	/// </summary>
	internal uint Revision
	{
		get
		{
			return revision;
		}
	}

	internal bool IsCustomized
	{
		get
		{
			return isCustomized;
		}
	}

	public bool IsInitialized
	{
		get
		{
			return isInitialized;
		}
	}

	/// <summary>
	/// Calls HasHash on Protection directly, so Protection must be non-null whenever this property
	/// is read.
	/// </summary>
	public bool IsProtected
	{
		get
		{
			return Protection.HasHash();
		}
	}

	public PackageExporter CachedExporter
	{
		get
		{
			// On the first read the exporter is created with this converter and awll is called on
			// it before caching. Later reads return the same instance and skip awll, so awll runs
			// once per cached exporter.
			if (cachedExporter == null)
			{
				cachedExporter = new PackageExporter(this);
				cachedExporter.awll();
			}
			return cachedExporter;
		}
	}

	public SaveToPdfOption PdfSaveOptions
	{
		get
		{
			return pdfSaveOptions;
		}
		set
		{
			pdfSaveOptions = value;
		}
	}
}
