// Files outside the Spire.Presentation namespace name its GraphicsUtils without importing that namespace, and
// name it ErrorLogger too: both names point at that one class. GeometryMath2 and its other name GeometryFormulas
// are named in the same way.
global using GraphicsUtils = Spire.Presentation.GraphicsUtils;
global using ErrorLogger = Spire.Presentation.GraphicsUtils;
global using GeometryMath2 = Spire.Presentation.GeometryMath2;
global using GeometryFormulas = Spire.Presentation.GeometryMath2;
// ElementReaderBase is XmlElementBase2 under another name: its subclasses override the same steps.
global using ElementReaderBase = XmlElementBase2;
// ReaderBase is XmlElementBase2 too (RelativeRectangle, TransitionSideDirectionData override its steps).
global using ReaderBase = XmlElementBase2;
// HtmlTextParser names ConverterBase, the base of the HTML parse handlers, ElementHandler.
global using ElementHandler = ConverterBase;
// MarkupElement is XmlNodeBase under another name: its users call the same child and attribute helpers.
global using MarkupElement = XmlNodeBase;
// RenderContext2, RenderContext3 and RenderContext5 are the drawing context RenderContext under other names: their
// callers call the same steps under the same overload-group names.
global using RenderContext2 = RenderContext;
global using RenderContext3 = RenderContext;
global using RenderContext5 = RenderContext;
// LayoutContext is the same drawing context in the chart layouts (legend, bars), the page exporter and the SmartArt
// arrangers: they measure text (ᜀ/MeasureString) and draw through it, and the page exporter gets it from CreateImage.
global using LayoutContext = RenderContext;
// GraphicsLock is LockProvider under another name: its users take the same shared lock object.
global using GraphicsLock = LockProvider;
// ChildHolder is ChildElement under another name: its users read the same named child by the same steps.
global using ChildHolder = ChildElement;
// ChoiceContainer is ChildElement under another name too: a named child read as one of several element kinds.
global using ChoiceContainer = ChildElement;
// aab and bqb are ChildElement too: the ef/ee readers' choice of one child among several element kinds (sprᷝ, sprᮢ,
// sprⷺ, Drawing.GradientStopDataCollection).
global using aab = ChildElement;
global using bqb = ChildElement;
// IFieldFormatter and INumberingFormatter are FieldFormatter under other names: the numeral formatters implement
// the same step, and the date formatters call it.
global using IFieldFormatter = FieldFormatter;
global using INumberingFormatter = FieldFormatter;
// ExtensionData and ExtensionRecord are OfficeArtExtensionList under other names: the serializers read their extLst
// child into it (new X(reader)) and write it back (WriteXml / WriteElement).
global using ExtensionData = OfficeArtExtensionList;
global using ExtensionRecord = OfficeArtExtensionList;
// Mapping is LayoutTypes under another name: LayoutTypes' static Mapping tables are built-in shape outlines made of
// its component tables (points, index lists, cell sets, values, frame sets), which are the fields of a LayoutTypes.
global using Mapping = LayoutTypes;
// OpacityEffectNode is EffectAmountNode under another name (the alpha effects' node holds one amount), and
// NullEffectNode is SharedEffectNode (the grayscale effect's node holds no value: one shared instance).
global using OpacityEffectNode = EffectAmountNode;
global using NullEffectNode = SharedEffectNode;
// Point2D is DoublePoint under another name: ScaledLayout is SegmentLayout's text-on-path step with Point2D where the
// other has DoublePoint (same constructor, X(), Y(), Subtract).
global using Point2D = DoublePoint;
// DocumentNode is PresentationXmlElement2 under another name: its subclasses are older copies of that class's
// subclasses (ChildListElement, NumericElement, TextAttributes, ...) with the same constructor and attribute steps.
global using DocumentNode = PresentationXmlElement2;
// sprᵪ and GeomBuilder are ShapeContext under the names the ShapeBase3 presets give it. PathFill is the path fill
// mode under another name, and the presets outside the Spire.Presentation namespace name PathFillMode without
// importing it.
global using sprᵪ = ShapeContext;
global using GeomBuilder = ShapeContext;
global using PathFill = Spire.Presentation.PathFillMode;
global using PathFillMode = Spire.Presentation.PathFillMode;
// The preset shapes that name a shape's adjust-value table without its class: GeometryMath2's nested tables.
global using GuideCollection = Spire.Presentation.GeometryMath2.GuideCollection;
global using GuideBuilder = Spire.Presentation.GeometryMath2.GuideBuilder;
// TextFormatBase, the base PresetGeometry names, is ShapeBase3: the same context, adjust values and steps. Its presets
// name the text box ArcSegment3, which is GuideSet.
global using TextFormatBase = ShapeBase3;
global using ArcSegment3 = GuideSet;
// FixedRecordBase, the base of the drawing records of another version (FixedRecord2, PayloadRecord), is RecordBase2:
// the same header and steps; their step names (ReadPayload, WritePayload, GetRecordSize, ComputeSize) stand in its chains.
global using FixedRecordBase = RecordBase2;
// BinaryHelper is EndianBinaryCodec under the name the binary records use (its steps under their names in
// EndianBinaryCodec.Names.cs).
global using BinaryHelper = EndianBinaryCodec;
// RootFinder, whose FindRoots PathDataWriter calls for the curve parameters in 0..1, is PolynomialMath (the Sturm root search).
global using RootFinder = PolynomialMath;
// ByteHelper is EndianBinaryCodec too (EntryRecord2, HeaderRecord); SortedSearch is SortedArrayHelper (SortedKeyValueList).
global using ByteHelper = EndianBinaryCodec;
// sprᩣ is EndianBinaryCodec under hashed names (FixedRecord, TextRecord, TextRulerRecord, the text style atoms of spr_.3.cs).
global using sprᩣ = EndianBinaryCodec;
// BinaryRecordBase, the base FixedRecord names (read/write/size steps ReadValue, WriteValue, GetValueSize), is RecordBase.
global using BinaryRecordBase = RecordBase;
global using SortedSearch = SortedArrayHelper;
// TransitionSideDirectionConverter is TransitionDirectionConverter (TransitionSideDirectionData's name for it).
global using TransitionSideDirectionConverter = TransitionDirectionConverter;
// The readers' and writers' name-to-index tables stand in one holder under these names too.
global using AttributeNames = AttributeLookup;
global using AttributeNameMaps = AttributeLookup;
global using sprⴙ = AttributeLookup;
global using dol = AttributeLookup;
// ef is XmlElementBase2 under the hashed names of its steps (read, defaults, handlers, children, write), which the
// base calls in its chains. sprᩍ and bwb are BulletBlock, the base of the extLst elements, with their factory and
// setter delegates (lo/lp, bwc/bwd, wb/wc); sprℿ, bxg, aum and bxo are the extLst element itself, OfficeArtExtensionList.
// ee is XmlElementBase2 in the same way.
global using ef = XmlElementBase2;
global using ee = XmlElementBase2;
global using sprᩋ = BulletBlock;
global using bxo = OfficeArtExtensionList;
global using sprᩍ = BulletBlock;
global using bwb = BulletBlock;
global using sprℿ = OfficeArtExtensionList;
global using bxg = OfficeArtExtensionList;
global using aum = OfficeArtExtensionList;
// bjt and apa are KindText (an element's kind kept as its text), bjs and aoz its converter KindTextConverter.
global using bjt = KindText;
global using apa = KindText;
global using bjs = KindTextConverter;
global using aoz = KindTextConverter;
// AttributeNameList is sprⅴ under another name: a name table built from its names, read by ᜀ(name) and ᜀ(index)
// (ExtendedXmlElement's converted attributes, TextParagraphStyleElement, PresentationElement).
global using AttributeNameList = sprⅴ;
// sprḗ is ExtendedXmlElement under another name: its subclasses (UpdateAttributeElement, PresentationXmlElement,
// TextParagraphStyleElement) take the same (prefix, localName, namespaceUri, document) constructor and call its
// attribute steps; ShapeGeometry3 calls its AppendNewElement.
global using sprḗ = ExtendedXmlElement;
// Record is FontEntityRecord under another name: the font collection container (ValueRecordContainer, type 2005)
// holds its font entries (type 4023) by their instance (Suffix), and CellStyle makes one by that type.
global using Record = FontEntityRecord;
// CharMapping is GlyphMetrics under another name: a cmap entry (character, glyph index, advance width, left bearing)
// made by the same cmap walk in TimingEffectReader as in CmapTable (src/GlyphMetrics.Names.cs).
global using CharMapping = GlyphMetrics;
// OoxmlElement is ExtendedXmlElement under another name: HostedElement takes its constructor and overrides its
// ProcessDescendants step, Point3DAttribute reads and writes an attribute through it.
global using OoxmlElement = ExtendedXmlElement;
// Vector2 is DoubleVector under another name: the SmartArt layout algorithms build and read the same x/y pair.
global using Vector2 = DoubleVector;
// FontSourceKind is ColorSchemeMode under another name: TableCellTextStyle's font source (none, a:font, a:fontRef).
global using FontSourceKind = ColorSchemeMode;
