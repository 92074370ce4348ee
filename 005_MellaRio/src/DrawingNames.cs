/// <summary>
/// Holds the XML names used for DrawingML content in spreadsheet parts: namespace URIs and their
/// prefixes, element and attribute local names, a few fixed attribute values and three integer
/// constants. The class has no state or behavior, and every member is a compile-time constant. Code
/// that reads or writes drawing XML pairs a local name here with a namespace from the same class to
/// build or match an element. Several members share the same string, so a local name identifies an
/// element only together with its namespace and parent element.
/// </summary>
internal sealed class DrawingNames
{
	/// <summary>
	/// These four names carry no namespace of their own, so the caller must attach the right one
	/// when it creates or looks up these nodes.
	/// </summary>
	internal const string ObjectProperties = "objectPr";

	internal const string MoveWithCells = "moveWithCells";

	internal const string SizeWithCells = "sizeWithCells";

	internal const string DefaultSize = "defaultSize";

	/// <summary>
	/// XML compares namespace names as exact strings, so a single changed character here makes the
	/// written elements unrecognizable to other readers.
	/// </summary>
	public const string SpreadsheetDrawingNs = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";

	public const string DrawingMainNs = "http://schemas.openxmlformats.org/drawingml/2006/main";

	internal const string SvgNs = "http://schemas.microsoft.com/office/drawing/2016/SVG/main";

	public const string ChartDrawingNs = "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing";

	/// <summary>
	/// Readers match elements by namespace URI, not by prefix, so these prefixes only shape the
	/// output text. Markup-compatibility Requires values list prefixes, though, so those must match
	/// the prefixes that are actually declared.
	/// </summary>
	public const string SpreadsheetDrawingPrefix = "xdr";

	public const string ChartDrawingPrefix = "cdr";

	public const string DrawingPrefix = "a";

	/// <summary>
	/// Prefix declared for Office 2010 drawing extensions; as a prefix, it stands in for whatever
	/// namespace URI is bound to it.
	/// </summary>
	internal const string Office2010Prefix = "a14";

	internal const string CameraToolAttr = "cameraTool";

	internal const string CellRangeAttr = "cellRange";

	/// <summary>
	/// The braces are part of the value, which is compared as a whole string. This value works
	/// together with SvgBlipPrefix and SvgNs.
	/// </summary>
	internal const string SvgExtensionUri = "{84589F7E-364E-4C9E-8A38-B11213B215E9}";

	internal const string SvgBlipPrefix = "asvg";

	/// <summary>
	/// In markup compatibility, a reader takes the first Choice whose Requires prefixes it
	/// understands, and otherwise falls back to Fallback, so the Fallback branch must stand on its
	/// own.
	/// </summary>
	public const string AlternateContentElement = "AlternateContent";

	public const string ChoiceElement = "Choice";

	internal const string RequiresAttr = "Requires";

	internal const string FallbackElement = "Fallback";

	/// <summary>
	/// A twoCellAnchor has both a from and a to marker, while a oneCellAnchor has only from plus an
	/// ext size. Each marker holds col, colOff, row and rowOff.
	/// </summary>
	public const string TwoCellAnchorElement = "twoCellAnchor";

	public const string OneCellAnchorElement = "oneCellAnchor";

	internal const string ControlElement = "control";

	internal const string ControlPropertiesElement = "controlPr";

	/// <summary>
	/// Takes one of the three values AbsoluteValue, OneCellValue or TwoCellValue declared further
	/// down.
	/// </summary>
	public const string EditAsAttr = "editAs";

	public const string FromElement = "from";

	public const string ToElement = "to";

	/// <summary>
	/// The col and row indices in anchor markers are zero-based, so cell B3 is written as col 1 and
	/// row 2.
	/// </summary>
	public const string ColumnElement = "col";

