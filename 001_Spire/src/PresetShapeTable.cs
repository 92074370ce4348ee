/*
 * Builds, serializes and evaluates preset-shape geometry. CreateShape turns raw entries from a
 * holder's option table into a PresetShapeTable, rescaling vertices, inscribe rectangles and
 * connection sites into a 21600 by 21600 space; the Encode methods write those arrays back out as
 * blobs, the point, formula and rectangle ones using fixed-size records after a 6-byte header.
 * GetPresetShape returns shared static instances keyed by PresetShapeType, some held by this class
 * and the rest by the SpriteLayout base. EvaluateFormula resolves one formula recursively from
 * other formulas, from the GeoRight/GeoBottom extent or from caller-supplied adjustment values,
 * and ORs PathFlags-valued bits into a ref byte for the built-in operands it reads.
 */
using System;
using System.Drawing;

/// <summary>
/// The class is not partial, so the Vertices, Segments, Formulas, Adjustments, InscribeRects,
/// GeoRight, GeoBottom, ConnectionSites and ShapeGuides members that the constructor assigns and
/// the encoders and evaluator read come from the SpriteLayout base. The same base also holds the
/// default arrays and many of the preset instances GetPresetShape returns.
/// </summary>
internal sealed class PresetShapeTable : SpriteLayout
{
    /// <summary>
    /// Per-preset static data, grouped by shape: Point arrays of vertices and connection sites,
    /// ushort segment commands, FrameInfo formula records, int adjustment arrays, ClipRegion
    /// inscribe rectangles and, for a few shapes, FormulaTerm guides. Not every shape has every
    /// kind of array, and some shapes declare only a subset here.
    /// </summary>
    private static readonly Point[] RightArrowCalloutVertices;
    private static readonly ushort[] RightArrowCalloutSegments;
    private static readonly FrameInfo[] RightArrowCalloutFormulas;
    private static readonly int[] RightArrowCalloutAdjustments;
    private static readonly ClipRegion[] RightArrowCalloutInscribeRects;
    private static readonly Point[] RightArrowCalloutConnectionSites;
    /// <summary>
    /// The *Shape fields named in GetPresetShape's switch are returned directly from there, so
    /// every caller asking for that preset receives this same object and shares its arrays;
    /// changing an element of one of those arrays changes the shape for every other user.
    /// </summary>
    private static readonly PresetShapeTable RightArrowCalloutShape;
    private static readonly Point[] LeftArrowCalloutVertices;
    private static readonly ushort[] LeftArrowCalloutSegments;
    private static readonly FrameInfo[] LeftArrowCalloutFormulas;
    private static readonly int[] LeftArrowCalloutAdjustments;
    private static readonly ClipRegion[] LeftArrowCalloutInscribeRects;
    private static readonly Point[] LeftArrowCalloutConnectionSites;
    private static readonly PresetShapeTable LeftArrowCalloutShape;
    private static readonly Point[] UpArrowCalloutVertices;
    private static readonly ushort[] UpArrowCalloutSegments;
    private static readonly FrameInfo[] UpArrowCalloutFormulas;
    private static readonly int[] UpArrowCalloutAdjustments;
    private static readonly ClipRegion[] UpArrowCalloutInscribeRects;
    private static readonly Point[] UpArrowCalloutConnectionSites;
    private static readonly PresetShapeTable UpArrowCalloutShape;
    private static readonly Point[] DownArrowCalloutVertices;
    private static readonly ushort[] DownArrowCalloutSegments;
    private static readonly FrameInfo[] DownArrowCalloutFormulas;
    private static readonly int[] DownArrowCalloutAdjustments;
    private static readonly ClipRegion[] DownArrowCalloutInscribeRects;
    private static readonly Point[] DownArrowCalloutConnectionSites;
    private static readonly PresetShapeTable DownArrowCalloutShape;
    private static readonly Point[] LeftRightArrowCalloutVertices;
    private static readonly ushort[] LeftRightArrowCalloutSegments;
    private static readonly FrameInfo[] LeftRightArrowCalloutFormulas;
    private static readonly int[] LeftRightArrowCalloutAdjustments;
    private static readonly ClipRegion[] LeftRightArrowCalloutInscribeRects;
    private static readonly PresetShapeTable LeftRightArrowCalloutShape;
    private static readonly Point[] UpDownArrowCalloutVertices;
    private static readonly ushort[] UpDownArrowCalloutSegments;
    private static readonly FrameInfo[] UpDownArrowCalloutFormulas;
    private static readonly int[] UpDownArrowCalloutAdjustments;
    private static readonly ClipRegion[] UpDownArrowCalloutInscribeRects;
    private static readonly PresetShapeTable UpDownArrowCalloutShape;
    private static readonly Point[] QuadArrowCalloutVertices;
    private static readonly ushort[] QuadArrowCalloutSegments;
    private static readonly FrameInfo[] QuadArrowCalloutFormulas;
    private static readonly int[] QuadArrowCalloutAdjustments;
    private static readonly ClipRegion[] QuadArrowCalloutInscribeRects;
    private static readonly PresetShapeTable QuadArrowCalloutShape;
    private static readonly Point[] SmileyFaceVertices;
    private static readonly ushort[] SmileyFaceSegments;
    private static readonly FrameInfo[] SmileyFaceFormulas;
    private static readonly ClipRegion[] SmileyFaceInscribeRects;
    private static readonly int[] SmileyFaceAdjustments;
    private static readonly PresetShapeTable SmileyFaceShape;
    private static readonly Point[] DonutVertices;
    private static readonly ushort[] DonutSegments;
    private static readonly FrameInfo[] DonutFormulas;
    private static readonly PresetShapeTable DonutShape;
    private static readonly Point[] NoSmokingVertices;
    private static readonly ushort[] NoSmokingSegments;
    private static readonly FrameInfo[] NoSmokingFormulas;
    private static readonly PresetShapeTable NoSmokingShape;
    private static readonly Point[] BlockArcVertices;
    private static readonly ushort[] BlockArcSegments;
    private static readonly int[] BlockArcAdjustments;
    private static readonly FrameInfo[] BlockArcFormulas;
    private static readonly Point[] BlockArcConnectionSites;
    private static readonly PresetShapeTable BlockArcShape;
    private static readonly Point[] HeartVertices;
    private static readonly ushort[] HeartSegments;
    private static readonly ClipRegion[] HeartInscribeRects;
    private static readonly Point[] HeartConnectionSites;
    private static readonly int[] HeartAdjustments;
    private static readonly PresetShapeTable HeartShape;
    private static readonly Point[] LightningBoltVertices;
    private static readonly ushort[] LightningBoltSegments;
    private static readonly ClipRegion[] LightningBoltInscribeRects;
    private static readonly Point[] LightningBoltConnectionSites;
    /// <summary>
    /// LightningBoltGuides and MoonGuides are the only FormulaTerm arrays declared here. They match
    /// the optional guides parameter of the longer constructor, which the shorter constructor and
    /// CreateShape leave null.
    /// </summary>
    private static readonly FormulaTerm[] LightningBoltGuides;
    private static readonly PresetShapeTable LightningBoltShape;
    private static readonly Point[] SunVertices;
    private static readonly ushort[] SunSegments;
    private static readonly FrameInfo[] SunFormulas;
    private static readonly ClipRegion[] SunInscribeRects;
    private static readonly PresetShapeTable SunShape;
    private static readonly Point[] MoonVertices;
    private static readonly ushort[] MoonSegments;
    private static readonly FrameInfo[] MoonFormulas;
    private static readonly ClipRegion[] MoonInscribeRects;
    private static readonly Point[] MoonConnectionSites;
    private static readonly FormulaTerm[] MoonGuides;
    private static readonly PresetShapeTable MoonShape;
    private static readonly Point[] BracketPairVertices;
    private static readonly ushort[] BracketPairSegments;
    private static readonly FrameInfo[] BracketPairFormulas;
    private static readonly ClipRegion[] BracketPairInscribeRects;
    private static readonly PresetShapeTable BracketPairShape;
    private static readonly ushort[] PlaqueSegments;
    private static readonly ClipRegion[] PlaqueInscribeRects;
    private static readonly PresetShapeTable PlaqueShape;
    private static readonly Point[] BracePairVertices;
    private static readonly ushort[] BracePairSegments;
    private static readonly FrameInfo[] BracePairFormulas;
    private static readonly ClipRegion[] BracePairInscribeRects;
    private static readonly PresetShapeTable BracePairShape;
    private static readonly FrameInfo[] LeftBracketFormulas;
    private static readonly ushort[] LeftBracketSegments;
    private static readonly Point[] LeftBracketVertices;
    private static readonly ClipRegion[] LeftBracketInscribeRects;
    private static readonly Point[] LeftBracketConnectionSites;
    private static readonly PresetShapeTable LeftBracketShape;
    private static readonly Point[] RightBracketVertices;
    private static readonly ClipRegion[] RightBracketInscribeRects;
    private static readonly Point[] RightBracketConnectionSites;
    private static readonly PresetShapeTable RightBracketShape;
    private static readonly FrameInfo[] LeftBraceFormulas;
    private static readonly ushort[] LeftBraceSegments;
    private static readonly int[] LeftBraceAdjustments;
    private static readonly Point[] LeftBraceVertices;
    private static readonly ClipRegion[] LeftBraceInscribeRects;
    private static readonly PresetShapeTable LeftBraceShape;
    private static readonly Point[] RightBraceVertices;
    private static readonly ClipRegion[] RightBraceInscribeRects;
    private static readonly PresetShapeTable RightBraceShape;
    private static readonly Point[] IrregularSeal1Vertices;
    private static readonly ushort[] IrregularSeal1Segments;
    private static readonly ClipRegion[] IrregularSeal1InscribeRects;
    private static readonly Point[] IrregularSeal1ConnectionSites;
    private static readonly PresetShapeTable IrregularSeal1Shape;
    private static readonly Point[] IrregularSeal2Vertices;
    private static readonly ushort[] IrregularSeal2Segments;
    private static readonly ClipRegion[] IrregularSeal2InscribeRects;
    private static readonly Point[] IrregularSeal2ConnectionSites;
    private static readonly PresetShapeTable IrregularSeal2Shape;
    private static readonly Point[] Seal4Vertices;
    private static readonly ushort[] Seal4Segments;
    private static readonly FrameInfo[] Seal4Formulas;
    private static readonly ClipRegion[] Seal4InscribeRects;
    private static readonly PresetShapeTable Seal4Shape;
    private static readonly Point[] StarVertices;
    private static readonly ushort[] StarSegments;
    private static readonly ClipRegion[] StarInscribeRects;
    private static readonly Point[] StarConnectionSites;
    private static readonly PresetShapeTable StarShape;
    private static readonly FrameInfo[] Seal8Formulas;
    private static readonly Point[] Seal8Vertices;
    private static readonly ushort[] Seal8Segments;
    private static readonly ClipRegion[] Seal8InscribeRects;
    private static readonly PresetShapeTable Seal8Shape;
    private static readonly Point[] Seal16Vertices;
    private static readonly ushort[] Seal16Segments;
    private static readonly FrameInfo[] Seal16Formulas;
    private static readonly PresetShapeTable Seal16Shape;
    private static readonly Point[] Seal24Vertices;
    private static readonly ushort[] Seal24Segments;
    private static readonly PresetShapeTable Seal24Shape;
    private static readonly FrameInfo[] Seal32Formulas;
    private static readonly Point[] Seal32Vertices;
    private static readonly ushort[] Seal32Segments;
    private static readonly PresetShapeTable Seal32Shape;
    private static readonly Point[] Ribbon2Vertices;
    private static readonly ushort[] Ribbon2Segments;
    private static readonly FrameInfo[] Ribbon2Formulas;
    private static readonly int[] Ribbon2Adjustments;
    private static readonly ClipRegion[] Ribbon2InscribeRects;
    private static readonly Point[] Ribbon2ConnectionSites;
    private static readonly PresetShapeTable Ribbon2Shape;
    private static readonly Point[] RibbonVertices;
    private static readonly Point[] RibbonConnectionSites;
    private static readonly FrameInfo[] RibbonFormulas;
    private static readonly int[] RibbonAdjustments;
    private static readonly ClipRegion[] RibbonInscribeRects;
    private static readonly PresetShapeTable RibbonShape;
    private static readonly Point[] EllipseRibbon2Vertices;
    private static readonly ushort[] EllipseRibbon2Segments;
    private static readonly FrameInfo[] EllipseRibbon2Formulas;
    private static int[] EllipseRibbon2Adjustments;
    private static ClipRegion[] EllipseRibbon2InscribeRects;
    private static readonly Point[] EllipseRibbon2ConnectionSites;
    private static readonly PresetShapeTable EllipseRibbon2Shape;
    private static readonly Point[] EllipseRibbonVertices;
    private static readonly FrameInfo[] EllipseRibbonFormulas;
    private static int[] EllipseRibbonAdjustments;
    private static ClipRegion[] EllipseRibbonInscribeRects;
    private static readonly Point[] EllipseRibbonConnectionSites;
    private static readonly PresetShapeTable EllipseRibbonShape;
    private static readonly Point[] WaveVertices;
    private static readonly ushort[] WaveSegments;
    private static readonly FrameInfo[] WaveFormulas;
    private static readonly int[] WaveAdjustments;
    private static readonly ClipRegion[] WaveInscribeRects;
    private static readonly Point[] WaveConnectionSites;
    private static readonly PresetShapeTable WaveShape;
    private static readonly Point[] DoubleWaveVertices;
    private static readonly ushort[] DoubleWaveSegments;
    private static readonly FrameInfo[] DoubleWaveFormulas;
    private static readonly int[] DoubleWaveAdjustments;
    private static readonly ClipRegion[] DoubleWaveInscribeRects;
    private static readonly Point[] DoubleWaveConnectionSites;
    private static readonly PresetShapeTable DoubleWaveShape;
    private static readonly Point[] VerticalScrollVertices;
    private static readonly ushort[] VerticalScrollSegments;
    private static readonly FrameInfo[] VerticalScrollFormulas;
    private static readonly ClipRegion[] VerticalScrollInscribeRects;
    private static readonly Point[] VerticalScrollConnectionSites;
    private static readonly PresetShapeTable VerticalScrollShape;
    private static readonly Point[] HorizontalScrollVertices;
    private static readonly FrameInfo[] HorizontalScrollFormulas;
    private static readonly ushort[] HorizontalScrollSegments;
    private static readonly ClipRegion[] HorizontalScrollInscribeRects;
    private static readonly Point[] HorizontalScrollConnectionSites;
    private static readonly PresetShapeTable HorizontalScrollShape;
    private static readonly Point[] FlowChartProcessVertices;
    private static readonly ushort[] FlowChartProcessSegments;
    private static readonly PresetShapeTable FlowChartProcessShape;
    private static readonly Point[] FlowChartAlternateProcessVertices;
    private static readonly ushort[] FlowChartAlternateProcessSegments;
    private static readonly FrameInfo[] FlowChartAlternateProcessFormulas;
    private static readonly ClipRegion[] FlowChartAlternateProcessInscribeRects;
    private static readonly PresetShapeTable FlowChartAlternateProcessShape;
    private static readonly Point[] FlowChartDecisionVertices;
    private static readonly ushort[] FlowChartDecisionSegments;
    private static readonly ClipRegion[] FlowChartDecisionInscribeRects;
    private static readonly PresetShapeTable FlowChartDecisionShape;
    private static readonly Point[] FlowChartInputOutputVertices;
    private static readonly ushort[] FlowChartInputOutputSegments;
    private static readonly ClipRegion[] FlowChartInputOutputInscribeRects;
    private static readonly Point[] FlowChartInputOutputConnectionSites;
    private static readonly PresetShapeTable FlowChartInputOutputShape;
    private static readonly Point[] FlowChartPredefinedProcessVertices;
    private static readonly ushort[] FlowChartPredefinedProcessSegments;
    private static readonly ClipRegion[] FlowChartPredefinedProcessInscribeRects;
    private static readonly PresetShapeTable FlowChartPredefinedProcessShape;
    private static readonly Point[] FlowChartInternalStorageVertices;
    private static readonly ushort[] FlowChartInternalStorageSegments;
    private static readonly ClipRegion[] FlowChartInternalStorageInscribeRects;
    private static readonly PresetShapeTable FlowChartInternalStorageShape;
    private static readonly Point[] FlowChartDocumentVertices;
    private static readonly ushort[] FlowChartDocumentSegments;
    private static readonly ClipRegion[] FlowChartDocumentInscribeRects;
    private static readonly Point[] FlowChartDocumentConnectionSites;
    private static readonly PresetShapeTable FlowChartDocumentShape;
    private static readonly Point[] FlowChartMultidocumentVertices;
    private static readonly ushort[] FlowChartMultidocumentSegments;
    private static readonly ClipRegion[] FlowChartMultidocumentInscribeRects;
    private static readonly Point[] FlowChartMultidocumentConnectionSites;
    private static readonly PresetShapeTable FlowChartMultidocumentShape;
    private static readonly Point[] FlowChartTerminatorVertices;
    private static readonly ushort[] FlowChartTerminatorSegments;
    private static readonly ClipRegion[] FlowChartTerminatorInscribeRects;
    private static readonly PresetShapeTable FlowChartTerminatorShape;
    private static readonly Point[] FlowChartPreparationVertices;
    private static readonly ushort[] FlowChartPreparationSegments;
    private static readonly ClipRegion[] FlowChartPreparationInscribeRects;
    private static readonly PresetShapeTable FlowChartPreparationShape;
    private static readonly Point[] FlowChartManualInputVertices;
    private static readonly ushort[] FlowChartManualInputSegments;
    private static readonly ClipRegion[] FlowChartManualInputInscribeRects;
    private static readonly Point[] FlowChartManualInputConnectionSites;
    private static readonly PresetShapeTable FlowChartManualInputShape;
    private static readonly Point[] FlowChartManualOperationVertices;
    private static readonly ushort[] FlowChartManualOperationSegments;
    private static readonly ClipRegion[] FlowChartManualOperationInscribeRects;
    private static readonly Point[] FlowChartManualOperationConnectionSites;
    private static readonly PresetShapeTable FlowChartManualOperationShape;
    private static readonly Point[] FlowChartConnectorVertices;
    private static readonly ushort[] FlowChartConnectorSegments;
    private static readonly ClipRegion[] FlowChartConnectorInscribeRects;
    private static readonly PresetShapeTable FlowChartConnectorShape;
    private static readonly Point[] FlowChartOffpageConnectorVertices;
    private static readonly ushort[] FlowChartOffpageConnectorSegments;
    private static readonly ClipRegion[] FlowChartOffpageConnectorInscribeRects;
    private static readonly PresetShapeTable FlowChartOffpageConnectorShape;
    private static readonly Point[] FlowChartPunchedCardVertices;
    private static readonly ushort[] FlowChartPunchedCardSegments;
    private static readonly ClipRegion[] FlowChartPunchedCardInscribeRects;
    private static readonly PresetShapeTable FlowChartPunchedCardShape;
    private static readonly Point[] FlowChartPunchedTapeVertices;
    private static readonly ushort[] FlowChartPunchedTapeSegments;
    private static readonly ClipRegion[] FlowChartPunchedTapeInscribeRects;
    private static readonly Point[] FlowChartPunchedTapeConnectionSites;
    private static readonly PresetShapeTable FlowChartPunchedTapeShape;
    private static readonly Point[] FlowChartSummingJunctionVertices;
    private static readonly ushort[] FlowChartSummingJunctionSegments;
    private static readonly ClipRegion[] FlowChartSummingJunctionInscribeRects;
    private static readonly PresetShapeTable FlowChartSummingJunctionShape;
    private static readonly Point[] FlowChartOrVertices;
    private static readonly ushort[] FlowChartOrSegments;
    private static readonly ClipRegion[] FlowChartOrInscribeRects;
    private static readonly PresetShapeTable FlowChartOrShape;
    private static readonly Point[] FlowChartCollateVertices;
    private static readonly ushort[] FlowChartCollateSegments;
    private static readonly ClipRegion[] FlowChartCollateInscribeRects;
    private static readonly Point[] FlowChartCollateConnectionSites;
    private static readonly PresetShapeTable FlowChartCollateShape;
    private static readonly Point[] FlowChartSortVertices;
    private static readonly ushort[] FlowChartSortSegments;
    private static readonly ClipRegion[] FlowChartSortInscribeRects;
    private static readonly PresetShapeTable FlowChartSortShape;
    private static readonly Point[] FlowCharquasaVoVertices;
    private static readonly ushort[] FlowCharquasaVoSegments;
    private static readonly ClipRegion[] FlowCharquasaVoInscribeRects;
    private static readonly Point[] FlowCharquasaVoConnectionSites;
    private static readonly PresetShapeTable FlowCharquasaVoShape;
    private static readonly Point[] FlowChartMergeVertices;
    private static readonly ushort[] FlowChartMergeSegments;
    private static readonly ClipRegion[] FlowChartMergeInscribeRects;
    private static readonly PresetShapeTable FlowChartMergeShape;
    private static readonly Point[] FlowChartOnlineStorageVertices;
    private static readonly ushort[] FlowChartOnlineStorageSegments;
    private static readonly ClipRegion[] FlowChartOnlineStorageInscribeRects;
    private static readonly Point[] FlowChartOnlineStorageConnectionSites;
    private static readonly PresetShapeTable FlowChartOnlineStorageShape;
    private static readonly Point[] FlowChartDelayVertices;
    private static readonly ushort[] FlowChartDelaySegments;
    private static readonly ClipRegion[] FlowChartDelayInscribeRects;
    private static readonly PresetShapeTable FlowChartDelayShape;
    private static readonly Point[] FlowChartMagneticTapeVertices;
    private static readonly ushort[] FlowChartMagneticTapeSegments;
    private static readonly ClipRegion[] FlowChartMagneticTapeInscribeRects;
    private static readonly PresetShapeTable FlowChartMagneticTapeShape;
    private static readonly Point[] FlowChartMagneticDiskVertices;
    private static readonly ushort[] FlowChartMagneticDiskSegments;
    private static readonly ClipRegion[] FlowChartMagneticDiskInscribeRects;
    private static readonly Point[] FlowChartMagneticDiskConnectionSites;
    private static readonly PresetShapeTable FlowChartMagneticDiskShape;
    private static readonly Point[] FlowChartMagneticDrumVertices;
    private static readonly ushort[] FlowChartMagneticDrumSegments;
    private static readonly ClipRegion[] FlowChartMagneticDrumInscribeRects;
    private static readonly Point[] FlowChartMagneticDrumConnectionSites;
    private static readonly PresetShapeTable FlowChartMagneticDrumShape;
    private static readonly Point[] FlowChartDisplayVertices;
    private static readonly ushort[] FlowChartDisplaySegments;
    private static readonly ClipRegion[] FlowChartDisplayInscribeRects;
    private static readonly PresetShapeTable FlowChartDisplayShape;
    private static readonly Point[] WedgeRectCalloutVertices;
    private static readonly ushort[] WedgeRectCalloutSegments;
    private static readonly FrameInfo[] WedgeRectCalloutFormulas;
    private static readonly int[] WedgeRectCalloutAdjustments;
    private static readonly ClipRegion[] WedgeRectCalloutInscribeRects;
    private static readonly Point[] WedgeRectCalloutConnectionSites;
    private static readonly PresetShapeTable WedgeRectCalloutShape;
    private static readonly Point[] WedgeRRectCalloutVertices;
    private static readonly ushort[] WedgeRRectCalloutSegments;
    private static readonly FrameInfo[] WedgeRRectCalloutFormulas;
    private static readonly int[] WedgeRRectCalloutAdjustments;
    private static readonly ClipRegion[] WedgeRRectCalloutInscribeRects;
    private static readonly Point[] WedgeRRectCalloutConnectionSites;
    private static readonly PresetShapeTable WedgeRRectCalloutShape;
    private static readonly Point[] WedgeEllipseCalloutVertices;
    private static readonly FrameInfo[] WedgeEllipseCalloutFormulas;
    private static readonly ushort[] WedgeEllipseCalloutSegments;
    private static readonly int[] WedgeEllipseCalloutAdjustments;
    private static readonly ClipRegion[] WedgeEllipseCalloutInscribeRects;
    private static readonly Point[] WedgeEllipseCalloutConnectionSites;
    private static readonly PresetShapeTable WedgeEllipseCalloutShape;
    private static readonly Point[] CloudCalloutVertices;
    private static readonly FrameInfo[] CloudCalloutFormulas;
    private static readonly ushort[] CloudCalloutSegments;
    private static readonly int[] CloudCalloutAdjustments;
    private static readonly ClipRegion[] CloudCalloutInscribeRects;
    private static readonly Point[] CloudCalloutConnectionSites;
    private static readonly PresetShapeTable CloudCalloutShape;
    private static readonly Point[] StraightConnectorVertices;
    private static readonly ushort[] StraightConnectorSegments;
    private static readonly PresetShapeTable StraightConnectorShape;
    private static readonly Point[] BentConnector3Vertices;
    private static readonly ushort[] BentConnector3Segments;
    private static readonly FrameInfo[] BentConnector3Formulas;
    private static readonly PresetShapeTable BentConnector3Shape;
    private static readonly Point[] BentConnector2Vertices;
    private static readonly ushort[] BentConnector2Segments;
    private static readonly PresetShapeTable BentConnector2Shape;
    private static readonly Point[] BentConnector4Vertices;
    private static readonly ushort[] BentConnector4Segments;
    private static readonly FrameInfo[] BentConnector4Formulas;
    private static readonly int[] BentConnector4Adjustments;
    private static readonly PresetShapeTable BentConnector4Shape;
    private static readonly Point[] BentConnector5Vertices;
    private static readonly ushort[] BentConnector5Segments;
    private static readonly FrameInfo[] BentConnector5Formulas;
    private static readonly int[] BentConnector5Adjustments;
    private static readonly PresetShapeTable BentConnector5Shape;
    private static readonly Point[] CurvedConnector3Vertices;
    private static readonly ushort[] CurvedConnector3Segments;
    private static readonly FrameInfo[] CurvedConnector3Formulas;
    private static readonly PresetShapeTable CurvedConnector3Shape;
    private static readonly Point[] CurvedConnector2Vertices;
    private static readonly ushort[] CurvedConnector2Segments;
    private static readonly PresetShapeTable CurvedConnector2Shape;
    private static readonly Point[] CurvedConnector4Vertices;
    private static readonly ushort[] CurvedConnector4Segments;
    private static readonly FrameInfo[] CurvedConnector4Formulas;
    private static readonly int[] CurvedConnector4Adjustments;
    private static readonly PresetShapeTable CurvedConnector4Shape;
    private static readonly Point[] CurvedConnector5Vertices;
    private static readonly ushort[] CurvedConnector5Segments;
    private static readonly FrameInfo[] CurvedConnector5Formulas;
    private static readonly int[] CurvedConnector5Adjustments;
    private static readonly PresetShapeTable CurvedConnector5Shape;
    private static readonly Point[] BalloonVertices;
    private static readonly ushort[] BalloonSegments;
    private static readonly FrameInfo[] BalloonFormulas;
    private static readonly ClipRegion[] BalloonInscribeRects;
    private static readonly PresetShapeTable BalloonShape;
    private static readonly Point[] SpareVertices;
    private static readonly ushort[] SpareSegments;
    private static readonly ClipRegion[] SpareInscribeRects;
    private static readonly PresetShapeTable SpareShape;
    private static readonly Point[] BorderCallout90Vertices;
    private static readonly ushort[] BorderCallout90Segments;
    private static readonly FrameInfo[] BorderCallout90Formulas;
    private static readonly ClipRegion[] BorderCallout90InscribeRects;
    private static readonly int[] BorderCallout90Adjustments;
    private static readonly Point[] BorderCallout90ConnectionSites;
    private static readonly PresetShapeTable BorderCallout90Shape;
    private static readonly int[] BorderCallout1Adjustments;
    private static readonly PresetShapeTable BorderCallout1Shape;
    private static readonly Point[] BorderCallout2Vertices;
    private static readonly ushort[] BorderCallout2Segments;
    private static readonly int[] BorderCallout2Adjustments;
    private static readonly PresetShapeTable BorderCallout2Shape;
    private static readonly Point[] BorderCallout3Vertices;
    private static readonly ushort[] BorderCallout3Segments;
    private static readonly int[] BorderCallout3Adjustments;
    private static readonly PresetShapeTable BorderCallout3Shape;
    private static readonly ushort[] AccentCallout90Segments;
    private static readonly PresetShapeTable AccentCallout90Shape;
    private static readonly Point[] AccentCallout1Vertices;
    private static readonly ushort[] AccentCallout1Segments;
    private static readonly PresetShapeTable AccentCallout1Shape;
    private static readonly Point[] AccentCallout2Vertices;
    private static readonly ushort[] AccentCallout2Segments;
    private static readonly PresetShapeTable AccentCallout2Shape;
    private static readonly Point[] AccentCallout3Vertices;
    private static readonly ushort[] AccentCallout3Segments;
    private static readonly PresetShapeTable AccentCallout3Shape;
    private static readonly ushort[] Callout90Segments;
    private static readonly PresetShapeTable Callout90Shape;
    private static readonly PresetShapeTable Callout1Shape;
    private static readonly ushort[] Callout2Segments;
    private static readonly PresetShapeTable Callout2Shape;
    private static readonly ushort[] Callout3Segments;
    private static readonly PresetShapeTable Callout3Shape;
    private static readonly PresetShapeTable AccentBorderCallout90Shape;
    private static readonly ushort[] AccentBorderCallout1Segments;
    private static readonly PresetShapeTable AccentBorderCallout1Shape;
    private static readonly ushort[] AccentBorderCallout2Segments;
    private static readonly PresetShapeTable AccentBorderCallout2Shape;
    private static readonly ushort[] AccentBorderCallout3Segments;
    private static readonly PresetShapeTable AccentBorderCallout3Shape;

