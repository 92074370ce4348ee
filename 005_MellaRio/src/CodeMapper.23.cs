internal partial class CodeMapper
{
    /// <summary>
    /// Maps a KeyCode to a BorderCode with one switch and no shared state. Only 37 named KeyCode
    /// values have a case. Every other KeyCode falls to default and yields BorderCode.None, even
    /// ones that FromExtendedPlatformKey produces, such as Star5, RightArrow or FlowChartProcess.
    /// For each of the 37 covered values, FromPlatformKey returns the KeyCode that went in, so a
    /// round trip through the two methods is lossless only inside that set.
    /// </summary>
    internal static BorderCode ToPlatformKey(KeyCode value)
    {
        // Each case returns at once and no two cases share a label, so case order has no effect on
        // the result. A shape added here but not to FromPlatformKey would map out but come back as
        // KeyCode.None.
        switch (value)
        {
            // The two enums name a few shapes differently. Triangle becomes IsoscelesTriangle
            // here, and RtTriangle, Rect and RoundRect below also take longer BorderCode names.
            // All other covered shapes keep the same name on both sides.
            case KeyCode.Triangle:
                {
                    return BorderCode.IsoscelesTriangle;
                }

            // RtTriangle becomes RightTriangle, and the RightTriangle case in FromPlatformKey
            // turns it back into RtTriangle; the two cases have to change together.
            case KeyCode.RtTriangle:
                {
                    return BorderCode.RightTriangle;
                }

            // Rect becomes Rectangle. FromPlatformKey's Rectangle case returns Rect, which closes
            // the round trip for this shape.
            case KeyCode.Rect:
                {
                    return BorderCode.Rectangle;
                }

            // From here, shapes whose names match in both enums map straight across, so the result
            // name equals the input name except for the four renamed shapes.
            case KeyCode.Diamond:
                {
                    return BorderCode.Diamond;
                }

            case KeyCode.Parallelogram:
                {
                    return BorderCode.Parallelogram;
                }

            case KeyCode.Trapezoid:
                {
                    return BorderCode.Trapezoid;
                }

            case KeyCode.Pentagon:
                {
                    return BorderCode.Pentagon;
                }

            case KeyCode.Hexagon:
                {
                    return BorderCode.Hexagon;
                }

            case KeyCode.Octagon:
                {
                    return BorderCode.Octagon;
                }

            // RoundRect becomes RoundRectangle, the fourth and last renamed shape in this method.
            // FromPlatformKey and FromExtendedPlatformKey both undo it.
            case KeyCode.RoundRect:
                {
                    return BorderCode.RoundRectangle;
                }

            case KeyCode.Plaque:
                {
                    return BorderCode.Plaque;
                }

            case KeyCode.Ellipse:
                {
                    return BorderCode.Ellipse;
                }

            case KeyCode.BlockArc:
                {
                    return BorderCode.BlockArc;
                }

            case KeyCode.Donut:
                {
                    return BorderCode.Donut;
                }

            case KeyCode.NoSmoking:
                {
                    return BorderCode.NoSmoking;
                }

            case KeyCode.Cube:
                {
                    return BorderCode.Cube;
                }

            // Can, Cube and Donut pass straight across. FromExtendedPlatformKey maps the same
            // BorderCode values back to the same KeyCodes, so all three mapping methods agree on
            // them.
            case KeyCode.Can:
                {
                    return BorderCode.Can;
                }

            case KeyCode.LightningBolt:
                {
                    return BorderCode.LightningBolt;
                }

            case KeyCode.Heart:
                {
                    return BorderCode.Heart;
                }

            case KeyCode.Sun:
                {
                    return BorderCode.Sun;
                }

            case KeyCode.Moon:
                {
                    return BorderCode.Moon;
                }

            case KeyCode.SmileyFace:
                {
                    return BorderCode.SmileyFace;
                }

            case KeyCode.FoldedCorner:
                {
                    return BorderCode.FoldedCorner;
                }

            case KeyCode.Bevel:
                {
                    return BorderCode.Bevel;
                }

            case KeyCode.Arc:
                {
                    return BorderCode.Arc;
                }

            // The single brackets and braces are separate codes from BracketPair and BracePair
            // below. Each of the six maps only to its own same-named BorderCode, with no merging
            // between single and pair forms.
            case KeyCode.LeftBracket:
                {
                    return BorderCode.LeftBracket;
                }

            case KeyCode.RightBracket:
                {
                    return BorderCode.RightBracket;
                }

            case KeyCode.LeftBrace:
                {
                    return BorderCode.LeftBrace;
                }

            case KeyCode.RightBrace:
                {
                    return BorderCode.RightBrace;
                }

            case KeyCode.BracketPair:
                {
                    return BorderCode.BracketPair;
                }

            case KeyCode.BracePair:
                {
                    return BorderCode.BracePair;
                }

            // StraightConnector1 is the only connector with a case here. KeyCode.BentConnector2
            // through 5 and CurvedConnector2 through 5, which FromExtendedPlatformKey can return,
            // fall to default and give BorderCode.None.
            case KeyCode.StraightConnector1:
                {
                    return BorderCode.StraightConnector1;
                }

            // The three wedge callouts and CloudCallout are the only callouts this direction
            // handles. Numbered callouts such as Callout1 or AccentBorderCallout3 reach default
            // and become BorderCode.None.
            case KeyCode.WedgeRectCallout:
                {
                    return BorderCode.WedgeRectCallout;
                }

            case KeyCode.WedgeRoundRectCallout:
                {
                    return BorderCode.WedgeRoundRectCallout;
                }

            case KeyCode.WedgeEllipseCallout:
                {
                    return BorderCode.WedgeEllipseCallout;
                }

            case KeyCode.CloudCallout:
                {
                    return BorderCode.CloudCallout;
                }

            // KeyCode.Plus pairs with BorderCode.Plus only. The separate KeyCode.MathPlus has no
            // case here, so it yields BorderCode.None.
            case KeyCode.Plus:
                {
                    return BorderCode.Plus;
                }

            // KeyCode.None and every value without its own case, including an integer cast to
            // KeyCode outside its declared members, give BorderCode.None. So a None result cannot
            // tell an explicit None apart from a shape this method does not cover.
            case KeyCode.None:
            default:
                {
                    return BorderCode.None;
                }
        }
    }

    /// <summary>
    /// Reverses ToPlatformKey over the same 37 shapes. Each non-None BorderCode that ToPlatformKey
    /// can return has a case here that gives back its source KeyCode, for example Rectangle gives
    /// Rect and then Rect gives Rectangle again. Any BorderCode outside that set, such as Star,
    /// Line or a FlowChart code, becomes KeyCode.None here, although FromExtendedPlatformKey maps
    /// it. For those inputs the result depends on which of the two From methods the caller uses.
    /// </summary>
    internal static KeyCode FromPlatformKey(BorderCode value)
    {
        // The cases follow a different order from ToPlatformKey. Pairing is by value, not
        // position, so when a shape is added or renamed, search both switches by name.
        switch (value)
        {
            // Rectangle gives Rect. This and the RoundRectangle, IsoscelesTriangle and
            // RightTriangle cases below are the four places where the result name differs from the
            // input name, undoing ToPlatformKey's renames.
            case BorderCode.Rectangle:
                {
                    return KeyCode.Rect;
                }

            case BorderCode.RoundRectangle:
                {
                    return KeyCode.RoundRect;
                }

            case BorderCode.Ellipse:
                {
                    return KeyCode.Ellipse;
                }

            case BorderCode.Diamond:
                {
                    return KeyCode.Diamond;
                }

            // IsoscelesTriangle gives Triangle, so ToPlatformKey(Triangle) followed by this method
            // returns Triangle.
            case BorderCode.IsoscelesTriangle:
                {
                    return KeyCode.Triangle;
                }

            // RightTriangle gives RtTriangle, the reverse of ToPlatformKey's RtTriangle case.
            case BorderCode.RightTriangle:
                {
                    return KeyCode.RtTriangle;
                }

            case BorderCode.Parallelogram:
                {
                    return KeyCode.Parallelogram;
                }

            case BorderCode.Trapezoid:
                {
                    return KeyCode.Trapezoid;
                }

            case BorderCode.Hexagon:
                {
                    return KeyCode.Hexagon;
                }

            case BorderCode.Octagon:
                {
                    return KeyCode.Octagon;
                }

            // BorderCode.Plus gives KeyCode.Plus. FromExtendedPlatformKey holds the same pair, so
            // the two From methods return the same value here.
            case BorderCode.Plus:
                {
                    return KeyCode.Plus;
                }

            case BorderCode.Cube:
                {
                    return KeyCode.Cube;
                }

            case BorderCode.Arc:
                {
                    return KeyCode.Arc;
                }

            case BorderCode.Plaque:
                {
                    return KeyCode.Plaque;
                }

            case BorderCode.Can:
                {
                    return KeyCode.Can;
                }

            case BorderCode.Donut:
                {
                    return KeyCode.Donut;
                }

            // As in ToPlatformKey, StraightConnector1 is the only connector.
            // BorderCode.BentConnector3, for example, reaches default and gives KeyCode.None here,
            // but BentConnector3 in FromExtendedPlatformKey.
            case BorderCode.StraightConnector1:
                {
                    return KeyCode.StraightConnector1;
                }

            case BorderCode.Pentagon:
                {
                    return KeyCode.Pentagon;
                }

            case BorderCode.NoSmoking:
                {
                    return KeyCode.NoSmoking;
                }

            // These three wedge callouts and the CloudCallout case further down are the only
            // callouts in this method, the same four that ToPlatformKey covers.
            case BorderCode.WedgeRectCallout:
                {
                    return KeyCode.WedgeRectCallout;
                }

            case BorderCode.WedgeRoundRectCallout:
                {
                    return KeyCode.WedgeRoundRectCallout;
                }

            case BorderCode.WedgeEllipseCallout:
                {
                    return KeyCode.WedgeEllipseCallout;
                }

            case BorderCode.FoldedCorner:
                {
                    return KeyCode.FoldedCorner;
                }

            case BorderCode.LightningBolt:
                {
                    return KeyCode.LightningBolt;
                }

            case BorderCode.Heart:
                {
                    return KeyCode.Heart;
                }

            case BorderCode.Bevel:
                {
                    return KeyCode.Bevel;
                }

            case BorderCode.LeftBracket:
                {
                    return KeyCode.LeftBracket;
                }

            case BorderCode.RightBracket:
                {
                    return KeyCode.RightBracket;
                }

            case BorderCode.LeftBrace:
                {
                    return KeyCode.LeftBrace;
                }

            case BorderCode.RightBrace:
                {
                    return KeyCode.RightBrace;
                }

            case BorderCode.BlockArc:
                {
                    return KeyCode.BlockArc;
                }

            case BorderCode.SmileyFace:
                {
                    return KeyCode.SmileyFace;
                }

            case BorderCode.CloudCallout:
                {
                    return KeyCode.CloudCallout;
                }

            case BorderCode.Sun:
                {
                    return KeyCode.Sun;
                }

            case BorderCode.Moon:
                {
                    return KeyCode.Moon;
                }

            // BracketPair and BracePair close the 37 shared shapes. Each has a matching case in
            // ToPlatformKey, so both survive a round trip.
            case BorderCode.BracketPair:
                {
                    return KeyCode.BracketPair;
                }

            case BorderCode.BracePair:
                {
                    return KeyCode.BracePair;
                }

            // An explicit BorderCode.None and every unlisted value give KeyCode.None. For example,
            // BorderCode.Star lands here and gives None, while FromExtendedPlatformKey returns
            // Star5 for it.
            case BorderCode.None:
            default:
                {
                    return KeyCode.None;
                }

        }
    }

    /// <summary>
    /// Maps a BorderCode to a KeyCode over a wider set: the same 37 shapes as FromPlatformKey with
    /// identical results, plus arrows, stars, seals, ribbons, scrolls, numbered callouts, bent and
    /// curved connectors, flowchart codes, extra polygons, rounded and snipped rectangles, and math
    /// signs. The mapping is one-way for the extra codes. ToPlatformKey returns BorderCode.None for
    /// every KeyCode reached only through this method. A few inputs are renamed or collapsed onto
    /// one KeyCode, as noted at those cases.
    /// </summary>
    internal static KeyCode FromExtendedPlatformKey(BorderCode value)
    {
        // One pass through the switch decides the result, because each case returns at once.
        // Values with no case drop to default.
        switch (value)
        {
            case BorderCode.Rectangle:
                {
                    return KeyCode.Rect;
                }

            case BorderCode.RoundRectangle:
                {
                    return KeyCode.RoundRect;
                }

            case BorderCode.Ellipse:
                {
                    return KeyCode.Ellipse;
                }

            case BorderCode.Diamond:
                {
                    return KeyCode.Diamond;
                }

            case BorderCode.IsoscelesTriangle:
                {
                    return KeyCode.Triangle;
                }

            case BorderCode.RightTriangle:
                {
                    return KeyCode.RtTriangle;
                }

            case BorderCode.Parallelogram:
                {
                    return KeyCode.Parallelogram;
                }

            case BorderCode.Trapezoid:
                {
                    return KeyCode.Trapezoid;
                }

            case BorderCode.Hexagon:
                {
                    return KeyCode.Hexagon;
                }

            case BorderCode.Octagon:
                {
                    return KeyCode.Octagon;
                }

            case BorderCode.Plus:
                {
                    return KeyCode.Plus;
                }

            // BorderCode.Star gives KeyCode.Star5, not a KeyCode named Star. Star and the numbered
            // Seal codes further down all land in the KeyCode Star family under new names.
            case BorderCode.Star:
                {
                    return KeyCode.Star5;
                }

            // The generic Arrow code gives RightArrow. This switch has no separate RightArrow
            // case, so BorderCode.Arrow is the only source of KeyCode.RightArrow in this method.
            case BorderCode.Arrow:
                {
                    return KeyCode.RightArrow;
                }

            // HomePlate keeps its name. ToPlatformKey has no HomePlate case, so KeyCode.HomePlate
            // maps back to BorderCode.None.
            case BorderCode.HomePlate:
                {
                    return KeyCode.HomePlate;
                }

            case BorderCode.Cube:
                {
                    return KeyCode.Cube;
                }

            case BorderCode.Arc:
                {
                    return KeyCode.Arc;
                }

            // Line has a KeyCode counterpart here. FromPlatformKey returns None for it, and
            // ToPlatformKey turns KeyCode.Line into BorderCode.None.
            case BorderCode.Line:
                {
                    return KeyCode.Line;
                }

            case BorderCode.Plaque:
                {
                    return KeyCode.Plaque;
                }

            case BorderCode.Can:
                {
                    return KeyCode.Can;
                }

            case BorderCode.Donut:
                {
                    return KeyCode.Donut;
                }

            case BorderCode.StraightConnector1:
                {
                    return KeyCode.StraightConnector1;
                }

            // Bent and curved connectors 2 to 5 each give the KeyCode with the same name and
            // number, for example CurvedConnector4 gives CurvedConnector4. Only StraightConnector1
            // is shared with the basic set.
            case BorderCode.BentConnector2:
                {
                    return KeyCode.BentConnector2;
                }

            case BorderCode.BentConnector3:
                {
                    return KeyCode.BentConnector3;
                }

            case BorderCode.BentConnector4:
                {
                    return KeyCode.BentConnector4;
                }

            case BorderCode.BentConnector5:
                {
                    return KeyCode.BentConnector5;
                }

            case BorderCode.CurvedConnector2:
                {
                    return KeyCode.CurvedConnector2;
                }

            case BorderCode.CurvedConnector3:
                {
                    return KeyCode.CurvedConnector3;
                }

            case BorderCode.CurvedConnector4:
                {
                    return KeyCode.CurvedConnector4;
                }

            case BorderCode.CurvedConnector5:
                {
                    return KeyCode.CurvedConnector5;
                }

            // The numbered callouts 1 to 3 in the plain, Accent, Border and AccentBorder families
            // map one-to-one by name. Compare the 90 variants further down, which collapse onto
            // fewer KeyCodes.
            case BorderCode.Callout1:
                {
                    return KeyCode.Callout1;
                }

            case BorderCode.Callout2:
                {
                    return KeyCode.Callout2;
                }

            case BorderCode.Callout3:
                {
                    return KeyCode.Callout3;
                }

            case BorderCode.AccentCallout1:
                {
                    return KeyCode.AccentCallout1;
                }

            case BorderCode.AccentCallout2:
                {
                    return KeyCode.AccentCallout2;
                }

            case BorderCode.AccentCallout3:
                {
                    return KeyCode.AccentCallout3;
                }

            case BorderCode.BorderCallout1:
                {
                    return KeyCode.BorderCallout1;
                }

            case BorderCode.BorderCallout2:
                {
                    return KeyCode.BorderCallout2;
                }

            case BorderCode.BorderCallout3:
                {
                    return KeyCode.BorderCallout3;
                }

            case BorderCode.AccentBorderCallout1:
                {
                    return KeyCode.AccentBorderCallout1;
                }

            case BorderCode.AccentBorderCallout2:
                {
                    return KeyCode.AccentBorderCallout2;
                }

            case BorderCode.AccentBorderCallout3:
                {
                    return KeyCode.AccentBorderCallout3;
                }

            // Ribbon, Ribbon2 and Chevron keep their names. Like the rest of the extra shapes,
            // they have no case in ToPlatformKey.
            case BorderCode.Ribbon:
                {
                    return KeyCode.Ribbon;
                }

            case BorderCode.Ribbon2:
                {
                    return KeyCode.Ribbon2;
                }

            case BorderCode.Chevron:
                {
                    return KeyCode.Chevron;
                }

            case BorderCode.Pentagon:
                {
                    return KeyCode.Pentagon;
                }

            case BorderCode.NoSmoking:
                {
                    return KeyCode.NoSmoking;
                }

            // The numbered Seal codes keep their point count but change prefix: Seal8 gives Star8,
            // Seal16 gives Star16, Seal32 gives Star32, and later Seal24 gives Star24 and Seal4
            // gives Star4.
            case BorderCode.Seal8:
                {
                    return KeyCode.Star8;
                }

            case BorderCode.Seal16:
                {
                    return KeyCode.Star16;
                }

            case BorderCode.Seal32:
                {
                    return KeyCode.Star32;
                }

            case BorderCode.WedgeRectCallout:
                {
                    return KeyCode.WedgeRectCallout;
                }

            case BorderCode.WedgeRoundRectCallout:
                {
                    return KeyCode.WedgeRoundRectCallout;
                }

            case BorderCode.WedgeEllipseCallout:
                {
                    return KeyCode.WedgeEllipseCallout;
                }

            case BorderCode.Wave:
                {
                    return KeyCode.Wave;
                }

            case BorderCode.FoldedCorner:
                {
                    return KeyCode.FoldedCorner;
                }

            // The directional arrows give KeyCodes of the same name. RightArrow is reached only
            // through the generic Arrow case above.
            case BorderCode.LeftArrow:
                {
                    return KeyCode.LeftArrow;
                }

            case BorderCode.DownArrow:
                {
                    return KeyCode.DownArrow;
                }

            case BorderCode.UpArrow:
                {
                    return KeyCode.UpArrow;
                }

            case BorderCode.LeftRightArrow:
                {
                    return KeyCode.LeftRightArrow;
                }

            case BorderCode.UpDownArrow:
                {
                    return KeyCode.UpDownArrow;
                }

            // IrregularSeal1 and IrregularSeal2 keep the Seal name in KeyCode, unlike the numbered
            // Seal codes, which become Star codes.
            case BorderCode.IrregularSeal1:
                {
                    return KeyCode.IrregularSeal1;
                }

            case BorderCode.IrregularSeal2:
                {
                    return KeyCode.IrregularSeal2;
                }

            case BorderCode.LightningBolt:
                {
                    return KeyCode.LightningBolt;
                }

            case BorderCode.Heart:
                {
                    return KeyCode.Heart;
                }

            case BorderCode.QuadArrow:
                {
                    return KeyCode.QuadArrow;
                }

            // The arrow callouts map one-to-one by name. None of them is among the callouts
            // ToPlatformKey covers, so they give BorderCode.None in that direction.
            case BorderCode.LeftArrowCallout:
                {
                    return KeyCode.LeftArrowCallout;
                }

            case BorderCode.RightArrowCallout:
                {
                    return KeyCode.RightArrowCallout;
                }

            case BorderCode.UpArrowCallout:
                {
                    return KeyCode.UpArrowCallout;
                }

            case BorderCode.DownArrowCallout:
                {
                    return KeyCode.DownArrowCallout;
                }

            case BorderCode.LeftRightArrowCallout:
                {
                    return KeyCode.LeftRightArrowCallout;
                }

            case BorderCode.UpDownArrowCallout:
                {
                    return KeyCode.UpDownArrowCallout;
                }

            case BorderCode.QuadArrowCallout:
                {
                    return KeyCode.QuadArrowCallout;
                }

            case BorderCode.Bevel:
                {
                    return KeyCode.Bevel;
                }

            case BorderCode.LeftBracket:
                {
                    return KeyCode.LeftBracket;
                }

            case BorderCode.RightBracket:
                {
                    return KeyCode.RightBracket;
                }

            case BorderCode.LeftBrace:
                {
                    return KeyCode.LeftBrace;
                }

            case BorderCode.RightBrace:
                {
                    return KeyCode.RightBrace;
                }

            case BorderCode.LeftUpArrow:
                {
                    return KeyCode.LeftUpArrow;
                }

            case BorderCode.BentUpArrow:
                {
                    return KeyCode.BentUpArrow;
                }

            case BorderCode.BentArrow:
                {
                    return KeyCode.BentArrow;
                }

            // Seal24 gives Star24, the same prefix change as Seal8, Seal16 and Seal32 above.
            case BorderCode.Seal24:
                {
                    return KeyCode.Star24;
                }

            case BorderCode.StripedRightArrow:
                {
                    return KeyCode.StripedRightArrow;
                }

            case BorderCode.NotchedRightArrow:
                {
                    return KeyCode.NotchedRightArrow;
                }

            case BorderCode.BlockArc:
                {
                    return KeyCode.BlockArc;
                }

            case BorderCode.SmileyFace:
                {
                    return KeyCode.SmileyFace;
                }

            case BorderCode.VerticalScroll:
                {
                    return KeyCode.VerticalScroll;
                }

            case BorderCode.HorizontalScroll:
                {
                    return KeyCode.HorizontalScroll;
                }

            case BorderCode.CircularArrow:
                {
                    return KeyCode.CircularArrow;
                }

            case BorderCode.UturnArrow:
                {
                    return KeyCode.UturnArrow;
                }

            case BorderCode.CurvedRightArrow:
                {
                    return KeyCode.CurvedRightArrow;
                }

            case BorderCode.CurvedLeftArrow:
                {
                    return KeyCode.CurvedLeftArrow;
                }

            case BorderCode.CurvedUpArrow:
                {
                    return KeyCode.CurvedUpArrow;
                }

            case BorderCode.CurvedDownArrow:
                {
                    return KeyCode.CurvedDownArrow;
                }

            case BorderCode.CloudCallout:
                {
                    return KeyCode.CloudCallout;
                }

            case BorderCode.EllipseRibbon:
                {
                    return KeyCode.EllipseRibbon;
                }

            case BorderCode.EllipseRibbon2:
                {
                    return KeyCode.EllipseRibbon2;
                }

            // The flowchart codes from here to FlowChartOffpageConnector each give the KeyCode of
            // the same name. None has a case in ToPlatformKey or FromPlatformKey.
            case BorderCode.FlowChartProcess:
                {
                    return KeyCode.FlowChartProcess;
                }

            case BorderCode.FlowChartDecision:
                {
                    return KeyCode.FlowChartDecision;
                }

            case BorderCode.FlowChartInputOutput:
                {
                    return KeyCode.FlowChartInputOutput;
                }

            case BorderCode.FlowChartPredefinedProcess:
                {
                    return KeyCode.FlowChartPredefinedProcess;
                }

            case BorderCode.FlowChartInternalStorage:
                {
                    return KeyCode.FlowChartInternalStorage;
                }

            case BorderCode.FlowChartDocument:
                {
                    return KeyCode.FlowChartDocument;
                }

            case BorderCode.FlowChartMultidocument:
                {
                    return KeyCode.FlowChartMultidocument;
                }

            case BorderCode.FlowChartTerminator:
                {
                    return KeyCode.FlowChartTerminator;
                }

            case BorderCode.FlowChartPreparation:
                {
                    return KeyCode.FlowChartPreparation;
                }

            case BorderCode.FlowChartManualInput:
                {
                    return KeyCode.FlowChartManualInput;
                }

            case BorderCode.FlowChartManualOperation:
                {
                    return KeyCode.FlowChartManualOperation;
                }

            case BorderCode.FlowChartConnector:
                {
                    return KeyCode.FlowChartConnector;
                }

            case BorderCode.FlowChartPunchedCard:
                {
                    return KeyCode.FlowChartPunchedCard;
                }

            case BorderCode.FlowChartPunchedTape:
                {
                    return KeyCode.FlowChartPunchedTape;
                }

            case BorderCode.FlowChartSummingJunction:
                {
                    return KeyCode.FlowChartSummingJunction;
                }

            case BorderCode.FlowChartOr:
                {
                    return KeyCode.FlowChartOr;
                }

            case BorderCode.FlowChartCollate:
                {
                    return KeyCode.FlowChartCollate;
                }

            case BorderCode.FlowChartSort:
                {
                    return KeyCode.FlowChartSort;
                }

            // FlowCharquasaVo has this exact name in both enums and passes straight across.
            // Renaming it in one enum means editing this case.
            case BorderCode.FlowCharquasaVo:
                {
                    return KeyCode.FlowCharquasaVo;
                }

            case BorderCode.FlowChartMerge:
                {
                    return KeyCode.FlowChartMerge;
                }

            case BorderCode.FlowChartOnlineStorage:
                {
                    return KeyCode.FlowChartOnlineStorage;
                }

            case BorderCode.FlowChartMagneticTape:
                {
                    return KeyCode.FlowChartMagneticTape;
                }

            case BorderCode.FlowChartMagneticDisk:
                {
                    return KeyCode.FlowChartMagneticDisk;
                }

            case BorderCode.FlowChartMagneticDrum:
                {
                    return KeyCode.FlowChartMagneticDrum;
                }

            case BorderCode.FlowChartDisplay:
                {
                    return KeyCode.FlowChartDisplay;
                }

            case BorderCode.FlowChartDelay:
                {
                    return KeyCode.FlowChartDelay;
                }

            case BorderCode.FlowChartAlternateProcess:
                {
                    return KeyCode.FlowChartAlternateProcess;
                }

            case BorderCode.FlowChartOffpageConnector:
                {
                    return KeyCode.FlowChartOffpageConnector;
                }

            // Callout90 gives Callout1, and so does AccentCallout90 below. BorderCallout90 and
            // AccentBorderCallout90 both give BorderCallout1. These four codes collapse onto two
            // KeyCodes, so KeyCode.Callout1 can come from BorderCode Callout1, Callout90 or
            // AccentCallout90, and the result alone cannot say which.
            case BorderCode.Callout90:
                {
                    return KeyCode.Callout1;
                }

            // AccentCallout90 gives Callout1, the same as Callout90. KeyCode.AccentCallout1 is
            // reached only from BorderCode.AccentCallout1 above.
            case BorderCode.AccentCallout90:
                {
                    return KeyCode.Callout1;
                }

            // BorderCallout90 gives BorderCallout1, so that KeyCode now has two sources here, and
            // a third with AccentBorderCallout90 next.
            case BorderCode.BorderCallout90:
                {
                    return KeyCode.BorderCallout1;
                }

            // AccentBorderCallout90 also gives BorderCallout1, not AccentBorderCallout1, which
            // only BorderCode.AccentBorderCallout1 reaches.
            case BorderCode.AccentBorderCallout90:
                {
                    return KeyCode.BorderCallout1;
                }

            case BorderCode.LeftRightUpArrow:
                {
                    return KeyCode.LeftRightUpArrow;
                }

            // Sun, Moon, BracketPair and BracePair are shared with the basic set and give the same
            // KeyCodes as in FromPlatformKey.
            case BorderCode.Sun:
                {
                    return KeyCode.Sun;
                }

            case BorderCode.Moon:
                {
                    return KeyCode.Moon;
                }

            case BorderCode.BracketPair:
                {
                    return KeyCode.BracketPair;
                }

            case BorderCode.BracePair:
                {
                    return KeyCode.BracePair;
                }

            // Seal4 gives Star4, the last of the Seal-to-Star renames in this switch.
            case BorderCode.Seal4:
                {
                    return KeyCode.Star4;
                }

            case BorderCode.DoubleWave:
                {
                    return KeyCode.DoubleWave;
                }

            case BorderCode.Heptagon:
                {
                    return KeyCode.Heptagon;
                }

            case BorderCode.Decagon:
                {
                    return KeyCode.Decagon;
                }

            case BorderCode.Dodecagon:
                {
                    return KeyCode.Dodecagon;
                }

            // Star6, Star7, Star10 and Star12 keep the same name on both sides. The KeyCode Star
            // family therefore comes from two BorderCode naming schemes: plain Star names here,
            // and Seal names or the bare Star code elsewhere.
            case BorderCode.Star6:
                {
                    return KeyCode.Star6;
                }

            case BorderCode.Star7:
                {
                    return KeyCode.Star7;
                }

            case BorderCode.Star10:
                {
                    return KeyCode.Star10;
                }

            case BorderCode.Star12:
                {
                    return KeyCode.Star12;
                }

            // The rounded and snipped rectangle variants map one-to-one by name. ToPlatformKey has
            // no case for them, so, for example, KeyCode.Round1Rect goes back as BorderCode.None.
            case BorderCode.Round1Rect:
                {
                    return KeyCode.Round1Rect;
                }

            case BorderCode.Round2SameRect:
                {
                    return KeyCode.Round2SameRect;
                }

            case BorderCode.Round2DiagRect:
                {
                    return KeyCode.Round2DiagRect;
                }

            case BorderCode.SnipRoundRect:
                {
                    return KeyCode.SnipRoundRect;
                }

            case BorderCode.Snip1Rect:
                {
                    return KeyCode.Snip1Rect;
                }

            case BorderCode.Snip2SameRect:
                {
                    return KeyCode.Snip2SameRect;
                }

            case BorderCode.Snip2DiagRect:
                {
                    return KeyCode.Snip2DiagRect;
                }

            // Teardrop, Pie, Frame, HalfFrame, Corner, DiagStripe, Chord and Cloud keep their
            // names. Cloud is a separate code from CloudCallout, which has its own case above.
            case BorderCode.Teardrop:
                {
                    return KeyCode.Teardrop;
                }

            case BorderCode.Pie:
                {
                    return KeyCode.Pie;
                }

            case BorderCode.Frame:
                {
                    return KeyCode.Frame;
                }

            case BorderCode.HalfFrame:
                {
                    return KeyCode.HalfFrame;
                }

            case BorderCode.Corner:
                {
                    return KeyCode.Corner;
                }

            case BorderCode.DiagStripe:
                {
                    return KeyCode.DiagStripe;
                }

            case BorderCode.Chord:
                {
                    return KeyCode.Chord;
                }

            case BorderCode.Cloud:
                {
                    return KeyCode.Cloud;
                }

            // MathPlus is separate from the Plus case above. BorderCode.Plus gives KeyCode.Plus
            // and BorderCode.MathPlus gives KeyCode.MathPlus, and only Plus has a way back through
            // ToPlatformKey.
            case BorderCode.MathPlus:
                {
                    return KeyCode.MathPlus;
                }

            case BorderCode.MathMinus:
                {
                    return KeyCode.MathMinus;
                }

            case BorderCode.MathMultiply:
                {
                    return KeyCode.MathMultiply;
                }

            case BorderCode.MathDivide:
                {
                    return KeyCode.MathDivide;
                }

            case BorderCode.MathEqual:
                {
                    return KeyCode.MathEqual;
                }

            case BorderCode.MathNotEqual:
                {
                    return KeyCode.MathNotEqual;
                }

            // None and every unlisted value give KeyCode.None, the same fallback as
            // FromPlatformKey. On None and the 37 shared shapes the two From methods return
            // identical results. They differ only on codes listed here and not there.
            case BorderCode.None:
            default:
                {
                    return KeyCode.None;
                }

        }
    }
}
