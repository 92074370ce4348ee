/*
 * Translates FunctionId4 shape identifiers into RecordCode2 values, decides whether a record
 * source has a usable header, and sorts out the text-style RecordCode2 codes. ToRecordCode is a
 * one-way switch: any input it does not match becomes RecordCode2.Nil. IsValidRecordHeader uses
 * the Nil value and ToFunctionId to pick out text-box records, and rejects comment cells before
 * anything else. GetRecordTypeName and IsSharedStringCode cover the same set of text codes; the
 * first returns a string for each and the second returns a yes or no, so the two switches must be
 * edited together. No method keeps state, so each result depends only on its argument and, for the
 * header check, on what the source reports.
 */
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Converts shape codes between the preset numbering and the legacy numbering.
/// </summary>
internal partial class CodeConverter
{
    /// <summary>
    /// Maps each listed FunctionId4 to one RecordCode2 through a plain switch. Most pairs share a
    /// member name, so a case can be checked by eye, but several targets are renamed; those are
    /// noted below. Any id without a case falls through to RecordCode2.Nil instead of throwing, and
    /// that includes FunctionId4.TextBox, which has no case here. Callers must therefore read Nil
    /// as "no mapping". A new shape needs a case added here, or it quietly becomes Nil.
    /// </summary>
    internal static RecordCode2 ToRecordCode(FunctionId4 id)
    {
        // There is no default label: unmatched values leave the switch and reach the Nil return
        // after it. Because of this the compiler never requires every FunctionId4 member to be
        // covered.
        switch (id)
        {
            case FunctionId4.Line:
                return RecordCode2.Line;
            // The names differ here: the general triangle id maps to the isosceles record code,
            // since no code named Triangle is used.
            case FunctionId4.Triangle:
                return RecordCode2.IsoscelesTriangle;
            case FunctionId4.RightTriangle:
                return RecordCode2.RightTriangle;
            case FunctionId4.Rectangle:
                return RecordCode2.Rectangle;
            case FunctionId4.Diamond:
                return RecordCode2.Diamond;
            case FunctionId4.Parallelogram:
                return RecordCode2.Parallelogram;
            case FunctionId4.Trapezoid:
                return RecordCode2.Trapezoid;
            case FunctionId4.Pentagon:
                return RecordCode2.Pentagon;
            case FunctionId4.Hexagon:
                return RecordCode2.Hexagon;
            case FunctionId4.Heptagon:
                return RecordCode2.Heptagon;
            case FunctionId4.Octagon:
                return RecordCode2.Octagon;
            case FunctionId4.Decagon:
                return RecordCode2.Decagon;
            case FunctionId4.Dodecagon:
                return RecordCode2.Dodecagon;
            // Star ids map by point count, but the target names switch between Seal and Star.
            // Counts 4, 8, 16, 24 and 32 go to Seal members, 5 goes to the bare Star member, and
            // 6, 7, 10 and 12 keep Star names. For example, Star8 returns Seal8 while Star6
            // returns Star6.
            case FunctionId4.Star4:
                return RecordCode2.Seal4;
            case FunctionId4.Star5:
                return RecordCode2.Star;
            case FunctionId4.Star6:
                return RecordCode2.Star6;
            case FunctionId4.Star7:
                return RecordCode2.Star7;
            case FunctionId4.Star8:
                return RecordCode2.Seal8;
            case FunctionId4.Star10:
                return RecordCode2.Star10;
            case FunctionId4.Star12:
                return RecordCode2.Star12;
            case FunctionId4.Star16:
                return RecordCode2.Seal16;
            case FunctionId4.Star24:
                return RecordCode2.Seal24;
            case FunctionId4.Star32:
                return RecordCode2.Seal32;
            // The rounded and snipped rectangle variants map one to one onto members of the same
            // name, so a corner-count suffix such as 1, 2Same or 2Diag carries over unchanged.
            case FunctionId4.RoundRectangle:
                return RecordCode2.RoundRectangle;
            case FunctionId4.Round1Rectangle:
                return RecordCode2.Round1Rectangle;
            case FunctionId4.Round2SameRectangle:
                return RecordCode2.Round2SameRectangle;
            case FunctionId4.Round2DiagRectangle:
                return RecordCode2.Round2DiagRectangle;
            case FunctionId4.SnipRoundRectangle:
                return RecordCode2.SnipRoundRectangle;
            case FunctionId4.Snip1Rectangle:
                return RecordCode2.Snip1Rectangle;
            case FunctionId4.Snip2SameRectangle:
                return RecordCode2.Snip2SameRectangle;
            case FunctionId4.Snip2DiagRectangle:
                return RecordCode2.Snip2DiagRectangle;
            case FunctionId4.Plaque:
                return RecordCode2.Plaque;
            case FunctionId4.Ellipse:
                return RecordCode2.Ellipse;
            case FunctionId4.Teardrop:
                return RecordCode2.Teardrop;
            case FunctionId4.HomePlate:
                return RecordCode2.HomePlate;
            case FunctionId4.Chevron:
                return RecordCode2.Chevron;
            case FunctionId4.Pie:
                return RecordCode2.Pie;
            case FunctionId4.BlockArc:
                return RecordCode2.BlockArc;
            case FunctionId4.Donut:
                return RecordCode2.Donut;
            case FunctionId4.NoSmoking:
                return RecordCode2.NoSmoking;
            // RightArrow maps to the unprefixed Arrow code, while the left, up and down arrows
            // keep their direction in the target name.
            case FunctionId4.RightArrow:
                return RecordCode2.Arrow;
            case FunctionId4.LeftArrow:
                return RecordCode2.LeftArrow;
            case FunctionId4.UpArrow:
                return RecordCode2.UpArrow;
            case FunctionId4.DownArrow:
                return RecordCode2.DownArrow;
            case FunctionId4.StripedRightArrow:
                return RecordCode2.StripedRightArrow;
            case FunctionId4.NotchedRightArrow:
                return RecordCode2.NotchedRightArrow;
            case FunctionId4.BentUpArrow:
                return RecordCode2.BentUpArrow;
            case FunctionId4.LeftRightArrow:
                return RecordCode2.LeftRightArrow;
            case FunctionId4.UpDownArrow:
                return RecordCode2.UpDownArrow;
            case FunctionId4.LeftUpArrow:
                return RecordCode2.LeftUpArrow;
            case FunctionId4.LeftRightUpArrow:
                return RecordCode2.LeftRightUpArrow;
            case FunctionId4.QuadArrow:
                return RecordCode2.QuadArrow;
            case FunctionId4.LeftArrowCallout:
                return RecordCode2.LeftArrowCallout;
            case FunctionId4.RightArrowCallout:
                return RecordCode2.RightArrowCallout;
            case FunctionId4.UpArrowCallout:
                return RecordCode2.UpArrowCallout;
            case FunctionId4.DownArrowCallout:
                return RecordCode2.DownArrowCallout;
            case FunctionId4.LeftRightArrowCallout:
                return RecordCode2.LeftRightArrowCallout;
            case FunctionId4.UpDownArrowCallout:
                return RecordCode2.UpDownArrowCallout;
            case FunctionId4.QuadArrowCallout:
                return RecordCode2.QuadArrowCallout;
            case FunctionId4.BentArrow:
                return RecordCode2.BentArrow;
            case FunctionId4.UTurnArrow:
                return RecordCode2.UTurnArrow;
            case FunctionId4.CircularArrow:
                return RecordCode2.CircularArrow;
            case FunctionId4.CurvedRightArrow:
                return RecordCode2.CurvedRightArrow;
            case FunctionId4.CurvedLeftArrow:
                return RecordCode2.CurvedLeftArrow;
            case FunctionId4.CurvedUpArrow:
                return RecordCode2.CurvedUpArrow;
            case FunctionId4.CurvedDownArrow:
                return RecordCode2.CurvedDownArrow;
            // The solid and symbol shapes from Cube through BracePair all map to members of the
            // same name, with no renaming in this run.
            case FunctionId4.Cube:
                return RecordCode2.Cube;
            case FunctionId4.Can:
                return RecordCode2.Can;
            case FunctionId4.LightningBolt:
                return RecordCode2.LightningBolt;
            case FunctionId4.Heart:
                return RecordCode2.Heart;
            case FunctionId4.Sun:
                return RecordCode2.Sun;
            case FunctionId4.Moon:
                return RecordCode2.Moon;
            case FunctionId4.SmileyFace:
                return RecordCode2.SmileyFace;
            case FunctionId4.IrregularSeal1:
                return RecordCode2.IrregularSeal1;
            case FunctionId4.IrregularSeal2:
                return RecordCode2.IrregularSeal2;
            case FunctionId4.FoldedCorner:
                return RecordCode2.FoldedCorner;
            case FunctionId4.Bevel:
                return RecordCode2.Bevel;
            case FunctionId4.Frame:
                return RecordCode2.Frame;
            case FunctionId4.HalfFrame:
                return RecordCode2.HalfFrame;
            case FunctionId4.Corner:
                return RecordCode2.Corner;
            case FunctionId4.DiagonalStripe:
                return RecordCode2.DiagonalStripe;
            case FunctionId4.Chord:
                return RecordCode2.Chord;
            case FunctionId4.Arc:
                return RecordCode2.Arc;
            case FunctionId4.LeftBracket:
                return RecordCode2.LeftBracket;
            case FunctionId4.RightBracket:
                return RecordCode2.RightBracket;
            case FunctionId4.LeftBrace:
                return RecordCode2.LeftBrace;
            case FunctionId4.RightBrace:
                return RecordCode2.RightBrace;
            case FunctionId4.BracketPair:
                return RecordCode2.BracketPair;
            case FunctionId4.BracePair:
                return RecordCode2.BracePair;
            // Connector ids keep their numeric suffix: BentConnector3 returns BentConnector3 and
            // CurvedConnector5 returns CurvedConnector5. Only StraightConnector1 exists on the
            // straight side.
            case FunctionId4.StraightConnector1:
                return RecordCode2.StraightConnector1;
            case FunctionId4.BentConnector2:
                return RecordCode2.BentConnector2;
            case FunctionId4.BentConnector3:
                return RecordCode2.BentConnector3;
            case FunctionId4.BentConnector4:
                return RecordCode2.BentConnector4;
            case FunctionId4.BentConnector5:
                return RecordCode2.BentConnector5;
            case FunctionId4.CurvedConnector2:
                return RecordCode2.CurvedConnector2;
            case FunctionId4.CurvedConnector3:
                return RecordCode2.CurvedConnector3;
            case FunctionId4.CurvedConnector4:
                return RecordCode2.CurvedConnector4;
            case FunctionId4.CurvedConnector5:
                return RecordCode2.CurvedConnector5;
            // Callout1 maps to Callout90 rather than to a member numbered 1, while Callout2 and
            // Callout3 keep their numbers.
            case FunctionId4.Callout1:
                return RecordCode2.Callout90;
            case FunctionId4.Callout2:
                return RecordCode2.Callout2;
            case FunctionId4.Callout3:
                return RecordCode2.Callout3;
            case FunctionId4.AccentCallout1:
                return RecordCode2.AccentCallout1;
            case FunctionId4.AccentCallout2:
                return RecordCode2.AccentCallout2;
            case FunctionId4.AccentCallout3:
                return RecordCode2.AccentCallout3;
            // Same pattern as the plain callouts: the first border callout goes to
            // BorderCallout90. The accent and accent-border variants still map to members ending
            // in 1.
            case FunctionId4.BorderCallout1:
                return RecordCode2.BorderCallout90;
            case FunctionId4.BorderCallout2:
                return RecordCode2.BorderCallout2;
            case FunctionId4.BorderCallout3:
                return RecordCode2.BorderCallout3;
            case FunctionId4.AccentBorderCallout1:
                return RecordCode2.AccentBorderCallout1;
            case FunctionId4.AccentBorderCallout2:
                return RecordCode2.AccentBorderCallout2;
            case FunctionId4.AccentBorderCallout3:
                return RecordCode2.AccentBorderCallout3;
            case FunctionId4.WedgeRectCallout:
                return RecordCode2.WedgeRectCallout;
            case FunctionId4.WedgeRoundRectCallout:
                return RecordCode2.WedgeRoundRectCallout;
            case FunctionId4.WedgeEllipseCallout:
                return RecordCode2.WedgeEllipseCallout;
            case FunctionId4.CloudCallout:
                return RecordCode2.CloudCallout;
            case FunctionId4.Cloud:
                return RecordCode2.Cloud;
            case FunctionId4.Ribbon:
                return RecordCode2.Ribbon;
            case FunctionId4.Ribbon2:
                return RecordCode2.Ribbon2;
            case FunctionId4.EllipseRibbon:
                return RecordCode2.EllipseRibbon;
            case FunctionId4.EllipseRibbon2:
                return RecordCode2.EllipseRibbon2;
            case FunctionId4.VerticalScroll:
                return RecordCode2.VerticalScroll;
            case FunctionId4.HorizontalScroll:
                return RecordCode2.HorizontalScroll;
            case FunctionId4.Wave:
                return RecordCode2.Wave;
            case FunctionId4.DoubleWave:
                return RecordCode2.DoubleWave;
            case FunctionId4.Plus:
                return RecordCode2.Plus;
            // Flowchart ids map to the member of the same name throughout this run, so each target
            // can be checked by matching names.
            case FunctionId4.FlowChartProcess:
                return RecordCode2.FlowChartProcess;
            case FunctionId4.FlowChartDecision:
                return RecordCode2.FlowChartDecision;
            case FunctionId4.FlowChartInputOutput:
                return RecordCode2.FlowChartInputOutput;
            case FunctionId4.FlowChartPredefinedProcess:
                return RecordCode2.FlowChartPredefinedProcess;
            case FunctionId4.FlowChartInternalStorage:
                return RecordCode2.FlowChartInternalStorage;
            case FunctionId4.FlowChartDocument:
                return RecordCode2.FlowChartDocument;
            case FunctionId4.FlowChartMultidocument:
                return RecordCode2.FlowChartMultidocument;
            case FunctionId4.FlowChartTerminator:
                return RecordCode2.FlowChartTerminator;
            case FunctionId4.FlowChartPreparation:
                return RecordCode2.FlowChartPreparation;
            case FunctionId4.FlowChartManualInput:
                return RecordCode2.FlowChartManualInput;
            case FunctionId4.FlowChartManualOperation:
                return RecordCode2.FlowChartManualOperation;
            case FunctionId4.FlowChartConnector:
                return RecordCode2.FlowChartConnector;
            case FunctionId4.FlowChartPunchedCard:
                return RecordCode2.FlowChartPunchedCard;
            case FunctionId4.FlowChartPunchedTape:
                return RecordCode2.FlowChartPunchedTape;
            case FunctionId4.FlowChartSummingJunction:
                return RecordCode2.FlowChartSummingJunction;
            case FunctionId4.FlowChartOr:
                return RecordCode2.FlowChartOr;
            case FunctionId4.FlowChartCollate:
                return RecordCode2.FlowChartCollate;
            case FunctionId4.FlowChartSort:
                return RecordCode2.FlowChartSort;
            case FunctionId4.FlowCharquasaVo:
                return RecordCode2.FlowCharquasaVo;
            case FunctionId4.FlowChartMerge:
                return RecordCode2.FlowChartMerge;
            case FunctionId4.FlowChartOnlineStorage:
                return RecordCode2.FlowChartOnlineStorage;
            case FunctionId4.FlowChartMagneticTape:
                return RecordCode2.FlowChartMagneticTape;
            case FunctionId4.FlowChartMagneticDisk:
                return RecordCode2.FlowChartMagneticDisk;
            case FunctionId4.FlowChartMagneticDrum:
                return RecordCode2.FlowChartMagneticDrum;
            case FunctionId4.FlowChartDisplay:
                return RecordCode2.FlowChartDisplay;
            case FunctionId4.FlowChartDelay:
                return RecordCode2.FlowChartDelay;
            case FunctionId4.FlowChartAlternateProcess:
                return RecordCode2.FlowChartAlternateProcess;
            case FunctionId4.FlowChartOffpageConnector:
                return RecordCode2.FlowChartOffpageConnector;
            // The math operator ids are the last cases. Any id after them, or any integer cast to
            // FunctionId4 with no named member, reaches the Nil return below.
            case FunctionId4.MathPlus:
                return RecordCode2.MathPlus;
            case FunctionId4.MathMinus:
                return RecordCode2.MathMinus;
            case FunctionId4.MathMultiply:
                return RecordCode2.MathMultiply;
            case FunctionId4.MathDivide:
                return RecordCode2.MathDivide;
            case FunctionId4.MathEqual:
                return RecordCode2.MathEqual;
            case FunctionId4.MathNotEqual:
                return RecordCode2.MathNotEqual;
        }
        // Reached for every id without a case. Nil is also the value IsValidRecordHeader treats as
        // a record with no shape code.
        return RecordCode2.Nil;
    }

