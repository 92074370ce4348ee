/*
 * Fills static lookup tables that turn animation effect types and subtypes into integer codes,
 * some of them paired with extra data. InitializeEffectTables does its work only while
 * EntranceEffects is empty, and in that one pass it also fills EmphasisEffects, MotionPathEffects,
 * MediaEffects and EffectSubtypes. Entrance and emphasis entries hold either a bare integer or an
 * object array whose element 0 is the integer code and whose later elements are sbyte values.
 * Motion path entries hold a two-element array of a code and a second value, and media and subtype
 * entries hold bare integers. Readers must call this method first and handle each value shape.
 */
using Spire.Presentation.Collections;
using Drawing = Spire.Presentation.Drawing;

internal partial class AnimationEffectCatalog
{
    /// <summary>
    /// Adds every entry in a fixed order inside a single guarded block. A second call does nothing
    /// because EntranceEffects is no longer empty. If EntranceEffects were emptied while the other
    /// tables still held entries, the next call would add all of their entries again as well.
    /// </summary>
    public static void InitializeEffectTables()
    {
        // Passed unchanged as the second argument to every TextLineFormatCollection.b call in the
        // motion path table, and used nowhere else.
        int stringKey = 7;
        // Only the entrance table's count is tested. It stands as the marker for all five tables
        // because they are all filled together in this one block.
        bool isEmpty = EntranceEffects.Count == 0;
        if (isEmpty)
        {
            // Entrance codes run from 1 to 58 but skip 32, 33, 36, 44, 46 and 57, which gives 52
            // entries. A code is therefore not the entry's position and cannot be computed from
            // it.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Appear, 1);
            // Fly is the first array-valued entry: element 0 is its code 2, and the eight values
            // after it are extra data for the effect. The casts make those eight boxed sbyte
            // values while element 0 stays a boxed int. A reader must unbox each position with its
            // own type, because unboxing a boxed sbyte as int throws InvalidCastException.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Fly, new object[]
			{
				2,
				(sbyte)34,
				(sbyte)28,
				(sbyte)36,
				(sbyte)2,
				(sbyte)37,
				(sbyte)38,
				(sbyte)3,
				(sbyte)4
			});
            // Blinds carries the pair 20, 42, the same trailing values that RandomBars and Swivel
            // use below.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Blinds, new object[]
			{
				3,
				(sbyte)20,
				(sbyte)42
			});
            // Box shares its trailing pair 23, 30 with Circle, Diamond and Plus, and Zoom's list
            // starts with the same two values.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Box, new object[]
			{
				4,
				(sbyte)23,
				(sbyte)30
			});
            // Checkerboard's pair 42, 1 reuses 42 from the Blinds group but ends with 1, so a
            // shared value does not mean two entries have the same list.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Checkerboard, new object[]
			{
				5,
				(sbyte)42,
				(sbyte)1
			});
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Circle, new object[]
			{
				6,
				(sbyte)23,
				(sbyte)30
			});
            // Crawl's four values 34, 28, 36, 2 are the first four of Fly's list. Peek repeats
            // them exactly, and Stretch adds a fifth value, 1.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Crawl, new object[]
			{
				7,
				(sbyte)34,
				(sbyte)28,
				(sbyte)36,
				(sbyte)2
			});
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Diamond, new object[]
			{
				8,
				(sbyte)23,
				(sbyte)30
			});
            // Dissolve, Fade and FlashOnce store their codes 9, 10 and 11 as bare integers, so a
            // lookup for them gets a number, not an array.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Dissolve, 9);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Fade, 10);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.FlashOnce, 11);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Peek, new object[]
			{
				12,
				(sbyte)34,
				(sbyte)28,
				(sbyte)36,
				(sbyte)2
			});
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Plus, new object[]
			{
				13,
				(sbyte)23,
				(sbyte)30
			});
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.RandomBars, new object[]
			{
				14,
				(sbyte)20,
				(sbyte)42
			});
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Spiral, 15);
            // Split's four values 21, 22, 43 and 44 appear in no other entrance entry.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Split, new object[]
			{
				16,
				(sbyte)21,
				(sbyte)22,
				(sbyte)43,
				(sbyte)44
			});
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Stretch, new object[]
			{
				17,
				(sbyte)34,
				(sbyte)28,
				(sbyte)36,
				(sbyte)2,
				(sbyte)1
			});
            // Strips lists its values out of numeric order (40, 41, 12, 11). Each array holds its
            // elements exactly in the order written here, with no sorting.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Strips, new object[]
			{
				18,
				(sbyte)40,
				(sbyte)41,
				(sbyte)12,
				(sbyte)11
			});
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Swivel, new object[]
			{
				19,
				(sbyte)20,
				(sbyte)42
			});
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Wedge, 20);
            // Wheel's five values, 45 through 49, are consecutive and no other entry uses them.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Wheel, new object[]
			{
				21,
				(sbyte)45,
				(sbyte)46,
				(sbyte)47,
				(sbyte)48,
				(sbyte)49
			});
            // Wipe holds the same four values as Crawl and Peek, 34, 28, 36 and 2, but in the
            // order 36, 34, 2, 28, so position within the array differs even where the set is
            // equal.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Wipe, new object[]
			{
				22,
				(sbyte)36,
				(sbyte)34,
				(sbyte)2,
				(sbyte)28
			});
            // Zoom and Fly carry the most trailing values in the entrance table, eight each.
            // Zoom's list begins with the 23, 30 pair shared by Box, Circle, Diamond and Plus.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Zoom, new object[]
			{
				23,
				(sbyte)23,
				(sbyte)30,
				(sbyte)25,
				(sbyte)31,
				(sbyte)33,
				(sbyte)26,
				(sbyte)32,
				(sbyte)24
			});
            // From RandomEffects (24) onward every entrance entry is a bare integer. The numbering
            // starts to skip values after GrowAndTurn at 31.
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.RandomEffects, 24);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Boomerang, 25);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Bounce, 26);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.ColorReveal, 27);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Credits, 28);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.EaseIn, 29);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Float, 30);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.GrowAndTurn, 31);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.LightSpeed, 34);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Pinwheel, 35);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.RiseUp, 37);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Swish, 38);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Thread, 39);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Unfold, 40);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Whip, 41);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Ascend, 42);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.CenterRevolve, 43);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.FadedSwivel, 45);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Descend, 47);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Sling, 48);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Spinner, 49);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Compress, 50);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Magnify, 51);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.ArcUp, 52);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.FadedZoom, 53);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Glide, 54);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Expand, 55);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Flip, 56);
            EntranceEffects.Add(Drawing.Animation.AnimationEffectType.Fold, 58);
            // Emphasis codes form their own number space: the 2 here has nothing to do with the
            // entrance code 2 for Fly, so a lookup must know which table a code came from. Entries
            // are not added in code order: ChangeFont (2) comes before ChangeLineColor (7),
            // ChangeFontColor (3) and ChangeFillColor (1).
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ChangeFont, 2);
            // ChangeLineColor, ChangeFontColor and ChangeFillColor carry the same list, 27, 19, 8,
            // 9, after their codes.
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ChangeLineColor, new object[]
			{
				7,
				(sbyte)27,
				(sbyte)19,
				(sbyte)8,
				(sbyte)9
			});
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ChangeFontColor, new object[]
			{
				3,
				(sbyte)27,
				(sbyte)19,
				(sbyte)8,
				(sbyte)9
			});
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ChangeFillColor, new object[]
			{
				1,
				(sbyte)27,
				(sbyte)19,
				(sbyte)8,
				(sbyte)9
			});
            // ChangeFontSize keeps only the first two of those values, 27 and 19.
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ChangeFontSize, new object[]
			{
				4,
				(sbyte)27,
				(sbyte)19
			});
            // ChangeFontStyle's values 14, 15 and 18 form the only trailing list in the emphasis
            // table that is not drawn from 27, 19, 8, 9.
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ChangeFontStyle, new object[]
			{
				5,
				(sbyte)14,
				(sbyte)15,
				(sbyte)18
			});
            // From GrowShrink on, emphasis entries are bare integers. Codes 11, 12, 13, 17 and 29
            // are skipped, so the table holds 31 entries over the range 1 to 36.
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.GrowShrink, 6);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Spin, 8);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Transparency, 9);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.BoldFlash, 10);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Blast, 14);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.BoldReveal, 15);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.BrushOnColor, 16);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.BrushOnUnderline, 18);
            // ColorBlend through GrowWithColor take consecutive codes 19 to 28. The run then jumps
            // to Lighten at 30, and 29 is left unused.
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ColorBlend, 19);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ColorWave, 20);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ComplementaryColor, 21);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ComplementaryColor2, 22);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.ContrastingColor, 23);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Darken, 24);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Desaturate, 25);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.FlashBulb, 26);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Flicker, 27);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.GrowWithColor, 28);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Lighten, 30);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.StyleEmphasis, 31);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Teeter, 32);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.VerticalGrow, 33);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Wave, 34);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Blink, 35);
            EmphasisEffects.Add(Drawing.Animation.AnimationEffectType.Shimmer, 36);
            // Motion path codes run without gaps from 0 to 64, one per entry, for 65 entries in
            // all. PathUser is the only entry with code 0. It is also the only one whose second
            // element is a literal rather than a TextLineFormatCollection.b result.
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathUser, new object[]
			{
				0,
				""
			});
            // Each remaining path stores, as element 1, whatever TextLineFormatCollection.b
            // returns for its string literal and stringKey. The call runs here, once per entry,
            // while the table is being filled.
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathCircle, new object[]
			{
				1,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            // PathRightTriangle passes a different literal from the paths around it, and so do
            // PathFootball and PathInvertedSquare. Every other path from PathCircle to PathUp
            // passes the same literal.
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathRightTriangle, new object[]
			{
				2,
				TextLineFormatCollection.b("Value", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathDiamond, new object[]
			{
				3,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathHexagon, new object[]
			{
				4,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.Path5PointStar, new object[]
			{
				5,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathCrescentMoon, new object[]
			{
				6,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathSquare, new object[]
			{
				7,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathTrapezoid, new object[]
			{
				8,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathHeart, new object[]
			{
				9,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathOctagon, new object[]
			{
				10,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.Path6PointStar, new object[]
			{
				11,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            // PathFootball is the second of the three entries whose literal differs from the
            // common one.
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathFootball, new object[]
			{
				12,
				TextLineFormatCollection.b("Shapes", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathEqualTriangle, new object[]
			{
				13,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathParallelogram, new object[]
			{
				14,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathPentagon, new object[]
			{
				15,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.Path4PointStar, new object[]
			{
				16,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.Path8PointStar, new object[]
			{
				17,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathTeardrop, new object[]
			{
				18,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathPointyStar, new object[]
			{
				19,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathCurvedSquare, new object[]
			{
				20,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathCurvedX, new object[]
			{
				21,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathVerticalFigure8, new object[]
			{
				22,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathCurvyStar, new object[]
			{
				23,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathLoopDeLoop, new object[]
			{
				24,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathBuzzsaw, new object[]
			{
				25,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathHorizontalFigure8, new object[]
			{
				26,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathPeanut, new object[]
			{
				27,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathFigure8Four, new object[]
			{
				28,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathNeutron, new object[]
			{
				29,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathSwoosh, new object[]
			{
				30,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathBean, new object[]
			{
				31,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathPlus, new object[]
			{
				32,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathInvertedTriangle, new object[]
			{
				33,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            // PathInvertedSquare is the third and last entry with a differing literal.
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathInvertedSquare, new object[]
			{
				34,
				TextLineFormatCollection.b("Shape", stringKey)
			});
            // From PathLeft (35) onward every entry again passes the common literal, and the codes
            // keep rising by one.
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathLeft, new object[]
			{
				35,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathTurnRight, new object[]
			{
				36,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathArcDown, new object[]
			{
				37,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathZigzag, new object[]
			{
				38,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathSCurve2, new object[]
			{
				39,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathSineWave, new object[]
			{
				40,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathBounceLeft, new object[]
			{
				41,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathDown, new object[]
			{
				42,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathTurnUp, new object[]
			{
				43,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathArcUp, new object[]
			{
				44,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathHeartbeat, new object[]
			{
				45,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathSpiralRight, new object[]
			{
				46,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathWave, new object[]
			{
				47,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathCurvyLeft, new object[]
			{
				48,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathDiagonalDownRight, new object[]
			{
				49,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathTurnDown, new object[]
			{
				50,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathArcLeft, new object[]
			{
				51,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathFunnel, new object[]
			{
				52,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathSpring, new object[]
			{
				53,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathBounceRight, new object[]
			{
				54,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathSpiralLeft, new object[]
			{
				55,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathDiagonalUpRight, new object[]
			{
				56,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathTurnUpRight, new object[]
			{
				57,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathArcRight, new object[]
			{
				58,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathSCurve1, new object[]
			{
				59,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathDecayingWave, new object[]
			{
				60,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathCurvyRight, new object[]
			{
				61,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathStairsDown, new object[]
			{
				62,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathRight, new object[]
			{
				63,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            // PathUp closes the run at 64. Counting PathUser as position 0, each motion path's
            // position in this block equals its code, which is true of this table only.
            MotionPathEffects.Add(Drawing.Animation.AnimationEffectType.PathUp, new object[]
			{
				64,
				TextLineFormatCollection.b("halved.vs8", stringKey)
			});
            // Media codes 1, 2 and 3 are bare integers with no extra data, added in the order
            // play, pause, stop.
            MediaEffects.Add(Drawing.Animation.AnimationEffectType.MediaPlay, 1);
            MediaEffects.Add(Drawing.Animation.AnimationEffectType.MediaPause, 2);
            MediaEffects.Add(Drawing.Animation.AnimationEffectType.MediaStop, 3);
            // Subtype values combine as bits: Top or Up is 1, Right is 2, Bottom or Down is 4 and
            // Left is 8. Each corner is the sum of two sides, for example TopRight 3 = 1 + 2 and
            // BottomLeft 12 = 4 + 8. Only None maps to 0.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.None, 0);
            // Across shares 10 with Horizontal and GradualAndCycleCounterClockwise. Several
            // subtypes map to one number, so a reverse lookup by value must choose among them.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Across, 10);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Bottom, 4);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.BottomLeft, 12);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.BottomRight, 6);
            // GradualAndCycleClockwise (6) equals BottomRight, and GradualAndCycleCounterClockwise
            // (10) equals Horizontal. Both include the bit 2 that Gradual alone maps to.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.GradualAndCycleClockwise, 6);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.GradualAndCycleCounterClockwise, 10);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Down, 4);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.DownLeft, 12);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.DownRight, 6);
            // The three font subtypes take distinct single bits: bold 1, italic 2, underline 4. An
            // OR of all three gives 7.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.FontBold, 1);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.FontItalic, 2);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.FontUnderline, 4);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Gradual, 2);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Horizontal, 10);
            // HorizontalIn 26 is In 16 plus Horizontal 10, and HorizontalOut 42 is Out 32 plus 10.
            // VerticalIn 21 and VerticalOut 37 follow the same rule with Vertical 5.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.HorizontalIn, 26);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.HorizontalOut, 42);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.In, 16);
            // InBottom 20 is In 16 plus Bottom 4, in the same way as OutBottom 36 = 32 + 4 below.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.InBottom, 20);
            // InCenter 528 = 512 + 16 and InSlightly 272 = 256 + 16. OutCenter 544 and OutSlightly
            // 288 are built the same way on Out 32. The values 512 and 256 appear only inside
            // these sums.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.InCenter, 528);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.InSlightly, 272);
            // Instant maps to 1, the same number as Top, Up, FontBold and Wheel1.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Instant, 1);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Left, 8);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Out, 32);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.OutBottom, 36);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.OutCenter, 544);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.OutSlightly, 288);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Right, 2);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Top, 1);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.TopLeft, 9);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.TopRight, 3);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Up, 1);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.UpLeft, 9);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.UpRight, 3);
            // Vertical 5 is Top 1 plus Bottom 4, in the same way as Horizontal 10 = Right 2 + Left
            // 8.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Vertical, 5);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.VerticalIn, 21);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.VerticalOut, 37);
            // Each wheel subtype maps to the number in its name: 1, 2, 3, 4 and 8. These five are
            // the only wheel subtypes added, so no other wheel count has a value here.
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Wheel1, 1);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Wheel2, 2);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Wheel3, 3);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Wheel4, 4);
            EffectSubtypes.Add(Drawing.Animation.AnimationEffectSubtype.Wheel8, 8);
        }
    }
}
