/*
 * Turns a slide's stored shape geometry into a ShapePresets object, writes that geometry back out
 * as records, and maps ShapeType2 values to shared preset shapes. BuildPresets reads the vertex,
 * segment, formula, text-rectangle and glue-point properties. It rescales every coordinate into a
 * 21600 by 21600 space and hands the arrays to the constructor. The ToUshortBlock, ToPointBlock,
 * ToSecondPointBlock, PackAnimationSteps and PackKeyFrames methods serialize those arrays under
 * the same property ids BuildPresets reads them from. EvaluateOperand computes one formula record,
 * following references to other formulas, adjust values and the coordinate extents, and reports
 * which extents it used through a flag byte.
 */
using System;
using System.Drawing;

/// <summary>
/// Holds one shape's geometry in members inherited from SpriteLayout and set by the constructor:
/// vertices, segment codes, formula records, adjust values, text rectangles, glue points and
/// handles. CoordWidth and CoordHeight give the coordinate space that formula operands 322 and 323
/// read.
/// </summary>
internal sealed class ShapePresets : SpriteLayout
{
    /// <summary>
    /// Preset tables: each shape below declares some of the parallel arrays the constructor takes
    /// (vertices, segment codes, formula records, adjust defaults, text rectangles, glue points,
    /// handles) plus a Preset field. Which arrays a shape declares varies; Donut, for example,
    /// declares no text rectangles or glue points.
    /// </summary>
    private static readonly Point[] RightArrowCalloutVertices;
    private static readonly ushort[] RightArrowCalloutSegments;
    private static readonly FrameHeader[] RightArrowCalloutFormulas;
    private static readonly int[] RightArrowCalloutAdjustments;
    private static readonly PointPair[] RightArrowCalloutTextRects;
    private static readonly Point[] RightArrowCalloutGluePoints;
    /// <summary>
    /// Preset fields hold the shared objects that GetShapePreset returns for the ShapeType2 value
    /// of the same name.
    /// </summary>
    private static readonly ShapePresets RightArrowCalloutPreset;
    private static readonly Point[] LeftArrowCalloutVertices;
    private static readonly ushort[] LeftArrowCalloutSegments;
    private static readonly FrameHeader[] LeftArrowCalloutFormulas;
    private static readonly int[] LeftArrowCalloutAdjustments;
    private static readonly PointPair[] LeftArrowCalloutTextRects;
    private static readonly Point[] LeftArrowCalloutGluePoints;
    private static readonly ShapePresets LeftArrowCalloutPreset;
    private static readonly Point[] UpArrowCalloutVertices;
    private static readonly ushort[] UpArrowCalloutSegments;
    private static readonly FrameHeader[] UpArrowCalloutFormulas;
    private static readonly int[] UpArrowCalloutAdjustments;
    private static readonly PointPair[] UpArrowCalloutTextRects;
    private static readonly Point[] UpArrowCalloutGluePoints;
    private static readonly ShapePresets UpArrowCalloutPreset;
    private static readonly Point[] DownArrowCalloutVertices;
    private static readonly ushort[] DownArrowCalloutSegments;
    private static readonly FrameHeader[] DownArrowCalloutFormulas;
    private static readonly int[] DownArrowCalloutAdjustments;
    private static readonly PointPair[] DownArrowCalloutTextRects;
    private static readonly Point[] DownArrowCalloutGluePoints;
    private static readonly ShapePresets DownArrowCalloutPreset;
    private static readonly Point[] LeftRightArrowCalloutVertices;
    private static readonly ushort[] LeftRightArrowCalloutSegments;
    private static readonly FrameHeader[] LeftRightArrowCalloutFormulas;
    private static readonly int[] LeftRightArrowCalloutAdjustments;
    private static readonly PointPair[] LeftRightArrowCalloutTextRects;
    private static readonly ShapePresets LeftRightArrowCalloutPreset;
    private static readonly Point[] UpDownArrowCalloutVertices;
    private static readonly ushort[] UpDownArrowCalloutSegments;
    private static readonly FrameHeader[] UpDownArrowCalloutFormulas;
    private static readonly int[] UpDownArrowCalloutAdjustments;
    private static readonly PointPair[] UpDownArrowCalloutTextRects;
    private static readonly ShapePresets UpDownArrowCalloutPreset;
    private static readonly Point[] QuadArrowCalloutVertices;
    private static readonly ushort[] QuadArrowCalloutSegments;
    private static readonly FrameHeader[] QuadArrowCalloutFormulas;
    private static readonly int[] QuadArrowCalloutAdjustments;
    private static readonly PointPair[] QuadArrowCalloutTextRects;
    private static readonly ShapePresets QuadArrowCalloutPreset;
    private static readonly Point[] SmileyFaceVertices;
    private static readonly ushort[] SmileyFaceSegments;
    private static readonly FrameHeader[] SmileyFaceFormulas;
    private static readonly PointPair[] SmileyFaceTextRects;
    private static readonly int[] SmileyFaceAdjustments;
    private static readonly ShapePresets SmileyFacePreset;
    private static readonly Point[] DonutVertices;
    private static readonly ushort[] DonutSegments;
    private static readonly FrameHeader[] DonutFormulas;
    private static readonly ShapePresets DonutPreset;
    private static readonly Point[] NoSmokingVertices;
    private static readonly ushort[] NoSmokingSegments;
    private static readonly FrameHeader[] NoSmokingFormulas;
    private static readonly ShapePresets NoSmokingPreset;
    private static readonly Point[] BlockArcVertices;
    private static readonly ushort[] BlockArcSegments;
    private static readonly int[] BlockArcAdjustments;
    private static readonly FrameHeader[] BlockArcFormulas;
    private static readonly Point[] BlockArcGluePoints;
    private static readonly ShapePresets BlockArcPreset;
    private static readonly Point[] HeartVertices;
    private static readonly ushort[] HeartSegments;
    private static readonly PointPair[] HeartTextRects;
    private static readonly Point[] HeartGluePoints;
    private static readonly int[] HeartAdjustments;
    private static readonly ShapePresets HeartPreset;
    private static readonly Point[] LightningBoltVertices;
    private static readonly ushort[] LightningBoltSegments;
    private static readonly PointPair[] LightningBoltTextRects;
    private static readonly Point[] LightningBoltGluePoints;
    /// <summary>
    /// Handle descriptors fill the constructor's optional last argument; LightningBolt and Moon are
    /// the only shapes here that declare them.
    /// </summary>
    private static readonly ShapeStyle3[] LightningBoltHandles;
    private static readonly ShapePresets LightningBoltPreset;
    private static readonly Point[] SunVertices;
    private static readonly ushort[] SunSegments;
    private static readonly FrameHeader[] SunFormulas;
    private static readonly PointPair[] SunTextRects;
    private static readonly ShapePresets SunPreset;
    private static readonly Point[] MoonVertices;
    private static readonly ushort[] MoonSegments;
    private static readonly FrameHeader[] MoonFormulas;
    private static readonly PointPair[] MoonTextRects;
    private static readonly Point[] MoonGluePoints;
    private static readonly ShapeStyle3[] MoonHandles;
    private static readonly ShapePresets MoonPreset;
    private static readonly Point[] BracketPairVertices;
    private static readonly ushort[] BracketPairSegments;
    private static readonly FrameHeader[] BracketPairFormulas;
    private static readonly PointPair[] BracketPairTextRects;
    private static readonly ShapePresets BracketPairPreset;
    /// <summary>
    /// Plaque declares segment codes and text rectangles but no vertex or formula array of its own.
    /// </summary>
    private static readonly ushort[] PlaqueSegments;
    private static readonly PointPair[] PlaqueTextRects;
    private static readonly ShapePresets PlaquePreset;
    private static readonly Point[] BracePairVertices;
    private static readonly ushort[] BracePairSegments;
    private static readonly FrameHeader[] BracePairFormulas;
    private static readonly PointPair[] BracePairTextRects;
    private static readonly ShapePresets BracePairPreset;
    private static readonly FrameHeader[] LeftBracketFormulas;
    private static readonly ushort[] LeftBracketSegments;
    private static readonly Point[] LeftBracketVertices;
    private static readonly PointPair[] LeftBracketTextRects;
    private static readonly Point[] LeftBracketGluePoints;
    private static readonly ShapePresets LeftBracketPreset;
    /// <summary>
    /// RightBracket declares vertices, text rectangles and glue points only, with no segment or
    /// formula array field here.
    /// </summary>
    private static readonly Point[] RightBracketVertices;
    private static readonly PointPair[] RightBracketTextRects;
    private static readonly Point[] RightBracketGluePoints;
    private static readonly ShapePresets RightBracketPreset;
    private static readonly FrameHeader[] LeftBraceFormulas;
    private static readonly ushort[] LeftBraceSegments;
    private static readonly int[] LeftBraceAdjustments;
    private static readonly Point[] LeftBraceVertices;
    private static readonly PointPair[] LeftBraceTextRects;
    private static readonly ShapePresets LeftBracePreset;
    private static readonly Point[] RightBraceVertices;
    private static readonly PointPair[] RightBraceTextRects;
    private static readonly ShapePresets RightBracePreset;
    private static readonly Point[] IrregularSeal1Vertices;
    private static readonly ushort[] IrregularSeal1Segments;
    private static readonly PointPair[] IrregularSeal1TextRects;
    private static readonly Point[] IrregularSeal1GluePoints;
    private static readonly ShapePresets IrregularSeal1Preset;
    private static readonly Point[] IrregularSeal2Vertices;
    private static readonly ushort[] IrregularSeal2Segments;
    private static readonly PointPair[] IrregularSeal2TextRects;
    private static readonly Point[] IrregularSeal2GluePoints;
    private static readonly ShapePresets IrregularSeal2Preset;
    private static readonly Point[] Seal4Vertices;
    private static readonly ushort[] Seal4Segments;
    private static readonly FrameHeader[] Seal4Formulas;
    private static readonly PointPair[] Seal4TextRects;
    private static readonly ShapePresets Seal4Preset;
    private static readonly Point[] StarVertices;
    private static readonly ushort[] StarSegments;
    private static readonly PointPair[] StarTextRects;
    private static readonly Point[] StarGluePoints;
    private static readonly ShapePresets StarPreset;
    private static readonly FrameHeader[] Seal8Formulas;
    private static readonly Point[] Seal8Vertices;
    private static readonly ushort[] Seal8Segments;
    private static readonly PointPair[] Seal8TextRects;
    private static readonly ShapePresets Seal8Preset;
    private static readonly Point[] Seal16Vertices;
    private static readonly ushort[] Seal16Segments;
    private static readonly FrameHeader[] Seal16Formulas;
    private static readonly ShapePresets Seal16Preset;
    private static readonly Point[] Seal24Vertices;
    private static readonly ushort[] Seal24Segments;
    /// <summary>
    /// Seal24 declares only vertices and segments, with no formula or text rectangle field.
    /// </summary>
    private static readonly ShapePresets Seal24Preset;
    private static readonly FrameHeader[] Seal32Formulas;
    private static readonly Point[] Seal32Vertices;
    private static readonly ushort[] Seal32Segments;
    private static readonly ShapePresets Seal32Preset;
    private static readonly Point[] Ribbon2Vertices;
    private static readonly ushort[] Ribbon2Segments;
    private static readonly FrameHeader[] Ribbon2Formulas;
    private static readonly int[] Ribbon2Adjustments;
    private static readonly PointPair[] Ribbon2TextRects;
    private static readonly Point[] Ribbon2GluePoints;
    private static readonly ShapePresets Ribbon2Preset;
    private static readonly Point[] RibbonVertices;
    private static readonly Point[] RibbonGluePoints;
    private static readonly FrameHeader[] RibbonFormulas;
    private static readonly int[] RibbonAdjustments;
    private static readonly PointPair[] RibbonTextRects;
    private static readonly ShapePresets RibbonPreset;
    private static readonly Point[] EllipseRibbon2Vertices;
    private static readonly ushort[] EllipseRibbon2Segments;
    private static readonly FrameHeader[] EllipseRibbon2Formulas;
    private static int[] EllipseRibbon2Adjustments;
    private static PointPair[] EllipseRibbon2TextRects;
    private static readonly Point[] EllipseRibbon2GluePoints;
    private static readonly ShapePresets EllipseRibbon2Preset;
    private static readonly Point[] EllipseRibbonVertices;
    private static readonly FrameHeader[] EllipseRibbonFormulas;
    private static int[] EllipseRibbonAdjustments;
    private static PointPair[] EllipseRibbonTextRects;
    private static readonly Point[] EllipseRibbonGluePoints;
    private static readonly ShapePresets EllipseRibbonPreset;
    private static readonly Point[] WaveVertices;
    private static readonly ushort[] WaveSegments;
    private static readonly FrameHeader[] WaveFormulas;
    private static readonly int[] WaveAdjustments;
    private static readonly PointPair[] WaveTextRects;
    private static readonly Point[] WaveGluePoints;
    private static readonly ShapePresets WavePreset;
    private static readonly Point[] DoubleWaveVertices;
    private static readonly ushort[] DoubleWaveSegments;
    private static readonly FrameHeader[] DoubleWaveFormulas;
    private static readonly int[] DoubleWaveAdjustments;
    private static readonly PointPair[] DoubleWaveTextRects;
    private static readonly Point[] DoubleWaveGluePoints;
    private static readonly ShapePresets DoubleWavePreset;
    private static readonly Point[] VerticalScrollVertices;
    private static readonly ushort[] VerticalScrollSegments;
    private static readonly FrameHeader[] VerticalScrollFormulas;
    private static readonly PointPair[] VerticalScrollTextRects;
    private static readonly Point[] VerticalScrollGluePoints;
    private static readonly ShapePresets VerticalScrollPreset;
    private static readonly Point[] HorizontalScrollVertices;
    private static readonly FrameHeader[] HorizontalScrollFormulas;
    private static readonly ushort[] HorizontalScrollSegments;
    private static readonly PointPair[] HorizontalScrollTextRects;
    private static readonly Point[] HorizontalScrollGluePoints;
    private static readonly ShapePresets HorizontalScrollPreset;
    private static readonly Point[] FlowChartProcessVertices;
    private static readonly ushort[] FlowChartProcessSegments;
    private static readonly ShapePresets FlowChartProcessPreset;
    private static readonly Point[] FlowChartAlternateProcessVertices;
    private static readonly ushort[] FlowChartAlternateProcessSegments;
    private static readonly FrameHeader[] FlowChartAlternateProcessFormulas;
    private static readonly PointPair[] FlowChartAlternateProcessTextRects;
    private static readonly ShapePresets FlowChartAlternateProcessPreset;
    private static readonly Point[] FlowChartDecisionVertices;
    private static readonly ushort[] FlowChartDecisionSegments;
    private static readonly PointPair[] FlowChartDecisionTextRects;
    private static readonly ShapePresets FlowChartDecisionPreset;
    private static readonly Point[] FlowChartInputOutputVertices;
    private static readonly ushort[] FlowChartInputOutputSegments;
    private static readonly PointPair[] FlowChartInputOutputTextRects;
    private static readonly Point[] FlowChartInputOutputGluePoints;
    private static readonly ShapePresets FlowChartInputOutputPreset;
    private static readonly Point[] FlowChartPredefinedProcessVertices;
    private static readonly ushort[] FlowChartPredefinedProcessSegments;
    private static readonly PointPair[] FlowChartPredefinedProcessTextRects;
    private static readonly ShapePresets FlowChartPredefinedProcessPreset;
    private static readonly Point[] FlowChartInternalStorageVertices;
    private static readonly ushort[] FlowChartInternalStorageSegments;
    private static readonly PointPair[] FlowChartInternalStorageTextRects;
    private static readonly ShapePresets FlowChartInternalStoragePreset;
    private static readonly Point[] FlowChartDocumentVertices;
    private static readonly ushort[] FlowChartDocumentSegments;
    private static readonly PointPair[] FlowChartDocumentTextRects;
    private static readonly Point[] FlowChartDocumentGluePoints;
    private static readonly ShapePresets FlowChartDocumentPreset;
    private static readonly Point[] FlowChartMultidocumentVertices;
    private static readonly ushort[] FlowChartMultidocumentSegments;
    private static readonly PointPair[] FlowChartMultidocumentTextRects;
    private static readonly Point[] FlowChartMultidocumentGluePoints;
    private static readonly ShapePresets FlowChartMultidocumentPreset;
    private static readonly Point[] FlowChartTerminatorVertices;
    private static readonly ushort[] FlowChartTerminatorSegments;
    private static readonly PointPair[] FlowChartTerminatorTextRects;
    private static readonly ShapePresets FlowChartTerminatorPreset;
    private static readonly Point[] FlowChartPreparationVertices;
    private static readonly ushort[] FlowChartPreparationSegments;
    private static readonly PointPair[] FlowChartPreparationTextRects;
    private static readonly ShapePresets FlowChartPreparationPreset;
    private static readonly Point[] FlowChartManualInputVertices;
    private static readonly ushort[] FlowChartManualInputSegments;
    private static readonly PointPair[] FlowChartManualInputTextRects;
    private static readonly Point[] FlowChartManualInputGluePoints;
    private static readonly ShapePresets FlowChartManualInputPreset;
    private static readonly Point[] FlowChartManualOperationVertices;
    private static readonly ushort[] FlowChartManualOperationSegments;
    private static readonly PointPair[] FlowChartManualOperationTextRects;
    private static readonly Point[] FlowChartManualOperationGluePoints;
    private static readonly ShapePresets FlowChartManualOperationPreset;
    private static readonly Point[] FlowChartConnectorVertices;
    private static readonly ushort[] FlowChartConnectorSegments;
    private static readonly PointPair[] FlowChartConnectorTextRects;
    private static readonly ShapePresets FlowChartConnectorPreset;
    private static readonly Point[] FlowChartOffpageConnectorVertices;
    private static readonly ushort[] FlowChartOffpageConnectorSegments;
    private static readonly PointPair[] FlowChartOffpageConnectorTextRects;
    private static readonly ShapePresets FlowChartOffpageConnectorPreset;
    private static readonly Point[] FlowChartPunchedCardVertices;
    private static readonly ushort[] FlowChartPunchedCardSegments;
    private static readonly PointPair[] FlowChartPunchedCardTextRects;
    private static readonly ShapePresets FlowChartPunchedCardPreset;
    private static readonly Point[] FlowChartPunchedTapeVertices;
    private static readonly ushort[] FlowChartPunchedTapeSegments;
    private static readonly PointPair[] FlowChartPunchedTapeTextRects;
    private static readonly Point[] FlowChartPunchedTapeGluePoints;
    private static readonly ShapePresets FlowChartPunchedTapePreset;
    private static readonly Point[] FlowChartSummingJunctionVertices;
    private static readonly ushort[] FlowChartSummingJunctionSegments;
    private static readonly PointPair[] FlowChartSummingJunctionTextRects;
    private static readonly ShapePresets FlowChartSummingJunctionPreset;
    private static readonly Point[] FlowChartOrVertices;
    private static readonly ushort[] FlowChartOrSegments;
    private static readonly PointPair[] FlowChartOrTextRects;
    private static readonly ShapePresets FlowChartOrPreset;
    private static readonly Point[] FlowChartCollateVertices;
    private static readonly ushort[] FlowChartCollateSegments;
    private static readonly PointPair[] FlowChartCollateTextRects;
    private static readonly Point[] FlowChartCollateGluePoints;
    private static readonly ShapePresets FlowChartCollatePreset;
    private static readonly Point[] FlowChartSortVertices;
    private static readonly ushort[] FlowChartSortSegments;
    private static readonly PointPair[] FlowChartSortTextRects;
    private static readonly ShapePresets FlowChartSortPreset;
    private static readonly Point[] FlowCharquasaVoVertices;
    private static readonly ushort[] FlowCharquasaVoSegments;
    private static readonly PointPair[] FlowCharquasaVoTextRects;
    private static readonly Point[] FlowCharquasaVoGluePoints;
    private static readonly ShapePresets FlowCharquasaVoPreset;
    private static readonly Point[] FlowChartMergeVertices;
    private static readonly ushort[] FlowChartMergeSegments;
    private static readonly PointPair[] FlowChartMergeTextRects;
    private static readonly ShapePresets FlowChartMergePreset;
    private static readonly Point[] FlowChartOnlineStorageVertices;
    private static readonly ushort[] FlowChartOnlineStorageSegments;
    private static readonly PointPair[] FlowChartOnlineStorageTextRects;
    private static readonly Point[] FlowChartOnlineStorageGluePoints;
    private static readonly ShapePresets FlowChartOnlineStoragePreset;
    private static readonly Point[] FlowChartDelayVertices;
    private static readonly ushort[] FlowChartDelaySegments;
    private static readonly PointPair[] FlowChartDelayTextRects;
    private static readonly ShapePresets FlowChartDelayPreset;
    private static readonly Point[] FlowChartMagneticTapeVertices;
    private static readonly ushort[] FlowChartMagneticTapeSegments;
    private static readonly PointPair[] FlowChartMagneticTapeTextRects;
    private static readonly ShapePresets FlowChartMagneticTapePreset;
    private static readonly Point[] FlowChartMagneticDiskVertices;
    private static readonly ushort[] FlowChartMagneticDiskSegments;
    private static readonly PointPair[] FlowChartMagneticDiskTextRects;
    private static readonly Point[] FlowChartMagneticDiskGluePoints;
    private static readonly ShapePresets FlowChartMagneticDiskPreset;
    private static readonly Point[] FlowChartMagneticDrumVertices;
    private static readonly ushort[] FlowChartMagneticDrumSegments;
    private static readonly PointPair[] FlowChartMagneticDrumTextRects;
    private static readonly Point[] FlowChartMagneticDrumGluePoints;
    private static readonly ShapePresets FlowChartMagneticDrumPreset;
    private static readonly Point[] FlowChartDisplayVertices;
    private static readonly ushort[] FlowChartDisplaySegments;
    private static readonly PointPair[] FlowChartDisplayTextRects;
    private static readonly ShapePresets FlowChartDisplayPreset;
    private static readonly Point[] WedgeRectCalloutVertices;
    private static readonly ushort[] WedgeRectCalloutSegments;
    private static readonly FrameHeader[] WedgeRectCalloutFormulas;
    private static readonly int[] WedgeRectCalloutAdjustments;
    private static readonly PointPair[] WedgeRectCalloutTextRects;
    private static readonly Point[] WedgeRectCalloutGluePoints;
    private static readonly ShapePresets WedgeRectCalloutPreset;
    private static readonly Point[] WedgeRRectCalloutVertices;
    private static readonly ushort[] WedgeRRectCalloutSegments;
    private static readonly FrameHeader[] WedgeRRectCalloutFormulas;
    private static readonly int[] WedgeRRectCalloutAdjustments;
    private static readonly PointPair[] WedgeRRectCalloutTextRects;
    private static readonly Point[] WedgeRRectCalloutGluePoints;
    private static readonly ShapePresets WedgeRRectCalloutPreset;
    private static readonly Point[] WedgeEllipseCalloutVertices;
    private static readonly FrameHeader[] WedgeEllipseCalloutFormulas;
    private static readonly ushort[] WedgeEllipseCalloutSegments;
    private static readonly int[] WedgeEllipseCalloutAdjustments;
    private static readonly PointPair[] WedgeEllipseCalloutTextRects;
    private static readonly Point[] WedgeEllipseCalloutGluePoints;
    private static readonly ShapePresets WedgeEllipseCalloutPreset;
    private static readonly Point[] CloudCalloutVertices;
    private static readonly FrameHeader[] CloudCalloutFormulas;
    private static readonly ushort[] CloudCalloutSegments;
    private static readonly int[] CloudCalloutAdjustments;
    private static readonly PointPair[] CloudCalloutTextRects;
    private static readonly Point[] CloudCalloutGluePoints;
    private static readonly ShapePresets CloudCalloutPreset;
    private static readonly Point[] StraightConnector1Vertices;
    private static readonly ushort[] StraightConnector1Segments;
    private static readonly ShapePresets StraightConnector1Preset;
    private static readonly Point[] BentConnector3Vertices;
    private static readonly ushort[] BentConnector3Segments;
    private static readonly FrameHeader[] BentConnector3Formulas;
    private static readonly ShapePresets BentConnector3Preset;
    private static readonly Point[] BentConnector2Vertices;
    private static readonly ushort[] BentConnector2Segments;
    private static readonly ShapePresets BentConnector2Preset;
    private static readonly Point[] BentConnector4Vertices;
    private static readonly ushort[] BentConnector4Segments;
    private static readonly FrameHeader[] BentConnector4Formulas;
    private static readonly int[] BentConnector4Adjustments;
    private static readonly ShapePresets BentConnector4Preset;
    private static readonly Point[] BentConnector5Vertices;
    private static readonly ushort[] BentConnector5Segments;
    private static readonly FrameHeader[] BentConnector5Formulas;
    private static readonly int[] BentConnector5Adjustments;
    private static readonly ShapePresets BentConnector5Preset;
    private static readonly Point[] CurvedConnector3Vertices;
    private static readonly ushort[] CurvedConnector3Segments;
    private static readonly FrameHeader[] CurvedConnector3Formulas;
    private static readonly ShapePresets CurvedConnector3Preset;
    private static readonly Point[] CurvedConnector2Vertices;
    private static readonly ushort[] CurvedConnector2Segments;
    private static readonly ShapePresets CurvedConnector2Preset;
    private static readonly Point[] CurvedConnector4Vertices;
    private static readonly ushort[] CurvedConnector4Segments;
    private static readonly FrameHeader[] CurvedConnector4Formulas;
    private static readonly int[] CurvedConnector4Adjustments;
    private static readonly ShapePresets CurvedConnector4Preset;
    private static readonly Point[] CurvedConnector5Vertices;
    private static readonly ushort[] CurvedConnector5Segments;
    private static readonly FrameHeader[] CurvedConnector5Formulas;
    private static readonly int[] CurvedConnector5Adjustments;
    private static readonly ShapePresets CurvedConnector5Preset;
    private static readonly Point[] BalloonVertices;
    private static readonly ushort[] BalloonSegments;
    private static readonly FrameHeader[] BalloonFormulas;
    private static readonly PointPair[] BalloonTextRects;
    private static readonly ShapePresets BalloonPreset;
    private static readonly Point[] SpareVertices;
    private static readonly ushort[] SpareSegments;
    private static readonly PointPair[] SpareTextRects;
    private static readonly ShapePresets SparePreset;
    private static readonly Point[] BorderCallout90Vertices;
    private static readonly ushort[] BorderCallout90Segments;
    private static readonly FrameHeader[] BorderCallout90Formulas;
    private static readonly PointPair[] BorderCallout90TextRects;
    private static readonly int[] BorderCallout90Adjustments;
    private static readonly Point[] BorderCallout90GluePoints;
    private static readonly ShapePresets BorderCallout90Preset;
    private static readonly int[] BorderCallout1Adjustments;
    private static readonly ShapePresets BorderCallout1Preset;
    private static readonly Point[] BorderCallout2Vertices;
    private static readonly ushort[] BorderCallout2Segments;
    private static readonly int[] BorderCallout2Adjustments;
    private static readonly ShapePresets BorderCallout2Preset;
    private static readonly Point[] BorderCallout3Vertices;
    private static readonly ushort[] BorderCallout3Segments;
    private static readonly int[] BorderCallout3Adjustments;
    private static readonly ShapePresets BorderCallout3Preset;
    private static readonly ushort[] AccentCallout90Segments;
    private static readonly ShapePresets AccentCallout90Preset;
    private static readonly Point[] AccentCallout1Vertices;
    private static readonly ushort[] AccentCallout1Segments;
    private static readonly ShapePresets AccentCallout1Preset;
    private static readonly Point[] AccentCallout2Vertices;
    private static readonly ushort[] AccentCallout2Segments;
    private static readonly ShapePresets AccentCallout2Preset;
    private static readonly Point[] AccentCallout3Vertices;
    private static readonly ushort[] AccentCallout3Segments;
    private static readonly ShapePresets AccentCallout3Preset;
    private static readonly ushort[] Callout90Segments;
    private static readonly ShapePresets Callout90Preset;
    /// <summary>
    /// Callout1 and AccentBorderCallout90 have only a Preset field and no arrays of their own.
    /// </summary>
    private static readonly ShapePresets Callout1Preset;
    private static readonly ushort[] Callout2Segments;
    private static readonly ShapePresets Callout2Preset;
    private static readonly ushort[] Callout3Segments;
    private static readonly ShapePresets Callout3Preset;
    private static readonly ShapePresets AccentBorderCallout90Preset;
    private static readonly ushort[] AccentBorderCallout1Segments;
    private static readonly ShapePresets AccentBorderCallout1Preset;
    private static readonly ushort[] AccentBorderCallout2Segments;
    private static readonly ShapePresets AccentBorderCallout2Preset;
    private static readonly ushort[] AccentBorderCallout3Segments;
    private static readonly ShapePresets AccentBorderCallout3Preset;