	/// <summary>
	/// Anchor offsets are in EMUs measured from the marker cell's top-left corner. One inch is
	/// 914400 EMUs.
	/// </summary>
	public const string ColumnOffsetElement = "colOff";

	public const string RowElement = "row";

	public const string RowOffsetElement = "rowOff";

	public const string NonVisualPicturePropsElement = "nvPicPr";

	public const string NonVisualDrawingPropsElement = "cNvPr";

	public const string NonVisualGroupPropsElement = "nvGrpSpPr";

	public const string GroupShapePropsElement = "grpSpPr";

	public const string NonVisualConnectorPropsElement = "nvCxnSpPr";

	public const string NonVisualPictureDrawingPropsElement = "cNvPicPr";

	public const string HyperlinkClickElement = "hlinkClick";

	public const string BlipFillElement = "blipFill";

	public const string BlipElement = "blip";

	public const string AlphaModFixElement = "alphaModFix";

	/// <summary>
	/// The amount is in thousandths of a percent, so 100000 means fully opaque and 50000 means half
	/// transparent.
	/// </summary>
	public const string AmountAttr = "amt";

	/// <summary>
	/// The embed and link attributes hold relationship IDs. They belong to the officeDocument
	/// relationships namespace, not to a DrawingML one.
	/// </summary>
	public const string EmbedAttr = "embed";

	internal const string LinkAttr = "link";

	public const string AbsoluteValue = "absolute";

	public const string OneCellValue = "oneCell";

	public const string TwoCellValue = "twoCell";

	public const string StretchElement = "stretch";

	public const string TileElement = "tile";

	/// <summary>
	/// srcRect crops through its l, t, r and b attributes, each in thousandths of a percent of the
	/// image. For example, l="25000" trims a quarter off the left side.
	/// </summary>
	public const string SourceRectElement = "srcRect";

	public const string FillRectElement = "fillRect";

	public const string PictureElement = "pic";

	public const string IdAttr = "id";

	public const string NameAttr = "name";

	public const string DescriptionAttr = "descr";

	public const string PictureLocksElement = "picLocks";

	public const string NoChangeAspectAttr = "noChangeAspect";

	public const string ShapePropsElement = "spPr";

	public const string ThicknessAttr = "thickness";

	public const string PictureOptionsElement = "pictureOptions";

	public const string PictureFormatElement = "pictureFormat";

	internal const string PictureStackUnitElement = "pictureStackUnit";

	public const string ValueAttr = "val";

	public const string TransformElement = "xfrm";

	public const string OffsetElement = "off";

	public const string ExtentElement = "ext";

	internal const string ChildOffsetElement = "chOff";

	internal const string ChildExtentElement = "chExt";

	/// <summary>
	/// Offsets (x, y) and extents (cx, cy) are in EMUs. A picture one inch wide and half an inch
	/// tall has cx="914400" and cy="457200".
	/// </summary>
	public const string XAttr = "x";

	public const string YAttr = "y";

	public const string WidthAttr = "cx";

	public const string HeightAttr = "cy";

	public const string PresetGeometryElement = "prstGeom";

	public const string CustomGeometryElement = "custGeom";

	public const string EffectTagElement = "effectTag";

	public const string ExtensionListElement = "extLst";

	public const string InvertSolidFillFormatElement = "invertSolidFillFmt";

	/// <summary>
	/// PresetPatternAttr below has the same string, "prst", so changing one of the two does not
	/// change the other.
	/// </summary>
	public const string PresetAttr = "prst";

	public const string DrawingElement = "drawing";

	public const string WorksheetDrawingElement = "wsDr";

	public const string AdjustValueListElement = "avLst";

	public const string ClientDataElement = "clientData";

	public const string LocksWithSheetAttr = "fLocksWithSheet";

	public const string PrintsWithSheetAttr = "fPrintsWithSheet";

	public const string GraphicFrameElement = "graphicFrame";

	public const string SlicerElement = "slicer";

	public const string ShapeElement = "sp";