    /// <summary>
    /// Returns whether a source's cell kind agrees with its record code. Comment cells are rejected
    /// outright. A record whose code is Nil, or whose code ToFunctionId turns into TextBox, is
    /// accepted only when its cell kind is TextBox. Every other non-comment source is accepted
    /// whatever its kind. Worked cases: kind TextBox with code Nil gives true; any other
    /// non-comment kind with code Nil gives false; kind Comment gives false even with code Nil.
    /// </summary>
    internal static bool IsValidRecordHeader(IRecordSource source)
    {
        // This check must come first. If it were moved below the next check, a comment cell
        // carrying a code that is neither Nil nor a text-box code would fall through to the final
        // return and be accepted.
        if (source.GetCellKind() == CellKind.Comment)
            return false;
        // GetRecordCode is read twice here and GetCellKind is read again in the return below, so
        // the source must give the same answers on repeated calls for the result to be consistent.
        // The Nil test short-circuits the OR, so ToFunctionId only ever receives codes other than
        // Nil.
        if (source.GetRecordCode() == RecordCode2.Nil || ToFunctionId(source.GetRecordCode()) == FunctionId4.TextBox)
            return source.GetCellKind() == CellKind.TextBox;
        // Reached only by non-comment sources whose code is neither Nil nor a text-box code. Cell
        // kind is not checked again, so a cell of kind TextBox that carries an ordinary shape code
        // is still accepted.
        return true;
    }