    /// <summary>
    /// Builds a preset from a slide's stored geometry. A_1's slide properties supply the records,
    /// and A_0 supplies the width and height that those coordinates were stored in. Properties 325
    /// and 326 are read without a null check, so both must be present. Properties 342, 343 and 337
    /// are optional, and a missing or malformed one leaves its array null before the constructor's
    /// defaults apply.
    /// </summary>
    internal static ShapePresets BuildPresets(ITimingSource A_0, SlideTiming A_1)
    {
        // Formulas, adjust values and text rectangles stay null unless their optional blobs parse.
        SpriteLayout.FrameHeader[] array = null;
        int[] array2 = null;
        SpriteLayout.PointPair[] array3 = null;
        // Property 325 holds the vertices and 326 the segment codes; a property that is not a
        // GridRecord reads as null here.
        GridRecord gridRecord = A_1.GetSlide().GetProperties()[325] as GridRecord;
        GridRecord gridRecord2 = A_1.GetSlide().GetProperties()[326] as GridRecord;
        // ReadPoints yields null for record styles other than 4 or 8.
        Point[] array4 = ReadPoints(gridRecord);
        // The factors map stored coordinates onto 21600 units. For example, a coordinate width of
        // 1000 gives 21.6, so x = 500 becomes 10800. A zero width or height is treated as 1,
        // giving a factor of 21600.
        float num = 21600f / ((A_0.GetCoordWidth() != 0) ? A_0.GetCoordWidth() : 1f);
        float num2 = 21600f / ((A_0.GetCoordHeight() != 0) ? A_0.GetCoordHeight() : 1f);
        ScalePoints(array4, num, num2);
        // Each 32-bit row is truncated to a 16-bit segment code, so its upper half is dropped.
        ushort[] array5 = new ushort[gridRecord2.RowCount()];
        for (int i = 0; i < gridRecord2.RowCount(); i++)
        {
            array5[i] = (ushort)gridRecord2.GetUInt32(i);
        }
        // Formula blob layout is a 6-byte header (count, two skipped bytes, entry size) followed
        // by 8-byte entries. Each entry is one unsigned flag word and three signed operands. Blobs
        // of 6 bytes or fewer are ignored.
        BinaryBlob binaryBlob = A_1.GetSlide().GetProperties()[342] as BinaryBlob;
        if (binaryBlob != null && binaryBlob.GetSize() > 6)
        {
            byte[] array6 = binaryBlob.GetBytes();
            int num3 = 0;
            int num4 = EndianBinaryCodec.ReadInt16At(array6, num3);
            num3 += 2;
            // The two bytes after the count are skipped without being read.
            num3 += 2;
            int num5 = EndianBinaryCodec.ReadInt16At(array6, num3);
            num3 += 2;
            // Only 8-byte entries are accepted, and the blob must hold all of them; for example, 5
            // entries need 5*8+6 = 46 bytes. A negative count passes this size test but makes the
            // array allocation below throw.
            if (num5 == 8 && num4 * 8 + 6 <= binaryBlob.GetSize())
            {
                array = new SpriteLayout.FrameHeader[num4];
                // Tracks the highest adjust-value operand (327 to 336) that any formula
                // references.
                int num6 = 0;
                for (int j = 0; j < num4; j++)
                {
                    ushort num9 = (ushort)EndianBinaryCodec.ReadUInt16At(array6, num3);
                    num3 += 2;
                    short num10 = EndianBinaryCodec.ReadInt16At(array6, num3);
                    num3 += 2;
                    short num11 = EndianBinaryCodec.ReadInt16At(array6, num3);
                    num3 += 2;
                    short num12 = EndianBinaryCodec.ReadInt16At(array6, num3);
                    num3 += 2;
                    array[j] = new SpriteLayout.FrameHeader(num9, num10, num11, num12);
                    // Flag bits 0x2000, 0x4000 and 0x8000 mark the first, second and third
                    // operands as references rather than literals, the same bits EvaluateOperand
                    // tests. Only referenced operands in the adjust range count here.
                    if ((num9 & 0x2000) != 0 && num10 >= 327 && num10 <= 336 && num6 < num10)
                    {
                        num6 = num10;
                    }
                    if ((num9 & 0x4000) != 0 && num11 >= 327 && num11 <= 336 && num6 < num11)
                    {
                        num6 = num11;
                    }
                    if ((num9 & 0x8000) != 0 && num12 >= 327 && num12 <= 336 && num6 < num12)
                    {
                        num6 = num12;
                    }
                }
                // Sizes the adjust array to reach the highest referenced slot, so EvaluateOperand
                // can index it by operand - 327; for example, a highest reference of 329 gives 3
                // slots. Slots start at zero. When no formula references a slot, the array stays
                // null.
                if (num6 > 0)
                {
                    array2 = new int[num6 - 327 + 1];
                }
            }
        }
        // The text rectangle blob uses the same 6-byte header, with entries of either 16 bytes
        // (four 32-bit coordinates) or 8 bytes (four 16-bit coordinates). Any other entry size
        // leaves the rectangles null.
        BinaryBlob binaryBlob2 = A_1.GetSlide().GetProperties()[343] as BinaryBlob;
        if (binaryBlob2 != null && binaryBlob2.GetSize() > 6)
        {
            byte[] array7 = binaryBlob2.GetBytes();
            int num15 = 0;
            int num16 = EndianBinaryCodec.ReadInt16At(array7, num15);
            num15 += 2;
            num15 += 2;
            int num17 = EndianBinaryCodec.ReadInt16At(array7, num15);
            num15 += 2;
            // The blob must hold every entry; for example, 2 rectangles of 16 bytes need 2*16+6 =
            // 38 bytes.
            if ((num17 == 8 || num17 == 16) && num16 * num17 + 6 <= binaryBlob2.GetSize())
            {
                array3 = new SpriteLayout.PointPair[num16];
                if (num17 == 16)
                {
                    for (int i = 0; i < num16; i++)
                    {
                        // Each entry is two corners, scaled with the same factors as the vertices,
                        // so rectangles stay aligned with the shape outline.
                        array3[i] = new SpriteLayout.PointPair(ScalePoint(new Point(EndianBinaryCodec.ReadInt32At(array7, num15), EndianBinaryCodec.ReadInt32At(array7, num15 + 4)), num, num2), ScalePoint(new Point(EndianBinaryCodec.ReadInt32At(array7, num15 + 8), EndianBinaryCodec.ReadInt32At(array7, num15 + 12)), num, num2));
                        num15 += 16;
                    }
                }
                else
                {
                    for (int i = 0; i < num16; i++)
                    {
                        // In the 8-byte form each coordinate is a signed 16-bit value, widened to
                        // int before scaling.
                        array3[i] = new SpriteLayout.PointPair(ScalePoint(new Point(EndianBinaryCodec.ReadInt16At(array7, num15), EndianBinaryCodec.ReadInt16At(array7, num15 + 2)), num, num2), ScalePoint(new Point(EndianBinaryCodec.ReadInt16At(array7, num15 + 4), EndianBinaryCodec.ReadInt16At(array7, num15 + 6)), num, num2));
                        num15 += 8;
                    }
                }
            }
        }
        Point[] array8 = null;
        // Property 337 carries glue points. If it is absent or not a GridRecord, the glue points
        // stay null and the constructor substitutes SpriteLayout's defaults.
        GridRecord gridRecord3 = A_1.GetSlide().GetProperties()[337] as GridRecord;
        if (gridRecord3 != null)
        {
            array8 = ReadPoints(gridRecord3);
            // Null from an unsupported style passes through to the constructor as null, while an
            // empty array is kept as an empty array rather than replaced.
            if (array8 != null && array8.Length > 0)
            {
                ScalePoints(array8, num, num2);
            }
        }
        // The coordinate space is fixed at 21600 by 21600 because every coordinate above was
        // rescaled into it.
        return new ShapePresets(array4, array5, array, array2, array3, 21600, 21600, int.MinValue, int.MinValue, array8);
    }