	public const string ConnectorShapeElement = "cxnSp";

	public const string GroupShapeElement = "grpSp";

	public const string MacroAttr = "macro";

	public const string GraphicElement = "graphic";

	public const string GraphicDataElement = "graphicData";

	public const string UriAttr = "uri";

	public const string NonVisualGraphicFramePropsElement = "nvGraphicFramePr";

	public const string BodyPropsElement = "bodyPr";

	public const string ListStyleElement = "lstStyle";

	/// <summary>
	/// The short text names p, r and t are identical to RightElement and TopElement, and BoldAttr
	/// "b" is identical to BottomElement. Context decides which is meant.
	/// </summary>
	public const string ParagraphElement = "p";

	public const string ParagraphPropsElement = "pPr";

	public const string DefaultRunPropsElement = "defRPr";

	public const string RunElement = "r";

	public const string LineBreakElement = "br";

	public const string EndParagraphRunPropsElement = "endParaRPr";

	/// <summary>
	/// The rot attribute uses 60000ths of a degree, so a quarter turn is 5400000. RotateElement has
	/// the same string but names an element.
	/// </summary>
	public const string RotationAttr = "rot";

	public const string TextElement = "t";

	public const string RunPropsElement = "rPr";

	public const string BoldAttr = "b";

	public const string ItalicAttr = "i";

	public const string StrikeAttr = "strike";

	/// <summary>
	/// Font size is in hundredths of a point, so sz="1100" is 11 pt.
	/// </summary>
	public const string SizeAttr = "sz";

	public const string UnderlineAttr = "u";

	public const string AbsoluteAnchorElement = "absoluteAnchor";

	public const string PositionElement = "pos";

	public const string NoGroupElement = "noGrp";

	public const string GraphicFrameLocksElement = "graphicFrameLocks";

	public const string NonVisualGraphicFrameDrawingPropsElement = "cNvGraphicFramePr";

	public const string LineElement = "ln";

	/// <summary>
	/// Line width is in EMUs, at 12700 per point, so a 2 pt line is w="25400".
	/// </summary>
	public const string LineWidthAttr = "w";

	public const string CompoundAttr = "cmpd";

	public const string NoFillElement = "noFill";

	public const string SolidFillElement = "solidFill";

	public const string MiterElement = "miter";

	public const string BevelElement = "bevel";

	public const string RgbColorElement = "srgbClr";

	public const string SchemeColorElement = "schemeClr";

	public const string SystemColorElement = "sysClr";

	public const string LastColorAttr = "lastClr";

	public const string PresetDashElement = "prstDash";

	public const string BackgroundColorElement = "bgClr";

	public const string ForegroundColorElement = "fgClr";

	public const string PatternFillElement = "pattFill";

	public const string PresetPatternAttr = "prst";

	public const string RoundElement = "round";

	public const string GradientFillElement = "gradFill";

	public const string GroupFillElement = "grpFill";

	public const string HeadEndElement = "headEnd";

	public const string TailEndElement = "tailEnd";

	public const string GradientStopListElement = "gsLst";

	public const string LinearGradientElement = "lin";

	public const string TileRectElement = "tileRect";

	/// <summary>
	/// Like rot, the angle is in 60000ths of a degree; ang="2700000" is 45 degrees.
	/// </summary>
	public const string AngleAttr = "ang";

	public const string ScaledAttr = "scaled";

	public const string PathElement = "path";

	public const string PathTypeAttr = "path";

	public const string GradientStopElement = "gs";

	/// <summary>
	/// The stop position runs from 0 to 100000 in thousandths of a percent. This is the same string
	/// as PositionElement, "pos".
	/// </summary>
	public const string StopPositionAttr = "pos";

	public const string AlphaElement = "alpha";

	public const string FillToRectElement = "fillToRect";

	public const string ColorChangeElement = "clrChange";

	internal const string UseAlphaAttr = "useA";