    /// <summary>
    /// Returns a string for each text-style code by calling RecordTableEnumerator.b with the
    /// arguments written in that case; this method neither builds nor caches the string itself. Its
    /// case list is the same set for which IsSharedStringCode returns true, so a code added to one
    /// switch should be added to the other.
    /// </summary>
    internal static string GetRecordTypeName(RecordCode2 code)
    {
        // Only Text-prefixed codes have cases, so no shape code produced by ToRecordCode ever
        // reaches the b call.
        switch (code)
        {
            // Each case returns on its own, so nothing falls through between cases and their order
            // has no effect.
            case RecordCode2.TextPlainText:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextStop:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextTriangle:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextTriangleInverted:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextChevron:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextChevronInverted:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextRingInside:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextRingOutside:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextArchUpCurve:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextArchDownCurve:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextCircleCurve:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextButtonCurve:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextArchUpPour:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextArchDownPour:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextCirclePour:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextButtonPour:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextCurveUp:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextCurveDown:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextCascadeUp:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextCascadeDown:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextWave1:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextWave2:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextWave3:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextWave4:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextInflate:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextDeflate:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextInflateBottom:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextDeflateBottom:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextInflateTop:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextDeflateTop:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextDeflateInflateDeflate:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextFadeRight:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextFadeLeft:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextFadeUp:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextFadeDown:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextSlantUp:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextSlantDown:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextCanUp:
                return RecordTableEnumerator.b("", 17);
            case RecordCode2.TextCanDown:
                return RecordTableEnumerator.b("", 17);
        }
        // Any code outside the text-style set ends here and gets this literal instead of a b call.
        // That includes RecordCode2.Nil and every shape code ToRecordCode returns.
        return "";
    }

