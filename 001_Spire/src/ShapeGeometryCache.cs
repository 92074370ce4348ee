/*
 * Maps each Spire.Presentation.ShapeType value to a GeometryXmlWriter. Each writer is built the
 * first time its type is requested, then kept in a static Hashtable for later calls. The static
 * constructor seeds the table with every enum value as a key and a null value. GetShapeGeometry
 * fills an entry on the first request for its type by calling the single factory that its switch
 * case names, then reads the entry back and returns it. Later requests for that type skip the
 * switch and get the stored instance, so all callers share one writer object per shape type. None
 * and Rectangle share one instance, and Custom, along with any type that has no case, yields null.
 */
using System;
using System.Collections;

/// <summary>
/// All members are static, so the cache is shared by every caller and lasts as long as the type
/// stays loaded. No instance of this class is needed to use it.
/// </summary>
internal class ShapeGeometryCache
{
    /// <summary>
    /// Keys are boxed ShapeType values, and values are writers or null. The Hashtable is untyped,
    /// so nothing checks a stored value's type when it goes in. The only check is the cast to
    /// GeometryXmlWriter in GetShapeGeometry, which would throw InvalidCastException on a value of
    /// any other type.
    /// </summary>
    static Hashtable cache;
    /// <summary>
    /// Runs once, before the first call to GetShapeGeometry, so the table exists and is seeded
    /// before any lookup. Each seeded key holds null, which GetShapeGeometry treats the same as a
    /// writer that has not been built yet.
    /// </summary>
    static ShapeGeometryCache()
    {
        cache = new Hashtable();
        // Enum.GetValues yields the members as boxed ShapeType objects. Boxed enums compare and
        // hash by value, so these keys match the boxed shapeType the indexer receives later. Add,
        // unlike the indexer setter, throws ArgumentException on a key that is already present, so
        // each value can be added only once here.
        foreach (var type in Enum.GetValues(typeof(Spire.Presentation.ShapeType)))
        {
            cache.Add(type, null);
        }
    }
    /// <summary>
    /// Returns the cached writer for shapeType, building and storing it first if its entry is still
    /// null. It returns null for Custom, for any member without a case, and for an integer cast to
    /// ShapeType that names no member. The returned object is the shared cached instance, so a
    /// change a caller makes to it is seen by every later caller of the same type.
    /// </summary>
    internal static GeometryXmlWriter GetShapeGeometry(Spire.Presentation.ShapeType shapeType)
    {
        // The indexer returns null in two cases: a seeded key whose writer is not built yet, and a
        // key not in the table at all, such as an undefined integer cast to ShapeType. Casting
        // null to GeometryXmlWriter succeeds, so result is simply null in both cases.
        GeometryXmlWriter result = (GeometryXmlWriter)cache[shapeType];
        // A non-null entry ends the call here, so each factory below normally runs only once per
        // shape type. For example, the first Triangle request finds null, reaches the switch,
        // calls SmallGeometryFactory.BuildSmallGeometry and stores the result. The second Triangle
        // request returns that same object from this branch. An entry left null, because its
        // factory returned null or threw, is attempted again on every call.
        if (result != null)
        {
            return result;
        }
        // Each case calls one factory and writes its result with the indexer setter, which
        // replaces the seeded null without the duplicate-key check that Add performs. The case
        // label is the only link between a shape type and its geometry. To find or change which
        // geometry serves a shape, go by the case rather than by the factory's class name.
        switch (shapeType)
        {
            // None falls through to Rectangle, so a request for either one builds one rectangle
            // writer and stores it under both keys.
            case Spire.Presentation.ShapeType.None:
            case Spire.Presentation.ShapeType.Rectangle:
                // The result is stored under Rectangle even when shapeType is None, so the next
                // line can copy this exact reference to the other key.
                cache[Spire.Presentation.ShapeType.Rectangle] = RectangleGeometry.CreateGeometry();
                // After this step both keys hold one instance. If GetShapeGeometry(None) runs
                // first, a later GetShapeGeometry(Rectangle) returns the identical object from the
                // early return instead of building a second one. Both keys are always filled
                // together by this branch, so one is never cached without the other, except when
                // the factory returned null.
                cache[Spire.Presentation.ShapeType.None] = cache[Spire.Presentation.ShapeType.Rectangle];
                break;
            // Custom stores nothing, so its seeded null stays in place. Every Custom call passes
            // the early return, reaches this case, and then returns null from the final read, so
            // callers must handle a null writer for this type.
            case Spire.Presentation.ShapeType.Custom:
                break;
            // Line and LineInverse each have their own factory and their own cached instance.
            // Unlike None and Rectangle, no entry is shared between them, and a request for one
            // never fills the other.
            case Spire.Presentation.ShapeType.Line:
                cache[shapeType] = PresetGeometryFactory3.CreateGeometryVariant3();
                break;
            case Spire.Presentation.ShapeType.LineInverse:
                cache[shapeType] = GeometryBuilderD.BuildGeometryVariantD();
                break;
            // From here on every case follows one pattern: call the named factory, store its
            // result under shapeType, and leave the switch. The read after the switch then returns
            // the stored value.
            case Spire.Presentation.ShapeType.Triangle:
                cache[shapeType] = SmallGeometryFactory.BuildSmallGeometry();
                break;
            case Spire.Presentation.ShapeType.RightTriangle:
                cache[shapeType] = PresetGeometryBuilderGamma.CreateSmallGeometry();
                break;
            case Spire.Presentation.ShapeType.Diamond:
                cache[shapeType] = MinimalShapeFactory.CreateMinimalGeometry();
                break;
            // Parallelogram, Trapezoid and NonIsoscelesTrapezoid are three separate entries, each
            // filled only by a request for its own type.
            case Spire.Presentation.ShapeType.Parallelogram:
                cache[shapeType] = RoundedRectGeometryFactory.CreateRoundedRectGeometry();
                break;
            case Spire.Presentation.ShapeType.Trapezoid:
                cache[shapeType] = TrapezoidGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.NonIsoscelesTrapezoid:
                cache[shapeType] = PresetGeometryC.CreatePresetC();
                break;
            // The polygon members from Pentagon to Dodecagon each fill only their own key, so
            // requesting one polygon never builds or caches another.
            case Spire.Presentation.ShapeType.Pentagon:
                cache[shapeType] = CalloutGeometryFactory.CreateCalloutGeometry();
                break;
            case Spire.Presentation.ShapeType.Hexagon:
                cache[shapeType] = PresetGeometryBuilderThree.Build();
                break;
            case Spire.Presentation.ShapeType.Heptagon:
                cache[shapeType] = ShapePresetPentagon.BuildPentagonGeometry();
                break;
            case Spire.Presentation.ShapeType.Octagon:
                cache[shapeType] = FrameGeometryFactory.CreateFrameGeometry();
                break;
            case Spire.Presentation.ShapeType.Decagon:
                cache[shapeType] = PresetGeometryLarge.BuildLargePresetGeometry();
                break;
            case Spire.Presentation.ShapeType.Dodecagon:
                cache[shapeType] = PresetGeometryFactory7.CreateGeometryVariant7();
                break;
            // Each pointed-star member, from four to thirty-two points, has its own case and
            // factory. A star member with no case here would fall through the switch and return
            // null.
            case Spire.Presentation.ShapeType.FourPointedStar:
                cache[shapeType] = PresetShapeBuilderA.BuildPresetA();
                break;
            case Spire.Presentation.ShapeType.FivePointedStar:
                cache[shapeType] = PresetGeometryBuilderTwo2.BuildAlternatePresetGeometry();
                break;
            case Spire.Presentation.ShapeType.SixPointedStar:
                cache[shapeType] = PresetGeometryB.CreatePresetB();
                break;
            case Spire.Presentation.ShapeType.SevenPointedStar:
                cache[shapeType] = SevenPointedStarGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.EightPointedStar:
                cache[shapeType] = PresetGeometryBuilderAlpha.CreateWideGeometry();
                break;
            case Spire.Presentation.ShapeType.TenPointedStar:
                cache[shapeType] = PresetGeometryBuilderBeta.CreateDoubleGeometry();
                break;
            case Spire.Presentation.ShapeType.TwelvePointedStar:
                cache[shapeType] = PresetShapeFactoryC.CreateThirdShapeGeometry();
                break;
            case Spire.Presentation.ShapeType.SixteenPointedStar:
                cache[shapeType] = ComplexShapeFactory.CreateComplexGeometry();
                break;
            case Spire.Presentation.ShapeType.TwentyFourPointedStar:
                cache[shapeType] = TwentyFourPointedStarGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.ThirtyTwoPointedStar:
                cache[shapeType] = LargeGeometryFactory.BuildLargeGeometry();
                break;
            // The rounded and snipped rectangle variants, including RoundCornerRectangle, are
            // separate entries from Rectangle. Only None shares the Rectangle instance.
            case Spire.Presentation.ShapeType.RoundCornerRectangle:
                cache[shapeType] = SingleAdjustPresetBuilder.BuildSingleAdjustPreset();
                break;
            case Spire.Presentation.ShapeType.OneRoundCornerRectangle:
                cache[shapeType] = ArrowPresetGeometry.CreateArrowGeometry();
                break;
            case Spire.Presentation.ShapeType.TwoSamesideRoundCornerRectangle:
                cache[shapeType] = PresetGeometryFactory2.CreateGeometryVariant2();
                break;
            case Spire.Presentation.ShapeType.TwoDiagonalRoundCornerRectangle:
                cache[shapeType] = FirstGeometryFactory.CreateFirstGeometry();
                break;
            case Spire.Presentation.ShapeType.OneSnipOneRoundCornerRectangle:
                cache[shapeType] = ShapePresetOutline.BuildOutlineGeometry();
                break;
            case Spire.Presentation.ShapeType.OneSnipCornerRectangle:
                cache[shapeType] = OneSnipCornerRectangleGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.TwoSamesideSnipCornerRectangle:
                cache[shapeType] = TwoSamesideSnipCornerRectangleGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.TwoDiagonalSnipCornerRectangle:
                cache[shapeType] = PresetGeometryFactory1.CreateGeometryVariant1();
                break;
            case Spire.Presentation.ShapeType.Plaque:
                cache[shapeType] = GeometryVariantC.BuildGeometryVariantC();
                break;
            // Ellipse does not share its entry with any other member. The round shapes further
            // down, such as Donut, Pie and NoSmoking, each call their own factory and hold their
            // own writer.
            case Spire.Presentation.ShapeType.Ellipse:
                cache[shapeType] = PresetGeometryFactoryTwo.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Teardrop:
                cache[shapeType] = TeardropGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.HomePlate:
                cache[shapeType] = FirstPresetGeometryFactory.CreateFirstPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.Chevron:
                cache[shapeType] = ChevronGeometry.BuildSingleAdjustGeometry();
                break;
            case Spire.Presentation.ShapeType.PieWedge:
                cache[shapeType] = ChevronGeometryFactory.CreateChevronGeometry();
                break;
            case Spire.Presentation.ShapeType.Pie:
                cache[shapeType] = GeometryPresetSecond.BuildPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.BlockArc:
                cache[shapeType] = LargeGeometryPresetBuilder.BuildLargePreset();
                break;
            case Spire.Presentation.ShapeType.Donut:
                cache[shapeType] = ShapePresetChevron.BuildChevronGeometry();
                break;
            case Spire.Presentation.ShapeType.NoSmoking:
                cache[shapeType] = PresetGeometryBuilderOne.Build();
                break;
            // Each arrow member is cached separately. A request for LeftArrow never reuses the
            // RightArrow writer or any other arrow's entry, even for shapes that mirror each
            // other.
            case Spire.Presentation.ShapeType.RightArrow:
                cache[shapeType] = RightArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.LeftArrow:
                cache[shapeType] = PresetGeometryFactoryC.BuildCompactGeometry();
                break;
            case Spire.Presentation.ShapeType.UpArrow:
                cache[shapeType] = UpArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.DownArrow:
                cache[shapeType] = GeometryFactoryFive.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.StripedRightArrow:
                cache[shapeType] = StripedRightArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.NotchedRightArrow:
                cache[shapeType] = DualAdjustPresetBuilder.BuildDualAdjustPreset();
                break;
            case Spire.Presentation.ShapeType.BentUpArrow:
                cache[shapeType] = AdjustableGeometryFactory.CreateAdjustableGeometry();
                break;
            case Spire.Presentation.ShapeType.LeftRightArrow:
                cache[shapeType] = PresetGeometryFactoryB.BuildSmallGeometry();
                break;
            case Spire.Presentation.ShapeType.UpDownArrow:
                cache[shapeType] = UpDownArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.LeftUpArrow:
                cache[shapeType] = GeometryPresetThird.BuildPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.LeftRightUpArrow:
                cache[shapeType] = CirclePresetGeometry.CreateCircleGeometry();
                break;
            case Spire.Presentation.ShapeType.QuadArrow:
                cache[shapeType] = GeometryVariantB.BuildGeometryVariantB();
                break;
            // The callout arrow members are distinct from the plain arrows above. For example,
            // CalloutRightArrow and RightArrow call different factories and keep different
            // instances.
            case Spire.Presentation.ShapeType.CalloutLeftArrow:
                cache[shapeType] = PresetGeometryBuilderTwo3.Build();
                break;
            case Spire.Presentation.ShapeType.CalloutRightArrow:
                cache[shapeType] = QuadAdjustPresetBuilder.BuildQuadAdjustPreset();
                break;
            case Spire.Presentation.ShapeType.CalloutUpArrow:
                cache[shapeType] = CalloutUpArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.CalloutDownArrow:
                cache[shapeType] = CalloutDownArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.CalloutLeftRightArrow:
                cache[shapeType] = FourAdjustShapeBuilder.BuildFourAdjustGeometry();
                break;
            case Spire.Presentation.ShapeType.CalloutUpDownArrow:
                cache[shapeType] = GeometryBuilderA.BuildGeometryVariantA();
                break;
            case Spire.Presentation.ShapeType.CalloutQuadArrow:
                cache[shapeType] = GeometryPresetOne.CreateGeometryOne();
                break;
            // The bent, U-turn, circular and curved arrow members each call their own factory
            // once, on the first request for their own type.
            case Spire.Presentation.ShapeType.BentArrow:
                cache[shapeType] = BentArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.UTurnArrow:
                cache[shapeType] = PresetGeometryBuilderOne3.BuildPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.CircularArrow:
                cache[shapeType] = CircularArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.LeftCircularArrow:
                cache[shapeType] = LeftCircularArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.LeftRightCircularArrow:
                cache[shapeType] = LeftRightCircularArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedRightArrow:
                cache[shapeType] = CurvedRightArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedLeftArrow:
                cache[shapeType] = ThirdGeometryFactory.CreateThirdGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedUpArrow:
                cache[shapeType] = CurvedUpArrowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedDownArrow:
                cache[shapeType] = ConnectorPresetGeometry.CreateConnectorGeometry();
                break;
            case Spire.Presentation.ShapeType.SwooshArrow:
                cache[shapeType] = PresetShapeFactoryB.CreateSecondShapeGeometry();
                break;
            // The solid and symbol shapes from Cube through SmileyFace each fill a single key. A
            // factory that throws here leaves its key null, so the next request for that type runs
            // the factory again.
            case Spire.Presentation.ShapeType.Cube:
                cache[shapeType] = CubeGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Can:
                cache[shapeType] = CanGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.LightningBolt:
                cache[shapeType] = PresetShapeBuilderD.BuildPresetD();
                break;
            case Spire.Presentation.ShapeType.Heart:
                cache[shapeType] = TwoHandleShapeBuilder.BuildTwoHandleGeometry();
                break;
            case Spire.Presentation.ShapeType.Sun:
                cache[shapeType] = GeometryBuilderB.BuildGeometryVariantB();
                break;
            case Spire.Presentation.ShapeType.Moon:
                cache[shapeType] = PresetGeometryBuilderOne2.BuildPresetGeometryOne();
                break;
            case Spire.Presentation.ShapeType.SmileyFace:
                cache[shapeType] = PresetGeometryBuilderThree2.BuildSmallPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.IrregularSeal1:
                cache[shapeType] = GeometryFactoryOne.CreateOutlineGeometry();
                break;
            case Spire.Presentation.ShapeType.IrregularSeal2:
                cache[shapeType] = PresetGeometryFactory4.CreateGeometryVariant4();
                break;
            // FoldedCorner, Bevel, Frame, HalfFrame, Corner and DiagonalStripe are independent
            // entries. HalfFrame does not reuse the Frame writer.
            case Spire.Presentation.ShapeType.FoldedCorner:
                cache[shapeType] = GeometryFactoryOne2.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.Bevel:
                cache[shapeType] = ShapeGeometryPresetOne.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Frame:
                cache[shapeType] = OneAdjustShapeBuilder.BuildOneAdjustGeometry();
                break;
            case Spire.Presentation.ShapeType.HalfFrame:
                cache[shapeType] = ShapePresetCallout.BuildCalloutGeometry();
                break;
            case Spire.Presentation.ShapeType.Corner:
                cache[shapeType] = PresetGeometryMedium.BuildMediumPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.DiagonalStripe:
                cache[shapeType] = DiagonalStripeGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Chord:
                cache[shapeType] = ChordGeometry.BuildQuadrantGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedArc:
                cache[shapeType] = CurvedArcGeometry.CreateGeometry();
                break;
            // The four single bracket and brace members, together with BracketPair and BracePair,
            // make six entries. Each is filled on its own first request.
            case Spire.Presentation.ShapeType.LeftBracket:
                cache[shapeType] = PresetGeometryBuilderThree3.BuildPresetGeometryThree();
                break;
            case Spire.Presentation.ShapeType.RightBracket:
                cache[shapeType] = GeometryBuilderC.BuildGeometryVariantC();
                break;
            case Spire.Presentation.ShapeType.LeftBrace:
                cache[shapeType] = GeometryPresetFour.CreateGeometryFour();
                break;
            case Spire.Presentation.ShapeType.RightBrace:
                cache[shapeType] = RightBraceGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.BracketPair:
                cache[shapeType] = BracketPairGeometry.CreateGeometry();
                break;
            // BracePair is filled from AlternateZoneRulesCatalog.BuildSecondaryZone. Its result
            // passes through the same GeometryXmlWriter cast at the end as every other case, so a
            // result of any other type would throw InvalidCastException there.
            case Spire.Presentation.ShapeType.BracePair:
                cache[shapeType] = AlternateZoneRulesCatalog.BuildSecondaryZone();
                break;
            // StraightConnector1, plus the bent and curved connectors numbered 2 to 5, make nine
            // cases. Each stores its own writer, and no connector falls through to another.
            case Spire.Presentation.ShapeType.StraightConnector1:
                cache[shapeType] = LineGeometryFactory.CreateLineGeometry();
                break;
            case Spire.Presentation.ShapeType.BentConnector2:
                cache[shapeType] = BentConnector2Geometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.BentConnector3:
                cache[shapeType] = BentConnector3Geometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.BentConnector4:
                cache[shapeType] = GeometryFactorySeven.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.BentConnector5:
                cache[shapeType] = BentConnector5Geometry.BuildThreeAdjustGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedConnector2:
                cache[shapeType] = GeometryFactorySix2.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedConnector3:
                cache[shapeType] = PresetGeometryFactoryThree.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedConnector4:
                cache[shapeType] = CurvedConnector4Geometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.CurvedConnector5:
                cache[shapeType] = TripleAdjustGeometryFactory.CreateTripleAdjustGeometry();
                break;
            // The twelve numbered callouts (Callout1 to Callout3 in plain, WithAccent, WithBorder
            // and WithBorderAndAccent forms) are twelve separate entries. Each case ends with
            // break, so none falls through to another.
            case Spire.Presentation.ShapeType.Callout1:
                cache[shapeType] = Callout1Geometry.BuildFourAdjustGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout2:
                cache[shapeType] = Callout2Geometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout3:
                cache[shapeType] = EightAdjustGeometryFactory.CreateEightAdjustGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout1WithAccent:
                cache[shapeType] = FifthGeometryFactory.CreateFifthGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout2WithAccent:
                cache[shapeType] = Callout2WithAccentGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout3WithAccent:
                cache[shapeType] = AdjustedGeometryFactory.CreateAdjustedGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout1WithBorder:
                cache[shapeType] = Callout1WithBorderGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout2WithBorder:
                cache[shapeType] = PresetGeometryDataThird.CreateThirdGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout3WithBorder:
                cache[shapeType] = Callout3WithBorderGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout1WithBorderAndAccent:
                cache[shapeType] = GeometryFactoryEight.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout2WithBorderAndAccent:
                cache[shapeType] = Callout2WithBorderAndAccentGeometry.BuildSixAdjustGeometry();
                break;
            case Spire.Presentation.ShapeType.Callout3WithBorderAndAccent:
                cache[shapeType] = Callout3WithBorderAndAccentGeometry.CreateGeometry();
                break;
            // The wedge callouts and the two cloud members are cached apart. CalloutCloud and
            // Cloud call different factories, so the two cloud shapes never share an instance.
            case Spire.Presentation.ShapeType.CalloutWedgeRectangle:
                cache[shapeType] = CalloutWedgeRectangleGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeRoundRectangle:
                cache[shapeType] = GeometryPresetFirst.BuildPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeEllipse:
                cache[shapeType] = PresetGeometryA.CreatePresetA();
                break;
            case Spire.Presentation.ShapeType.CalloutCloud:
                // CalloutCloud is filled from ZoneRulesCatalog.BuildPrimaryZone. As with
                // BracePair, its value is only type-checked by the cast when it is read back.
                cache[shapeType] = ZoneRulesCatalog.BuildPrimaryZone();
                break;
            case Spire.Presentation.ShapeType.Cloud:
                cache[shapeType] = DualPathGeometryFactory.CreateDualPathGeometry();
                break;
            // The ribbon, scroll and wave members each fill only their own key. Ribbon and
            // Ribbon2, like EllipseRibbon and EllipseRibbon2, are distinct entries with distinct
            // factories.
            case Spire.Presentation.ShapeType.Ribbon:
                cache[shapeType] = GeometryVariantA.BuildGeometryVariantA();
                break;
            case Spire.Presentation.ShapeType.Ribbon2:
                cache[shapeType] = PresetShapeBuilderB.BuildPresetB();
                break;
            case Spire.Presentation.ShapeType.EllipseRibbon:
                cache[shapeType] = ShapePresetDataA.BuildPresetA();
                break;
            case Spire.Presentation.ShapeType.EllipseRibbon2:
                cache[shapeType] = PresetGeometryFactoryOne.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.LeftRightRibbon:
                cache[shapeType] = TripleAdjustPresetBuilder.BuildTripleAdjustPreset();
                break;
            case Spire.Presentation.ShapeType.VerticalScroll:
                cache[shapeType] = VerticalScrollGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.HorizontalScroll:
                cache[shapeType] = PresetGeometryDataSecond.CreateSecondGeometry();
                break;
            case Spire.Presentation.ShapeType.Wave:
                cache[shapeType] = PresetShapeFactoryA.CreateFirstShapeGeometry();
                break;
            case Spire.Presentation.ShapeType.DoubleWave:
                cache[shapeType] = ShapePresetDataB.BuildPresetB();
                break;
            // Plus is a separate entry from PlusMath further down. The two keys never hold the
            // same writer.
            case Spire.Presentation.ShapeType.Plus:
                cache[shapeType] = GeometryPresetTwo.CreateGeometryTwo();
                break;
            // The flowchart members, from ProcessFlow to OffPageConnectorFlow, each have one case.
            // A request for one flowchart shape builds only that shape's writer.
            case Spire.Presentation.ShapeType.ProcessFlow:
                cache[shapeType] = ChevronPresetGeometry.CreateChevronGeometry();
                break;
            case Spire.Presentation.ShapeType.DecisionFlow:
                cache[shapeType] = CompactShapeFactory.CreateCompactGeometry();
                break;
            case Spire.Presentation.ShapeType.InputOutputFlow:
                cache[shapeType] = PresetGeometryFactory6.CreateGeometryVariant6();
                break;
            case Spire.Presentation.ShapeType.PredefinedProcessFlow:
                cache[shapeType] = ThreePathShapeBuilder.BuildThreePathGeometry();
                break;
            case Spire.Presentation.ShapeType.InternalStorageFlow:
                cache[shapeType] = GeometryFactoryFive2.CreateSimpleGeometry();
                break;
            case Spire.Presentation.ShapeType.DocumentFlow:
                cache[shapeType] = DocumentFlowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.MultiDocumentFlow:
                cache[shapeType] = GeometryFactoryFour.CreateDetailedGeometry();
                break;
            case Spire.Presentation.ShapeType.TerminatorFlow:
                cache[shapeType] = PresetGeometryBasic.BuildBasicPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.PreparationFlow:
                cache[shapeType] = PresetGeometryBuilderFour.Build();
                break;
            case Spire.Presentation.ShapeType.ManualInputFlow:
                cache[shapeType] = BasicShapeGeometryFactory.CreateBasicShapeGeometry();
                break;
            case Spire.Presentation.ShapeType.ManualOperationFlow:
                cache[shapeType] = SecondGeometryFactory.CreateSecondGeometry();
                break;
            case Spire.Presentation.ShapeType.ConnectorFlow:
                cache[shapeType] = PresetGeometryComplex.BuildComplexPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.PunchedCardFlow:
                cache[shapeType] = PresetGeometrySimple.BuildSimplePresetGeometry();
                break;
            case Spire.Presentation.ShapeType.PunchedTapeFlow:
                cache[shapeType] = PunchedTapeFlowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.SummingJunctionFlow:
                cache[shapeType] = GeometryFactoryTwo.CreateAlternateGeometry();
                break;
            case Spire.Presentation.ShapeType.OrFlow:
                cache[shapeType] = SimpleShapeFactory.CreateSimpleGeometry();
                break;
            case Spire.Presentation.ShapeType.CollateFlow:
                cache[shapeType] = GeometryFactoryFour2.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.SortFlow:
                cache[shapeType] = PresetGeometryBuilderFour2.BuildPresetGeometryFour();
                break;
            case Spire.Presentation.ShapeType.ExtractFlow:
                cache[shapeType] = ExtractFlowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.MergeFlow:
                cache[shapeType] = PresetGeometryBuilderFive.Build();
                break;
            case Spire.Presentation.ShapeType.OfflineStorageFlow:
                cache[shapeType] = ThreePathAltShapeBuilder.BuildThreePathAltGeometry();
                break;
            case Spire.Presentation.ShapeType.OnlineStorageFlow:
                cache[shapeType] = GeometryFactoryThree2.CreateCompactGeometry();
                break;
            case Spire.Presentation.ShapeType.MagneticTapeFlow:
                cache[shapeType] = MagneticTapeFlowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.MagneticDiskFlow:
                cache[shapeType] = MagneticDiskFlowGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.MagneticDrumFlow:
                cache[shapeType] = GeometryFactoryTwo2.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.DisplayFlow:
                cache[shapeType] = SmallShapeFactory.CreateSmallGeometry();
                break;
            case Spire.Presentation.ShapeType.DelayFlow:
                cache[shapeType] = GeometryFactoryThree.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.AlternateProcessFlow:
                cache[shapeType] = GeometryFactorySix.CreateBorderedGeometry();
                break;
            case Spire.Presentation.ShapeType.OffPageConnectorFlow:
                cache[shapeType] = PresetGeometryFactory5.CreateGeometryVariant5();
                break;
            // The action-button members, from BlankButton to MovieButton, each fill their own key.
            // BackOrPreviousButton and ForwardOrNextButton call different factories, so they never
            // share a writer.
            case Spire.Presentation.ShapeType.BlankButton:
                cache[shapeType] = MinimalGeometryPresetBuilder.BuildMinimalPreset();
                break;
            case Spire.Presentation.ShapeType.HomeButton:
                cache[shapeType] = SmallGeometryPresetBuilder.BuildSmallPreset();
                break;
            case Spire.Presentation.ShapeType.HelpButton:
                cache[shapeType] = HelpButtonGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.InformationButton:
                cache[shapeType] = LargeGeometryFactory2.CreateLargeGeometry();
                break;
            case Spire.Presentation.ShapeType.ForwardOrNextButton:
                cache[shapeType] = CompactGeometryFactory.CreateCompactGeometry();
                break;
            case Spire.Presentation.ShapeType.BackOrPreviousButton:
                cache[shapeType] = BackOrPreviousButtonGeometry.BuildEmptyAdjustGeometry();
                break;
            case Spire.Presentation.ShapeType.EndButton:
                cache[shapeType] = EndButtonGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.BeginningButton:
                cache[shapeType] = MediumGeometryFactory.CreateMediumGeometry();
                break;
            case Spire.Presentation.ShapeType.ReturnButton:
                cache[shapeType] = ShapeGeometryPresetTwo.CreateAlternateGeometry();
                break;
            case Spire.Presentation.ShapeType.DocumentButton:
                cache[shapeType] = DocumentButtonGeometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.SoundButton:
                cache[shapeType] = QuadPathGeometryFactory.CreateQuadPathGeometry();
                break;
            case Spire.Presentation.ShapeType.MovieButton:
                // MovieButton is filled from LayoutFactory.BuildDefaultLayout. The result is
                // stored like any other and returned through the final cast.
                cache[shapeType] = LayoutFactory.BuildDefaultLayout();
                break;
            // Gear6 and Gear9 are separate entries. Funnel fills its own key through
            // GuideHeavyShapeBuilder.BuildGuideOnlyGeometry.
            case Spire.Presentation.ShapeType.Gear6:
                cache[shapeType] = SecondPresetGeometryFactory.CreateSecondPresetGeometry();
                break;
            case Spire.Presentation.ShapeType.Gear9:
                cache[shapeType] = Gear9Geometry.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.Funnel:
                cache[shapeType] = GuideHeavyShapeBuilder.BuildGuideOnlyGeometry();
                break;
            // The math operator members, from PlusMath to NotEqualMath, each hold their own
            // writer. EqualMath and NotEqualMath are not linked.
            case Spire.Presentation.ShapeType.PlusMath:
                cache[shapeType] = ShapePresetWedge.BuildWedgeGeometry();
                break;
            case Spire.Presentation.ShapeType.MinusMath:
                cache[shapeType] = GeometryPresetThree.CreateGeometryThree();
                break;
            case Spire.Presentation.ShapeType.MultiplyMath:
                cache[shapeType] = PresetGeometryBuilderTwo.BuildPresetGeometryTwo();
                break;
            case Spire.Presentation.ShapeType.DivideMath:
                cache[shapeType] = PresetGeometryFactoryA.BuildGeometry();
                break;
            case Spire.Presentation.ShapeType.EqualMath:
                cache[shapeType] = PresetShapeBuilderC.BuildPresetC();
                break;
            case Spire.Presentation.ShapeType.NotEqualMath:
                cache[shapeType] = PresetGeometryDataFirst.CreateFirstGeometry();
                break;
            // CornerTabs, SquareTabs and PlaqueTabs are three separate entries. PlaqueTabs is
            // unrelated to the Plaque key above.
            case Spire.Presentation.ShapeType.CornerTabs:
                cache[shapeType] = PresetGeometryFactoryFour.CreateGeometry();
                break;
            case Spire.Presentation.ShapeType.SquareTabs:
                cache[shapeType] = ArrowGeometryFactory.CreateArrowGeometry();
                break;
            case Spire.Presentation.ShapeType.PlaqueTabs:
                cache[shapeType] = PlaqueTabsGeometry.CreateGeometry();
                break;
            // The chart members X, Star and Plus are the last cases.
            case Spire.Presentation.ShapeType.ChartX:
                cache[shapeType] = FourthGeometryFactory.CreateFourthGeometry();
                break;
            case Spire.Presentation.ShapeType.ChartStar:
                cache[shapeType] = SimplePathGeometryFactory.CreateSimplePathGeometry();
                break;
            // No default branch follows this case. A shapeType with no case leaves its entry as it
            // was, and the read below returns null, because nothing else ever writes to that key.
            case Spire.Presentation.ShapeType.ChartPlus:
                cache[shapeType] = ChartPlusGeometry.CreateGeometry();
                break;
        }
        // The entry is read back here instead of returning each factory result directly, so one
        // return serves every branch. For None, the read finds the reference copied from
        // Rectangle. For Custom, or a type without a case, it finds null. For any other case, it
        // finds the writer the factory just stored.
        return (GeometryXmlWriter)cache[shapeType];
    }
}