    /// <summary>
    /// Scales each point in place by the X and Y factors, rounding with Math.Round's default
    /// round-half-to-even rule. Coordinates below -1073741824 are left exactly as stored, while
    /// every other value, negative ones included, is scaled.
    /// </summary>
    private static void ScalePoints(Point[] A_0, float A_1, float A_2)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            // The sign-bit test and the lower bound together amount to value >= -1073741824. For
            // example, -5 with a factor of 2 becomes -10, while int.MinValue stays as it is.
            if ((A_0[i].X & int.MinValue) == 0 || A_0[i].X >= -1073741824)
            {
                A_0[i].X = (int)Math.Round((double)(A_0[i].X * A_1));
            }
            if ((A_0[i].Y & int.MinValue) == 0 || A_0[i].Y >= -1073741824)
            {
                A_0[i].Y = (int)Math.Round((double)(A_0[i].Y * A_2));
            }
        }
    }

    /// <summary>
    /// Applies the same rule as ScalePoints to a single Point. Because Point is a struct, the
    /// caller's value is untouched and the scaled copy is returned.
    /// </summary>
    private static Point ScalePoint(Point A_0, float A_1, float A_2)
    {
        if ((A_0.X & int.MinValue) == 0 || A_0.X >= -1073741824)
        {
            A_0.X = (int)Math.Round((double)(A_0.X * A_1));
        }
        if ((A_0.Y & int.MinValue) == 0 || A_0.Y >= -1073741824)
        {
            A_0.Y = (int)Math.Round((double)(A_0.Y * A_2));
        }
        return A_0;
    }

    /// <summary>
    /// Decodes a point record whose Style is 4 (packed 16-bit pairs) or 8 (packed 32-bit pairs);
    /// any other style returns null. The record's row count sets the array length, so a record with
    /// no rows gives an empty array.
    /// </summary>
    public static Point[] ReadPoints(GridRecord A_0)
    {
        if (A_0.Style() != 4 && A_0.Style() != 8)
        {
            return null;
        }
        Point[] array = new Point[A_0.RowCount()];
        if (A_0.Style() == 4)
        {
            // The low half of each row is X and the high half is Y, both unsigned. A row of
            // 0x00200010 gives (16, 32), and coordinates in this style stay within 0 to 65535.
            for (int i = 0; i < A_0.RowCount(); i++)
            {
                uint num = A_0.GetUInt32(i);
                array[i] = new Point((ushort)(num & 0xFFFF), (ushort)(num >> 16));
            }
        }
        else
        {
            // The low 32 bits of each row are X and the high 32 bits are Y, each reinterpreted as
            // a signed int, so 0xFFFFFFFF in either half gives -1.
            for (int i = 0; i < A_0.RowCount(); i++)
            {
                ulong num2 = A_0.GetUInt64(i);
                array[i] = new Point((int)(num2 & 0xFFFFFFFFu), (int)(num2 >> 32));
            }
        }
        return array;
    }

    /// <summary>
    /// Serializes SegmentInfo as property 326 with 2-byte entries, the record BuildPresets reads
    /// segment codes from. Returns null when there are no segment codes rather than an empty
    /// record.
    /// </summary>
    internal GridRecord ToUshortBlock()
    {
        if (SegmentInfo == null)
        {
            return null;
        }
        GridRecord gridRecord = new GridRecord(326, SegmentInfo.Length, 2);
        for (int i = 0; i < SegmentInfo.Length; i++)
        {
            gridRecord.SetUInt32(i, SegmentInfo[i]);
        }
        return gridRecord;
    }

    /// <summary>
    /// Writes Vertices as property 325, the record BuildPresets reads vertices from.
    /// </summary>
    internal GridRecord ToPointBlock()
    {
        return BuildPointBlock(325, Vertices);
    }

    /// <summary>
    /// Writes GluePoints as property 337, the record BuildPresets reads glue points from.
    /// </summary>
    internal GridRecord ToSecondPointBlock()
    {
        return BuildPointBlock(337, GluePoints);
    }

    /// <summary>
    /// Always uses 8-byte entries holding a 32-bit X then a 32-bit Y, so coordinates outside the
    /// 16-bit range survive. Null input yields null rather than an empty record.
    /// </summary>
    private static GridRecord BuildPointBlock(int A_0, Point[] A_1)
    {
        if (A_1 == null)
        {
            return null;
        }
        GridRecord gridRecord = new GridRecord(A_0, A_1.Length, 8);
        for (int i = 0; i < A_1.Length; i++)
        {
            // Entries start after a 6-byte header, the same header size BuildPresets skips when
            // parsing blobs. Entry i sits at 6 + 8*i, so entry 2 begins at byte 22.
            EndianBinaryCodec.WriteInt32At(gridRecord.GetBytes(), 6 + i * 8, A_1[i].X);
            EndianBinaryCodec.WriteInt32At(gridRecord.GetBytes(), 6 + i * 8 + 4, A_1[i].Y);
        }
        return gridRecord;
    }

    /// <summary>
    /// Writes Formulas as property 342 in the layout BuildPresets parses: 8-byte entries of a flag
    /// word then three signed operands. Returns null when there are no formulas; the GridRecord is
    /// returned as a BinaryBlob.
    /// </summary>
    internal BinaryBlob PackAnimationSteps()
    {
        if (Formulas == null)
        {
            return null;
        }
        GridRecord gridRecord = new GridRecord(342, Formulas.Length, 8);
        for (int i = 0; i < Formulas.Length; i++)
        {
            SpriteLayout.FrameHeader frameHeader = Formulas[i];
            // Id is written unsigned, so the reference bits 0x2000 to 0x8000 and the opcode in the
            // low byte round-trip intact.
            EndianBinaryCodec.WriteUInt16At(gridRecord.GetBytes(), 6 + i * 8, frameHeader.Id);
            EndianBinaryCodec.WriteInt16At(gridRecord.GetBytes(), 6 + i * 8 + 2, frameHeader.OffsetX);
            EndianBinaryCodec.WriteInt16At(gridRecord.GetBytes(), 6 + i * 8 + 4, frameHeader.OffsetY);
            EndianBinaryCodec.WriteInt16At(gridRecord.GetBytes(), 6 + i * 8 + 6, frameHeader.Layer);
        }
        return gridRecord;
    }

    /// <summary>
    /// Writes TextRects as property 343, always in the 16-byte form with 32-bit coordinates, which
    /// BuildPresets accepts alongside the 8-byte form. A preset constructed with null text
    /// rectangles writes SpriteLayout's default rectangles here, since the constructor substituted
    /// them.
    /// </summary>
    internal BinaryBlob PackKeyFrames()
    {
        if (TextRects == null)
        {
            return null;
        }
        GridRecord gridRecord = new GridRecord(343, TextRects.Length, 16);
        for (int i = 0; i < TextRects.Length; i++)
        {
            SpriteLayout.PointPair pointPair = TextRects[i];
            // Each entry is Origin then Target, each as X and Y, so entry i begins at 6 + 16*i.
            EndianBinaryCodec.WriteInt32At(gridRecord.GetBytes(), 6 + i * 16, pointPair.Origin.X);
            EndianBinaryCodec.WriteInt32At(gridRecord.GetBytes(), 6 + i * 16 + 4, pointPair.Origin.Y);
            EndianBinaryCodec.WriteInt32At(gridRecord.GetBytes(), 6 + i * 16 + 8, pointPair.Target.X);
            EndianBinaryCodec.WriteInt32At(gridRecord.GetBytes(), 6 + i * 16 + 12, pointPair.Target.Y);
        }
        return gridRecord;
    }

    /// <summary>
    /// This overload takes no handles and forwards null for them.
    /// </summary>
    internal ShapePresets(Point[] A_0, ushort[] A_1, SpriteLayout.FrameHeader[] A_2, int[] A_3, SpriteLayout.PointPair[] A_4, int A_5, int A_6, int A_7, int A_8, Point[] A_9)
        : this(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, A_8, A_9, null)
    {
    }

    /// <summary>
    /// A_5 and A_6 become the coordinate extents that formula operands 322 and 323 evaluate to.
    /// </summary>
    internal ShapePresets(Point[] A_0, ushort[] A_1, SpriteLayout.FrameHeader[] A_2, int[] A_3, SpriteLayout.PointPair[] A_4, int A_5, int A_6, int A_7, int A_8, Point[] A_9, ShapeStyle3[] A_10)
    {
        Vertices = A_0;
        SegmentInfo = A_1;
        Formulas = A_2;
        AdjustValues = A_3;
        // Null text rectangles or glue points fall back to SpriteLayout's shared defaults; the
        // other arrays, handles included, stay null when absent.
        TextRects = A_4 ?? SpriteLayout.DefaultTextRects;
        CoordWidth = A_5;
        CoordHeight = A_6;
        GluePoints = ((A_9 != null) ? A_9 : SpriteLayout.DefaultGluePoints);
        Handles = A_10;
    }

    /// <summary>
    /// Maps a shape type to a shared preset drawn from this class's static fields or from
    /// SpriteLayout's. Each call for the same type returns the same instance.
    /// </summary>
    internal static ShapePresets GetShapePreset(ShapeType2 A_0)
    {
        switch (A_0)
        {
        case ShapeType2.RoundRectangle:
            return SpriteLayout.RoundRectanglePreset;
        case ShapeType2.Diamond:
            return SpriteLayout.DiamondPreset;
        case ShapeType2.IsocelesTriangle:
            return SpriteLayout.IsocelesTrianglePreset;
        case ShapeType2.RightTriangle:
            return SpriteLayout.RightTrianglePreset;
        case ShapeType2.Parallelogram:
            return SpriteLayout.ParallelogramPreset;
        case ShapeType2.Trapezoid:
            return SpriteLayout.TrapezoidPreset;
        case ShapeType2.Hexagon:
            return SpriteLayout.HexagonPreset;
        case ShapeType2.Octagon:
            return SpriteLayout.OctagonPreset;
        case ShapeType2.Plus:
            return SpriteLayout.PlusPreset;
        case ShapeType2.Star:
            return StarPreset;
        case ShapeType2.Arrow:
            return SpriteLayout.ArrowPreset;
        case ShapeType2.HomePlate:
            return SpriteLayout.HomePlatePreset;
        case ShapeType2.Cube:
            return SpriteLayout.CubePreset;
        case ShapeType2.Balloon:
            return BalloonPreset;
        case ShapeType2.Arc:
            return SpriteLayout.ArcPreset;
        case ShapeType2.Plaque:
            return PlaquePreset;
        case ShapeType2.Can:
            return SpriteLayout.CanPreset;
        case ShapeType2.Donut:
            return DonutPreset;
        case ShapeType2.StraightConnector1:
            return StraightConnector1Preset;
        case ShapeType2.BentConnector2:
            return BentConnector2Preset;
        case ShapeType2.BentConnector3:
            return BentConnector3Preset;
        case ShapeType2.BentConnector4:
            return BentConnector4Preset;
        case ShapeType2.BentConnector5:
            return BentConnector5Preset;
        case ShapeType2.CurvedConnector2:
            return CurvedConnector2Preset;
        case ShapeType2.CurvedConnector3:
            return CurvedConnector3Preset;
        case ShapeType2.CurvedConnector4:
            return CurvedConnector4Preset;
        case ShapeType2.CurvedConnector5:
            return CurvedConnector5Preset;
        case ShapeType2.Callout1:
            return Callout1Preset;
        case ShapeType2.Callout2:
            return Callout2Preset;
        case ShapeType2.Callout3:
            return Callout3Preset;
        case ShapeType2.AccentCallout1:
            return AccentCallout1Preset;
        case ShapeType2.AccentCallout2:
            return AccentCallout2Preset;
        case ShapeType2.AccentCallout3:
            return AccentCallout3Preset;
        case ShapeType2.BorderCallout1:
            return BorderCallout1Preset;
        case ShapeType2.BorderCallout2:
            return BorderCallout2Preset;
        case ShapeType2.BorderCallout3:
            return BorderCallout3Preset;
        case ShapeType2.AccentBorderCallout1:
            return AccentBorderCallout1Preset;
        case ShapeType2.AccentBorderCallout2:
            return AccentBorderCallout2Preset;
        case ShapeType2.AccentBorderCallout3:
            return AccentBorderCallout3Preset;
        case ShapeType2.Ribbon:
            return RibbonPreset;
        case ShapeType2.Ribbon2:
            return Ribbon2Preset;
        case ShapeType2.Chevron:
            return SpriteLayout.ChevronPreset;
        case ShapeType2.Pentagon:
            return SpriteLayout.PentagonPreset;
        case ShapeType2.NoSmoking:
            return NoSmokingPreset;
        case ShapeType2.Seal8:
            return Seal8Preset;
        case ShapeType2.Seal16:
            return Seal16Preset;
        case ShapeType2.Seal32:
            return Seal32Preset;
        case ShapeType2.WedgeRectCallout:
            return WedgeRectCalloutPreset;
        case ShapeType2.WedgeRRectCallout:
            return WedgeRRectCalloutPreset;
        case ShapeType2.WedgeEllipseCallout:
            return WedgeEllipseCalloutPreset;
        case ShapeType2.Wave:
            return WavePreset;
        case ShapeType2.FoldedCorner:
            return SpriteLayout.FoldedCornerPreset;
        case ShapeType2.LeftArrow:
            return SpriteLayout.LeftArrowPreset;
        case ShapeType2.DownArrow:
            return SpriteLayout.DownArrowPreset;
        case ShapeType2.UpArrow:
            return SpriteLayout.UpArrowPreset;
        case ShapeType2.LeftRightArrow:
            return SpriteLayout.LeftRightArrowPreset;
        case ShapeType2.UpDownArrow:
            return SpriteLayout.UpDownArrowPreset;
        case ShapeType2.IrregularSeal1:
            return IrregularSeal1Preset;
        case ShapeType2.IrregularSeal2:
            return IrregularSeal2Preset;
        case ShapeType2.LightningBolt:
            return LightningBoltPreset;
        case ShapeType2.Heart:
            return HeartPreset;
        case ShapeType2.QuadArrow:
            return SpriteLayout.QuadArrowPreset;
        case ShapeType2.LeftArrowCallout:
            return LeftArrowCalloutPreset;
        case ShapeType2.RightArrowCallout:
            return RightArrowCalloutPreset;
        case ShapeType2.UpArrowCallout:
            return UpArrowCalloutPreset;
        case ShapeType2.DownArrowCallout:
            return DownArrowCalloutPreset;
        case ShapeType2.LeftRightArrowCallout:
            return LeftRightArrowCalloutPreset;
        case ShapeType2.UpDownArrowCallout:
            return UpDownArrowCalloutPreset;
        case ShapeType2.QuadArrowCallout:
            return QuadArrowCalloutPreset;
        case ShapeType2.Bevel:
            return SpriteLayout.BevelPreset;
        case ShapeType2.LeftBracket:
            return LeftBracketPreset;
        case ShapeType2.RightBracket:
            return RightBracketPreset;
        case ShapeType2.LeftBrace:
            return LeftBracePreset;
        case ShapeType2.RightBrace:
            return RightBracePreset;
        case ShapeType2.LeftUpArrow:
            return SpriteLayout.LeftUpArrowPreset;
        case ShapeType2.BentUpArrow:
            return SpriteLayout.BentUpArrowPreset;
        case ShapeType2.BentArrow:
            return SpriteLayout.BentArrowPreset;
        case ShapeType2.Seal24:
            return Seal24Preset;
        case ShapeType2.StripedRightArrow:
            return SpriteLayout.StripedRightArrowPreset;
        case ShapeType2.NotchedRightArrow:
            return SpriteLayout.NotchedRightArrowPreset;
        case ShapeType2.BlockArc:
            return BlockArcPreset;
        case ShapeType2.SmileyFace:
            return SmileyFacePreset;
        case ShapeType2.VerticalScroll:
            return VerticalScrollPreset;
        case ShapeType2.HorizontalScroll:
            return HorizontalScrollPreset;
        case ShapeType2.CircularArrow:
            return SpriteLayout.CircularArrowPreset;
        case ShapeType2.UturnArrow:
            return SpriteLayout.UturnArrowPreset;
        case ShapeType2.CurvedRightArrow:
            return SpriteLayout.CurvedRightArrowPreset;
        case ShapeType2.CurvedLeftArrow:
            return SpriteLayout.CurvedLeftArrowPreset;
        case ShapeType2.CurvedUpArrow:
            return SpriteLayout.CurvedUpArrowPreset;
        case ShapeType2.CurvedDownArrow:
            return SpriteLayout.CurvedDownArrowPreset;
        case ShapeType2.CloudCallout:
            return CloudCalloutPreset;
        case ShapeType2.EllipseRibbon:
            return EllipseRibbonPreset;
        case ShapeType2.EllipseRibbon2:
            return EllipseRibbon2Preset;
        case ShapeType2.FlowChartProcess:
            return FlowChartProcessPreset;
        case ShapeType2.FlowChartDecision:
            return FlowChartDecisionPreset;
        case ShapeType2.FlowChartInputOutput:
            return FlowChartInputOutputPreset;
        case ShapeType2.FlowChartPredefinedProcess:
            return FlowChartPredefinedProcessPreset;
        case ShapeType2.FlowChartInternalStorage:
            return FlowChartInternalStoragePreset;
        case ShapeType2.FlowChartDocument:
            return FlowChartDocumentPreset;
        case ShapeType2.FlowChartMultidocument:
            return FlowChartMultidocumentPreset;
        case ShapeType2.FlowChartTerminator:
            return FlowChartTerminatorPreset;
        case ShapeType2.FlowChartPreparation:
            return FlowChartPreparationPreset;
        case ShapeType2.FlowChartManualInput:
            return FlowChartManualInputPreset;
        case ShapeType2.FlowChartManualOperation:
            return FlowChartManualOperationPreset;
        case ShapeType2.FlowChartConnector:
            return FlowChartConnectorPreset;
        case ShapeType2.FlowChartPunchedCard:
            return FlowChartPunchedCardPreset;
        case ShapeType2.FlowChartPunchedTape:
            return FlowChartPunchedTapePreset;
        case ShapeType2.FlowChartSummingJunction:
            return FlowChartSummingJunctionPreset;
        case ShapeType2.FlowChartOr:
            return FlowChartOrPreset;
        case ShapeType2.FlowChartCollate:
            return FlowChartCollatePreset;
        case ShapeType2.FlowChartSort:
            return FlowChartSortPreset;
        case ShapeType2.FlowCharquasaVo:
            return FlowCharquasaVoPreset;
        case ShapeType2.FlowChartMerge:
            return FlowChartMergePreset;
        case ShapeType2.FlowChartOnlineStorage:
            return FlowChartOnlineStoragePreset;
        case ShapeType2.FlowChartMagneticTape:
            return FlowChartMagneticTapePreset;
        case ShapeType2.FlowChartMagneticDisk:
            return FlowChartMagneticDiskPreset;
        case ShapeType2.FlowChartMagneticDrum:
            return FlowChartMagneticDrumPreset;
        case ShapeType2.FlowChartDisplay:
            return FlowChartDisplayPreset;
        case ShapeType2.FlowChartDelay:
            return FlowChartDelayPreset;
        case ShapeType2.FlowChartAlternateProcess:
            return FlowChartAlternateProcessPreset;
        case ShapeType2.FlowChartOffpageConnector:
            return FlowChartOffpageConnectorPreset;
        case ShapeType2.Callout90:
            return Callout90Preset;
        case ShapeType2.AccentCallout90:
            return AccentCallout90Preset;
        case ShapeType2.BorderCallout90:
            return BorderCallout90Preset;
        case ShapeType2.AccentBorderCallout90:
            return AccentBorderCallout90Preset;
        case ShapeType2.LeftRightUpArrow:
            return SpriteLayout.LeftRightUpArrowPreset;
        case ShapeType2.Sun:
            return SunPreset;
        case ShapeType2.Moon:
            return MoonPreset;
        case ShapeType2.BracketPair:
            return BracketPairPreset;
        case ShapeType2.BracePair:
            return BracePairPreset;
        case ShapeType2.Seal4:
            return Seal4Preset;
        case ShapeType2.DoubleWave:
            return DoubleWavePreset;
        case ShapeType2.ActionButtonBlank:
            return SpriteLayout.ActionButtonBlankPreset;
        case ShapeType2.ActionButtonHome:
            return SpriteLayout.ActionButtonHomePreset;
        case ShapeType2.ActionButtonHelp:
            return SpriteLayout.ActionButtonHelpPreset;
        case ShapeType2.ActionButtonInformation:
            return SpriteLayout.ActionButtonInformationPreset;
        case ShapeType2.ActionButtonForwardNext:
            return SpriteLayout.ActionButtonForwardNextPreset;
        case ShapeType2.ActionButtonBackPrevious:
            return SpriteLayout.ActionButtonBackPreviousPreset;
        case ShapeType2.ActionButtonEnd:
            return SpriteLayout.ActionButtonEndPreset;
        case ShapeType2.ActionButtonBeginning:
            return SpriteLayout.ActionButtonBeginningPreset;
        case ShapeType2.ActionButtonReturn:
            return SpriteLayout.ActionButtonReturnPreset;
        case ShapeType2.ActionButtonDocument:
            return SpriteLayout.ActionButtonDocumentPreset;
        case ShapeType2.ActionButtonSound:
            return SpriteLayout.ActionButtonSoundPreset;
        case ShapeType2.ActionButtonMovie:
            return SpriteLayout.ActionButtonMoviePreset;
        // Any shape type not listed above gets null.
        default:
            return null;
        }
    }

    /// <summary>
    /// Evaluates formula A_0 with A_1 as the adjust values, OR-ing into A_2 a bit for each
    /// coordinate extent the formula touches (see PresetFlags). Evaluation starts at nesting depth
    /// 0.
    /// </summary>
    internal float EvaluateOperand(short A_0, int[] A_1, ref byte A_2)
    {
        return EvaluateOperand(A_0, A_1, ref A_2, 0);
    }

    /// <summary>
    /// A_3 counts nested formula references and may not reach Formulas.Length, so a chain that
    /// refers back to itself ends in an ApplicationException instead of unbounded recursion. Each
    /// formula is an opcode in the low byte of Id plus three operands. The result is the first
    /// operand's value after the opcode is applied.
    /// </summary>
    private float EvaluateOperand(short A_0, int[] A_1, ref byte A_2, int A_3)
    {
        // With an empty or missing formula table, even depth 0 fails here.
        if (Formulas == null || A_3 >= Formulas.Length)
        {
            throw new ApplicationException(bp.GetString(Resources_TypeResolver.StorageStruct));
        }
        // A_0 indexes Formulas directly, so an index outside the table throws
        // IndexOutOfRangeException from the array access.
        ushort num = Formulas[A_0].Id;
        // Raw operands are kept as shorts for the bit tests and switch below, while the double
        // copy carries their values; a literal operand keeps its stored number.
        short[] array = new short[3]
        {
            Formulas[A_0].OffsetX,
            Formulas[A_0].OffsetY,
            Formulas[A_0].Layer
        };
        double[] array2 = new double[3]
        {
            Formulas[A_0].OffsetX,
            Formulas[A_0].OffsetY,
            Formulas[A_0].Layer
        };
        for (int i = 0; i < 3; i++)
        {
            // Bit 0x2000 << i marks operand i as a reference, and unmarked operands are used as
            // literals.
            if ((num & (8192 << i)) == 0)
            {
                continue;
            }
            // Bit 0x400 marks a reference to another formula whose index is the low byte; for
            // example, 0x0403 evaluates formula 3. Bits above the low byte are dropped, so only
            // formulas 0 to 255 are reachable this way.
            if ((array[i] & 0x400) != 0)
            {
                array2[i] = EvaluateOperand((short)(array[i] & 0xFF), A_1, ref A_2, A_3 + 1);
                continue;
            }
            // Other references name fixed values. Operands 320 and 321 give 0, 322 and 323 give
            // the coordinate width and height, and 327 to 336 give an adjust slot. Each of the
            // four extent codes sets its own bit in A_2: 1, 4, 2 and 8 respectively.
            switch (array[i])
            {
            case 320:
                array2[i] = 0.0;
                A_2 |= 1;
                break;
            case 321:
                array2[i] = 0.0;
                A_2 |= 4;
                break;
            case 322:
                array2[i] = CoordWidth;
                A_2 |= 2;
                break;
            case 323:
                array2[i] = CoordHeight;
                A_2 |= 8;
                break;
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
                    // The slot is operand - 327, so 329 reads A_1[2]. A slot past the end of A_1
                    // is rethrown as an IndexOutOfRangeException wrapping the original.
                    array2[i] = A_1[array[i] - 327];
                }
                catch (IndexOutOfRangeException innerException)
                {
                    throw new IndexOutOfRangeException(bp.GetString(Resources_TypeResolver.StorageStruct), innerException);
                }
                break;
            // Any other referenced code evaluates to 0.
            default:
                array2[i] = 0.0;
                break;
            }
        }
        // Opcodes combine a, b and c (the three operand values) into a; opcodes not listed leave a
        // unchanged.
        switch (num & 0xFF)
        {
        // Computes a + b - c; for example, 100, 50, 20 gives 130.
        case 0:
            array2[0] += array2[1] - array2[2];
            break;
        // Computes a * b / c, except that a zero b skips the multiply and a zero c skips the
        // divide. For example, 10800, 3, 4 gives 8100, while 10800, 0, 4 gives 2700.
        case 1:
            if (array2[1] != 0.0)
            {
                array2[0] *= array2[1];
            }
            if (array2[2] != 0.0)
            {
                array2[0] /= array2[2];
            }
            break;
        // Averages a and b; c is ignored.
        case 2:
            array2[0] = (array2[0] + array2[1]) / 2.0;
            break;
        case 3:
            array2[0] = Math.Abs(array2[0]);
            break;
        // Keeps the smaller of a and b.
        case 4:
            if (array2[0] > array2[1])
            {
                array2[0] = array2[1];
            }
            break;
        // Keeps the larger of a and b.
        case 5:
            if (array2[0] < array2[1])
            {
                array2[0] = array2[1];
            }
            break;
        // Selects b when a is positive and c when a is zero or negative.
        case 6:
            if (array2[0] > 0.0)
            {
                array2[0] = array2[1];
            }
            else
            {
                array2[0] = array2[2];
            }
            break;
        // Computes the length of the vector (a, b, c); for example, 3, 4, 0 gives 5.
        case 7:
            array2[0] = Math.Sqrt(array2[0] * array2[0] + array2[1] * array2[1] + array2[2] * array2[2]);
            break;
        // Takes the angle of the point (a, b) from atan2(b, a), converts it with
        // AngleMath.RadiansToDegrees and multiplies it by 65536.
        case 8:
            array2[0] = AngleMath.RadiansToDegrees(Math.Atan2(array2[1], array2[0])) * 65536.0;
            break;
        // Multiplies a by the sine of b, where b is converted by AngleMath.DegreesToRadians and
        // then divided by 65536, matching the 65536 scale that opcode 8 applies.
        case 9:
            array2[0] *= Math.Sin(AngleMath.DegreesToRadians(array2[1]) / 65536.0);
            break;
        // Multiplies a by the cosine of b, with b converted the same way as for opcode 9.
        case 10:
            array2[0] *= Math.Cos(AngleMath.DegreesToRadians(array2[1]) / 65536.0);
            break;
        // Multiplies a by the cosine of the angle of the point (b, c); for example, b = 0 and c =
        // 5 give a cosine of about zero.
        case 11:
            array2[0] *= Math.Cos(Math.Atan2(array2[2], array2[1]));
            break;
        // Multiplies a by the sine of the angle of the point (b, c); for example, b = 0 and c = 5
        // leave a unchanged, since the sine is 1.
        case 12:
            array2[0] *= Math.Sin(Math.Atan2(array2[2], array2[1]));
            break;
        // Takes the square root of a; a negative a yields NaN, as Math.Sqrt does.
        case 13:
            array2[0] = Math.Sqrt(array2[0]);
            break;
        // Computes a + (b - c) * 65536.
        case 14:
            array2[0] += (array2[1] - array2[2]) * 65536.0;
            break;
        // Computes c * sqrt(1 - (a/b)^2); for example, a = 0 gives c and a = b gives 0. A zero b
        // leaves a as it is, and |a| > |b| yields NaN.
        case 15:
            if (array2[1] != 0.0)
            {
                array2[0] /= array2[1];
                array2[0] = array2[2] * Math.Sqrt(1.0 - array2[0] * array2[0]);
            }
            break;
        // Multiplies a by tan(b), with b passed to Math.Tan as radians without any conversion.
        case 16:
            array2[0] *= Math.Tan(array2[1]);
            break;
        // When c is 0, computes the length of (a, b). Otherwise it computes sqrt(c^2 - a^2), with
        // a replaced by b when a is zero; for example, a = 0, b = 3, c = 5 gives 4.
        case 128:
            if (array2[2] == 0.0)
            {
                array2[0] = Math.Sqrt(array2[0] * array2[0] + array2[1] * array2[1]);
            }
            else
            {
                if (array2[0] == 0.0)
                {
                    array2[0] = array2[1];
                }
                array2[0] = Math.Sqrt(array2[2] * array2[2] - array2[0] * array2[0]);
            }
            break;
        // Rotates (a, b) about (10800, 10800) by angle c and returns the X coordinate. Multiplying
        // c by 0.0017453292519943296 turns c = 900 into about 1.5708 radians, and c = 0 returns a.
        case 129:
            array2[2] *= 0.0017453292519943296;
            array2[0] = 10800.0 + Math.Cos(array2[2]) * (array2[0] - 10800.0) + Math.Sin(array2[2]) * (array2[1] - 10800.0);
            break;
        // Returns the matching Y coordinate of the same rotation; c = 0 returns b.
        case 130:
            array2[2] *= 0.0017453292519943296;
            array2[0] = 10800.0 - Math.Sin(array2[2]) * (array2[0] - 10800.0) + Math.Cos(array2[2]) * (array2[1] - 10800.0);
            break;
        }
        // The result is narrowed to float only at the end, since all intermediate work is in
        // double.
        return (float)array2[0];
    }

    /// <summary>
    /// These are the bits EvaluateOperand ORs into its byte argument: 1 for operand 320, 2 for 322,
    /// 4 for 321 and 8 for 323.
    /// </summary>
    [Flags]
    internal enum PresetFlags : byte
    {
        Flag1 = 1,
        Flag2 = 2,
        Flag3 = 4,
        Flag4 = 8,
    }
}
