/// <summary>
/// Builds the AnimationEffectTables value for a Spire.Presentation.ShapeType on first request and
/// keeps it in a static Hashtable, so later requests for the same shape type get the same object
/// back. The static constructor seeds that table with every defined ShapeType mapped to null.
/// GetGeometry returns a non-null entry at once; otherwise it runs a switch that calls the builder
/// for that shape type, stores the result under the key and returns what the table then holds. None
/// and Rectangle share one entry, the Hashtable is the only state, and nothing in this class
/// removes entries from it.
/// </summary>
internal class ShapeGeometryFactory2
{
    /// <summary>
    /// Maps boxed ShapeType keys to either null, meaning not yet built, or the
    /// AnimationEffectTables built for that key. The Hashtable is non-generic, so values come back
    /// as object and GetGeometry casts them; a stored value of any other type would make that cast
    /// throw.
    /// </summary>
    private static System.Collections.Hashtable geometryCache;

    /// <summary>
    /// The runtime runs a static constructor once, before any static member of the type is used, so
    /// the table is fully seeded before the first GetGeometry call reads it.
    /// </summary>
    static ShapeGeometryFactory2() {
        // Reading a key that a Hashtable does not hold returns null instead of throwing, so a
        // lookup with a value that is not a defined ShapeType member still reaches the switch
        // rather than failing here.
        geometryCache = new System.Collections.Hashtable();
        // Enum.GetValues yields each defined member as a boxed ShapeType, and boxed enums compare
        // by type and numeric value, so these keys match the boxed shapeType argument that
        // GetGeometry later uses as an index.
        foreach (Spire.Presentation.ShapeType r in System.Enum.GetValues(typeof(Spire.Presentation.ShapeType)))
        {
            // Add throws ArgumentException on a repeated key, so seeding needs every value
            // GetValues returns to be distinct; a throw here would fail type initialization and
            // make every later call throw TypeInitializationException. A null seed reads the same
            // as an absent key, which is why GetGeometry treats both as not built.
            geometryCache.Add(r, null);
        }
    }

