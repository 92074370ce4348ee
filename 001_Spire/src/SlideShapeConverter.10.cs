/*
 * Converts one presentation text shape into an output drawing entry with a text body. It builds
 * the body from segmentFactory at the shape's bounds scaled by eight and copies anchoring,
 * vertical text, wrap and autofit settings. It then takes the newest entry of segmentFactory and
 * writes the name, visibility, a numeric shape code, fill, outline, line ends, gradient, picture
 * fill and rotation onto it. Each paragraph of the text frame becomes a BulletFormat4 with bullet,
 * spacing and alignment data plus one OwnedItem per text range. Fonts are deduplicated through the
 * caller-owned fontTable, which grows across calls, and every newly seen font also gets a
 * FontRecord in the document's font list and a FontReference in cellLocator's font scheme.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// Writes its results into segmentFactory, cellLocator and fontTable and returns nothing.
    /// fontTable is mutated in place: its keys are handed out as fontTable.Count at insertion time,
    /// so the caller must keep the keys dense from zero, or a later Add can collide with an
    /// existing key and throw ArgumentException. textStyles is read only for placeholder shapes,
    /// and only under the key matching the placeholder type ("title", "body" or "default"); a
    /// missing key throws KeyNotFoundException from the dictionary indexer. masterSlide supplies
    /// the theme's major Latin font for every run and resolves scheme bullet colours.
    /// </summary>
    private void ConvertShape(MasterSlide masterSlide, TextShape2 shape, PathSegmentFactory segmentFactory, CellLocator cellLocator, System.Collections.Generic.Dictionary<int, Spire.Presentation.TextFont> fontTable, System.Collections.Generic.Dictionary<string, Spire.Presentation.TextStyle> textStyles)
    {
        // Each coordinate is cast to int before it is multiplied, so the fractional part is
        // dropped first and then scaled. For example, X = 12.6 gives (int)12.6 = 12, then 12 * 8 =
        // 96, not 100.8 rounded. Width and Height are truncated the same way, so a 0.9-wide shape
        // becomes width 0. The body is created with an empty string, and the paragraph loop below
        // fills its text.
        Grid grid = segmentFactory.rml((int)shape.X * 8, (int)shape.Y * 8, (int)shape.Width * 8, (int)shape.Height * 8).CreateTextBody("");
        // The first paragraph of the frame is written into the entry already at index 0 of this
        // collection. Only paragraphs after the first are appended, at the end of each loop pass.
        // If the frame has no paragraphs, that first entry stays exactly as CreateTextBody left
        // it.
        SyncItemCollection paragraphItems = grid.__n9400f1b21cb527d7fa3d3eab();
        // These are the body defaults for a shape without a text frame. The anchor value set here
        // is replaced by the switch below whenever a text frame exists, so changing it affects
        // only frameless shapes.
        grid.__n5feceb66ffc86f38d952786c((AnchorValue)1);
        // This call goes to the grid's own sub-object, not to the target entry fetched later. The
        // outline switch further down writes to target only.
        grid.__n31489056e0916d59fe3add79().atxv(false);
        // Wrap defaults to true and is replaced by the frame's WordWrap only when the frame has
        // non-empty text. Shapes with no frame, or with an empty one, keep wrapping on.
        grid.ahza(true);
        // The text frame accessor is called again for each property read below rather than cached.
        // Every block that reads the frame first checks it for null here and again before the
        // paragraph loop.
        if (shape.__ne7f6c011776e8db7cd330b54() != null)
        {
            // Maps the frame's anchoring to the grid's AnchorValue. Top and any type not listed
            // (for example a justified or distributed anchor) share the same value, and Center
            // reproduces the default set above.
            switch (shape.__ne7f6c011776e8db7cd330b54().AnchoringType)
            {
                case Spire.Presentation.TextAnchorType.Top:
                    grid.__n5feceb66ffc86f38d952786c((AnchorValue)0);
                    break;
                case Spire.Presentation.TextAnchorType.Center:
                    grid.__n5feceb66ffc86f38d952786c((AnchorValue)1);
                    break;
                case Spire.Presentation.TextAnchorType.Bottom:
                    grid.__n5feceb66ffc86f38d952786c((AnchorValue)2);
                    break;
                // Unlisted anchor types fall back to the Top mapping rather than keeping the
                // Center default set before the switch.
                default:
                    grid.__n5feceb66ffc86f38d952786c((AnchorValue)0);
                    break;
            }
            // Both plain vertical and East Asian vertical text are treated alike: the flag is set
            // and the body is given a 270 rotation. Every other VerticalTextType, including
            // horizontal, clears the flag and makes no rotation call, so the body keeps whatever
            // rotation it had.
            if (shape.__ne7f6c011776e8db7cd330b54().VerticalTextType == Spire.Presentation.VerticalTextType.Vertical ||
                shape.__ne7f6c011776e8db7cd330b54().VerticalTextType == Spire.Presentation.VerticalTextType.EastAsianVertical)
            {
                // The flag and the rotation are set as a pair, and the rotation uses the
                // RotationValue overload of the same method that sets the anchor; the argument's
                // type selects the overload.
                grid.__n6b86b273ff34fce19d6b804e(true);
                grid.__n5feceb66ffc86f38d952786c((RotationValue)270);
            }
            else
            {
                // Only the flag is cleared here; no rotation is written for non-vertical text.
                grid.__n6b86b273ff34fce19d6b804e(false);
            }
            // Wrap and autofit are copied only when the frame actually holds text. For an empty
            // frame the grid keeps wrap on and its autofit state untouched.
            if (shape.__ne7f6c011776e8db7cd330b54().Text != "")
            {
                grid.ahza(shape.__ne7f6c011776e8db7cd330b54().WordWrap);
                // Shape autofit maps to ahzf(true) and Normal autofit to ahzf(false). Any other
                // autofit type, such as none, calls aiaa() instead of ahzf, so exactly one of
                // these calls is made for a non-empty frame.
                if (shape.__ne7f6c011776e8db7cd330b54().AutofitType == Spire.Presentation.TextAutofitType.Shape)
                {
                    grid.ahzf(true);
                }
                else if (shape.__ne7f6c011776e8db7cd330b54().AutofitType == Spire.Presentation.TextAutofitType.Normal)
                {
                    grid.ahzf(false);
                }
                else
                {
                    grid.aiaa();
                }
            }
        }
        // Reads the entry at index Count - 1, the newest one in segmentFactory. Nothing in this
        // method adds to segmentFactory between the rml call at the top and this read, and all
        // shape-level properties below are written to this entry. If segmentFactory were empty,
        // the index passed would be -1.
        PathExtruder target = segmentFactory.rmj(segmentFactory.get_Count() - 1);
        // Copies the shape's name as-is, with no check for null or for duplicates among other
        // entries.
        target.__nef2d127de37b942baad06145(shape.Name);
        // Text boxes and hidden shapes share one flag and both set it to true. Other shapes make
        // no call, so the entry's default for this flag stands rather than being set to false
        // explicitly.
        if (shape.IsTextBox || shape.IsHidden)
        {
            target.__n4b227777d4dd1fc61c6f884f(true);
        }
        // Fixed table from the library's ShapeType to the numeric geometry code stored on the
        // target, reached through the same accessor chain in every case. Each case writes exactly
        // one code. Shape types without a case, ShapeType.None among them, make no call and leave
        // the entry's existing code. To support another shape, add a case with its code; the codes
        // are not in enum order, so each one must be looked up individually.
        switch (shape.ShapeType)
        {
            // Custom geometry maps to code 0, the only case here that writes zero.
            case Spire.Presentation.ShapeType.Custom:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(0);
                break;
            case Spire.Presentation.ShapeType.Line:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(20);
                break;
            case Spire.Presentation.ShapeType.Triangle:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(5);
                break;
            case Spire.Presentation.ShapeType.RightTriangle:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(6);
                break;
            case Spire.Presentation.ShapeType.Rectangle:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(1);
                break;
            case Spire.Presentation.ShapeType.Diamond:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(4);
                break;
            case Spire.Presentation.ShapeType.Parallelogram:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(7);
                break;
            case Spire.Presentation.ShapeType.Pentagon:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(56);
                break;
            case Spire.Presentation.ShapeType.Hexagon:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(9);
                break;
            case Spire.Presentation.ShapeType.Octagon:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(10);
                break;
            case Spire.Presentation.ShapeType.FourPointedStar:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(187);
                break;
            case Spire.Presentation.ShapeType.FivePointedStar:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(12);
                break;
            case Spire.Presentation.ShapeType.EightPointedStar:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(58);
                break;
            case Spire.Presentation.ShapeType.SixteenPointedStar:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(59);
                break;
            case Spire.Presentation.ShapeType.TwentyFourPointedStar:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(92);
                break;
            case Spire.Presentation.ShapeType.ThirtyTwoPointedStar:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(60);
                break;
            case Spire.Presentation.ShapeType.RoundCornerRectangle:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(2);
                break;
            case Spire.Presentation.ShapeType.Plaque:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(21);
                break;
            case Spire.Presentation.ShapeType.Ellipse:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(3);
                break;
            case Spire.Presentation.ShapeType.HomePlate:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(15);
                break;
            case Spire.Presentation.ShapeType.Chevron:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(55);
                break;
            case Spire.Presentation.ShapeType.BlockArc:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(95);
                break;
            case Spire.Presentation.ShapeType.Donut:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(23);
                break;
            case Spire.Presentation.ShapeType.NoSmoking:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(57);
                break;
            case Spire.Presentation.ShapeType.RightArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(13);
                break;
            case Spire.Presentation.ShapeType.LeftArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(66);
                break;
            case Spire.Presentation.ShapeType.UpArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(68);
                break;
            case Spire.Presentation.ShapeType.DownArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(67);
                break;
            case Spire.Presentation.ShapeType.NotchedRightArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(94);
                break;
            case Spire.Presentation.ShapeType.LeftRightArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(69);
                break;
            case Spire.Presentation.ShapeType.UpDownArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(70);
                break;
            case Spire.Presentation.ShapeType.CalloutLeftArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(77);
                break;
            case Spire.Presentation.ShapeType.CalloutRightArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(78);
                break;
            case Spire.Presentation.ShapeType.CalloutUpArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(79);
                break;
            case Spire.Presentation.ShapeType.CalloutDownArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(80);
                break;
            case Spire.Presentation.ShapeType.CalloutLeftRightArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(81);
                break;
            case Spire.Presentation.ShapeType.CalloutUpDownArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(82);
                break;
            case Spire.Presentation.ShapeType.CurvedRightArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(102);
                break;
            case Spire.Presentation.ShapeType.CurvedLeftArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(103);
                break;
            case Spire.Presentation.ShapeType.CurvedUpArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(104);
                break;
            case Spire.Presentation.ShapeType.CurvedDownArrow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(105);
                break;
            case Spire.Presentation.ShapeType.Cube:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(16);
                break;
            case Spire.Presentation.ShapeType.Can:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(22);
                break;
            case Spire.Presentation.ShapeType.LightningBolt:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(73);
                break;
            case Spire.Presentation.ShapeType.Sun:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(183);
                break;
            case Spire.Presentation.ShapeType.Moon:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(184);
                break;
            case Spire.Presentation.ShapeType.SmileyFace:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(96);
                break;
            case Spire.Presentation.ShapeType.IrregularSeal1:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(71);
                break;
            case Spire.Presentation.ShapeType.IrregularSeal2:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(72);
                break;
            case Spire.Presentation.ShapeType.FoldedCorner:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(65);
                break;
            case Spire.Presentation.ShapeType.Bevel:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(84);
                break;
            case Spire.Presentation.ShapeType.CurvedArc:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(19);
                break;
            case Spire.Presentation.ShapeType.LeftBracket:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(85);
                break;
            case Spire.Presentation.ShapeType.RightBracket:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(86);
                break;
            case Spire.Presentation.ShapeType.LeftBrace:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(87);
                break;
            case Spire.Presentation.ShapeType.RightBrace:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(88);
                break;
            case Spire.Presentation.ShapeType.BracketPair:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(185);
                break;
            case Spire.Presentation.ShapeType.BracePair:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(186);
                break;
            case Spire.Presentation.ShapeType.BentConnector2:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(33);
                break;
            case Spire.Presentation.ShapeType.BentConnector3:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(34);
                break;
            case Spire.Presentation.ShapeType.BentConnector4:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(35);
                break;
            case Spire.Presentation.ShapeType.BentConnector5:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(36);
                break;
            case Spire.Presentation.ShapeType.CurvedConnector2:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(37);
                break;
            case Spire.Presentation.ShapeType.CurvedConnector3:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(38);
                break;
            case Spire.Presentation.ShapeType.CurvedConnector4:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(39);
                break;
            case Spire.Presentation.ShapeType.CurvedConnector5:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(40);
                break;
            case Spire.Presentation.ShapeType.Callout1:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(41);
                break;
            case Spire.Presentation.ShapeType.Callout2:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(42);
                break;
            case Spire.Presentation.ShapeType.Callout3:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(43);
                break;
            case Spire.Presentation.ShapeType.Callout1WithAccent:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(44);
                break;
            case Spire.Presentation.ShapeType.Callout2WithAccent:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(45);
                break;
            case Spire.Presentation.ShapeType.Callout3WithAccent:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(46);
                break;
            case Spire.Presentation.ShapeType.Callout1WithBorder:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(47);
                break;
            case Spire.Presentation.ShapeType.Callout2WithBorder:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(48);
                break;
            case Spire.Presentation.ShapeType.Callout3WithBorder:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(49);
                break;
            case Spire.Presentation.ShapeType.Callout1WithBorderAndAccent:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(50);
                break;
            case Spire.Presentation.ShapeType.Callout2WithBorderAndAccent:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(51);
                break;
            case Spire.Presentation.ShapeType.Callout3WithBorderAndAccent:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(52);
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeRectangle:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(61);
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeRoundRectangle:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(62);
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeEllipse:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(63);
                break;
            case Spire.Presentation.ShapeType.CalloutCloud:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(106);
                break;
            case Spire.Presentation.ShapeType.Ribbon:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(53);
                break;
            case Spire.Presentation.ShapeType.Ribbon2:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(54);
                break;
            case Spire.Presentation.ShapeType.EllipseRibbon:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(107);
                break;
            case Spire.Presentation.ShapeType.EllipseRibbon2:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(108);
                break;
            case Spire.Presentation.ShapeType.VerticalScroll:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(97);
                break;
            case Spire.Presentation.ShapeType.HorizontalScroll:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(98);
                break;
            case Spire.Presentation.ShapeType.Wave:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(64);
                break;
            case Spire.Presentation.ShapeType.DoubleWave:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(188);
                break;
            case Spire.Presentation.ShapeType.Plus:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(11);
                break;
            case Spire.Presentation.ShapeType.ProcessFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(109);
                break;
            case Spire.Presentation.ShapeType.DecisionFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(110);
                break;
            case Spire.Presentation.ShapeType.InputOutputFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(111);
                break;
            case Spire.Presentation.ShapeType.PredefinedProcessFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(112);
                break;
            case Spire.Presentation.ShapeType.InternalStorageFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(113);
                break;
            case Spire.Presentation.ShapeType.DocumentFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(114);
                break;
            case Spire.Presentation.ShapeType.MultiDocumentFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(115);
                break;
            case Spire.Presentation.ShapeType.TerminatorFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(116);
                break;
            case Spire.Presentation.ShapeType.PreparationFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(117);
                break;
            case Spire.Presentation.ShapeType.ManualInputFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(118);
                break;
            case Spire.Presentation.ShapeType.ManualOperationFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(119);
                break;
            case Spire.Presentation.ShapeType.ConnectorFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(120);
                break;
            case Spire.Presentation.ShapeType.PunchedCardFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(121);
                break;
            case Spire.Presentation.ShapeType.PunchedTapeFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(122);
                break;
            case Spire.Presentation.ShapeType.SummingJunctionFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(123);
                break;
            case Spire.Presentation.ShapeType.OrFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(124);
                break;
            case Spire.Presentation.ShapeType.CollateFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(125);
                break;
            case Spire.Presentation.ShapeType.SortFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(126);
                break;
            case Spire.Presentation.ShapeType.ExtractFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(127);
                break;
            case Spire.Presentation.ShapeType.MergeFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(128);
                break;
            case Spire.Presentation.ShapeType.OnlineStorageFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(130);
                break;
            case Spire.Presentation.ShapeType.MagneticTapeFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(131);
                break;
            case Spire.Presentation.ShapeType.MagneticDiskFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(132);
                break;
            case Spire.Presentation.ShapeType.MagneticDrumFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(133);
                break;
            case Spire.Presentation.ShapeType.DisplayFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(134);
                break;
            case Spire.Presentation.ShapeType.DelayFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(135);
                break;
            case Spire.Presentation.ShapeType.AlternateProcessFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(176);
                break;
            case Spire.Presentation.ShapeType.OffPageConnectorFlow:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(177);
                break;
            case Spire.Presentation.ShapeType.HomeButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(190);
                break;
            case Spire.Presentation.ShapeType.HelpButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(191);
                break;
            case Spire.Presentation.ShapeType.InformationButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(192);
                break;
            case Spire.Presentation.ShapeType.ForwardOrNextButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(193);
                break;
            case Spire.Presentation.ShapeType.BackOrPreviousButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(194);
                break;
            case Spire.Presentation.ShapeType.EndButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(195);
                break;
            case Spire.Presentation.ShapeType.BeginningButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(196);
                break;
            case Spire.Presentation.ShapeType.ReturnButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(197);
                break;
            case Spire.Presentation.ShapeType.DocumentButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(198);
                break;
            case Spire.Presentation.ShapeType.SoundButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(199);
                break;
            case Spire.Presentation.ShapeType.MovieButton:
                target.__n7a61b53701befdae0eeeffae().atze().dza().__n4e07408562bedb8b60ce05c1(200);
                break;
        }

        // Records the fill category. None, Group and any unlisted fill type all become
        // NotSupported. The gradient, solid and picture blocks below check shape.Fill.FillType
        // again to add details, so this switch only sets the category.
        switch (shape.Fill.FillType)
        {
            case Spire.Presentation.Drawing.FillFormatType.Solid:
                {
                    target.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Solid);
                    break;
                }

            case Spire.Presentation.Drawing.FillFormatType.Picture:
                {
                    target.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Picture);
                    break;
                }

            case Spire.Presentation.Drawing.FillFormatType.Pattern:
                {
                    target.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Pattern);
                    break;
                }

            case Spire.Presentation.Drawing.FillFormatType.Gradient:
                {
                    target.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Gradient);
                    break;
                }

            // None and Group are listed next to default only to make the choice visible; all three
            // write NotSupported.
            case Spire.Presentation.Drawing.FillFormatType.None:
            case Spire.Presentation.Drawing.FillFormatType.Group:
            default:
                {
                    target.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                    break;
                }
        }

        // The outline is switched on only for Solid and Gradient line fills, and only Solid also
        // copies a colour. Any other line fill type makes no call, so the target's outline flag
        // keeps its prior value. A gradient outline gets no colour from here.
        switch (shape.Line.FillType)
        {
            case Spire.Presentation.Drawing.FillFormatType.Solid:
                {
                    target.__n31489056e0916d59fe3add79().atxv(true);
                    target.__n31489056e0916d59fe3add79().atxv(shape.Line.SolidFillColor.Color);
                    break;
                }

            case Spire.Presentation.Drawing.FillFormatType.Gradient:
                {
                    target.__n31489056e0916d59fe3add79().atxv(true);
                    break;
                }
        }

        // Maps the compound line style through the LineStyleValue overload of atxv. None and
        // Single both write 0, so they cannot be told apart in the output. Styles without a case
        // make no call.
        switch (shape.Line.Style)
        {
            case Spire.Presentation.TextLineStyle.None:
                target.__n31489056e0916d59fe3add79().atxv((LineStyleValue)0);
                break;
            case Spire.Presentation.TextLineStyle.Single:
                target.__n31489056e0916d59fe3add79().atxv((LineStyleValue)0);
                break;
            case Spire.Presentation.TextLineStyle.ThickBetweenThin:
                target.__n31489056e0916d59fe3add79().atxv((LineStyleValue)4);
                break;
            case Spire.Presentation.TextLineStyle.ThickThin:
                target.__n31489056e0916d59fe3add79().atxv((LineStyleValue)3);
                break;
            case Spire.Presentation.TextLineStyle.ThinThick:
                target.__n31489056e0916d59fe3add79().atxv((LineStyleValue)2);
                break;
            case Spire.Presentation.TextLineStyle.ThinThin:
                target.__n31489056e0916d59fe3add79().atxv((LineStyleValue)1);
                break;
        }

        // A NaN line width, which the library uses for an unset width, becomes 2. For example,
        // Width = NaN gives 2d and Width = 0.75 passes 0.75 unchanged. A width of 0 is passed
        // through as 0, not replaced.
        target.__n31489056e0916d59fe3add79().atxv(double.IsNaN(shape.Line.Width) ? 2d : shape.Line.Width);
        // Maps the dash style through the DashPatternKind overload of atxw. None, Solid, SystemDot
        // and any unlisted style all write 0, so only the other seven styles produce a non-zero
        // pattern.
        switch (shape.Line.DashStyle)
        {
            case Spire.Presentation.LineDashStyleType.None:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)0);
                break;
            case Spire.Presentation.LineDashStyleType.Dot:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)2);
                break;
            case Spire.Presentation.LineDashStyleType.Dash:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)1);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDash:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)6);
                break;
            case Spire.Presentation.LineDashStyleType.DashDot:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)3);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDashDot:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)8);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDashDotDot:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)10);
                break;
            case Spire.Presentation.LineDashStyleType.Solid:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)0);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDash:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)7);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDashDot:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)9);
                break;
            // SystemDot shares the default branch and is written as 0, the same value as Solid.
            case Spire.Presentation.LineDashStyleType.SystemDot:
            default:
                target.__n31489056e0916d59fe3add79().atxw((DashPatternKind)0);
                break;
        }

        // Start-of-line arrow length, written through the LineEndLengthKind overload of atxv. None
        // and Short both map to 0, Medium to 1 and Long to 2. The end-of-line length below uses
        // atxw instead, so the two overload families are what tell the two ends apart.
        switch (shape.Line.LineBeginLength)
        {
            case Spire.Presentation.LineEndLength.None:
                target.__n31489056e0916d59fe3add79().atxv((LineEndLengthKind)0);
                break;
            case Spire.Presentation.LineEndLength.Long:
                target.__n31489056e0916d59fe3add79().atxv((LineEndLengthKind)2);
                break;
            case Spire.Presentation.LineEndLength.Medium:
                target.__n31489056e0916d59fe3add79().atxv((LineEndLengthKind)1);
                break;
            case Spire.Presentation.LineEndLength.Short:
                target.__n31489056e0916d59fe3add79().atxv((LineEndLengthKind)0);
                break;
        }

        // Join style via the LineJoinKind overload: None and Bevel both write 0, Miter 1 and Round
        // 2. An unlisted join makes no call.
        switch (shape.Line.JoinStyle)
        {
            case Spire.Presentation.LineJoinType.None:
                target.__n31489056e0916d59fe3add79().atxv((LineJoinKind)0);
                break;
            case Spire.Presentation.LineJoinType.Bevel:
                target.__n31489056e0916d59fe3add79().atxv((LineJoinKind)0);
                break;
            case Spire.Presentation.LineJoinType.Miter:
                target.__n31489056e0916d59fe3add79().atxv((LineJoinKind)1);
                break;
            case Spire.Presentation.LineJoinType.Round:
                target.__n31489056e0916d59fe3add79().atxv((LineJoinKind)2);
                break;
        }

        // Start-of-line decoration shape via the LineEndKind overload of atxw. The end-of-line
        // decoration below uses atxv with the same value table, so keep the two tables in step
        // when editing either.
        switch (shape.Line.LineBeginType)
        {
            case Spire.Presentation.LineEndType.None:
                target.__n31489056e0916d59fe3add79().atxw((LineEndKind)0);
                break;
            case Spire.Presentation.LineEndType.Diamond:
                target.__n31489056e0916d59fe3add79().atxw((LineEndKind)3);
                break;
            case Spire.Presentation.LineEndType.NoEnd:
                target.__n31489056e0916d59fe3add79().atxw((LineEndKind)5);
                break;
            case Spire.Presentation.LineEndType.Oval:
                target.__n31489056e0916d59fe3add79().atxw((LineEndKind)4);
                break;
            case Spire.Presentation.LineEndType.TriangleArrowHead:
                target.__n31489056e0916d59fe3add79().atxw((LineEndKind)1);
                break;
            case Spire.Presentation.LineEndType.StealthArrow:
                target.__n31489056e0916d59fe3add79().atxw((LineEndKind)2);
                break;
            // Any unlisted LineEndType, for example Arrow, is written as 0, the same as None.
            default:
                target.__n31489056e0916d59fe3add79().atxw((LineEndKind)0);
                break;
        }

        // Start-of-line decoration width via atxw: None and Narrow write 0, Medium 1 and Wide 2.
        // With no default case, an unlisted width makes no call.
        switch (shape.Line.LineBeginWidth)
        {
            case Spire.Presentation.LineEndWidth.None:
                target.__n31489056e0916d59fe3add79().atxw((LineEndWidthKind)0);
                break;
            case Spire.Presentation.LineEndWidth.Medium:
                target.__n31489056e0916d59fe3add79().atxw((LineEndWidthKind)1);
                break;
            case Spire.Presentation.LineEndWidth.Narrow:
                target.__n31489056e0916d59fe3add79().atxw((LineEndWidthKind)0);
                break;
            case Spire.Presentation.LineEndWidth.Wide:
                target.__n31489056e0916d59fe3add79().atxw((LineEndWidthKind)2);
                break;
        }

        // End-of-line length, using atxw where the start length used atxv. The value table matches
        // the start length: None and Short give 0, Medium 1 and Long 2.
        switch (shape.Line.LineEndLength)
        {
            case Spire.Presentation.LineEndLength.None:
                target.__n31489056e0916d59fe3add79().atxw((LineEndLengthKind)0);
                break;
            case Spire.Presentation.LineEndLength.Long:
                target.__n31489056e0916d59fe3add79().atxw((LineEndLengthKind)2);
                break;
            case Spire.Presentation.LineEndLength.Medium:
                target.__n31489056e0916d59fe3add79().atxw((LineEndLengthKind)1);
                break;
            case Spire.Presentation.LineEndLength.Short:
                target.__n31489056e0916d59fe3add79().atxw((LineEndLengthKind)0);
                break;
        }

        // End-of-line decoration shape, using atxv where the start decoration used atxw. The value
        // table is identical, including the fallback to 0 for unlisted types.
        switch (shape.Line.LineEndType)
        {
            case Spire.Presentation.LineEndType.None:
                target.__n31489056e0916d59fe3add79().atxv((LineEndKind)0);
                break;
            case Spire.Presentation.LineEndType.Diamond:
                target.__n31489056e0916d59fe3add79().atxv((LineEndKind)3);
                break;
            case Spire.Presentation.LineEndType.NoEnd:
                target.__n31489056e0916d59fe3add79().atxv((LineEndKind)5);
                break;
            case Spire.Presentation.LineEndType.Oval:
                target.__n31489056e0916d59fe3add79().atxv((LineEndKind)4);
                break;
            case Spire.Presentation.LineEndType.TriangleArrowHead:
                target.__n31489056e0916d59fe3add79().atxv((LineEndKind)1);
                break;
            case Spire.Presentation.LineEndType.StealthArrow:
                target.__n31489056e0916d59fe3add79().atxv((LineEndKind)2);
                break;
            default:
                target.__n31489056e0916d59fe3add79().atxv((LineEndKind)0);
                break;
        }

        // End-of-line decoration width via atxv. The table matches the start width, and an
        // unlisted width likewise makes no call.
        switch (shape.Line.LineEndWidth)
        {
            case Spire.Presentation.LineEndWidth.None:
                target.__n31489056e0916d59fe3add79().atxv((LineEndWidthKind)0);
                break;
            case Spire.Presentation.LineEndWidth.Medium:
                target.__n31489056e0916d59fe3add79().atxv((LineEndWidthKind)1);
                break;
            case Spire.Presentation.LineEndWidth.Narrow:
                target.__n31489056e0916d59fe3add79().atxv((LineEndWidthKind)0);
                break;
            case Spire.Presentation.LineEndWidth.Wide:
                target.__n31489056e0916d59fe3add79().atxv((LineEndWidthKind)2);
                break;
        }

        // Gradient details are added only for gradient fills, after the category was already set
        // to Gradient above.
        if (shape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Gradient)
        {
            // Maps gradient direction to a FillKind through another aipr overload. None writes 0,
            // the four corner styles write 2 to 5 and FromCenter writes 6. Any other style, such
            // as a linear or shape gradient, writes 1.
            switch (shape.Fill.Gradient.GradientStyle)
            {
                case Spire.Presentation.Drawing.GradientStyle.None:
                    target.__n98010bd9270f9b100b6214a2().aipr((FillKind)0);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCenter:
                    target.__n98010bd9270f9b100b6214a2().aipr((FillKind)6);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner1:
                    target.__n98010bd9270f9b100b6214a2().aipr((FillKind)2);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner2:
                    target.__n98010bd9270f9b100b6214a2().aipr((FillKind)3);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner3:
                    target.__n98010bd9270f9b100b6214a2().aipr((FillKind)4);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner4:
                    target.__n98010bd9270f9b100b6214a2().aipr((FillKind)5);
                    break;
                default:
                    target.__n98010bd9270f9b100b6214a2().aipr((FillKind)1);
                    break;
            }

            // With no stops, no blend is written and the target keeps only the FillKind. A fill
            // with, for example, three stops yields a ColorBlend of length 3.
            if (shape.Fill.Gradient.GradientStops.Count > 0)
            {
                // ColorBlend(n) allocates Colors and Positions arrays of length n, filled with
                // default values. One blend slot is produced per stop, in the stops' collection
                // order.
                System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend(shape.Fill.Gradient.GradientStops.Count);
                for (int i = 0; i < shape.Fill.Gradient.GradientStops.Count; i++)
                {
                    Spire.Presentation.Drawing.GradientStop stop = shape.Fill.Gradient.GradientStops[i];
                    // A stop whose colour name matches Color.Empty's name is skipped, so its slot
                    // keeps the default colour the ColorBlend array was created with. Its position
                    // is still copied below, so the Colors and Positions arrays stay aligned index
                    // for index.
                    if (stop.Color.Color.Name != System.Drawing.Color.Empty.Name)
                    {
                        blend.Colors[i] = stop.Color.Color;
                    }
                    // Positions are copied unchanged, with no sorting, clamping or check for
                    // duplicates. Stops at 0, 0.5 and 1 produce Positions {0, 0.5, 1}.
                    blend.Positions[i] = stop.Position;
                }

                // The finished blend is handed over through the ColorBlend overload of aipr, after
                // the FillKind was set.
                target.__n98010bd9270f9b100b6214a2().aipr(blend);
            }
        }

        // For solid fills the category is written a second time, together with the colour, but
        // only when the colour is not empty. A solid fill whose colour name equals Color.Empty's
        // keeps the Solid category from the first switch and gets no colour from this block.
        if (shape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            System.Drawing.Color solidColor = shape.Fill.SolidColor.Color;
            if (solidColor.Name != System.Drawing.Color.Empty.Name)
            {
                target.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Solid);
                target.__n98010bd9270f9b100b6214a2().aipw(shape.Fill.SolidColor.Color);
            }
        }

        // Because the third test demands ShapeType == Line, the first two tests always hold when
        // it does, and the whole condition is true only for a Line shape whose ShapeStyle is not
        // null. For such a line the fill category is forced to Solid even if the fill switch chose
        // another one.
        if (shape.ShapeType != Spire.Presentation.ShapeType.None &&
        shape.ShapeType != Spire.Presentation.ShapeType.Rectangle &&
        shape.ShapeType == Spire.Presentation.ShapeType.Line &&
        shape.ShapeStyle != null
        )
        {
            // The style's fill colour is written through the Color overload of atxv on the outline
            // object, so it lands on the line colour and can replace the colour copied from
            // shape.Line above.
            target.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Solid);
            target.__n31489056e0916d59fe3add79().atxv(shape.ShapeStyle.FillColor.Color);

            // For a styled line with a gradient fill, the FillKind and blend are written again,
            // using the same mapping and stop copy as the gradient block above. They are written
            // after the category was forced to Solid.
            if (shape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Gradient)
            {
                switch (shape.Fill.Gradient.GradientStyle)
                {
                    case Spire.Presentation.Drawing.GradientStyle.None:
                        target.__n98010bd9270f9b100b6214a2().aipr((FillKind)0);
                        break;
                    case Spire.Presentation.Drawing.GradientStyle.FromCenter:
                        target.__n98010bd9270f9b100b6214a2().aipr((FillKind)6);
                        break;
                    case Spire.Presentation.Drawing.GradientStyle.FromCorner1:
                        target.__n98010bd9270f9b100b6214a2().aipr((FillKind)2);
                        break;
                    case Spire.Presentation.Drawing.GradientStyle.FromCorner2:
                        target.__n98010bd9270f9b100b6214a2().aipr((FillKind)3);
                        break;
                    case Spire.Presentation.Drawing.GradientStyle.FromCorner3:
                        target.__n98010bd9270f9b100b6214a2().aipr((FillKind)4);
                        break;
                    case Spire.Presentation.Drawing.GradientStyle.FromCorner4:
                        target.__n98010bd9270f9b100b6214a2().aipr((FillKind)5);
                        break;
                    default:
                        target.__n98010bd9270f9b100b6214a2().aipr((FillKind)1);
                        break;
                }

                // Same stop copy as before: one slot per stop, empty colours keep the array
                // default and positions are copied as-is.
                if (shape.Fill.Gradient.GradientStops.Count > 0)
                {
                    System.Drawing.Drawing2D.ColorBlend styleBlend = new System.Drawing.Drawing2D.ColorBlend(shape.Fill.Gradient.GradientStops.Count);
                    for (int i = 0; i < shape.Fill.Gradient.GradientStops.Count; i++)
                    {
                        Spire.Presentation.Drawing.GradientStop styleStop = shape.Fill.Gradient.GradientStops[i];
                        if (styleStop.Color.Color.Name != System.Drawing.Color.Empty.Name)
                        {
                            styleBlend.Colors[i] = styleStop.Color.Color;
                        }
                        styleBlend.Positions[i] = styleStop.Position;
                    }

                    target.__n98010bd9270f9b100b6214a2().aipr(styleBlend);
                }
            }
        }

        // Picture fills register their image with cellLocator and store only the returned index on
        // the target. A picture fill without an embedded image leaves the target with just the
        // Picture category. PictureFill and Picture are dereferenced without null checks, so only
        // EmbedImage may be null here.
        if (shape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Picture)
        {
            Spire.Presentation.Drawing.IImageData imageData = shape.Fill.PictureFill.Picture.EmbedImage;
            if (imageData != null)
            {
                // new Bitmap(Image) draws the source into a new bitmap, so the ImagePart owns
                // pixel data separate from the presentation's image object.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imageData.Image);
                ImagePart imagePart = new ImagePart(cellLocator, bitmap);
                // rtq's return value is the index under which the image part is stored. The target
                // refers to the image only through this integer, so the part must stay at that
                // index afterwards.
                int imageIndex = cellLocator.ColorSchemeAccess().rtq(imagePart);
                target.__n98010bd9270f9b100b6214a2().aipw(imageIndex);
            }
        }

        // RotateWithShape is a three-state value: Null makes no call and keeps the target's
        // default, True passes true and False passes false.
        if (shape.Fill.RotateWithShape != Spire.Presentation.TriState.Null)
        {
            target.__n98010bd9270f9b100b6214a2().aipr((shape.Fill.RotateWithShape == Spire.Presentation.TriState.True ? 1 : 0) != 0);
        }

        // When bpg is present and either aich() or aicg() returns true, the rotation is fixed at
        // 180 regardless of shape.Rotation. Otherwise, and whenever bpg is null, the shape's own
        // rotation is used.
        if (shape.bpg != null)
        {
            if (shape.bpg.aich())
            {
                target.__n5feceb66ffc86f38d952786c(180);
            }
            else if (shape.bpg.aicg())
            {
                target.__n5feceb66ffc86f38d952786c(180);
            }
            else
            {
                // The cast truncates toward zero: a rotation of 45.9 becomes 45 and -30.5 becomes
                // -30. No wrap into 0 to 359 is done here.
                target.__n5feceb66ffc86f38d952786c((int)shape.Rotation);
            }
        }
        else
        {
            target.__n5feceb66ffc86f38d952786c((int)shape.Rotation);
        }

        // Paragraph conversion runs only for shapes with a text frame. Shapes without one keep the
        // single entry from CreateTextBody.
        if (shape.__ne7f6c011776e8db7cd330b54() != null)
        {
            if (shape.__ne7f6c011776e8db7cd330b54().Paragraphs.Count > 0)
            {
                int paragraphIndex;
                // paragraphIndex decides whether a paragraph reuses the existing first entry
                // (index 0) or gets a fresh BulletFormat4 that is appended at the end of its pass.
                for (paragraphIndex = 0; paragraphIndex < shape.__ne7f6c011776e8db7cd330b54().Paragraphs.Count; paragraphIndex++)
                {
                    Spire.Presentation.TextParagraph paragraph = shape.__ne7f6c011776e8db7cd330b54().Paragraphs[paragraphIndex];
                    BulletFormat4 bulletFormat = null;
                    // The entry fetched here is already part of paragraphItems, so it is filled in
                    // place and not appended again. This relies on CreateTextBody having left at
                    // least one entry in the collection.
                    if (paragraphIndex == 0)
                    {
                        bulletFormat = paragraphItems.avud(0);
                    }
                    else
                    {
                        // A fresh entry starts with BulletFormat4's defaults for every property
                        // this loop does not set.
                        bulletFormat = new BulletFormat4();
                    }

                    // The bullet flag is written for every paragraph; the bullet details below are
                    // copied only when it is true.
                    bulletFormat.plw(paragraph.HasBullet);
                    if (paragraph.HasBullet)
                    {
                        // The bullet colour is resolved by ColorType. RGB is used directly, Scheme
                        // goes through masterSlide.btp for this master's colour, and KnownColor
                        // builds a temporary ColorFormat with no slide attached to read the
                        // colour. HSL and other types make no colour call.
                        bulletFormat.plw(paragraph.BulletChar);
                        switch (paragraph.BulletColor.ColorType)
                        {
                            case Spire.Presentation.Drawing.ColorType.RGB:
                                bulletFormat.pmd(paragraph.BulletColor.Color);
                                break;
                            case Spire.Presentation.Drawing.ColorType.Scheme:
                                // btp takes the scheme colour slot and returns a colour object
                                // whose Color is used, so scheme bullets follow this master
                                // slide's colour scheme, not the shape's own slide.
                                bulletFormat.pmd(masterSlide.btp(paragraph.BulletColor.SchemeColor).Color);
                                break;
                            case Spire.Presentation.Drawing.ColorType.KnownColor:
                                bulletFormat.pmd(new Spire.Presentation.Drawing.ColorFormat((Spire.Presentation.IActiveSlide)null, paragraph.BulletColor.KnownColor).Color);
                                break;
                            case Spire.Presentation.Drawing.ColorType.HSL:
                            default:
                                break;
                        }

                        // An unset bullet size is NaN and is skipped. Otherwise the size is
                        // truncated to short, so 87.5 becomes 87.
                        if (!float.IsNaN(paragraph.BulletSize))
                        {
                            bulletFormat.pmm((short)paragraph.BulletSize);
                        }

                        // Symbol and Numbered bullets set the BulletKind, and Numbered also copies
                        // the start number and numbering style. Picture bullets write kind 0.
                        // NotDefined and unknown types make no kind call, and any bullet picture
                        // is handled after this switch whatever the type.
                        switch (paragraph.BulletType)
                        {
                            case Spire.Presentation.TextBulletType.Symbol:
                                bulletFormat.plw((BulletKind)1);
                                break;
                            case Spire.Presentation.TextBulletType.Numbered:
                                bulletFormat.plw((BulletKind)2);
                                // The start number passes through unchanged; the library's default
                                // start value is passed on as-is.
                                bulletFormat.plv(paragraph.BulletNumber);
                                // Fixed table from the library's numbered bullet styles to
                                // BulletStyleValue codes. Some pairs share a code: the two Hindi
                                // alpha styles, the two Hindi number styles, and the Korean and
                                // simplified Chinese double-byte period styles. A style without a
                                // case makes no call and keeps the entry's default.
                                switch (paragraph.BulletStyle)
                                {
                                    case Spire.Presentation.NumberedBulletStyle.BulletAlphaLCParenBoth:
                                        bulletFormat.plw((BulletStyleValue)8);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletAlphaLCParenRight:
                                        bulletFormat.plw((BulletStyleValue)9);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletAlphaLCPeriod:
                                        bulletFormat.plw((BulletStyleValue)0);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletAlphaUCParenBoth:
                                        bulletFormat.plw((BulletStyleValue)10);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletAlphaUCParenRight:
                                        bulletFormat.plw((BulletStyleValue)11);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletAlphaUCPeriod:
                                        bulletFormat.plw((BulletStyleValue)1);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletArabicAlphaDash:
                                        bulletFormat.plw((BulletStyleValue)23);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletArabicAbjadDash:
                                        bulletFormat.plw((BulletStyleValue)24);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletArabicDBPeriod:
                                        bulletFormat.plw((BulletStyleValue)29);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletArabicDBPlain:
                                        bulletFormat.plw((BulletStyleValue)28);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletArabicParenBoth:
                                        bulletFormat.plw((BulletStyleValue)12);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletArabicParenRight:
                                        bulletFormat.plw((BulletStyleValue)2);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletArabicPeriod:
                                        bulletFormat.plw((BulletStyleValue)3);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletArabicPlain:
                                        bulletFormat.plw((BulletStyleValue)13);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletCircleNumDBPlain:
                                        bulletFormat.plw((BulletStyleValue)18);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletCircleNumWDBlackPlain:
                                        bulletFormat.plw((BulletStyleValue)20);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletCircleNumWDWhitePlain:
                                        bulletFormat.plw((BulletStyleValue)19);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletHebrewAlphaDash:
                                        bulletFormat.plw((BulletStyleValue)25);
                                        break;
                                    // Both Hindi alpha variants are written with the same code, so
                                    // they cannot be told apart in the output.
                                    case Spire.Presentation.NumberedBulletStyle.BulletHindiAlphaPeriod:
                                    case Spire.Presentation.NumberedBulletStyle.BulletHindiAlpha1Period:
                                        bulletFormat.plw((BulletStyleValue)36);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletHindiNumPeriod:
                                    case Spire.Presentation.NumberedBulletStyle.BulletHindiNumParenRight:
                                        bulletFormat.plw((BulletStyleValue)37);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletKanjiKoreanPeriod:
                                    case Spire.Presentation.NumberedBulletStyle.BulletKanjiSimpChinDBPeriod:
                                        bulletFormat.plw((BulletStyleValue)27);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletKanjiKoreanPlain:
                                        bulletFormat.plw((BulletStyleValue)26);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletRomanLCParenBoth:
                                        bulletFormat.plw((BulletStyleValue)4);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletRomanLCParenRight:
                                        bulletFormat.plw((BulletStyleValue)5);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletRomanLCPeriod:
                                        bulletFormat.plw((BulletStyleValue)6);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletRomanUCParenBoth:
                                        bulletFormat.plw((BulletStyleValue)14);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletRomanUCParenRight:
                                        bulletFormat.plw((BulletStyleValue)15);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletRomanUCPeriod:
                                        bulletFormat.plw((BulletStyleValue)7);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletSimpChinPeriod:
                                        bulletFormat.plw((BulletStyleValue)17);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletSimpChinPlain:
                                        bulletFormat.plw((BulletStyleValue)16);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletThaiAlphaParenBoth:
                                        bulletFormat.plw((BulletStyleValue)32);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletThaiAlphaParenRight:
                                        bulletFormat.plw((BulletStyleValue)31);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletThaiAlphaPeriod:
                                        bulletFormat.plw((BulletStyleValue)30);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletThaiNumParenBoth:
                                        bulletFormat.plw((BulletStyleValue)35);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletThaiNumParenRight:
                                        bulletFormat.plw((BulletStyleValue)34);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletThaiNumPeriod:
                                        bulletFormat.plw((BulletStyleValue)33);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletTradChinPeriod:
                                        bulletFormat.plw((BulletStyleValue)22);
                                        break;
                                    case Spire.Presentation.NumberedBulletStyle.BulletTradChinPlain:
                                        bulletFormat.plw((BulletStyleValue)21);
                                        break;
                                    default:
                                        break;
                                }

                                break;
                            case Spire.Presentation.TextBulletType.Picture:
                                // Picture bullets set kind 0 here; the image itself is attached
                                // below only when the bullet picture has embedded data.
                                bulletFormat.plw((BulletKind)0);
                                break;
                            case Spire.Presentation.TextBulletType.NotDefined:
                            default:
                                break;
                        }

                        // A bullet image is checked independently of BulletType, so any bulleted
                        // paragraph whose BulletPicture has embedded data gets the image.
                        // BulletPicture itself is read without a null check.
                        if (paragraph.BulletPicture.EmbedImage != null)
                        {
                            System.Drawing.Bitmap bulletBitmap = new System.Drawing.Bitmap(paragraph.BulletPicture.EmbedImage.Image);
                            BulletImagePart bulletImage = new BulletImagePart(cellLocator, bulletBitmap);
                            cellLocator.Registry().dqy(bulletImage);
                            // The bullet refers to its image by position, taken as Count - 1 right
                            // after the add, which assumes dqy appends at the end. For example, a
                            // registry holding 4 items has 5 after the add, and the bullet stores
                            // index 4. The cast to short limits the usable index to 32767.
                            bulletFormat.pmz((short)(cellLocator.Registry().get_Count() - 1));
                        }
                    }

                    // Tab size, space after and space before are copied only when set, which the
                    // library marks with NaN, and each is truncated to short. For example,
                    // SpaceBefore = 12.75 is stored as 12.
                    if (!float.IsNaN(paragraph.DefaultTabSize))
                    {
                        bulletFormat.pmo((short)paragraph.DefaultTabSize);
                    }

                    if (!float.IsNaN(paragraph.SpaceAfter))
                    {
                        bulletFormat.pmp((short)paragraph.SpaceAfter);
                    }

                    if (!float.IsNaN(paragraph.SpaceBefore))
                    {
                        // pmd is overloaded: this short call sets space before, while the Color
                        // call above sets the bullet colour and the bool call below sets hanging
                        // punctuation.
                        bulletFormat.pmd((short)paragraph.SpaceBefore);
                    }

                    // Vertical tab and form feed are turned into carriage returns before the text
                    // is stored. For example, "a\vb\fc" becomes "a\rb\rc".
                    bulletFormat.plw(paragraph.Text.Replace("\v", "\r").Replace("\f", "\r"));
                    // Placeholder shapes also take tab size and spacing from the master text style
                    // for the paragraph's level. These calls come after the paragraph's own values
                    // above, so where both are set, the style value is written last.
                    // Non-placeholder shapes skip this block.
                    if (shape.Placeholder != null)
                    {
                        new FontRecord();
                        switch (shape.Placeholder.Type)
                        {
                            case Spire.Presentation.PlaceholderType.Title:
                                // Title placeholders read textStyles["title"]. Negative levels are
                                // skipped, and so are levels whose style entry is null.
                                Spire.Presentation.TextStyle titleStyle = textStyles["title"];
                                // Level is compared against zero before it is used as an index, so
                                // a negative level never reaches LevelStyles.
                                if (paragraph.ParagraphProperties.Level >= 0)
                                {
                                    if (titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
                                    {
                                        if (!float.IsNaN(titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize))
                                        {
                                            bulletFormat.pmo((short)titleStyle.LevelStyles[paragraph.ParagraphProperties.Level + 1].DefaultTabSize);
                                        }

                                        if (!float.IsNaN(titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter))
                                        {
                                            bulletFormat.pmp((short)titleStyle.LevelStyles[paragraph.ParagraphProperties.Level + 1].SpaceAfter);
                                        }

                                        if (!float.IsNaN(titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore))
                                        {
                                            bulletFormat.pmd((short)titleStyle.LevelStyles[paragraph.ParagraphProperties.Level + 1].SpaceBefore);
                                        }
                                    }
                                }

                                break;
                            case Spire.Presentation.PlaceholderType.Body:
                                // Body placeholders read textStyles["body"] and apply the same
                                // three properties, with the same NaN guards and the same short
                                // truncation as the paragraph values.
                                Spire.Presentation.TextStyle bodyStyle = textStyles["body"];
                                if (paragraph.ParagraphProperties.Level >= 0)
                                {
                                    if (bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
                                    {
                                        if (!float.IsNaN(bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize))
                                        {
                                            bulletFormat.pmo((short)bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize);
                                        }

                                        if (!float.IsNaN(bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter))
                                        {
                                            bulletFormat.pmp((short)bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter);
                                        }

                                        if (!float.IsNaN(bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore))
                                        {
                                            bulletFormat.pmd((short)bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore);
                                        }
                                    }
                                }

                                break;
                            case Spire.Presentation.PlaceholderType.NotDefined:
                            case Spire.Presentation.PlaceholderType.CenterTitle:
                            case Spire.Presentation.PlaceholderType.SubTitle:
                            case Spire.Presentation.PlaceholderType.DateAndTime:
                            case Spire.Presentation.PlaceholderType.SlideNumber:
                            case Spire.Presentation.PlaceholderType.Footer:
                            case Spire.Presentation.PlaceholderType.Header:
                            case Spire.Presentation.PlaceholderType.Content:
                            case Spire.Presentation.PlaceholderType.Chart:
                            case Spire.Presentation.PlaceholderType.Table:
                            case Spire.Presentation.PlaceholderType.ClipArt:
                            case Spire.Presentation.PlaceholderType.Diagram:
                            case Spire.Presentation.PlaceholderType.Media:
                            case Spire.Presentation.PlaceholderType.Picture:
                            case Spire.Presentation.PlaceholderType.SlideImage:
                            case Spire.Presentation.PlaceholderType.OrganizationChart:
                            default:
                                // Every placeholder type other than Title and Body, the listed
                                // ones and any unknown one, uses textStyles["default"]. This is
                                // the only key needed for those shapes.
                                Spire.Presentation.TextStyle defaultStyle = textStyles["default"];
                                if (paragraph.ParagraphProperties.Level >= 0)
                                {
                                    if (defaultStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
                                    {
                                        if (!float.IsNaN(defaultStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize))
                                        {
                                            bulletFormat.pmo((short)defaultStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize);
                                        }

                                        if (!float.IsNaN(defaultStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter))
                                        {
                                            bulletFormat.pmp((short)defaultStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter);
                                        }

                                        if (!float.IsNaN(defaultStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore))
                                        {
                                            bulletFormat.pmd((short)defaultStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore);
                                        }
                                    }
                                }

                                break;
                        }
                    }

                    // A paragraph without text ranges keeps its text from above but gets no run
                    // records.
                    if (paragraph.TextRanges.Count > 0)
                    {
                        // Called once per paragraph, before any run is added with tmk below.
                        bulletFormat.pnm().tml();
                        for (int i = 0; i < paragraph.TextRanges.Count; i++)
                        {
                            // One OwnedItem per text range carries that range's text, font index,
                            // height, weight, style, underline and colour. Values are written in
                            // layers: theme font and height 18 first, then placeholder level
                            // defaults, then the range's own values. Where two layers set the same
                            // property, the later call comes last.
                            OwnedItem textRun = new OwnedItem();
                            FontRecord themeFontRecord = new FontRecord();
                            Spire.Presentation.TextFont themeFont;
                            // The theme's major Latin font is resolved for every range, so it is
                            // registered in fontTable on first use, and later ranges only look up
                            // its key.
                            themeFont = masterSlide.Theme.FontScheme.MajorFont.LatinFont;
                            // Dictionary.ContainsValue does a linear scan with TextFont's default
                            // equality. The else branch that follows matches by FontName instead,
                            // so the two lookups can disagree for distinct TextFont objects that
                            // share a name.
                            if (!fontTable.ContainsValue(themeFont))
                            {
                                themeFontRecord.__n5feceb66ffc86f38d952786c(themeFont.FontName);
                                themeFontRecord.__n4b227777d4dd1fc61c6f884f(themeFont.CharSet);
                                themeFontRecord.ajyu(themeFont.PitchFamily);
                                themeFontRecord.__n5feceb66ffc86f38d952786c(themeFont.PitchFamily);
                                // The new key is fontTable.Count read before the insertion. For
                                // example, a table holding 3 fonts stores this font under key 3,
                                // and the record and run below both get 3 from Count - 1. If the
                                // table's keys are not exactly 0 to Count - 1, this Add can hit an
                                // existing key and throw.
                                fontTable.Add(fontTable.Count, themeFont);
                                ((BlockItem)themeFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fontTable.Count - 1));
                                // The run records the same index as the FontRecord, which ties
                                // each run to its position in fontTable.
                                textRun.aigx(fontTable.Count - 1);
                                // The record is added to the document's font list and then
                                // referenced from cellLocator's font scheme, so both lists grow by
                                // one for each font first seen here.
                                cellLocator.Document().ajyd().agqw().ajzw().dkj().Add(themeFontRecord);
                                cellLocator.FontSchemeAccess().dvu(new FontReference(themeFontRecord));
                            }
                            else
                            {
                                // Every entry with the same font name triggers an aigx call, in
                                // enumeration order. If several entries share a name, each one is
                                // written in turn and the last match is written last.
                                foreach (System.Collections.Generic.KeyValuePair<int, Spire.Presentation.TextFont> themeEntry in fontTable)
                                {
                                    if (themeEntry.Value.FontName == themeFont.FontName)
                                    {
                                        textRun.aigx(themeEntry.Key);
                                    }
                                }
                            }

                            // Height 18 is the fallback for ranges with no height from the
                            // placeholder style or the range itself.
                            textRun.aigo((short)18);
                            // Placeholder level defaults for the run: font height, bold, italic,
                            // underline and Latin font from the text style chosen by placeholder
                            // type. Tri-state values marked Null and NaN heights are skipped.
                            // Negative levels skip the whole block.
                            if (shape.Placeholder != null)
                            {
                                // A fresh record for this range's style font. It is filled and
                                // registered only if that font is not yet in fontTable, and it is
                                // discarded otherwise.
                                FontRecord placeholderFontRecord = new FontRecord();
                                switch (shape.Placeholder.Type)
                                {
                                    case Spire.Presentation.PlaceholderType.Title:
                                        Spire.Presentation.TextStyle titleRunStyle = textStyles["title"];
                                        if (paragraph.ParagraphProperties.Level >= 0)
                                        {
                                            if (titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
                                            {
                                                if (!float.IsNaN(titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight))
                                                {
                                                    textRun.aigo((short)titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight);
                                                }

                                                if (titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigq((titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigs((titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigo((titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont != null)
                                                {
                                                    Spire.Presentation.TextFont titleFont = titleRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont;
                                                    // Same registration scheme as the theme font: the
                                                    // key and record index are Count - 1 after the Add.
                                                    // An already known font is matched by name.
                                                    if (!fontTable.ContainsValue(titleFont))
                                                    {
                                                        placeholderFontRecord.__n5feceb66ffc86f38d952786c(titleFont.FontName);
                                                        placeholderFontRecord.__n4b227777d4dd1fc61c6f884f(titleFont.CharSet);
                                                        placeholderFontRecord.ajyu(titleFont.PitchFamily);
                                                        placeholderFontRecord.__n5feceb66ffc86f38d952786c(titleFont.PitchFamily);
                                                        fontTable.Add(fontTable.Count, titleFont);
                                                        ((BlockItem)placeholderFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fontTable.Count - 1));
                                                        textRun.aigx(fontTable.Count - 1);
                                                        cellLocator.Document().ajyd().agqw().ajzw().dkj().Add(placeholderFontRecord);
                                                        cellLocator.FontSchemeAccess().dvu(new FontReference(placeholderFontRecord));
                                                    }
                                                    else
                                                    {
                                                        // Each name match calls aigx, so with duplicate
                                                        // names the run is written once per match, ending
                                                        // with the last one enumerated.
                                                        foreach (System.Collections.Generic.KeyValuePair<int, Spire.Presentation.TextFont> titleEntry in fontTable)
                                                        {
                                                            if (titleEntry.Value.FontName == titleFont.FontName)
                                                            {
                                                                textRun.aigx(titleEntry.Key);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        break;
                                    case Spire.Presentation.PlaceholderType.Body:
                                        Spire.Presentation.TextStyle bodyRunStyle = textStyles["body"];
                                        if (paragraph.ParagraphProperties.Level >= 0)
                                        {
                                            if (bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
                                            {
                                                if (!float.IsNaN(bodyRunStyle.LevelStyles[paragraph.ParagraphProperties.Level + 1].DefaultTextRangeProperties.FontHeight))
                                                {
                                                    textRun.aigo((short)bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight);
                                                }

                                                if (bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigq((bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigs((bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigo((bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont != null)
                                                {
                                                    Spire.Presentation.TextFont bodyFont = bodyRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont;
                                                    if (!fontTable.ContainsValue(bodyFont))
                                                    {
                                                        placeholderFontRecord.__n5feceb66ffc86f38d952786c(bodyFont.FontName);
                                                        placeholderFontRecord.__n4b227777d4dd1fc61c6f884f(bodyFont.CharSet);
                                                        placeholderFontRecord.ajyu(bodyFont.PitchFamily);
                                                        placeholderFontRecord.__n5feceb66ffc86f38d952786c(bodyFont.PitchFamily);
                                                        fontTable.Add(fontTable.Count, bodyFont);
                                                        ((BlockItem)placeholderFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fontTable.Count - 1));
                                                        textRun.aigx(fontTable.Count - 1);
                                                        cellLocator.Document().ajyd().agqw().ajzw().dkj().Add(placeholderFontRecord);
                                                        cellLocator.FontSchemeAccess().dvu(new FontReference(placeholderFontRecord));
                                                    }
                                                    else
                                                    {
                                                        foreach (System.Collections.Generic.KeyValuePair<int, Spire.Presentation.TextFont> bodyEntry in fontTable)
                                                        {
                                                            if (bodyEntry.Value.FontName == bodyFont.FontName)
                                                            {
                                                                textRun.aigx(bodyEntry.Key);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        break;
                                    case Spire.Presentation.PlaceholderType.NotDefined:
                                    case Spire.Presentation.PlaceholderType.CenterTitle:
                                    case Spire.Presentation.PlaceholderType.SubTitle:
                                    case Spire.Presentation.PlaceholderType.DateAndTime:
                                    case Spire.Presentation.PlaceholderType.SlideNumber:
                                    case Spire.Presentation.PlaceholderType.Footer:
                                    case Spire.Presentation.PlaceholderType.Header:
                                    case Spire.Presentation.PlaceholderType.Content:
                                    case Spire.Presentation.PlaceholderType.Chart:
                                    case Spire.Presentation.PlaceholderType.Table:
                                    case Spire.Presentation.PlaceholderType.ClipArt:
                                    case Spire.Presentation.PlaceholderType.Diagram:
                                    case Spire.Presentation.PlaceholderType.Media:
                                    case Spire.Presentation.PlaceholderType.Picture:
                                    case Spire.Presentation.PlaceholderType.SlideImage:
                                    case Spire.Presentation.PlaceholderType.OrganizationChart:
                                    default:
                                        // Non-Title, non-Body placeholders take run defaults from
                                        // textStyles["default"], with the same tri-state, NaN and
                                        // font handling as the title branch.
                                        Spire.Presentation.TextStyle defaultRunStyle = textStyles["default"];
                                        if (paragraph.ParagraphProperties.Level >= 0)
                                        {
                                            if (defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
                                            {
                                                if (!float.IsNaN(defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight))
                                                {
                                                    textRun.aigo((short)defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight);
                                                }

                                                if (!float.IsNaN(defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight))
                                                {
                                                    textRun.aigo((short)defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight);
                                                }

                                                if (defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigq((defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigs((defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine != Spire.Presentation.TriState.Null)
                                                {
                                                    textRun.aigo((defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                                                }

                                                if (defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont != null)
                                                {
                                                    Spire.Presentation.TextFont defaultFont = defaultRunStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont;
                                                    if (!fontTable.ContainsValue(defaultFont))
                                                    {
                                                        placeholderFontRecord.__n5feceb66ffc86f38d952786c(defaultFont.FontName);
                                                        placeholderFontRecord.__n4b227777d4dd1fc61c6f884f(defaultFont.CharSet);
                                                        placeholderFontRecord.ajyu(defaultFont.PitchFamily);
                                                        placeholderFontRecord.__n5feceb66ffc86f38d952786c(defaultFont.PitchFamily);
                                                        fontTable.Add(fontTable.Count, defaultFont);
                                                        ((BlockItem)placeholderFontRecord).__n4b227777d4dd1fc61c6f884f((short)(fontTable.Count - 1));
                                                        textRun.aigx(fontTable.Count - 1);
                                                        cellLocator.Document().ajyd().agqw().ajzw().dkj().Add(placeholderFontRecord);
                                                        cellLocator.FontSchemeAccess().dvu(new FontReference(placeholderFontRecord));
                                                    }
                                                    else
                                                    {
                                                        foreach (System.Collections.Generic.KeyValuePair<int, Spire.Presentation.TextFont> defaultEntry in fontTable)
                                                        {
                                                            if (defaultEntry.Value.FontName == defaultFont.FontName)
                                                            {
                                                                textRun.aigx(defaultEntry.Key);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        break;
                                }
                            }

                            // One record serves both the range's own font and the paragraph's
                            // default font below. If both are new to fontTable, the same object is
                            // filled, added to the document font list and referenced twice,
                            // carrying the values written last.
                            FontRecord rangeFontRecord = new FontRecord();
                            // The range text goes to both aigx and aigo, one from TextInternal and
                            // one from Text, each with vertical tab and form feed replaced by
                            // carriage return, as for the paragraph text.
                            textRun.aigx(paragraph.TextRanges[i].TextInternal.Replace("\v", "\r").Replace("\f", "\r"));
                            textRun.aigo(paragraph.TextRanges[i].Text.Replace("\v", "\r").Replace("\f", "\r"));
                            // For negative levels the colour is copied without checking SolidColor
                            // for null or for an empty colour. For other levels it is copied only
                            // when SolidColor exists and its colour name differs from
                            // Color.Empty's.
                            if (paragraph.ParagraphProperties.Level < 0)
                            {
                                textRun.aigx(paragraph.TextRanges[i].Fill.SolidColor.Color);
                            }
                            else if (paragraph.TextRanges[i].Fill.SolidColor != null)
                            {
                                System.Drawing.Color rangeColor = paragraph.TextRanges[i].Fill.SolidColor.Color;
                                if (rangeColor.Name != System.Drawing.Color.Empty.Name)
                                {
                                    textRun.aigx(paragraph.TextRanges[i].Fill.SolidColor.Color);
                                }
                            }

                            // The range's own height replaces the earlier defaults when it is not
                            // NaN, truncated to short, so 10.5 becomes 10.
                            if (!float.IsNaN(paragraph.TextRanges[i].FontHeight))
                            {
                                textRun.aigo((short)paragraph.TextRanges[i].FontHeight);
                            }

                            // Bold, italic and underline each map TriState.True to true and False
                            // to false. Null leaves whatever the placeholder layer or the defaults
                            // supplied.
                            if (paragraph.TextRanges[i].IsBold != Spire.Presentation.TriState.Null)
                            {
                                textRun.aigq((paragraph.TextRanges[i].IsBold == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                            }

                            if (paragraph.TextRanges[i].IsItalic != Spire.Presentation.TriState.Null)
                            {
                                textRun.aigs((paragraph.TextRanges[i].IsItalic == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                            }

                            // The underline value is taken from IsInheritUnderlineLine and written
                            // through the bool overload of aigo, the same method family that takes
                            // the height and the text.
                            if (paragraph.TextRanges[i].IsInheritUnderlineLine != Spire.Presentation.TriState.Null)
                            {
                                textRun.aigo((paragraph.TextRanges[i].IsInheritUnderlineLine == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                            }

                            // The range's explicit Latin font is registered or looked up. Its
                            // record index comes from the last FontReference in cellLocator's font
                            // scheme plus one, not from fontTable.Count. If that last reference's
                            // aznj() returns 5, the record gets 6, while the run still gets
                            // fontTable.Count - 1 after the Add. This path needs at least one
                            // entry in the font scheme, since it reads index Count - 1.
                            if (paragraph.TextRanges[i].LatinFont != null)
                            {
                                Spire.Presentation.TextFont rangeFont = paragraph.TextRanges[i].LatinFont;
                                if (!fontTable.ContainsValue(rangeFont))
                                {
                                    rangeFontRecord.__n5feceb66ffc86f38d952786c(rangeFont.FontName);
                                    rangeFontRecord.__n4b227777d4dd1fc61c6f884f(rangeFont.CharSet);
                                    rangeFontRecord.ajyu(rangeFont.PitchFamily);
                                    rangeFontRecord.__n5feceb66ffc86f38d952786c(rangeFont.PitchFamily);
                                    ((BlockItem)rangeFontRecord).__n4b227777d4dd1fc61c6f884f((short)(cellLocator.FontSchemeAccess().dvt(cellLocator.FontSchemeAccess().get_Count() - 1).aznj() + 1));
                                    // The new key is fontTable.Count before the Add, and the run
                                    // then takes Count - 1, so the run's index always equals the
                                    // key just used.
                                    fontTable.Add(fontTable.Count, rangeFont);
                                    textRun.aigx(fontTable.Count - 1);
                                    cellLocator.Document().ajyd().agqw().ajzw().dkj().Add(rangeFontRecord);
                                    cellLocator.FontSchemeAccess().dvu(new FontReference(rangeFontRecord));
                                }
                                else
                                {
                                    // Unlike the name-based lookups above, known fonts are matched
                                    // here with ==, which for TextFont is reference equality
                                    // unless that type overloads the operator. A font that
                                    // ContainsValue considered present may therefore match no
                                    // entry and leave the run's index as set earlier.
                                    foreach (System.Collections.Generic.KeyValuePair<int, Spire.Presentation.TextFont> rangeEntry in fontTable)
                                    {
                                        if (rangeEntry.Value == paragraph.TextRanges[i].LatinFont)
                                        {
                                            textRun.aigx(rangeEntry.Key);
                                        }
                                    }
                                }
                            }

                            // The paragraph's default character font is checked after the range
                            // font, so when both are present, the paragraph default's index is
                            // written to the run last. It uses the same index scheme as the range
                            // font, and it reuses rangeFontRecord.
                            if (paragraph.TextRanges[i].Paragraph.DefaultCharacterProperties.LatinFont != null)
                            {
                                Spire.Presentation.TextFont paragraphFont = paragraph.TextRanges[i].Paragraph.DefaultCharacterProperties.LatinFont;
                                if (!fontTable.ContainsValue(paragraphFont))
                                {
                                    rangeFontRecord.__n5feceb66ffc86f38d952786c(paragraphFont.FontName);
                                    rangeFontRecord.__n4b227777d4dd1fc61c6f884f(paragraphFont.CharSet);
                                    rangeFontRecord.ajyu(paragraphFont.PitchFamily);
                                    rangeFontRecord.__n5feceb66ffc86f38d952786c(paragraphFont.PitchFamily);
                                    ((BlockItem)rangeFontRecord).__n4b227777d4dd1fc61c6f884f((short)(cellLocator.FontSchemeAccess().dvt(cellLocator.FontSchemeAccess().get_Count() - 1).aznj() + 1));
                                    // Same key rule as before: key = Count before the Add, and the
                                    // run index = Count - 1 after it. For example, with 7 fonts in
                                    // the table, both are 7.
                                    fontTable.Add(fontTable.Count, paragraphFont);
                                    textRun.aigx(fontTable.Count - 1);
                                    cellLocator.Document().ajyd().agqw().ajzw().dkj().Add(rangeFontRecord);
                                    cellLocator.FontSchemeAccess().dvu(new FontReference(rangeFontRecord));
                                }
                                else
                                {
                                    foreach (System.Collections.Generic.KeyValuePair<int, Spire.Presentation.TextFont> paragraphEntry in fontTable)
                                    {
                                        if (paragraphEntry.Value == paragraph.TextRanges[i].Paragraph.DefaultCharacterProperties.LatinFont)
                                        {
                                            textRun.aigx(paragraphEntry.Key);
                                        }
                                    }
                                }
                            }

                            // The run is added to the paragraph only after all its layers are
                            // written, so each range yields exactly one run, in range order.
                            bulletFormat.pnm().tmk(textRun);
                        }
                    }

                    // Hanging punctuation follows the same tri-state rule: Null makes no call, and
                    // True or False pass the matching bool through the bool overload of pmd.
                    if (paragraph.HangingPunctuation != Spire.Presentation.TriState.Null)
                    {
                        bulletFormat.pmd((paragraph.HangingPunctuation == Spire.Presentation.TriState.True ? 1 : 0) != 0);
                    }

                    // Center, Left, Right and Justify map to AlignmentValue 1, 0, 2 and 3. Every
                    // other alignment, including distributed or unset, writes -1 instead of
                    // leaving the entry's default.
                    switch (paragraph.Alignment)
                    {
                        case Spire.Presentation.TextAlignmentType.Center:
                            bulletFormat.pmh((AlignmentValue)1);
                            break;
                        case Spire.Presentation.TextAlignmentType.Left:
                            bulletFormat.pmh((AlignmentValue)0);
                            break;
                        case Spire.Presentation.TextAlignmentType.Right:
                            bulletFormat.pmh((AlignmentValue)2);
                            break;
                        case Spire.Presentation.TextAlignmentType.Justify:
                            bulletFormat.pmh((AlignmentValue)3);
                            break;
                        // The -1 is written explicitly, so paragraphs with an unlisted alignment
                        // always carry -1 in the output.
                        default:
                            bulletFormat.pmh((AlignmentValue)(-1));
                            break;
                    }

                    // Paragraphs after the first are appended here in document order, after all
                    // their properties and runs are set. The first paragraph is never appended
                    // because it already sits at index 0 of paragraphItems.
                    if (paragraphIndex > 0)
                    {
                        paragraphItems.avue(bulletFormat);
                    }
                }
            }
        }
    }
}