	internal const string ColorFromElement = "clrFrom";

	internal const string ColorToElement = "clrTo";

	/// <summary>
	/// These four share their strings with the text names (t, r) and with BoldAttr (b).
	/// </summary>
	public const string LeftElement = "l";

	public const string TopElement = "t";

	public const string RightElement = "r";

	public const string BottomElement = "b";

	/// <summary>
	/// These four names are all lower case and are separate from the l/t/r/b attributes of srcRect.
	/// </summary>
	public const string CropLeftAttr = "cropleft";

	public const string CropTopAttr = "croptop";

	public const string CropRightAttr = "cropright";

	public const string CropBottomAttr = "cropbottom";

	/// <summary>
	/// Color transforms are child elements of a color element, and each carries its amount in a val
	/// attribute.
	/// </summary>
	public const string TintElement = "tint";

	public const string ShadeElement = "shade";

	public const string GammaElement = "gamma";

	public const string InverseGammaElement = "invGamma";

	public const string LuminanceModulationElement = "lumMod";

	public const string HueModulationElement = "hueMod";

	public const string LuminanceElement = "lum";

	public const string LuminanceOffsetElement = "lumOff";

	public const string SaturationModulationElement = "satMod";

	public const string SaturationElement = "sat";

	public const string SaturationOffsetElement = "satOff";

	/// <summary>
	/// Same string as ShadeElement; this one names an attribute.
	/// </summary>
	public const string ShadeAttr = "shade";

	public const string RotateElement = "rot";

	public const string BaselineAttr = "baseline";

	public const string LatinFontElement = "latin";

	public const string EastAsianFontElement = "ea";

	public const string ComplexScriptFontElement = "cs";

	public const string TypefaceAttr = "typeface";

	/// <summary>
	/// ControlItemElement below repeats ControlElement's string, "control".
	/// </summary>
	public const string ControlsElement = "controls";

	public const string ControlItemElement = "control";

	public const string NonVisualShapeDrawingPropsElement = "cNvSpPr";

	public const string ShapeLocksElement = "spLocks";

	public const string TextBoxAttr = "txBox";

	public const string NonVisualShapePropsElement = "nvSpPr";

	public const string TextBodyElement = "txBody";

	/// <summary>
	/// Unlike most members, these are int constants, so writing them as attribute text needs
	/// formatting.
	/// </summary>
	internal const int MinimumOffset = -25000;

	internal const int PercentScaleMax = 30000;

	public const string AnchorAttr = "anchor";

	internal const string AnchorCenterAttr = "anchorCtr";

	public const string VerticalTextAttr = "vert";

	public const string LocksTextAttr = "fLocksText";

	public const string AlignAttr = "algn";

	public const string LanguageAttr = "lang";

	public const string EffectListElement = "effectLst";

	public const string OuterShadowElement = "outerShdw";

	public const string PresetColorElement = "prstClr";

	public const string BlurRadiusAttr = "blurRad";

	public const string DistanceAttr = "dist";

	public const string DirectionAttr = "dir";

	/// <summary>
	/// Same string as AlignAttr, "algn".
	/// </summary>
	public const string AlignmentAttr = "algn";

	public const string RotateWithShapeAttr = "rotWithShape";

	/// <summary>
	/// ScaleXFactorAttr and ScaleYFactorAttr further down repeat these strings, "sx" and "sy".
	/// </summary>
	public const string ScaleXAttr = "sx";

	public const string ScaleYAttr = "sy";

	/// <summary>
	/// Percent values stored as ready-to-write text in thousandths of a percent: "40000" is 40
	/// percent.
	/// </summary>
	public const string FortyPercentValue = "40000";

	public const string InnerShadowElement = "innerShdw";

	public const string FiftyPercentValue = "50000";

	public const string SkewXAttr = "kx";

	public const string TwentyPercentValue = "20000";

	public const string FifteenPercentValue = "15000";

	public const string Shape3DElement = "sp3d";