    /// <summary>
    /// Returns the cached table for shapeType, building it on the first call. A value with no case
    /// below, such as an integer cast to ShapeType that names no member, leaves the switch with
    /// nothing stored and yields null. While an entry stays null, because its builder returned null
    /// or threw, each call runs that builder again.
    /// </summary>
    internal static AnimationEffectTables GetGeometry(Spire.Presentation.ShapeType shapeType) {
        // A seeded key and an unknown key both index to null here, and casting null to a reference
        // type succeeds, so the only failure this line can raise is an InvalidCastException from a
        // stored value of another type.
        AnimationEffectTables cached = (AnimationEffectTables)geometryCache[shapeType];
        // Example: the first GetGeometry(Heart) finds null and goes on to the switch; the second
        // finds the object stored from HeartGeometry.znj and returns it here without calling any
        // builder.
        if (cached != null) {
            return cached;
        }
        // Reached only on a miss. Each case assigns through the indexer, which replaces the seeded
        // null for that key. If a builder throws, nothing is assigned, the entry stays null and
        // the exception reaches the caller, so the next call for that key tries the builder again.
        switch (shapeType) {
        // None has no body of its own and falls into the Rectangle label, so both keys run the
        // same steps.
        case Spire.Presentation.ShapeType.None:
        case Spire.Presentation.ShapeType.Rectangle:
            // kjt runs once for the pair; the result goes under Rectangle first so the next line
            // can read it back instead of building a second time.
            geometryCache[Spire.Presentation.ShapeType.Rectangle] = RectangleGeometry.kjt();
            // Copies the reference, so None and Rectangle then hold the same object. Example:
            // GetGeometry(None) on a fresh table misses, builds through kjt, fills both keys and
            // returns the None entry; a later GetGeometry(Rectangle) hits the cache and returns
            // that same object without building again.
            geometryCache[Spire.Presentation.ShapeType.None] = geometryCache[Spire.Presentation.ShapeType.Rectangle];
            // After the break, the shared return reads the requested key, which for None is the
            // entry copied just above.
            break;
        case Spire.Presentation.ShapeType.Line:
            // From here on, every case stores under shapeType alone and calls a builder expression
            // used by no other case, so no other pair of keys shares an entry the way None and
            // Rectangle do.
            geometryCache[shapeType] = LineGeometry.CreateFlyTiming();
            break;
        case Spire.Presentation.ShapeType.LineInverse:
            geometryCache[shapeType] = LineInverseGeometry.rjf();
            break;
        // Many builder class names do not match the shape they serve (Triangle uses
        // SimpleEntrancePreset), so the pairing is fixed only by this switch; changing which
        // builder a shape uses means editing its case here.
        case Spire.Presentation.ShapeType.Triangle:
            geometryCache[shapeType] = SimpleEntrancePreset.CreateSimpleEntrance();
            break;
        case Spire.Presentation.ShapeType.RightTriangle:
            geometryCache[shapeType] = AlternateAnimationFactory.CreateAlternateAnimationData();
            break;
        case Spire.Presentation.ShapeType.Diamond:
            geometryCache[shapeType] = GrowEmphasisTemplate.CreateGrowEmphasis();
            break;
        case Spire.Presentation.ShapeType.Parallelogram:
            geometryCache[shapeType] = ParallelogramGeometry.qgb();
            break;
        case Spire.Presentation.ShapeType.Trapezoid:
            geometryCache[shapeType] = TrapezoidGeometry.znc();
            break;
        case Spire.Presentation.ShapeType.NonIsoscelesTrapezoid:
            geometryCache[shapeType] = PresetGeometryFactoryC.CreateGeometryVariantC();
            break;
        case Spire.Presentation.ShapeType.Pentagon:
            geometryCache[shapeType] = WipeEntranceTemplate.CreateWipeEntrance();
            break;
        case Spire.Presentation.ShapeType.Hexagon:
            geometryCache[shapeType] = PresetDefinitions24.BuildDefinitionWith24Guides();
            break;
        case Spire.Presentation.ShapeType.Heptagon:
            geometryCache[shapeType] = PresetSetFour.BuildFourthPreset();
            break;
        case Spire.Presentation.ShapeType.Octagon:
            geometryCache[shapeType] = OctagonGeometry.okg();
            break;
        case Spire.Presentation.ShapeType.Decagon:
            geometryCache[shapeType] = DecagonGeometry.bce();
            break;
        case Spire.Presentation.ShapeType.Dodecagon:
            geometryCache[shapeType] = PresetGeometryFactoryD.CreateGeometryVariantD();
            break;
        case Spire.Presentation.ShapeType.FourPointedStar:
            geometryCache[shapeType] = SimpleEntryPreset.CreateSimpleEntry();
            break;
        // Example: GetGeometry(FivePointedStar) on a fresh table reads null, matches this label,
        // stores the result of FivePointedStarGeometry.cpj under FivePointedStar and returns it;
        // the other star keys stay null until each is requested.
        case Spire.Presentation.ShapeType.FivePointedStar:
            geometryCache[shapeType] = FivePointedStarGeometry.cpj();
            break;
        case Spire.Presentation.ShapeType.SixPointedStar:
            geometryCache[shapeType] = ShortSequencePresetFactory.BuildShortSequence();
            break;
        case Spire.Presentation.ShapeType.SevenPointedStar:
            geometryCache[shapeType] = ComplexEntrancePreset.CreateComplexEntrance();
            break;
        case Spire.Presentation.ShapeType.EightPointedStar:
            geometryCache[shapeType] = WipeEffects.CreateWipeSequence();
            break;
        case Spire.Presentation.ShapeType.TenPointedStar:
            geometryCache[shapeType] = EffectPresetOne2.CreateSequence();
            break;
        case Spire.Presentation.ShapeType.TwelvePointedStar:
            geometryCache[shapeType] = DefaultAnimationFactory.CreateDefaultAnimationData();
            break;
        case Spire.Presentation.ShapeType.SixteenPointedStar:
            geometryCache[shapeType] = SixteenPointedStarGeometry.gwv();
            break;
        case Spire.Presentation.ShapeType.TwentyFourPointedStar:
            geometryCache[shapeType] = TwentyFourPointedStarGeometry.bbw();
            break;
        case Spire.Presentation.ShapeType.ThirtyTwoPointedStar:
            geometryCache[shapeType] = ThirtyTwoPointedStarGeometry.sxw();
            break;
        // Building is per key, so requesting one of these eight rounded or snipped rectangle
        // variants never fills the others; each keeps its seeded null until its own first request.
        case Spire.Presentation.ShapeType.RoundCornerRectangle:
            geometryCache[shapeType] = SplitEffects.CreateSplitSequence();
            break;
        case Spire.Presentation.ShapeType.OneRoundCornerRectangle:
            geometryCache[shapeType] = OneRoundCornerRectangleGeometry.qfz();
            break;
        case Spire.Presentation.ShapeType.TwoSamesideRoundCornerRectangle:
            geometryCache[shapeType] = TwoSamesideRoundCornerRectangleGeometry.CreateWipeTiming();
            break;
        case Spire.Presentation.ShapeType.TwoDiagonalRoundCornerRectangle:
            geometryCache[shapeType] = EffectPresetTwo3.CreateSequence();
            break;
        case Spire.Presentation.ShapeType.OneSnipOneRoundCornerRectangle:
            geometryCache[shapeType] = PairedSequencePresetFactory.BuildPairedSequence();
            break;
        case Spire.Presentation.ShapeType.OneSnipCornerRectangle:
            geometryCache[shapeType] = FlyInEffects.CreateFlyInSequence();
            break;
        case Spire.Presentation.ShapeType.TwoSamesideSnipCornerRectangle:
            geometryCache[shapeType] = PresetFactory.CreatePreset();
            break;
        case Spire.Presentation.ShapeType.TwoDiagonalSnipCornerRectangle:
            geometryCache[shapeType] = WipeEffectPresets.CreateWipeTimeline();
            break;
        case Spire.Presentation.ShapeType.Plaque:
            geometryCache[shapeType] = PresetGeometryFactoryB.CreateGeometryVariantB();
            break;
        case Spire.Presentation.ShapeType.Ellipse:
            geometryCache[shapeType] = EllipseGeometry.CreateSpinTiming();
            break;
        case Spire.Presentation.ShapeType.Teardrop:
            geometryCache[shapeType] = ShapeDefinitionFactory.CreateDefinition();
            break;
        case Spire.Presentation.ShapeType.HomePlate:
            geometryCache[shapeType] = EffectPresetTwo.zni();
            break;
        case Spire.Presentation.ShapeType.Chevron:
            geometryCache[shapeType] = ChevronGeometry.CreateFadeTiming();
            break;
        case Spire.Presentation.ShapeType.PieWedge:
            geometryCache[shapeType] = FadeExitTemplate.CreateFadeExit();
            break;
        case Spire.Presentation.ShapeType.Pie:
            geometryCache[shapeType] = PieGeometry.qga();
            break;
        case Spire.Presentation.ShapeType.BlockArc:
            geometryCache[shapeType] = DefaultPresetFactory.CreateDefaultPresets();
            break;
        case Spire.Presentation.ShapeType.Donut:
            geometryCache[shapeType] = AlternateSequenceBuilder.CreateAlternateSequence();
            break;
        case Spire.Presentation.ShapeType.NoSmoking:
            geometryCache[shapeType] = NoSmokingGeometry.mxl();
            break;
        // A switch picks its label by value, not by position, so cases can be added or reordered
        // without changing which builder runs for any other key.
        case Spire.Presentation.ShapeType.RightArrow:
            geometryCache[shapeType] = RightArrowGeometry.okf();
            break;
        case Spire.Presentation.ShapeType.LeftArrow:
            geometryCache[shapeType] = FadeEffectPresets.CreateFadeTimeline();
            break;
        case Spire.Presentation.ShapeType.UpArrow:
            geometryCache[shapeType] = UpArrowGeometry.kjs();
            break;
        case Spire.Presentation.ShapeType.DownArrow:
            geometryCache[shapeType] = DownArrowGeometry.tyr();
            break;
        case Spire.Presentation.ShapeType.StripedRightArrow:
            geometryCache[shapeType] = StripedRightArrowGeometry.hxp();
            break;
        case Spire.Presentation.ShapeType.NotchedRightArrow:
            geometryCache[shapeType] = SmallShapeGeometry.BuildGeometry();
            break;
        case Spire.Presentation.ShapeType.BentUpArrow:
            geometryCache[shapeType] = BentUpArrowGeometry.hxw();
            break;
        case Spire.Presentation.ShapeType.LeftRightArrow:
            geometryCache[shapeType] = LeftRightArrowGeometry.dpw();
            break;
        case Spire.Presentation.ShapeType.UpDownArrow:
            geometryCache[shapeType] = PresetGeometryFactory2.CreatePresetGeometry();
            break;
        case Spire.Presentation.ShapeType.LeftUpArrow:
            geometryCache[shapeType] = TertiaryEffectPresets.CreateTertiaryPreset();
            break;
        case Spire.Presentation.ShapeType.LeftRightUpArrow:
            geometryCache[shapeType] = LeftRightUpArrowGeometry.kjy();
            break;
        case Spire.Presentation.ShapeType.QuadArrow:
            geometryCache[shapeType] = PresetGeometryFactoryA.CreateGeometryVariantA();
            break;
        // Adding a case for a new ShapeType member needs no change to the static constructor,
        // since the seeding loop already covers every defined member; a member left without a case
        // gets null from GetGeometry.
        case Spire.Presentation.ShapeType.CalloutLeftArrow:
            geometryCache[shapeType] = SpinEntryPreset.CreateSpinEntry();
            break;
        case Spire.Presentation.ShapeType.CalloutRightArrow:
            geometryCache[shapeType] = LargeShapeGeometry.BuildGeometry();
            break;
        case Spire.Presentation.ShapeType.CalloutUpArrow:
            geometryCache[shapeType] = PresetSetOne.BuildFirstPreset();
            break;
        case Spire.Presentation.ShapeType.CalloutDownArrow:
            geometryCache[shapeType] = CalloutDownArrowGeometry.jac();
            break;
        case Spire.Presentation.ShapeType.CalloutLeftRightArrow:
            geometryCache[shapeType] = CalloutLeftRightArrowGeometry.dpx();
            break;
        case Spire.Presentation.ShapeType.CalloutUpDownArrow:
            geometryCache[shapeType] = PresetFactory2.BuildDefaultPreset();
            break;
        case Spire.Presentation.ShapeType.CalloutQuadArrow:
            geometryCache[shapeType] = LargeAnimationPresetBuilder.CreateLargePreset();
            break;
        // The switch runs only on a miss, so each builder's cost is paid once per key; repeated
        // requests for the same shape type stay on the early return above.
        case Spire.Presentation.ShapeType.BentArrow:
            geometryCache[shapeType] = EffectPresetFactoryThree.BuildPresetThree();
            break;
        case Spire.Presentation.ShapeType.UTurnArrow:
            geometryCache[shapeType] = DefaultEffectPresets.CreateDefaultPreset();
            break;
        case Spire.Presentation.ShapeType.CircularArrow:
            geometryCache[shapeType] = ShapeGeometryFactory3.CreatePresetGeometry();
            break;
        case Spire.Presentation.ShapeType.LeftCircularArrow:
            geometryCache[shapeType] = ShapeGeometryFactory.CreateShapeGeometry();
            break;
        case Spire.Presentation.ShapeType.LeftRightCircularArrow:
            geometryCache[shapeType] = AnimationTemplateFactory.BuildAnimationTemplate();
            break;
        case Spire.Presentation.ShapeType.CurvedRightArrow:
            geometryCache[shapeType] = CurvedRightArrowGeometry.syd();
            break;
        case Spire.Presentation.ShapeType.CurvedLeftArrow:
            geometryCache[shapeType] = CurvedLeftArrowGeometry.dqc();
            break;
        case Spire.Presentation.ShapeType.CurvedUpArrow:
            geometryCache[shapeType] = LargeEffectPreset.BuildLargeEffectPreset();
            break;
        case Spire.Presentation.ShapeType.CurvedDownArrow:
            geometryCache[shapeType] = EffectTemplateBuilder.BuildFirstTemplate();
            break;
        case Spire.Presentation.ShapeType.SwooshArrow:
            geometryCache[shapeType] = AlternatePresetGeometryFactory.BuildAlternateGeometry();
            break;
        case Spire.Presentation.ShapeType.Cube:
            geometryCache[shapeType] = TimelinePresetThree.BuildPresetThree();
            break;
        case Spire.Presentation.ShapeType.Can:
            geometryCache[shapeType] = PresetGeometryC.Create();
            break;
        case Spire.Presentation.ShapeType.LightningBolt:
            geometryCache[shapeType] = PresetDefinitions17.BuildDefinitionWith17Guides();
            break;
        case Spire.Presentation.ShapeType.Heart:
            geometryCache[shapeType] = HeartGeometry.znj();
            break;
        case Spire.Presentation.ShapeType.Sun:
            geometryCache[shapeType] = LongSequencePresetFactory.BuildLongSequence();
            break;
        case Spire.Presentation.ShapeType.Moon:
            geometryCache[shapeType] = ComplexEntryPreset.CreateComplexEntry();
            break;
        case Spire.Presentation.ShapeType.SmileyFace:
            geometryCache[shapeType] = SmileyFaceGeometry.hxq();
            break;
        case Spire.Presentation.ShapeType.IrregularSeal1:
            geometryCache[shapeType] = ShapeGeometryFactoryOne.BuildGeometryVariantOne();
            break;
        case Spire.Presentation.ShapeType.IrregularSeal2:
            geometryCache[shapeType] = IrregularSeal2Geometry.dpy();
            break;
        case Spire.Presentation.ShapeType.FoldedCorner:
            geometryCache[shapeType] = TimelinePresetOne.BuildPresetOne();
            break;
        case Spire.Presentation.ShapeType.Bevel:
            geometryCache[shapeType] = PresetGeometryE.Create();
            break;
        case Spire.Presentation.ShapeType.Frame:
            geometryCache[shapeType] = CompactAnimationPresetBuilder.CreateCompactPreset();
            break;
        case Spire.Presentation.ShapeType.HalfFrame:
            geometryCache[shapeType] = EffectPresetFactoryOne.BuildPresetOne();
            break;
        case Spire.Presentation.ShapeType.Corner:
            geometryCache[shapeType] = PresetGeometryB.Create();
            break;
        case Spire.Presentation.ShapeType.DiagonalStripe:
            geometryCache[shapeType] = WipeTimingBuilder.CreateWipeTiming();
            break;
        case Spire.Presentation.ShapeType.Chord:
            geometryCache[shapeType] = MotionPresetFactory.CreateMotionPreset();
            break;
        case Spire.Presentation.ShapeType.CurvedArc:
            geometryCache[shapeType] = AnimationDataFactory.BuildAnimationData();
            break;
        case Spire.Presentation.ShapeType.LeftBracket:
            geometryCache[shapeType] = EntranceEffectFactory.CreateEntranceEffect();
            break;
        case Spire.Presentation.ShapeType.RightBracket:
            geometryCache[shapeType] = RightBracketGeometry.cpl();
            break;
        case Spire.Presentation.ShapeType.LeftBrace:
            geometryCache[shapeType] = EffectPresetLibraryC.CreateEffectPresetC();
            break;
        case Spire.Presentation.ShapeType.RightBrace:
            geometryCache[shapeType] = BlindsEffects.CreateBlindsSequence();
            break;
        case Spire.Presentation.ShapeType.BracketPair:
            geometryCache[shapeType] = BracketPairGeometry.dqe();
            break;
        case Spire.Presentation.ShapeType.BracePair:
            geometryCache[shapeType] = PulseTimingBuilder.CreatePulseTiming();
            break;
        case Spire.Presentation.ShapeType.StraightConnector1:
            geometryCache[shapeType] = StraightConnector1Geometry.rje();
            break;
        case Spire.Presentation.ShapeType.BentConnector2:
            geometryCache[shapeType] = EffectPresetFour.znl();
            break;
        case Spire.Presentation.ShapeType.BentConnector3:
            geometryCache[shapeType] = ZoomEffectFactory.CreateZoomEffect();
            break;
        case Spire.Presentation.ShapeType.BentConnector4:
            geometryCache[shapeType] = AnimationFactory2.Create();
            break;
        case Spire.Presentation.ShapeType.BentConnector5:
            geometryCache[shapeType] = BentConnector5Geometry.tyt();
            break;
        case Spire.Presentation.ShapeType.CurvedConnector2:
            geometryCache[shapeType] = SampleDataFactory.BuildSampleData();
            break;
        case Spire.Presentation.ShapeType.CurvedConnector3:
            geometryCache[shapeType] = RiseExitTemplate.CreateRiseExit();
            break;
        case Spire.Presentation.ShapeType.CurvedConnector4:
            geometryCache[shapeType] = SmallEffectPreset.BuildSmallEffectPreset();
            break;
        case Spire.Presentation.ShapeType.CurvedConnector5:
            geometryCache[shapeType] = CurvedConnector5Geometry.uuu();
            break;
        // The table hands out the stored reference rather than a new object, so a caller that
        // changes the returned value changes what every later caller for that key receives.
        case Spire.Presentation.ShapeType.Callout1:
            geometryCache[shapeType] = PresetGeometryD.Create();
            break;
        case Spire.Presentation.ShapeType.Callout2:
            geometryCache[shapeType] = PrimaryTimelineFactory.CreatePrimaryTimeline();
            break;
        case Spire.Presentation.ShapeType.Callout3:
            geometryCache[shapeType] = SecondTemplateBuilder.BuildSecondTemplate();
            break;
        case Spire.Presentation.ShapeType.Callout1WithAccent:
            geometryCache[shapeType] = FourAdjustPreset.BuildFourAdjustPreset();
            break;
        case Spire.Presentation.ShapeType.Callout2WithAccent:
            geometryCache[shapeType] = ShapeAdjustPresetFactory.CreateShapeAdjustPreset();
            break;
        case Spire.Presentation.ShapeType.Callout3WithAccent:
            geometryCache[shapeType] = SecondaryTimelineFactory.CreateSecondaryTimeline();
            break;
        case Spire.Presentation.ShapeType.Callout1WithBorder:
            geometryCache[shapeType] = ShapeDataFactory.BuildShapeData();
            break;
        case Spire.Presentation.ShapeType.Callout2WithBorder:
            geometryCache[shapeType] = Callout2WithBorderGeometry.jah();
            break;
        case Spire.Presentation.ShapeType.Callout3WithBorder:
            geometryCache[shapeType] = EightAdjustPreset.BuildEightAdjustPreset();
            break;
        case Spire.Presentation.ShapeType.Callout1WithBorderAndAccent:
            geometryCache[shapeType] = Callout1WithBorderAndAccentGeometry.kkb();
            break;
        case Spire.Presentation.ShapeType.Callout2WithBorderAndAccent:
            geometryCache[shapeType] = Callout2WithBorderAndAccentGeometry.rjh();
            break;
        case Spire.Presentation.ShapeType.Callout3WithBorderAndAccent:
            geometryCache[shapeType] = PresetGeometryCatalogFour.BuildFourthGeometry();
            break;
        case Spire.Presentation.ShapeType.CalloutWedgeRectangle:
            geometryCache[shapeType] = ZoomEffectPresets.CreateZoomTimeline();
            break;
        case Spire.Presentation.ShapeType.CalloutWedgeRoundRectangle:
            geometryCache[shapeType] = PresetGeometryFactory.BuildGeometry();
            break;
        case Spire.Presentation.ShapeType.CalloutWedgeEllipse:
            geometryCache[shapeType] = EffectPresetLibraryA.CreateEffectPresetA();
            break;
        case Spire.Presentation.ShapeType.CalloutCloud:
            geometryCache[shapeType] = TimelinePresetFour.BuildPresetFour();
            break;
        case Spire.Presentation.ShapeType.Cloud:
            geometryCache[shapeType] = EffectPresetFactory2.CreateEffectPreset();
            break;
        case Spire.Presentation.ShapeType.Ribbon:
            geometryCache[shapeType] = FadeEntranceTemplate.CreateFadeEntrance();
            break;
        case Spire.Presentation.ShapeType.Ribbon2:
            geometryCache[shapeType] = EffectPresetThree2.CreateSequence();
            break;
        case Spire.Presentation.ShapeType.EllipseRibbon:
            geometryCache[shapeType] = AnimationSequenceBuilder.CreateMainSequence();
            break;
        case Spire.Presentation.ShapeType.EllipseRibbon2:
            geometryCache[shapeType] = ShapeGeometryFactoryThree.BuildGeometryVariantThree();
            break;
        case Spire.Presentation.ShapeType.LeftRightRibbon:
            geometryCache[shapeType] = LeftRightRibbonGeometry.CreateZoomTiming();
            break;
        case Spire.Presentation.ShapeType.VerticalScroll:
            geometryCache[shapeType] = VerticalScrollGeometry.cph();
            break;
        case Spire.Presentation.ShapeType.HorizontalScroll:
            geometryCache[shapeType] = HorizontalScrollGeometry.tyn();
            break;
        case Spire.Presentation.ShapeType.Wave:
            geometryCache[shapeType] = EffectPresetLibraryB.CreateEffectPresetB();
            break;
        case Spire.Presentation.ShapeType.DoubleWave:
            geometryCache[shapeType] = EffectPresetThree3.znk();
            break;
        case Spire.Presentation.ShapeType.Plus:
            geometryCache[shapeType] = EffectPresetOne3.CreatePresetOne();
            break;
        case Spire.Presentation.ShapeType.ProcessFlow:
            geometryCache[shapeType] = ProcessFlowGeometry.lpt();
            break;
        case Spire.Presentation.ShapeType.DecisionFlow:
            geometryCache[shapeType] = DecisionFlowGeometry.rjg();
            break;
        case Spire.Presentation.ShapeType.InputOutputFlow:
            geometryCache[shapeType] = InputOutputFlowGeometry.cpq();
            break;
        case Spire.Presentation.ShapeType.PredefinedProcessFlow:
            geometryCache[shapeType] = BlankEffectPreset.CreateBlankEffect();
            break;
        case Spire.Presentation.ShapeType.InternalStorageFlow:
            geometryCache[shapeType] = InternalStorageFlowGeometry.typ();
            break;
        case Spire.Presentation.ShapeType.DocumentFlow:
            geometryCache[shapeType] = EffectPresetThree.CreatePresetThree();
            break;
        case Spire.Presentation.ShapeType.MultiDocumentFlow:
            geometryCache[shapeType] = PresetGeometryCatalogTwo.BuildSecondGeometry();
            break;
        case Spire.Presentation.ShapeType.TerminatorFlow:
            geometryCache[shapeType] = ExitEffectPreset2.CreateExitEffect();
            break;
        case Spire.Presentation.ShapeType.PreparationFlow:
            geometryCache[shapeType] = WipeEffectFactory.CreateWipeEffect();
            break;
        case Spire.Presentation.ShapeType.ManualInputFlow:
            geometryCache[shapeType] = EffectPresetFactoryTwo.BuildPresetTwo();
            break;
        case Spire.Presentation.ShapeType.ManualOperationFlow:
            geometryCache[shapeType] = PresetDefinitions7.BuildDefinitionWith7Guides();
            break;
        case Spire.Presentation.ShapeType.ConnectorFlow:
            geometryCache[shapeType] = ConnectorFlowGeometry.dqa();
            break;
        case Spire.Presentation.ShapeType.PunchedCardFlow:
            geometryCache[shapeType] = PunchedCardFlowGeometry.okk();
            break;
        case Spire.Presentation.ShapeType.PunchedTapeFlow:
            geometryCache[shapeType] = PunchedTapeFlowGeometry.okj();
            break;
        case Spire.Presentation.ShapeType.SummingJunctionFlow:
            geometryCache[shapeType] = ShapeGeometryFactoryTwo.BuildGeometryVariantTwo();
            break;
        case Spire.Presentation.ShapeType.OrFlow:
            geometryCache[shapeType] = PresetDefinitions11.BuildDefinitionWith11Guides();
            break;
        case Spire.Presentation.ShapeType.CollateFlow:
            geometryCache[shapeType] = CollateFlowGeometry.bcd();
            break;
        case Spire.Presentation.ShapeType.SortFlow:
            geometryCache[shapeType] = SortFlowGeometry.dpz();
            break;
        case Spire.Presentation.ShapeType.ExtractFlow:
            geometryCache[shapeType] = FadeTimingBuilder.CreateFadeTiming();
            break;
        case Spire.Presentation.ShapeType.MergeFlow:
            geometryCache[shapeType] = FlyEffectFactory.CreateFlyEffect();
            break;
        case Spire.Presentation.ShapeType.OfflineStorageFlow:
            geometryCache[shapeType] = PresetGeometryCatalogOne.BuildFirstGeometry();
            break;
        case Spire.Presentation.ShapeType.OnlineStorageFlow:
            geometryCache[shapeType] = OnlineStorageFlowGeometry.cpp();
            break;
        case Spire.Presentation.ShapeType.MagneticTapeFlow:
            geometryCache[shapeType] = SpinEmphasisTemplate.CreateSpinEmphasis();
            break;
        case Spire.Presentation.ShapeType.MagneticDiskFlow:
            geometryCache[shapeType] = PresetDefinitions5.BuildDefinitionWith5Guides();
            break;
        case Spire.Presentation.ShapeType.MagneticDrumFlow:
            geometryCache[shapeType] = TimelinePresetTwo.BuildPresetTwo();
            break;
        case Spire.Presentation.ShapeType.DisplayFlow:
            geometryCache[shapeType] = EffectPresetFour2.CreatePresetFour();
            break;
        case Spire.Presentation.ShapeType.DelayFlow:
            geometryCache[shapeType] = EffectPresetFive.CreatePresetFive();
            break;
        case Spire.Presentation.ShapeType.AlternateProcessFlow:
            geometryCache[shapeType] = PresetDefinitions9.BuildDefinitionWith9Guides();
            break;
        case Spire.Presentation.ShapeType.OffPageConnectorFlow:
            geometryCache[shapeType] = PresetGeometryA.Create();
            break;
        case Spire.Presentation.ShapeType.BlankButton:
            geometryCache[shapeType] = PresetGeometryCatalogThree.BuildThirdGeometry();
            break;
        case Spire.Presentation.ShapeType.HomeButton:
            geometryCache[shapeType] = EffectPresetFactory.CreateEffectPreset();
            break;
        case Spire.Presentation.ShapeType.HelpButton:
            geometryCache[shapeType] = SpinEffectFactory.CreateSpinEffect();
            break;
        case Spire.Presentation.ShapeType.InformationButton:
            geometryCache[shapeType] = AnimationSetFactory.CreateAnimationSet();
            break;
        case Spire.Presentation.ShapeType.ForwardOrNextButton:
            geometryCache[shapeType] = CompactAnimationSetFactory.CreateCompactAnimationSet();
            break;
        case Spire.Presentation.ShapeType.BackOrPreviousButton:
            geometryCache[shapeType] = AnimationFactory.BuildAnimationSequence();
            break;
        case Spire.Presentation.ShapeType.EndButton:
            geometryCache[shapeType] = AlternatePresetFactory.CreateAlternatePresets();
            break;
        case Spire.Presentation.ShapeType.BeginningButton:
            geometryCache[shapeType] = BeginningButtonGeometry.uva();
            break;
        case Spire.Presentation.ShapeType.ReturnButton:
            geometryCache[shapeType] = ExitTimingBuilder.CreateExitTiming();
            break;
        case Spire.Presentation.ShapeType.DocumentButton:
            geometryCache[shapeType] = DocumentButtonGeometry.qge();
            break;
        case Spire.Presentation.ShapeType.SoundButton:
            geometryCache[shapeType] = SoundButtonGeometry.jai();
            break;
        case Spire.Presentation.ShapeType.MovieButton:
            geometryCache[shapeType] = MovieButtonGeometry.BuildPreset();
            break;
        case Spire.Presentation.ShapeType.Gear6:
            geometryCache[shapeType] = TimelineBuilder.CreateTimeline();
            break;
        case Spire.Presentation.ShapeType.Gear9:
            geometryCache[shapeType] = TimelineBuilder2.BuildTimeline();
            break;
        case Spire.Presentation.ShapeType.Funnel:
            geometryCache[shapeType] = ExitEffectPreset.CreateExitPreset();
            break;
        case Spire.Presentation.ShapeType.PlusMath:
            geometryCache[shapeType] = PresetSetThree.BuildThirdPreset();
            break;
        case Spire.Presentation.ShapeType.MinusMath:
            geometryCache[shapeType] = MinusMathGeometry.tyk();
            break;
        case Spire.Presentation.ShapeType.MultiplyMath:
            geometryCache[shapeType] = MultiplyMathGeometry.kjx();
            break;
        case Spire.Presentation.ShapeType.DivideMath:
            geometryCache[shapeType] = EffectPresetOne.znh();
            break;
        case Spire.Presentation.ShapeType.EqualMath:
            geometryCache[shapeType] = EffectPresetTwo2.CreatePresetTwo();
            break;
        case Spire.Presentation.ShapeType.NotEqualMath:
            geometryCache[shapeType] = ExtraLargeAnimationPresetBuilder.CreateExtraLargePreset();
            break;
        case Spire.Presentation.ShapeType.CornerTabs:
            geometryCache[shapeType] = CornerTabsGeometry.okr();
            break;
        case Spire.Presentation.ShapeType.SquareTabs:
            geometryCache[shapeType] = PresetSetTwo.BuildSecondPreset();
            break;
        case Spire.Presentation.ShapeType.PlaqueTabs:
            geometryCache[shapeType] = SecondaryEffectPresets.CreateSecondaryPreset();
            break;
        // The chart shapes close the switch; any ShapeType member with no case above, and any
        // undefined value, leaves the switch with no assignment.
        case Spire.Presentation.ShapeType.ChartX:
            geometryCache[shapeType] = ShapeGeometryFactoryFour.BuildGeometryVariantFour();
            break;
        case Spire.Presentation.ShapeType.ChartPlus:
            geometryCache[shapeType] = ChartPlusGeometry.fpg();
            break;
        case Spire.Presentation.ShapeType.ChartStar:
            geometryCache[shapeType] = ChartStarGeometry.cps();
            break;
        }
        // Reads the entry back instead of returning a local, so one return serves every path: the
        // freshly stored builder result, the shared Rectangle object for None, or null when no
        // case matched.
        return (AnimationEffectTables)geometryCache[shapeType];
    }
}