    /// <summary>
    /// Returns true for exactly the text-style codes listed, which are the same codes
    /// GetRecordTypeName resolves through b. It returns false for everything else, including Nil
    /// and all shape codes.
    /// </summary>
    internal static bool IsSharedStringCode(RecordCode2 code)
    {
        // The labels are stacked so that all of them share one return, unlike GetRecordTypeName,
        // where each case returns separately.
        switch (code)
        {
            case RecordCode2.TextPlainText:
            case RecordCode2.TextStop:
            case RecordCode2.TextTriangle:
            case RecordCode2.TextTriangleInverted:
            case RecordCode2.TextChevron:
            case RecordCode2.TextChevronInverted:
            case RecordCode2.TextRingInside:
            case RecordCode2.TextRingOutside:
            case RecordCode2.TextArchUpCurve:
            case RecordCode2.TextArchDownCurve:
            case RecordCode2.TextCircleCurve:
            case RecordCode2.TextButtonCurve:
            case RecordCode2.TextArchUpPour:
            case RecordCode2.TextArchDownPour:
            case RecordCode2.TextCirclePour:
            case RecordCode2.TextButtonPour:
            case RecordCode2.TextCurveUp:
            case RecordCode2.TextCurveDown:
            case RecordCode2.TextCascadeUp:
            case RecordCode2.TextCascadeDown:
            case RecordCode2.TextWave1:
            case RecordCode2.TextWave2:
            case RecordCode2.TextWave3:
            case RecordCode2.TextWave4:
            case RecordCode2.TextInflate:
            case RecordCode2.TextDeflate:
            case RecordCode2.TextInflateBottom:
            case RecordCode2.TextDeflateBottom:
            case RecordCode2.TextInflateTop:
            case RecordCode2.TextDeflateTop:
            case RecordCode2.TextDeflateInflateDeflate:
            case RecordCode2.TextFadeRight:
            case RecordCode2.TextFadeLeft:
            case RecordCode2.TextFadeUp:
            case RecordCode2.TextFadeDown:
            case RecordCode2.TextSlantUp:
            case RecordCode2.TextSlantDown:
            case RecordCode2.TextCanUp:
            case RecordCode2.TextCanDown:
                // All 39 labels above share this single return.
                return true;
            // Nil, every shape code and any unnamed integer cast to RecordCode2 land here.
            default:
                return false;
        }
    }

}  // class
