/*
 * Fills five static lookup tables that map animation effect types and subtypes to numbers, and for
 * path effects to a number plus a name string. Effect entries are either a single boxed int or an
 * object array whose first element is a boxed int followed by boxed sbyte values. Path entries are
 * an int paired with a string, while movie and subtype entries are plain ints. The tables are
 * filled only on the first call that finds NodeEffectID empty, so anything reading them depends on
 * PopulateEffectTables having run first.
 */
using System;
using Spire.Presentation.Collections;
using drawing = System.Drawing;
using pptx = Spire.Presentation.Drawing.OfficeDrawing;
namespace Spire.Presentation.Drawing.Animation
{
public partial class AnimationEffect : PptObject
{
        /// <summary>
        /// Adds every entry in one pass, with each enum key appearing once per table, and lets the
        /// NodeEffectID count alone decide whether the work has already been done.
        /// </summary>
        internal static void PopulateEffectTables()
        {
            // Only NodeEffectID is tested, yet all five tables are filled below in the same call,
            // so a non-empty NodeEffectID is taken to mean the other four are filled too; anything
            // added to NodeEffectID before this runs would stop the rest from ever being filled.
            if (NodeEffectID.Count != 0)
                return;
            // Two value shapes share this table: a boxed int, such as 1 for Appear, or an object[]
            // like Fly's, whose element 0 is a boxed int and whose remaining elements are boxed
            // sbytes. A reader must check which shape it got and unbox each element as its exact
            // type, because unboxing a boxed sbyte as int throws InvalidCastException.
            NodeEffectID.Add(AnimationEffectType.Appear, 1);
            // Across both shapes the leading ints climb from 1 to 23 in the order listed. For an
            // array entry that number sits at index 0, and for a plain entry it is the value
            // itself. Fly's eight sbytes tie with Zoom's for the longest list.
            NodeEffectID.Add(AnimationEffectType.Fly, new object[] { 2,
            (sbyte)34, (sbyte)28, (sbyte)36, (sbyte)2, (sbyte)37,
            (sbyte)38, (sbyte)3, (sbyte)4 });
            // Blinds, RandomBars and Swivel carry the same pair, 20 and 42, while Checkerboard
            // carries 42 and 1.
            NodeEffectID.Add(AnimationEffectType.Blinds, new object[] { 3,
            (sbyte)20, (sbyte)42 });
            // Box, Circle, Diamond and Plus all carry 23 and 30, which are also the first two
            // sbytes of Zoom's list.
            NodeEffectID.Add(AnimationEffectType.Box, new object[] { 4,
            (sbyte)23, (sbyte)30 });
            NodeEffectID.Add(AnimationEffectType.Checkerboard, new object[] { 5,
            (sbyte)42, (sbyte)1 });
            NodeEffectID.Add(AnimationEffectType.Circle, new object[] { 6,
            (sbyte)23, (sbyte)30 });
            // Crawl and Peek carry the same four sbytes that open Fly's list, 34, 28, 36 and 2.
            NodeEffectID.Add(AnimationEffectType.Crawl, new object[] { 7,
            (sbyte)34, (sbyte)28, (sbyte)36, (sbyte)2 });
            NodeEffectID.Add(AnimationEffectType.Diamond, new object[] { 8,
            (sbyte)23, (sbyte)30 });
            // Dissolve, Fade and FlashOnce are plain ints with no sbyte list, so code expecting an
            // array must also handle the int shape here.
            NodeEffectID.Add(AnimationEffectType.Dissolve, 9);
            NodeEffectID.Add(AnimationEffectType.Fade, 10);
            NodeEffectID.Add(AnimationEffectType.FlashOnce, 11);
            NodeEffectID.Add(AnimationEffectType.Peek, new object[] { 12,
            (sbyte)34, (sbyte)28, (sbyte)36, (sbyte)2 });
            NodeEffectID.Add(AnimationEffectType.Plus, new object[] { 13,
            (sbyte)23, (sbyte)30 });
            NodeEffectID.Add(AnimationEffectType.RandomBars, new object[] { 14,
            (sbyte)20, (sbyte)42 });
            NodeEffectID.Add(AnimationEffectType.Spiral, 15);
            NodeEffectID.Add(AnimationEffectType.Split, new object[] { 16,
            (sbyte)21, (sbyte)22, (sbyte)43, (sbyte)44 });
            // Stretch repeats Crawl's four sbytes and appends 1, giving a five-element tail.
            NodeEffectID.Add(AnimationEffectType.Stretch, new object[] { 17,
            (sbyte)34, (sbyte)28, (sbyte)36, (sbyte)2, (sbyte)1 });
            NodeEffectID.Add(AnimationEffectType.Strips, new object[] { 18,
            (sbyte)40, (sbyte)41, (sbyte)12, (sbyte)11 });
            NodeEffectID.Add(AnimationEffectType.Swivel, new object[] { 19,
            (sbyte)20, (sbyte)42 });
            NodeEffectID.Add(AnimationEffectType.Wedge, 20);
            // Wheel's five sbytes, 45 through 49, appear in no other entry of this table.
            NodeEffectID.Add(AnimationEffectType.Wheel, new object[] { 21,
            (sbyte)45, (sbyte)46, (sbyte)47, (sbyte)48,
           (sbyte)49 });
            // Wipe holds the same four values as Crawl in a different order, 36, 34, 2, 28. An
            // array keeps its elements by position, so reordering them changes what index 1 onward
            // returns.
            NodeEffectID.Add(AnimationEffectType.Wipe, new object[] { 22,
            (sbyte)36, (sbyte)34, (sbyte)2, (sbyte)28 });
            // Zoom's list starts with the 23 and 30 used by Box and Circle and then adds six more
            // values.
            NodeEffectID.Add(AnimationEffectType.Zoom, new object[] { 23,
            (sbyte)23, (sbyte)30, (sbyte)25,
            (sbyte)31, (sbyte)33, (sbyte)26, (sbyte)32, (sbyte)24 });
            // From 24 on every entry is a plain int. The sequence leaves gaps, since 32, 33, 36,
            // 44, 46 and 57 are never assigned, so the values are not a dense range.
            NodeEffectID.Add(AnimationEffectType.RandomEffects, 24);
            NodeEffectID.Add(AnimationEffectType.Boomerang, 25);
            NodeEffectID.Add(AnimationEffectType.Bounce, 26);
            NodeEffectID.Add(AnimationEffectType.ColorReveal, 27);
            NodeEffectID.Add(AnimationEffectType.Credits, 28);
            NodeEffectID.Add(AnimationEffectType.EaseIn, 29);
            NodeEffectID.Add(AnimationEffectType.Float, 30);
            NodeEffectID.Add(AnimationEffectType.GrowAndTurn, 31);
            NodeEffectID.Add(AnimationEffectType.LightSpeed, 34);
            NodeEffectID.Add(AnimationEffectType.Pinwheel, 35);
            NodeEffectID.Add(AnimationEffectType.RiseUp, 37);
            NodeEffectID.Add(AnimationEffectType.Swish, 38);
            NodeEffectID.Add(AnimationEffectType.Thread, 39);
            NodeEffectID.Add(AnimationEffectType.Unfold, 40);
            NodeEffectID.Add(AnimationEffectType.Whip, 41);
            NodeEffectID.Add(AnimationEffectType.Ascend, 42);
            NodeEffectID.Add(AnimationEffectType.CenterRevolve, 43);
            NodeEffectID.Add(AnimationEffectType.FadedSwivel, 45);
            NodeEffectID.Add(AnimationEffectType.Descend, 47);
            NodeEffectID.Add(AnimationEffectType.Sling, 48);
            NodeEffectID.Add(AnimationEffectType.Spinner, 49);
            NodeEffectID.Add(AnimationEffectType.Compress, 50);
            NodeEffectID.Add(AnimationEffectType.Magnify, 51);
            NodeEffectID.Add(AnimationEffectType.ArcUp, 52);
            NodeEffectID.Add(AnimationEffectType.FadedZoom, 53);
            NodeEffectID.Add(AnimationEffectType.Glide, 54);
            NodeEffectID.Add(AnimationEffectType.Expand, 55);
            NodeEffectID.Add(AnimationEffectType.Flip, 56);
            NodeEffectID.Add(AnimationEffectType.Fold, 58);
            // FilterEffectID uses the same two value shapes but its own numbering, which overlaps
            // NodeEffectID's (both hold 2 and 3, for instance). A number therefore identifies an
            // effect only together with the table it came from. Entries are not added in numeric
            // order: ChangeLineColor is 7 yet sits between ChangeFont 2 and ChangeFontColor 3.
            FilterEffectID.Add(AnimationEffectType.ChangeFont, 2);
            // The three color-change entries, numbered 7, 3 and 1, all carry the identical list
            // 27, 19, 8, 9.
            FilterEffectID.Add(AnimationEffectType.ChangeLineColor, new object[] { 7, (sbyte)27, (sbyte)19, (sbyte)8, (sbyte)9 });
            FilterEffectID.Add(AnimationEffectType.ChangeFontColor, new object[] { 3, (sbyte)27, (sbyte)19, (sbyte)8, (sbyte)9 });
            FilterEffectID.Add(AnimationEffectType.ChangeFillColor, new object[] { 1, (sbyte)27, (sbyte)19, (sbyte)8, (sbyte)9 });
            // ChangeFontSize keeps only the first two of the color-change values, 27 and 19.
            FilterEffectID.Add(AnimationEffectType.ChangeFontSize, new object[] { 4, (sbyte)27, (sbyte)19 });
            // ChangeFontStyle is the one filter entry whose sbytes, 14, 15 and 18, share nothing
            // with the other lists in this table.
            FilterEffectID.Add(AnimationEffectType.ChangeFontStyle, new object[] { 5, (sbyte)14, (sbyte)15, (sbyte)18 });
            FilterEffectID.Add(AnimationEffectType.GrowShrink, 6);
            FilterEffectID.Add(AnimationEffectType.Spin, 8);
            FilterEffectID.Add(AnimationEffectType.Transparency, 9);
            FilterEffectID.Add(AnimationEffectType.BoldFlash, 10);
            // Blast at 14 follows BoldFlash at 10, and 17 and 29 are skipped later as well, so the
            // numbers 11, 12, 13, 17 and 29 have no filter type.
            FilterEffectID.Add(AnimationEffectType.Blast, 14);
            FilterEffectID.Add(AnimationEffectType.BoldReveal, 15);
            FilterEffectID.Add(AnimationEffectType.BrushOnColor, 16);
            FilterEffectID.Add(AnimationEffectType.BrushOnUnderline, 18);
            FilterEffectID.Add(AnimationEffectType.ColorBlend, 19);
            FilterEffectID.Add(AnimationEffectType.ColorWave, 20);
            FilterEffectID.Add(AnimationEffectType.ComplementaryColor, 21);
            FilterEffectID.Add(AnimationEffectType.ComplementaryColor2, 22);
            FilterEffectID.Add(AnimationEffectType.ContrastingColor, 23);
            FilterEffectID.Add(AnimationEffectType.Darken, 24);
            FilterEffectID.Add(AnimationEffectType.Desaturate, 25);
            FilterEffectID.Add(AnimationEffectType.FlashBulb, 26);
            FilterEffectID.Add(AnimationEffectType.Flicker, 27);
            FilterEffectID.Add(AnimationEffectType.GrowWithColor, 28);
            FilterEffectID.Add(AnimationEffectType.Lighten, 30);
            FilterEffectID.Add(AnimationEffectType.StyleEmphasis, 31);
            FilterEffectID.Add(AnimationEffectType.Teeter, 32);
            FilterEffectID.Add(AnimationEffectType.VerticalGrow, 33);
            FilterEffectID.Add(AnimationEffectType.Wave, 34);
            FilterEffectID.Add(AnimationEffectType.Blink, 35);
            FilterEffectID.Add(AnimationEffectType.Shimmer, 36);
            // Path entries are object[] pairs of a boxed int and a string. The ints run from 0 to
            // 64 without gaps in the order listed, and both the ints and the strings are unique
            // across the table, so either one can be searched for to find the matching type.
            PathTypes.Add(AnimationEffectType.PathUser, new object[] { 0, "" });
            PathTypes.Add(AnimationEffectType.PathCircle, new object[] { 1, "circle" });
            // Several strings differ from their enum names, such as "rtriangle" here, "moon" for
            // PathCrescentMoon and "triangle" for PathEqualTriangle, so the string cannot be
            // derived from the enum member name.
            PathTypes.Add(AnimationEffectType.PathRightTriangle, new object[] { 2, "rtriangle" });
            PathTypes.Add(AnimationEffectType.PathDiamond, new object[] { 3, "diamond" });
            PathTypes.Add(AnimationEffectType.PathHexagon, new object[] { 4, "hexagon" });
            PathTypes.Add(AnimationEffectType.Path5PointStar, new object[] { 5, "star5" });
            PathTypes.Add(AnimationEffectType.PathCrescentMoon, new object[] { 6, "moon" });
            PathTypes.Add(AnimationEffectType.PathSquare, new object[] { 7, "square" });
            PathTypes.Add(AnimationEffectType.PathTrapezoid, new object[] { 8, "trapezoid" });
            PathTypes.Add(AnimationEffectType.PathHeart, new object[] { 9, "heart" });
            PathTypes.Add(AnimationEffectType.PathOctagon, new object [] { 10, "octagon" });
            PathTypes.Add(AnimationEffectType.Path6PointStar, new object [] { 11, "star6" });
            PathTypes.Add(AnimationEffectType.PathFootball, new object [] { 12, "football" });
            PathTypes.Add(AnimationEffectType.PathEqualTriangle, new object [] { 13, "triangle" });
            PathTypes.Add(AnimationEffectType.PathParallelogram, new object[] { 14, "parallelogram" });
            PathTypes.Add(AnimationEffectType.PathPentagon, new object[] { 15, "pentagon" });
            PathTypes.Add(AnimationEffectType.Path4PointStar, new object[] { 16, "star4" });
            PathTypes.Add(AnimationEffectType.Path8PointStar, new object[] { 17, "star8" });
            PathTypes.Add(AnimationEffectType.PathTeardrop, new object[] { 18, "teardrop" });
            // The strings mix styles: some contain spaces, like "point star" and "vertical 8", and
            // some use camel case, like "curvedSquare". When matching them, keep spaces and case
            // exactly as written here.
            PathTypes.Add(AnimationEffectType.PathPointyStar, new object[] { 19, "point star" });
            PathTypes.Add(AnimationEffectType.PathCurvedSquare, new object[] { 20, "curvedSquare" });
            PathTypes.Add(AnimationEffectType.PathCurvedX, new object[] { 21, "curvedX" });
            PathTypes.Add(AnimationEffectType.PathVerticalFigure8, new object[] { 22, "vertical 8" });
            PathTypes.Add(AnimationEffectType.PathCurvyStar, new object[] { 23, "curvy star" });
            PathTypes.Add(AnimationEffectType.PathLoopdeLoop, new object[] { 24, "loopdeloop" });
            PathTypes.Add(AnimationEffectType.PathBuzzsaw, new object[] { 25, "buzzsaw" });
            PathTypes.Add(AnimationEffectType.PathHorizontalFigure8, new object[] { 26, "horizontal 8" });
            PathTypes.Add(AnimationEffectType.PathPeanut, new object[] { 27, "peanut" });
            PathTypes.Add(AnimationEffectType.PathFigure8Four, new object[] { 28, "figure 8 four" });
            PathTypes.Add(AnimationEffectType.PathNeutron, new object[] { 29, "neutron" });
            PathTypes.Add(AnimationEffectType.PathSwoosh, new object[] { 30, "swoosh" });
            PathTypes.Add(AnimationEffectType.PathBean, new object[] { 31, "bean" });
            PathTypes.Add(AnimationEffectType.PathPlus, new object[] { 32, "plus" });
            PathTypes.Add(AnimationEffectType.PathInvertedTriangle, new object[] { 33, "invertedTriangle" });
            PathTypes.Add(AnimationEffectType.PathInvertedSquare, new object[] { 34, "invertedSquare" });
            PathTypes.Add(AnimationEffectType.PathLeft, new object[] { 35, "left" });
            // Casing is not consistent even among similar names: "turnright" and "turnup" are all
            // lower case, while "turnDown" and "turnUpRight" use camel case.
            PathTypes.Add(AnimationEffectType.PathTurnRight, new object[] { 36, "turnright" });
            PathTypes.Add(AnimationEffectType.PathArcDown, new object[] { 37, "arcDown" });
            PathTypes.Add(AnimationEffectType.PathZigzag, new object[] { 38, "zigzag" });
            PathTypes.Add(AnimationEffectType.PathSCurve2, new object[] { 39, "sCurve2" });
            PathTypes.Add(AnimationEffectType.PathSineWave, new object[] { 40, "sineWave" });
            PathTypes.Add(AnimationEffectType.PathBounceLeft, new object[] { 41, "bounceLeft" });
            PathTypes.Add(AnimationEffectType.PathDown, new object[] { 42, "down" });
            PathTypes.Add(AnimationEffectType.PathTurnUp, new object[] { 43, "turnup" });
            PathTypes.Add(AnimationEffectType.PathArcUp, new object[] { 44, "arcUp" });
            PathTypes.Add(AnimationEffectType.PathHeartbeat, new object[] { 45, "heartbeat" });
            PathTypes.Add(AnimationEffectType.PathSpiralRight, new object[] { 46, "spiralRight" });
            // PathWave maps to "waveUp", another entry whose string does not follow its enum name.
            PathTypes.Add(AnimationEffectType.PathWave, new object[] { 47, "waveUp" });
            PathTypes.Add(AnimationEffectType.PathCurvyLeft, new object[] { 48, "curvyLeft" });
            PathTypes.Add(AnimationEffectType.PathDiagonalDownRight, new object[] { 49, "diagonalDownRight" });
            PathTypes.Add(AnimationEffectType.PathTurnDown, new object[] { 50, "turnDown" });
            PathTypes.Add(AnimationEffectType.PathArcLeft, new object[] { 51, "arcLeft" });
            PathTypes.Add(AnimationEffectType.PathFunnel, new object[] { 52, "funnel" });
            PathTypes.Add(AnimationEffectType.PathSpring, new object[] { 53, "spring" });
            PathTypes.Add(AnimationEffectType.PathBounceRight, new object[] { 54, "bounceRight" });
            PathTypes.Add(AnimationEffectType.PathSpiralLeft, new object[] { 55, "spiralLeft" });
            PathTypes.Add(AnimationEffectType.PathDiagonalUpRight, new object[] { 56, "diagonalUpRight" });
            PathTypes.Add(AnimationEffectType.PathTurnUpRight, new object[] { 57, "turnUpRight" });
            PathTypes.Add(AnimationEffectType.PathArcRight, new object[] { 58, "arcRight" });
            PathTypes.Add(AnimationEffectType.PathSCurve1, new object[] { 59, "sCurve1" });
            PathTypes.Add(AnimationEffectType.PathDecayingWave, new object[] { 60, "decayingWave" });
            PathTypes.Add(AnimationEffectType.PathCurvyRight, new object[] { 61, "curvyRight" });
            PathTypes.Add(AnimationEffectType.PathStairsDown, new object[] { 62, "stairsDown" });
            PathTypes.Add(AnimationEffectType.PathRight, new object[] { 63, "right" });
            PathTypes.Add(AnimationEffectType.PathUp, new object[] { 64, "up" });
            // Movie entries are the plain ints 1, 2 and 3 for MediaPlay, MediaPause and MediaStop;
            // like the subtype table below, this table holds no arrays.
            MovieTypes.Add(AnimationEffectType.MediaPlay, 1);
            MovieTypes.Add(AnimationEffectType.MediaPause, 2);
            MovieTypes.Add(AnimationEffectType.MediaStop, 3);

            // None maps to 0, the only subtype value with no bits set.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.None, 0);
            // Subtype values combine as bit flags built from Top 1, Right 2, Bottom 4 and Left 8.
            // Across is Right | Left = 10, TopRight is 1 | 2 = 3 and BottomLeft is 4 | 8 = 12. The
            // Up and Down names reuse the same numbers as Top and Bottom.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Across, 10);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Bottom, 4);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.BottomLeft, 12);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.BottomRight, 6);
            // Values are not unique. GradualAndCycleClockwise shares 6 with BottomRight and
            // DownRight, and 4 is used by Bottom, Down, FontUnderline and Wheel4. Turning a number
            // back into a subtype by inverting this table would therefore have to pick one of
            // several keys.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.GradualAndCycleClockwise, 6);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.GradualAndCycleCounterClockwise, 10);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Down, 4);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.DownLeft, 12);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.DownRight, 6);
            // The font subtypes also use the low bits, bold 1, italic 2 and underline 4, so
            // FontBold has the same number as Top, Up, Instant and Wheel1.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.FontBold, 1);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.FontItalic, 2);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.FontUnderline, 4);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Gradual, 2);
            // Horizontal is Right | Left = 10 and Vertical below is Top | Bottom = 5; these two
            // axis values are what the In and Out variants are combined with.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Horizontal, 10);
            // In and Out sit above the side bits at 16 and 32 and are ORed with an axis or side.
            // HorizontalIn is 16 | 10 = 26, HorizontalOut is 32 | 10 = 42 and InBottom is 16 | 4 =
            // 20.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.HorizontalIn, 26);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.HorizontalOut, 42);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.In, 16);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.InBottom, 20);
            // InCenter and OutCenter add 512 to In 16 or Out 32, giving 528 and 544, while
            // InSlightly and OutSlightly add 256, giving 272 and 288. Each In or Out variant still
            // keeps its 16 or 32 bit set.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.InCenter, 528);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.InSlightly, 272);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Instant, 1);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Left, 8);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Out, 32);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.OutBottom, 36);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.OutCenter, 544);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.OutSlightly, 288);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Right, 2);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Top, 1);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.TopLeft, 9);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.TopRight, 3);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Up, 1);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.UpLeft, 9);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.UpRight, 3);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Vertical, 5);
            // VerticalIn is 16 | 5 = 21 and VerticalOut is 32 | 5 = 37, following the same pattern
            // as the horizontal pair.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.VerticalIn, 21);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.VerticalOut, 37);
            // Each Wheel subtype maps to the number in its own name (1, 2, 3, 4 and 8), which
            // makes Wheel4 collide with Bottom and Wheel8 with Left.
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Wheel1, 1);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Wheel2, 2);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Wheel3, 3);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Wheel4, 4);
            DictionaryEntryTextLineFormatCollection.Add(AnimationEffectSubtype.Wheel8, 8);
        }
    }
}