	public const string BevelTopElement = "bevelT";

	public const string BevelBottomElement = "bevelB";

	public const string ShapeHeightAttr = "h";

	public const string Scene3DElement = "scene3d";

	public const string CameraElement = "camera";

	/// <summary>
	/// A camera preset value for the camera element's prst attribute.
	/// </summary>
	public const string OrthographicFrontValue = "orthographicFront";

	public const string LightRigElement = "lightRig";

	public const string RigAttr = "rig";

	public const string HiddenAttr = "hidden";

	public const string TranslateXAttr = "tx";

	public const string TranslateYAttr = "ty";

	public const string ScaleXFactorAttr = "sx";

	public const string ScaleYFactorAttr = "sy";

	public const string FlipAttr = "flip";

	public const string CapAttr = "cap";

	public const string NormalizeHeightAttr = "normalizeH";

	public const string ShapeAutoFitElement = "spAutoFit";

	public const string AllValue = "all";

	public const string SmallValue = "small";

	public const string NoneValue = "none";

	internal const string VerticalOverflowAttr = "vertOverflow";

	internal const string HorizontalOverflowAttr = "horzOverflow";

	/// <summary>
	/// Text body insets are in EMUs.
	/// </summary>
	internal const string LeftInsetAttr = "lIns";

	internal const string BottomInsetAttr = "bIns";

	internal const string TopInsetAttr = "tIns";

	internal const string RightInsetAttr = "rIns";

	internal const string KerningAttr = "kern";

	internal const string SpacingAttr = "spc";

	/// <summary>
	/// Same string as HyperlinkClickElement, "hlinkClick".
	/// </summary>
	internal const string HyperlinkClickExtElement = "hlinkClick";

	internal const string GlowElement = "glow";

	internal const string SoftEdgeElement = "softEdge";

	internal const string RadiusAttr = "rad";

	/// <summary>
	/// The braces and letter case are part of each identifier and are written exactly as shown.
	/// </summary>
	internal const string UseLocalDpiExtensionUri = "{96DAC541-7B7A-43D3-8B79-37D633B846F1}";

	internal const string ImageEffectsExtensionUri = "{28A0092B-C50C-407E-A947-70E740481C1C}";

	internal const string CreationIdExtensionUri = "{BEBA8EAE-BF5A-486C-A8C5-ECC9F3942E4B}";

	internal const string AlphaBiLevelElement = "alphaBiLevel";

	internal const string AlphaCeilingElement = "alphaCeiling";

	internal const string AlphaFloorElement = "alphaFloor";

	internal const string GrayscaleElement = "grayscl";

	internal const string FillOverlayElement = "fillOverlay";

	internal const string AlphaModulationElement = "alphaMod";

	internal const string AlphaInverseElement = "alphaInv";

	internal const string AlphaReplaceElement = "alphaRepl";

	internal const string BiLevelElement = "biLevel";

	internal const string ThresholdAttr = "thresh";

	internal const string BlurElement = "blur";

	internal const string HslElement = "hsl";

	internal const string DuotoneElement = "duotone";

	internal const string ImageEffectPropsElement = "imgProps";

	internal const string UseLocalDpiElement = "useLocalDpi";

	internal const string SvgBlipElement = "svgBlip";

	internal const string FillReferenceElement = "fillRef";

	/// <summary>
	/// An int, not a string, like the integer constants above.
	/// </summary>
	internal const int SixtyThousandValue = 60000;

	/// <summary>
	/// Boolean flip attributes on an xfrm element.
	/// </summary>
	internal const string FlipVerticalAttr = "flipV";

	internal const string FlipHorizontalAttr = "flipH";

	/// <summary>
	/// Paragraph field and bullet names used inside a text body.
	/// </summary>
	internal const string FieldElement = "fld";

	internal const string BulletFontElement = "buFont";

	internal const string BulletCharElement = "buChar";
}