    /// <summary>
    /// Reads the option entries keyed 325 (vertices), 326 (segments), 342 (formulas), 343 (inscribe
    /// rectangles) and 337 (connection sites) and returns a new instance. Points and rectangles are
    /// rescaled from the context's coordinate size into the fixed 21600 extent. Formulas,
    /// adjustments, inscribe rectangles and connection sites are optional and stay null when their
    /// entry is missing or malformed; the constructor then substitutes defaults for the rectangles
    /// and sites.
    /// </summary>
    internal static PresetShapeTable CreateShape(ShapeContext2 context, Holder holder)
    {
        // The 'as' casts give null when a key is absent or holds an object of another type. The
        // vertex and segment entries are used below without a null check.
        ShapeBlob verticesBlob = holder.GetOptions().GetTable()[(object)325] as ShapeBlob;
        ShapeBlob segmentsBlob = holder.GetOptions().GetTable()[(object)326] as ShapeBlob;
        // ReadPoints accepts 4-byte or 8-byte elements, so vertices may arrive packed as two
        // unsigned 16-bit halves or as two 32-bit integers. Both forms end up as Point values in
        // the source coordinate space, scaled just after.
        Point[] vertices = ReadPoints(verticesBlob);

        // A zero coordinate width is treated as 1 so the division below cannot divide by zero. For
        // example, a width of 43200 gives scaleX 0.5, so a vertex at X 10000 becomes 5000; a width
        // of 0 gives scaleX 21600, multiplying every X by 21600. Height is handled the same way
        // for scaleY.
        float width = context.GetCoordWidth() == 0 ? 1f : context.GetCoordWidth();
        float scaleX = 21600f / width;
        float height = context.GetCoordHeight() == 0 ? 1f : context.GetCoordHeight();
        float scaleY = 21600f / height;
        // The vertex array is scaled in place. The same scaleX/scaleY pair is reused below for
        // inscribe rectangles and connection sites, so all three end up in the same 21600-based
        // space that GeoRight and GeoBottom describe.
        ScalePoints(vertices, scaleX, scaleY);

        // Each 32-bit segment element is truncated to its low 16 bits by the ushort cast. For
        // example, 0x00012000 becomes 0x2000. Segments are copied as they are and are not scaled.
        ushort[] segments = new ushort[segmentsBlob.GetCount()];
        for (int i = 0; i < segmentsBlob.GetCount(); i++)
        {
            segments[i] = (ushort)segmentsBlob.GetUInt32(i);
        }

        // The formula entry is read as raw bytes. Its header holds a 16-bit record count at byte 0
        // and a 16-bit record size at byte 4, with bytes 2 and 3 not read, and records start at
        // byte 6. The length check skips any blob too short to hold that header plus at least one
        // byte.
        Bounds formulaBlob = holder.GetOptions().GetTable()[(object)342] as Bounds;
        FrameInfo[] formulas = null;
        int[] adjustments = null;
        if (formulaBlob != null && formulaBlob.GetLength() > 6)
        {
            byte[] data = formulaBlob.GetData();
            int offset = 0;
            int count = BinaryHelper.ReadInt16(data, offset);
            offset += 4;
            int elementSize = BinaryHelper.ReadInt16(data, offset);
            offset += 2;
            // Only 8-byte records are accepted, and the blob must be long enough for all of them.
            // For example, a count of 3 needs at least 3 * 8 + 6 = 30 bytes. On any mismatch both
            // formulas and adjustments stay null.
            if (elementSize == 8 && count * 8 + 6 <= formulaBlob.GetLength())
            {
                formulas = new FrameInfo[count];
                int maxAdjust = 0;
                for (int i = 0; i < count; i++)
                {
                    // Each record is a 16-bit flags word followed by three signed 16-bit operands,
                    // in the order the FrameInfo constructor takes them. This is the same layout
                    // EncodeCommands writes back.
                    ushort flags = (ushort)BinaryHelper.ReadUInt16(data, offset);
                    offset += 2;
                    short first = BinaryHelper.ReadInt16(data, offset);
                    offset += 2;
                    short second = BinaryHelper.ReadInt16(data, offset);
                    offset += 2;
                    short third = BinaryHelper.ReadInt16(data, offset);
                    offset += 2;
                    formulas[i] = new FrameInfo(flags, first, second, third);

                    // Bits 0x2000, 0x4000 and 0x8000 mark the first, second and third operand as
                    // something other than a literal; this matches the 0x2000 << i test in
                    // EvaluateFormula. Among flagged operands, only values 327 to 336 count as
                    // adjustment references, and the largest one seen across all records is kept.
                    if ((flags & 0x2000) != 0 && first >= 327 && first <= 336 && maxAdjust < first)
                    {
                        maxAdjust = first;
                    }
                    if ((flags & 0x4000) != 0 && second >= 327 && second <= 336 && maxAdjust < second)
                    {
                        maxAdjust = second;
                    }
                    if ((flags & 0x8000) != 0 && third >= 327 && third <= 336 && maxAdjust < third)
                    {
                        maxAdjust = third;
                    }
                }
                // The adjustment array is sized to reach the highest referenced slot. For example,
                // a highest reference of 329 gives 329 - 327 + 1 = 3 elements, and 327 alone gives
                // 1. The new array holds zeros; no values are read from the blob. When no record
                // references an adjustment, adjustments stays null.
                if (maxAdjust > 0)
                {
                    adjustments = new int[maxAdjust - 327 + 1];
                }
            }
        }

        ClipRegion[] inscribeRects = null;
        Bounds inscribeBlob = holder.GetOptions().GetTable()[(object)343] as Bounds;
        // Inscribe rectangles use the same 6-byte header as formulas: count at byte 0, record size
        // at byte 4, records from byte 6. They must pass the same more-than-6-bytes length test.
        if (inscribeBlob != null && inscribeBlob.GetLength() > 6)
        {
            byte[] data = inscribeBlob.GetData();
            int offset = 0;
            int count = BinaryHelper.ReadInt16(data, offset);
            offset += 4;
            int elementSize = BinaryHelper.ReadInt16(data, offset);
            offset += 2;
            // Two record sizes are accepted: 16 bytes (four 32-bit coordinates) or 8 bytes (four
            // 16-bit coordinates). For example, two 8-byte rectangles need at least 2 * 8 + 6 = 22
            // bytes. Anything else leaves inscribeRects null, and the constructor then uses
            // SpriteLayout.DefaultInscribeRects.
            if ((elementSize == 8 || elementSize == 16) && count * elementSize + 6 <= inscribeBlob.GetLength())
            {
                inscribeRects = new ClipRegion[count];
                if (elementSize == 16)
                {
                    // Each 16-byte record is read as left, top, right, bottom in 32-bit integers
                    // at offsets 0, 4, 8 and 12. Each corner is scaled separately with the same
                    // factors as the vertices.
                    for (int i = 0; i < count; i++)
                    {
                        inscribeRects[i] = new ClipRegion(
                            ScalePoint(new Point(BinaryHelper.ReadInt32(data, offset), BinaryHelper.ReadInt32(data, offset + 4)), scaleX, scaleY),
                            ScalePoint(new Point(BinaryHelper.ReadInt32(data, offset + 8), BinaryHelper.ReadInt32(data, offset + 12)), scaleX, scaleY));
                        offset += 16;
                    }
                }
                else
                {
                    // In the 8-byte form the four coordinates are signed 16-bit values at offsets
                    // 0, 2, 4 and 6, widened to int before scaling. The result is the same shape
                    // of ClipRegion as the 16-byte form produces.
                    for (int i = 0; i < count; i++)
                    {
                        inscribeRects[i] = new ClipRegion(
                            ScalePoint(new Point((int)BinaryHelper.ReadInt16(data, offset), (int)BinaryHelper.ReadInt16(data, offset + 2)), scaleX, scaleY),
                            ScalePoint(new Point((int)BinaryHelper.ReadInt16(data, offset + 4), (int)BinaryHelper.ReadInt16(data, offset + 6)), scaleX, scaleY));
                        offset += 8;
                    }
                }
            }
        }

        // Connection sites are optional. When the entry is absent, or ReadPoints rejects its
        // element size, connectionSites stays null and the constructor substitutes
        // SpriteLayout.DefaultConnectionSites.
        ShapeBlob sitesBlob = holder.GetOptions().GetTable()[(object)337] as ShapeBlob;
        Point[] connectionSites = null;
        if (sitesBlob != null)
        {
            connectionSites = ReadPoints(sitesBlob);
            // An empty site array is kept as it is rather than replaced by the defaults, because
            // the constructor only substitutes on null.
            if (connectionSites != null && connectionSites.Length > 0)
            {
                ScalePoints(connectionSites, scaleX, scaleY);
            }
        }

        // The new shape is given a fixed 21600 by 21600 extent, matching the scaling above, and
        // int.MinValue for both limit arguments. No guides are read from the holder, so the
        // ten-argument constructor passes null for them.
        return new PresetShapeTable(vertices, segments, formulas, adjustments, inscribeRects, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
    }

    /// <summary>
    /// Multiplies each coordinate of the array in place; because Point is a struct, the writes go
    /// straight into the array elements. Coordinates below -0x40000000 are left unchanged, so only
    /// values from -0x40000000 upward are scaled.
    /// </summary>
    private static void ScalePoints(Point[] points, float scaleX, float scaleY)
    {
        for (int i = 0; i < points.Length; i++)
        {
            if (points[i].X >= -0x40000000)
            {
                // The product is computed in float and then rounded with Math.Round's default
                // midpoint rule, which rounds half to even. For example, with scale 0.5, X 3 gives
                // 1.5 and rounds to 2, while X 5 gives 2.5 and rounds to 2.
                points[i].X = (int)Math.Round((double)(points[i].X * scaleX));
            }
            if (points[i].Y >= -0x40000000)
            {
                points[i].Y = (int)Math.Round((double)(points[i].Y * scaleY));
            }
        }
    }

    /// <summary>
    /// The single-point counterpart of ScalePoints, used for inscribe rectangle corners. It applies
    /// the same -0x40000000 threshold and rounding. The Point parameter is a copy, so the scaled
    /// value has to be taken from the return value.
    /// </summary>
    private static Point ScalePoint(Point point, float scaleX, float scaleY)
    {
        if (point.X >= -0x40000000)
        {
            point.X = (int)Math.Round((double)(point.X * scaleX));
        }
        if (point.Y >= -0x40000000)
        {
            point.Y = (int)Math.Round((double)(point.Y * scaleY));
        }
        return point;
    }

    /// <summary>
    /// Decodes a point list from a blob whose elements are 4 or 8 bytes wide. Any other element
    /// size returns null, and the caller receives no points.
    /// </summary>
    public static Point[] ReadPoints(ShapeBlob blob)
    {
        if (blob.GetElementSize() != 4 && blob.GetElementSize() != 8)
        {
            return null;
        }

        Point[] result = new Point[blob.GetCount()];
        if (blob.GetElementSize() == 4)
        {
            for (int i = 0; i < blob.GetCount(); i++)
            {
                // In the 4-byte form the low 16 bits are X and the high 16 bits are Y, both taken
                // as unsigned. For example, 0x00100020 gives X 32 and Y 16. These values are
                // always in 0 to 65535, so they can never fall below the scaling threshold.
                uint value = blob.GetUInt32(i);
                result[i] = new Point((int)(ushort)(value & 0xFFFF), (int)(ushort)(value >> 16));
            }
        }
        else
        {
            for (int i = 0; i < blob.GetCount(); i++)
            {
                // In the 8-byte form the low 32 bits are X and the high 32 bits are Y. The
                // unchecked cast to int lets values of 0x80000000 and above come through as
                // negative coordinates.
                ulong value = blob.GetInt64(i);
                result[i] = new Point((int)(value & 0xFFFFFFFFUL), (int)(value >> 32));
            }
        }
        return result;
    }

    /// <summary>
    /// Serializes the segment commands under key 326 with a 2-byte element size, writing one
    /// element per ushort. It returns null when there are no segments, so a caller must handle a
    /// missing blob.
    /// </summary>
    internal ShapeBlob EncodeIndices()
    {
        if (this.Segments != null)
        {
            ShapeBlob blob = new ShapeBlob(326, this.Segments.Length, 2);
            for (int i = 0; i < this.Segments.Length; i++)
            {
                blob.SetUInt32(i, (uint)this.Segments[i]);
            }
            return blob;
        }
        return null;
    }

    /// <summary>
    /// Writes the vertices under key 325 using the shared 8-byte point encoder. This is always the
    /// 32-bit form, even when CreateShape read the vertices from 4-byte elements.
    /// </summary>
    internal ShapeBlob EncodePoints()
    {
        return EncodePoints(325, this.Vertices);
    }

    /// <summary>
    /// Writes the connection sites under key 337. Because the constructor replaces null sites with
    /// SpriteLayout.DefaultConnectionSites, this encodes whatever array the instance ended up
    /// holding, defaults included.
    /// </summary>
    internal ShapeBlob EncodeConnections()
    {
        return EncodePoints(337, this.ConnectionSites);
    }

    /// <summary>
    /// Produces a blob in the layout that ReadPoints' 8-byte branch decodes: each point is two
    /// 32-bit integers, X then Y. A null array yields null instead of an empty blob.
    /// </summary>
    private static ShapeBlob EncodePoints(int propertyId, Point[] points)
    {
        if (points != null)
        {
            ShapeBlob blob = new ShapeBlob(propertyId, points.Length, 8);
            for (int i = 0; i < points.Length; i++)
            {
                // Records start after a 6-byte header, at 6 + i * 8. For example, point 2 occupies
                // bytes 22 to 29, with X at 22 and Y at 26. This mirrors the offset arithmetic
                // CreateShape uses when reading formula and rectangle blobs.
                BinaryHelper.WriteInt32(blob.GetData(), 6 + i * 8, points[i].X);
                BinaryHelper.WriteInt32(blob.GetData(), 6 + i * 8 + 4, points[i].Y);
            }
            return blob;
        }
        return null;
    }

    /// <summary>
    /// Serializes the formula records under key 342 in the exact 8-byte layout CreateShape parses:
    /// flags, then the three operands. A round trip keeps the operands as the raw 16-bit values. It
    /// returns null when the shape has no formulas.
    /// </summary>
    internal Bounds EncodeCommands()
    {
        if (this.Formulas != null)
        {
            ShapeBlob blob = new ShapeBlob(342, this.Formulas.Length, 8);
            for (int i = 0; i < this.Formulas.Length; i++)
            {
                FrameInfo formula = this.Formulas[i];
                // Field offsets within each record are 0 for flags and 2, 4 and 6 for the
                // operands. Changing the order here would break CreateShape's parsing of the blob.
                BinaryHelper.WriteUInt16(blob.GetData(), 6 + i * 8, (int)formula.Flags);
                BinaryHelper.WriteInt16(blob.GetData(), 6 + i * 8 + 2, formula.First);
                BinaryHelper.WriteInt16(blob.GetData(), 6 + i * 8 + 4, formula.Second);
                BinaryHelper.WriteInt16(blob.GetData(), 6 + i * 8 + 6, formula.Third);
            }
            return blob;
        }
        return null;
    }

    /// <summary>
    /// Despite its name, this encodes the inscribe rectangles under key 343, not the segment
    /// commands, which EncodeIndices writes. It always uses the 16-byte record form, so rectangles
    /// that CreateShape read from 8-byte records are written back widened to 32-bit coordinates.
    /// </summary>
    internal Bounds EncodeSegments()
    {
        if (this.InscribeRects != null)
        {
            ShapeBlob blob = new ShapeBlob(343, this.InscribeRects.Length, 16);
            for (int i = 0; i < this.InscribeRects.Length; i++)
            {
                ClipRegion region = this.InscribeRects[i];
                // Each rectangle is written as left, top, right and bottom at offsets 0, 4, 8 and
                // 12 of its 16-byte slot. This matches the order of the 16-byte branch in
                // CreateShape.
                BinaryHelper.WriteInt32(blob.GetData(), 6 + i * 16, region.TopLeft.X);
                BinaryHelper.WriteInt32(blob.GetData(), 6 + i * 16 + 4, region.TopLeft.Y);
                BinaryHelper.WriteInt32(blob.GetData(), 6 + i * 16 + 8, region.BottomRight.X);
                BinaryHelper.WriteInt32(blob.GetData(), 6 + i * 16 + 12, region.BottomRight.Y);
            }
            return blob;
        }
        return null;
    }

    /// <summary>
    /// Convenience overload that forwards every argument and passes null guides. CreateShape uses
    /// this overload.
    /// </summary>
    internal PresetShapeTable(Point[] vertices, ushort[] segments, FrameInfo[] formulas, int[] adjustments, ClipRegion[] inscribeRects, int geoRight, int geoBottom, int limitX, int limitY, Point[] connectionSites)
        : this(vertices, segments, formulas, adjustments, inscribeRects, geoRight, geoBottom, limitX, limitY, connectionSites, null)
    {
    }

    /// <summary>
    /// Stores the geometry arrays as given, without copying them, so callers that keep references
    /// to the arrays share them with the instance. The limitX and limitY parameters are accepted
    /// but not assigned here.
    /// </summary>
    internal PresetShapeTable(
        Point[] vertices,
        ushort[] segments,
        FrameInfo[] formulas,
        int[] adjustments,
        ClipRegion[] inscribeRects,
        int geoRight,
        int geoBottom,
        int limitX,
        int limitY,
        Point[] connectionSites,
        FormulaTerm[] guides)
    {
        this.Vertices = vertices;
        this.Segments = segments;
        this.Formulas = formulas;
        this.Adjustments = adjustments;
        // A null inscribeRects argument is replaced by SpriteLayout.DefaultInscribeRects, the same
        // array object for every such instance.
        if (inscribeRects == null)
        {
            inscribeRects = SpriteLayout.DefaultInscribeRects;
        }
        this.InscribeRects = inscribeRects;
        this.GeoRight = geoRight;
        this.GeoBottom = geoBottom;
        // Connection sites get the same treatment: null becomes
        // SpriteLayout.DefaultConnectionSites, while a non-null array, even an empty one, is kept.
        if (connectionSites == null)
        {
            this.ConnectionSites = SpriteLayout.DefaultConnectionSites;
        }
        else
        {
            this.ConnectionSites = connectionSites;
        }
        this.ShapeGuides = guides;
    }

    /// <summary>
    /// Maps a preset type to its shared instance. Types whose geometry lives in the base class
    /// resolve to SpriteLayout fields; the rest resolve to this class's static *Shape fields.
    /// Several fields, such as SpareShape, are never returned here.
    /// </summary>
    internal static PresetShapeTable GetPresetShape(PresetShapeType shapeType)
    {
        switch (shapeType)
        {
            case PresetShapeType.RoundRectangle:
                return SpriteLayout.RoundRectangleShape;
            case PresetShapeType.Diamond:
                return SpriteLayout.DiamondShape;
            case PresetShapeType.IsoscelesTriangle:
                return SpriteLayout.IsoscelesTriangleShape;
            case PresetShapeType.RightTriangle:
                return SpriteLayout.RightTriangleShape;
            case PresetShapeType.Parallelogram:
                return SpriteLayout.ParallelogramShape;
            case PresetShapeType.Trapezoid:
                return SpriteLayout.TrapezoidShape;
            case PresetShapeType.Hexagon:
                return SpriteLayout.HexagonShape;
            case PresetShapeType.Octagon:
                return SpriteLayout.OctagonShape;
            case PresetShapeType.Plus:
                return SpriteLayout.PlusShape;
            case PresetShapeType.Star:
                return StarShape;
            case PresetShapeType.Arrow:
                return SpriteLayout.ArrowShape;
            case PresetShapeType.HomePlate:
                return SpriteLayout.HomePlateShape;
            case PresetShapeType.Cube:
                return SpriteLayout.CubeShape;
            case PresetShapeType.Balloon:
                return BalloonShape;
            case PresetShapeType.Arc:
                return SpriteLayout.ArcShape;
            case PresetShapeType.Plaque:
                return PlaqueShape;
            case PresetShapeType.Can:
                return SpriteLayout.CanShape;
            case PresetShapeType.Donut:
                return DonutShape;
            case PresetShapeType.StraightConnector1:
                return StraightConnectorShape;
            case PresetShapeType.BentConnector2:
                return BentConnector2Shape;
            case PresetShapeType.BentConnector3:
                return BentConnector3Shape;
            case PresetShapeType.BentConnector4:
                return BentConnector4Shape;
            case PresetShapeType.BentConnector5:
                return BentConnector5Shape;
            case PresetShapeType.CurvedConnector2:
                return CurvedConnector2Shape;
            case PresetShapeType.CurvedConnector3:
                return CurvedConnector3Shape;
            case PresetShapeType.CurvedConnector4:
                return CurvedConnector4Shape;
            case PresetShapeType.CurvedConnector5:
                return CurvedConnector5Shape;
            case PresetShapeType.Callout1:
                return Callout1Shape;
            case PresetShapeType.Callout2:
                return Callout2Shape;
            case PresetShapeType.Callout3:
                return Callout3Shape;
            case PresetShapeType.AccentCallout1:
                return AccentCallout1Shape;
            case PresetShapeType.AccentCallout2:
                return AccentCallout2Shape;
            case PresetShapeType.AccentCallout3:
                return AccentCallout3Shape;
            case PresetShapeType.BorderCallout1:
                return BorderCallout1Shape;
            case PresetShapeType.BorderCallout2:
                return BorderCallout2Shape;
            case PresetShapeType.BorderCallout3:
                return BorderCallout3Shape;
            case PresetShapeType.AccentBorderCallout1:
                return AccentBorderCallout1Shape;
            case PresetShapeType.AccentBorderCallout2:
                return AccentBorderCallout2Shape;
            case PresetShapeType.AccentBorderCallout3:
                return AccentBorderCallout3Shape;
            case PresetShapeType.Ribbon:
                return RibbonShape;
            case PresetShapeType.Ribbon2:
                return Ribbon2Shape;
            case PresetShapeType.Chevron:
                return SpriteLayout.ChevronShape;
            case PresetShapeType.Pentagon:
                return SpriteLayout.PentagonShape;
            case PresetShapeType.NoSmoking:
                return NoSmokingShape;
            case PresetShapeType.Seal8:
                return Seal8Shape;
            case PresetShapeType.Seal16:
                return Seal16Shape;
            case PresetShapeType.Seal32:
                return Seal32Shape;
            case PresetShapeType.WedgeRectCallout:
                return WedgeRectCalloutShape;
            case PresetShapeType.WedgeRRectCallout:
                return WedgeRRectCalloutShape;
            case PresetShapeType.WedgeEllipseCallout:
                return WedgeEllipseCalloutShape;
            case PresetShapeType.Wave:
                return WaveShape;
            case PresetShapeType.FoldedCorner:
                return SpriteLayout.FoldedCornerShape;
            case PresetShapeType.LeftArrow:
                return SpriteLayout.LeftArrowShape;
            case PresetShapeType.DownArrow:
                return SpriteLayout.DownArrowShape;
            case PresetShapeType.UpArrow:
                return SpriteLayout.UpArrowShape;
            case PresetShapeType.LeftRightArrow:
                return SpriteLayout.LeftRightArrowShape;
            case PresetShapeType.UpDownArrow:
                return SpriteLayout.UpDownArrowShape;
            case PresetShapeType.IrregularSeal1:
                return IrregularSeal1Shape;
            case PresetShapeType.IrregularSeal2:
                return IrregularSeal2Shape;
            case PresetShapeType.LightningBolt:
                return LightningBoltShape;
            case PresetShapeType.Heart:
                return HeartShape;
            case PresetShapeType.QuadArrow:
                return SpriteLayout.QuadArrowShape;
            case PresetShapeType.LeftArrowCallout:
                return LeftArrowCalloutShape;
            case PresetShapeType.RightArrowCallout:
                return RightArrowCalloutShape;
            case PresetShapeType.UpArrowCallout:
                return UpArrowCalloutShape;
            case PresetShapeType.DownArrowCallout:
                return DownArrowCalloutShape;
            case PresetShapeType.LeftRightArrowCallout:
                return LeftRightArrowCalloutShape;
            case PresetShapeType.UpDownArrowCallout:
                return UpDownArrowCalloutShape;
            case PresetShapeType.QuadArrowCallout:
                return QuadArrowCalloutShape;
            case PresetShapeType.Bevel:
                return SpriteLayout.BevelShape;
            case PresetShapeType.LeftBracket:
                return LeftBracketShape;
            case PresetShapeType.RightBracket:
                return RightBracketShape;
            case PresetShapeType.LeftBrace:
                return LeftBraceShape;
            case PresetShapeType.RightBrace:
                return RightBraceShape;
            case PresetShapeType.LeftUpArrow:
                return SpriteLayout.LeftUpArrowShape;
            case PresetShapeType.BentUpArrow:
                return SpriteLayout.BentUpArrowShape;
            case PresetShapeType.BentArrow:
                return SpriteLayout.BentArrowShape;
            case PresetShapeType.Seal24:
                return Seal24Shape;
            case PresetShapeType.StripedRightArrow:
                return SpriteLayout.StripedRightArrowShape;
            case PresetShapeType.NotchedRightArrow:
                return SpriteLayout.NotchedRightArrowShape;
            case PresetShapeType.BlockArc:
                return BlockArcShape;
            case PresetShapeType.SmileyFace:
                return SmileyFaceShape;
            case PresetShapeType.VerticalScroll:
                return VerticalScrollShape;
            case PresetShapeType.HorizontalScroll:
                return HorizontalScrollShape;
            case PresetShapeType.CircularArrow:
                return SpriteLayout.CircularArrowShape;
            case PresetShapeType.UturnArrow:
                return SpriteLayout.UturnArrowShape;
            case PresetShapeType.CurvedRightArrow:
                return SpriteLayout.CurvedRightArrowShape;
            case PresetShapeType.CurvedLeftArrow:
                return SpriteLayout.CurvedLeftArrowShape;
            case PresetShapeType.CurvedUpArrow:
                return SpriteLayout.CurvedUpArrowShape;
            case PresetShapeType.CurvedDownArrow:
                return SpriteLayout.CurvedDownArrowShape;
            case PresetShapeType.CloudCallout:
                return CloudCalloutShape;
            case PresetShapeType.EllipseRibbon:
                return EllipseRibbonShape;
            case PresetShapeType.EllipseRibbon2:
                return EllipseRibbon2Shape;
            case PresetShapeType.FlowChartProcess:
                return FlowChartProcessShape;
            case PresetShapeType.FlowChartDecision:
                return FlowChartDecisionShape;
            case PresetShapeType.FlowChartInputOutput:
                return FlowChartInputOutputShape;
            case PresetShapeType.FlowChartPredefinedProcess:
                return FlowChartPredefinedProcessShape;
            case PresetShapeType.FlowChartInternalStorage:
                return FlowChartInternalStorageShape;
            case PresetShapeType.FlowChartDocument:
                return FlowChartDocumentShape;
            case PresetShapeType.FlowChartMultidocument:
                return FlowChartMultidocumentShape;
            case PresetShapeType.FlowChartTerminator:
                return FlowChartTerminatorShape;
            case PresetShapeType.FlowChartPreparation:
                return FlowChartPreparationShape;
            case PresetShapeType.FlowChartManualInput:
                return FlowChartManualInputShape;
            case PresetShapeType.FlowChartManualOperation:
                return FlowChartManualOperationShape;
            case PresetShapeType.FlowChartConnector:
                return FlowChartConnectorShape;
            case PresetShapeType.FlowChartPunchedCard:
                return FlowChartPunchedCardShape;
            case PresetShapeType.FlowChartPunchedTape:
                return FlowChartPunchedTapeShape;
            case PresetShapeType.FlowChartSummingJunction:
                return FlowChartSummingJunctionShape;
            case PresetShapeType.FlowChartOr:
                return FlowChartOrShape;
            case PresetShapeType.FlowChartCollate:
                return FlowChartCollateShape;
            case PresetShapeType.FlowChartSort:
                return FlowChartSortShape;
            case PresetShapeType.FlowCharquasaVo:
                return FlowCharquasaVoShape;
            case PresetShapeType.FlowChartMerge:
                return FlowChartMergeShape;
            case PresetShapeType.FlowChartOnlineStorage:
                return FlowChartOnlineStorageShape;
            case PresetShapeType.FlowChartMagneticTape:
                return FlowChartMagneticTapeShape;
            case PresetShapeType.FlowChartMagneticDisk:
                return FlowChartMagneticDiskShape;
            case PresetShapeType.FlowChartMagneticDrum:
                return FlowChartMagneticDrumShape;
            case PresetShapeType.FlowChartDisplay:
                return FlowChartDisplayShape;
            case PresetShapeType.FlowChartDelay:
                return FlowChartDelayShape;
            case PresetShapeType.FlowChartAlternateProcess:
                return FlowChartAlternateProcessShape;
            case PresetShapeType.FlowChartOffpageConnector:
                return FlowChartOffpageConnectorShape;
            case PresetShapeType.Callout90:
                return Callout90Shape;
            case PresetShapeType.AccentCallout90:
                return AccentCallout90Shape;
            case PresetShapeType.BorderCallout90:
                return BorderCallout90Shape;
            case PresetShapeType.AccentBorderCallout90:
                return AccentBorderCallout90Shape;
            case PresetShapeType.LeftRightUpArrow:
                return SpriteLayout.LeftRightUpArrowShape;
            case PresetShapeType.Sun:
                return SunShape;
            case PresetShapeType.Moon:
                return MoonShape;
            case PresetShapeType.BracketPair:
                return BracketPairShape;
            case PresetShapeType.BracePair:
                return BracePairShape;
            case PresetShapeType.Seal4:
                return Seal4Shape;
            case PresetShapeType.DoubleWave:
                return DoubleWaveShape;
            case PresetShapeType.ActionButtonBlank:
                return SpriteLayout.ActionButtonBlankShape;
            case PresetShapeType.ActionButtonHome:
                return SpriteLayout.ActionButtonHomeShape;
            case PresetShapeType.ActionButtonHelp:
                return SpriteLayout.ActionButtonHelpShape;
            case PresetShapeType.ActionButtonInformation:
                return SpriteLayout.ActionButtonInformationShape;
            case PresetShapeType.ActionButtonForwardNext:
                return SpriteLayout.ActionButtonForwardNextShape;
            case PresetShapeType.ActionButtonBackPrevious:
                return SpriteLayout.ActionButtonBackPreviousShape;
            case PresetShapeType.ActionButtonEnd:
                return SpriteLayout.ActionButtonEndShape;
            case PresetShapeType.ActionButtonBeginning:
                return SpriteLayout.ActionButtonBeginningShape;
            case PresetShapeType.ActionButtonReturn:
                return SpriteLayout.ActionButtonReturnShape;
            case PresetShapeType.ActionButtonDocument:
                return SpriteLayout.ActionButtonDocumentShape;
            case PresetShapeType.ActionButtonSound:
                return SpriteLayout.ActionButtonSoundShape;
            case PresetShapeType.ActionButtonMovie:
                return SpriteLayout.ActionButtonMovieShape;
            // Any enum value without a case, including types not listed above, yields null, so
            // callers must check before using the result.
            default:
                return null;
        }
    }

    /// <summary>
    /// Entry point for evaluating formula number index against the given adjustment values. A shape
    /// without formulas raises ApplicationException. Each call starts with a fresh in-progress
    /// array, one flag per formula, which the recursive overload uses to detect cycles. The caller
    /// should clear usage first, since bits are only ever ORed into it.
    /// </summary>
    internal float EvaluateFormula(short index, int[] adjustValues, ref byte usage)
    {
        if (this.Formulas == null)
        {
            throw new ApplicationException();
        }

        return this.EvaluateFormula(index, adjustValues, ref usage, new bool[this.Formulas.Length]);
    }

    /// <summary>
    /// Evaluates one formula record by first resolving its three operands and then applying the
    /// operation in the low byte of its flags. An index outside the Formulas array raises
    /// IndexOutOfRangeException from the array access.
    /// </summary>
    private float EvaluateFormula(short index, int[] adjustValues, ref byte usage, bool[] inProgress)
    {
        ushort flags = this.Formulas[index].Flags;
        // Reaching a formula that is still being evaluated means the references form a cycle, for
        // example formula 2 referring to 5 and 5 back to 2. That raises ApplicationException
        // rather than recursing until the stack overflows.
        if (inProgress[index])
        {
            throw new ApplicationException();
        }
        inProgress[index] = true;
        // args keeps the raw 16-bit operands so they can be decoded. values starts as those same
        // numbers, so any operand whose flag bit is clear is used as a plain literal.
        short[] args = new short[] { this.Formulas[index].First, this.Formulas[index].Second, this.Formulas[index].Third };
        double[] values = new double[] { this.Formulas[index].First, this.Formulas[index].Second, this.Formulas[index].Third };

        for (int i = 0; i < 3; i++)
        {
            // Operand i is decoded only when flag bit 0x2000 << i is set: 0x2000 for the first,
            // 0x4000 for the second and 0x8000 for the third, the same bits CreateShape checks
            // when sizing adjustments.
            if ((flags & (0x2000 << i)) == 0)
            {
                continue;
            }

            // A decoded operand with bit 0x400 set refers to another formula, whose number is its
            // low 8 bits. For example, 0x403 means formula 3. Because the same in-progress array
            // and usage byte are passed down, cycle detection and the collected bits cover the
            // whole chain.
            if ((args[i] & 0x400) != 0)
            {
                values[i] = this.EvaluateFormula((short)(args[i] & 0xFF), adjustValues, ref usage, inProgress);
                continue;
            }

            // The remaining decoded operands select built-in values. 320 and 321 read as 0, 322 as
            // GeoRight, 323 as GeoBottom, and 327 to 336 as adjustment slots. Each of 320 to 323
            // also ORs its own bit, 1, 4, 2 or 8, into usage; these are the PathFlags values.
            switch (args[i])
            {
                case 320:
                    values[i] = 0d;
                    usage = (byte)(usage | 1);
                    break;
                case 321:
                    values[i] = 0d;
                    usage = (byte)(usage | 4);
                    break;
                case 322:
                    values[i] = this.GeoRight;
                    usage = (byte)(usage | 2);
                    break;
                case 323:
                    values[i] = this.GeoBottom;
                    usage = (byte)(usage | 8);
                    break;
                // Adjustment operands index adjustValues from slot 0, so 327 reads element 0 and
                // 336 reads element 9. A null adjustValues raises NullReferenceException, which is
                // not caught here.
                case 327:
                case 328:
                case 329:
                case 330:
                case 331:
                case 332:
                case 333:
                case 334:
                case 335:
                case 336:
                    try
                    {
                        values[i] = adjustValues[args[i] - 327];
                    }
                    catch (IndexOutOfRangeException ex)
                    {
                        // A slot past the end of adjustValues is raised again as a new
                        // IndexOutOfRangeException with the original as its inner exception. The
                        // exception type seen by callers is unchanged.
                        throw new IndexOutOfRangeException(null, ex);
                    }
                    break;
                // Any other decoded operand, for example 324 or 325, contributes 0 rather than its
                // raw number.
                default:
                    values[i] = 0d;
                    break;
            }
        }

        // The low byte of the flags picks the operation, with a, b and c standing for the three
        // resolved operands. Codes without a case, from 17 to 127 and above 130, return a
        // unchanged.
        switch (flags & 0xFF)
        {
            case 0:
                // Code 0 computes a + b - c. For example, 100 + 50 - 30 gives 120.
                values[0] += values[1] - values[2];
                break;
            case 1:
                // Code 1 computes a * b / c, but a zero b skips the multiply and a zero c skips
                // the divide, so zero acts like 1. For example, 21600, 3, 4 gives 16200, and
                // 21600, 0, 2 gives 10800.
                if (values[1] != 0d)
                {
                    values[0] *= values[1];
                }
                if (values[2] != 0d)
                {
                    values[0] /= values[2];
                }
                break;
            case 2:
                // Code 2 is the average of a and b; c is ignored. For example, 0 and 21600 give
                // 10800.
                values[0] = (values[0] + values[1]) / 2d;
                break;
            case 3:
                values[0] = Math.Abs(values[0]);
                break;
            case 4:
                // Codes 4 and 5 clamp a to at most b and to at least b, respectively. For example,
                // code 4 with a 30000 and b 21600 gives 21600.
                if (values[0] > values[1])
                {
                    values[0] = values[1];
                }
                break;
            case 5:
                if (values[0] < values[1])
                {
                    values[0] = values[1];
                }
                break;
            case 6:
                // Code 6 selects b when a is strictly positive and c otherwise, so an a of 0
                // selects c.
                if (values[0] > 0d)
                {
                    values[0] = values[1];
                }
                else
                {
                    values[0] = values[2];
                }
                break;
            case 7:
                // Code 7 is the length of the vector (a, b, c). For example, 2, 3, 6 give sqrt(49)
                // = 7.
                values[0] = Math.Sqrt(values[0] * values[0] + values[1] * values[1] + values[2] * values[2]);
                break;
            case 8:
                // Code 8 passes Math.Atan2(b, a) through AngleMath.ToDegrees and multiplies the
                // result by 65536. Codes 9 and 10 take b back through AngleMath.ToRadians and then
                // divide by 65536, so angles travel between these operations scaled by 65536.
                values[0] = AngleMath.ToDegrees(Math.Atan2(values[1], values[0])) * 65536d;
                break;
            case 9:
                // Code 9 multiplies a by the sine of the converted angle b, and code 10 below does
                // the same with cosine. The division by 65536 is applied after the radian
                // conversion, not before.
                values[0] *= Math.Sin(AngleMath.ToRadians(values[1]) / 65536d);
                break;
            case 10:
                values[0] *= Math.Cos(AngleMath.ToRadians(values[1]) / 65536d);
                break;
            case 11:
                // Code 11 scales a by the cosine of the angle of the vector (b, c), which is a * b
                // / sqrt(b² + c²). For example, 10, 3, 4 give 10 * 0.6 = 6. Code 12 below uses the
                // sine instead, so the same inputs give 8.
                values[0] *= Math.Cos(Math.Atan2(values[2], values[1]));
                break;
            case 12:
                values[0] *= Math.Sin(Math.Atan2(values[2], values[1]));
                break;
            case 13:
                // Code 13 is the square root of a. A negative a produces NaN, which the float cast
                // keeps.
                values[0] = Math.Sqrt(values[0]);
                break;
            case 14:
                // Code 14 adds the difference b - c scaled by 65536. For example, 0, 1, 0 give
                // 65536.
                values[0] += (values[1] - values[2]) * 65536d;
                break;
            case 15:
                // Code 15 computes c * sqrt(1 - (a / b)²) when b is non-zero. For example, 3, 5,
                // 10 give 10 * sqrt(0.64) = 8. When b is 0, a is returned unchanged, and when |a|
                // exceeds |b| the square root of a negative number gives NaN.
                if (values[1] != 0d)
                {
                    values[0] /= values[1];
                    values[0] = values[2] * Math.Sqrt(1d - values[0] * values[0]);
                }
                break;
            case 16:
                // Code 16 multiplies a by Math.Tan(b), passing b straight to Math.Tan with no
                // conversion, so b is taken in radians.
                values[0] *= Math.Tan(values[1]);
                break;
            case 128:
                // Code 128 has two forms. With a non-zero c it computes sqrt(c² - a²), using b in
                // place of a when a is 0; for example, 3, any b, 5 gives 4. With c equal to 0 it
                // computes sqrt(a² + b²); for example, 3, 4, 0 gives 5.
                if (values[2] != 0d)
                {
                    if (values[0] == 0d)
                    {
                        values[0] = values[1];
                    }
                    values[0] = Math.Sqrt(values[2] * values[2] - values[0] * values[0]);
                }
                else
                {
                    values[0] = Math.Sqrt(values[0] * values[0] + values[1] * values[1]);
                }
                break;
            case 129:
                // Codes 129 and 130 scale c by a fixed factor before taking its cosine and sine.
                // They then rotate the point (a, b) about (10800, 10800), which is half of the
                // 21600 extent CreateShape assigns: 129 returns the first coordinate and 130 the
                // second. With c equal to 0, 129 returns a and 130 returns b unchanged.
                values[2] *= 0.0017453292519943296;
                values[0] = 10800d + Math.Cos(values[2]) * (values[0] - 10800d) + Math.Sin(values[2]) * (values[1] - 10800d);
                break;
            case 130:
                values[2] *= 0.0017453292519943296;
                values[0] = 10800d - Math.Sin(values[2]) * (values[0] - 10800d) + Math.Cos(values[2]) * (values[1] - 10800d);
                break;
        }

        // The in-progress flag is cleared on success, so a formula reached through two separate
        // branches, such as 4 used by both 1 and 2, is evaluated twice rather than reported as a
        // cycle. After an exception the flags stay set, but that array is discarded along with the
        // call.
        inProgress[index] = false;
        return (float)values[0];
    }

    /// <summary>
    /// Bit values matching those EvaluateFormula ORs into its usage byte: operand 320 sets 1, 322
    /// sets 2, 321 sets 4 and 323 sets 8. The [Flags] attribute allows the values to be combined.
    /// </summary>
    [Flags]
    internal enum PathFlags : byte
    {
        Width = 1,
        Height = 2,
        Angle = 4,
        Radius = 8,
    }
}
