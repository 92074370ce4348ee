/*
 * Converts one picture shape from a Spire.Presentation slide into a shape in the converter's own
 * container. It copies the embedded image, position and size, alternative text, shape type (as an
 * integer code), fill kind, outline, rotation and hidden state. The image is wrapped in an
 * ImagePart and registered through the resolver's adao() store. The int id that rtn returns is
 * handed to rmi, which creates the shape that every later step writes to. When the picture carries
 * no embedded image data, nothing is registered or created.
 */
using System;

internal sealed partial class PresentationLoader
{

    /// <summary>
    /// Takes the source picture, the resolver that stores image parts, and the container that
    /// receives the new shape; it returns nothing, and its only effects are the registered image
    /// and the written shape. PictureFill.Picture, Fill, Fill.Gradient, Line and, for solid lines,
    /// Line.SolidFillColor are dereferenced without a null test, so the picture must provide them;
    /// only EmbedImage and bpe are checked for null.
    /// </summary>
    private void CopyPictureShape(Spire.Presentation.SlidePicture picture, EntryResolver resolver, Container2 container)
    {
        // EmbedImage is the only value tested before any output is produced. A picture whose fill
        // holds no embedded image skips the whole body, leaving both the resolver and the
        // container untouched.
        Spire.Presentation.Drawing.IImageData imageData = picture.PictureFill.Picture.EmbedImage;

        if (imageData != null)
        {
            
            // The Bitmap(Image) constructor builds a new bitmap of the same size from the image
            // held by imageData, and that new bitmap is what the ImagePart below receives.
            System.Drawing.Bitmap bitmap =
            new System.Drawing.Bitmap(
            imageData.Image);

            // The part is built with the same resolver that stores it on the next line, so the
            // part and its store belong to one resolver.
            ImagePart image = new ImagePart(resolver, bitmap);
            // rtn registers the part in the store returned by adao() and yields an int id. This
            // has to happen before rmi, because that id is rmi's first argument and is what links
            // the new shape to its image.
            int sid = resolver.adao().rtn(image);

            // rmi creates the shape from the image id plus position and size. Each coordinate is
            // cast to int before being multiplied by 8, so fractions are dropped first: X = 72.6
            // gives 72 and then 576, and Width = 100.9 gives 100 and then 800. Negative values
            // truncate toward zero, so -3.7 gives -3 and then -24. The returned object is used for
            // every later write.
            FillWriter shape = container.
            rmi(sid, (int)picture.X * 8, (int)picture.Y * 8,
            (int)picture.Width * 8, (int)picture.Height * 8);

            // The alternative text goes to __n4b227777d4dd1fc61c6f884f. The same member name is
            // called again at the end with the bool IsHidden, so the two calls resolve by argument
            // type to different overloads.
            shape.__n4b227777d4dd1fc61c6f884f(picture.AlternativeText);

            // The outline starts switched off through atxq(false). Only the solid-line check
            // further down switches it back on, so a picture with no line or a non-solid line ends
            // up with the outline off.
            shape.__n31489056e0916d59fe3add79().atxq(false);

            // The source shape type is translated into an integer code, which is written through
            // shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1.
            Spire.Presentation.ShapeType shapeTyp = picture.ShapeType;


            // Each case that writes makes exactly one call with a fixed code and then breaks. The
            // codes do not follow the enum order; for example, RightArrow gives 13 while LeftArrow
            // gives 66. Each code must therefore be looked up on its own when a case is added or
            // changed, because none can be inferred from its neighbours.
            switch (shapeTyp)
            {
                // Custom writes the code 0 like any other value. It is therefore a written code,
                // unlike the cases that only break and write nothing.
                case Spire.Presentation.ShapeType.Custom:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(0);
                    break;
                case Spire.Presentation.ShapeType.Line:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(20);
                    break;
                // LineInverse, like every other case that only breaks and like the default branch,
                // makes no call. For such shapes this method leaves the destination's type code
                // unchanged.
                case Spire.Presentation.ShapeType.LineInverse:
                    break;
                case Spire.Presentation.ShapeType.Triangle:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(5);
                    break;
                // Triangle writes 5 and RightTriangle writes 6, while Rectangle, further down,
                // writes 1. This is one more place where the numbering runs apart from the enum
                // order.
                case Spire.Presentation.ShapeType.RightTriangle:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(6);
                    break;
                case Spire.Presentation.ShapeType.Rectangle:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(1);
                    break;
                case Spire.Presentation.ShapeType.Diamond:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(4);
                    break;
                case Spire.Presentation.ShapeType.Parallelogram:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(7);
                    break;
                // Trapezoid, NonIsoscelesTrapezoid, Heptagon, Decagon and Dodecagon write nothing.
                // Pentagon (56), Hexagon (9) and Octagon (10) do write a code.
                case Spire.Presentation.ShapeType.Trapezoid:
                    break;
                case Spire.Presentation.ShapeType.NonIsoscelesTrapezoid:
                    break;
                case Spire.Presentation.ShapeType.Pentagon:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(56);
                    break;
                case Spire.Presentation.ShapeType.Hexagon:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(9);
                    break;
                case Spire.Presentation.ShapeType.Heptagon:
                    break;
                case Spire.Presentation.ShapeType.Octagon:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(10);
                    break;
                case Spire.Presentation.ShapeType.Decagon:
                    break;
                case Spire.Presentation.ShapeType.Dodecagon:
                    break;
                // Among the stars, FourPointed (187), FivePointed (12), EightPointed (58),
                // SixteenPointed (59), TwentyFourPointed (92) and ThirtyTwoPointed (60) write
                // codes. The six-, seven-, ten- and twelve-pointed stars write none.
                case Spire.Presentation.ShapeType.FourPointedStar:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(187);
                    break;
                case Spire.Presentation.ShapeType.FivePointedStar:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(12);
                    break;
                case Spire.Presentation.ShapeType.SixPointedStar:
                    break;
                case Spire.Presentation.ShapeType.SevenPointedStar:
                    break;
                case Spire.Presentation.ShapeType.EightPointedStar:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(58);
                    break;
                case Spire.Presentation.ShapeType.TenPointedStar:
                    break;
                case Spire.Presentation.ShapeType.TwelvePointedStar:
                    break;
                case Spire.Presentation.ShapeType.SixteenPointedStar:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(59);
                    break;
                case Spire.Presentation.ShapeType.TwentyFourPointedStar:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(92);
                    break;
                case Spire.Presentation.ShapeType.ThirtyTwoPointedStar:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(60);
                    break;
                // RoundCornerRectangle writes 2. The seven snipped and partially rounded rectangle
                // variants that follow only break, so none of them gets a type code.
                case Spire.Presentation.ShapeType.RoundCornerRectangle:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(2);
                    break;
                case Spire.Presentation.ShapeType.OneRoundCornerRectangle:
                    break;
                case Spire.Presentation.ShapeType.TwoSamesideRoundCornerRectangle:
                    break;
                case Spire.Presentation.ShapeType.TwoDiagonalRoundCornerRectangle:
                    break;
                case Spire.Presentation.ShapeType.OneSnipOneRoundCornerRectangle:
                    break;
                case Spire.Presentation.ShapeType.OneSnipCornerRectangle:
                    break;
                case Spire.Presentation.ShapeType.TwoSamesideSnipCornerRectangle:
                    break;
                case Spire.Presentation.ShapeType.TwoDiagonalSnipCornerRectangle:
                    break;
                case Spire.Presentation.ShapeType.Plaque:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(21);
                    break;
                case Spire.Presentation.ShapeType.Ellipse:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(3);
                    break;
                case Spire.Presentation.ShapeType.Teardrop:
                    break;
                case Spire.Presentation.ShapeType.HomePlate:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(15);
                    break;
                case Spire.Presentation.ShapeType.Chevron:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(55);
                    break;
                case Spire.Presentation.ShapeType.PieWedge:
                    break;
                case Spire.Presentation.ShapeType.Pie:
                    break;
                case Spire.Presentation.ShapeType.BlockArc:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(95);
                    break;
                case Spire.Presentation.ShapeType.Donut:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(23);
                    break;
                case Spire.Presentation.ShapeType.NoSmoking:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(57);
                    break;
                // The four single arrows do not share a run of codes. Right is 13, while Left,
                // Down and Up are 66, 67 and 68, with Up placed after Down. LeftRight (69) and
                // UpDown (70) continue that run.
                case Spire.Presentation.ShapeType.RightArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(13);
                    break;
                case Spire.Presentation.ShapeType.LeftArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(66);
                    break;
                case Spire.Presentation.ShapeType.UpArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(68);
                    break;
                case Spire.Presentation.ShapeType.DownArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(67);
                    break;
                case Spire.Presentation.ShapeType.StripedRightArrow:
                    break;
                case Spire.Presentation.ShapeType.NotchedRightArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(94);
                    break;
                case Spire.Presentation.ShapeType.BentUpArrow:
                    break;
                case Spire.Presentation.ShapeType.LeftRightArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(69);
                    break;
                case Spire.Presentation.ShapeType.UpDownArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(70);
                    break;
                case Spire.Presentation.ShapeType.LeftUpArrow:
                    break;
                case Spire.Presentation.ShapeType.LeftRightUpArrow:
                    break;
                case Spire.Presentation.ShapeType.QuadArrow:
                    break;
                // The six callout arrows from CalloutLeftArrow through CalloutUpDownArrow use the
                // consecutive codes 77 to 82 in case order. CalloutQuadArrow breaks without
                // writing.
                case Spire.Presentation.ShapeType.CalloutLeftArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(77);
                    break;
                case Spire.Presentation.ShapeType.CalloutRightArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(78);
                    break;
                case Spire.Presentation.ShapeType.CalloutUpArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(79);
                    break;
                case Spire.Presentation.ShapeType.CalloutDownArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(80);
                    break;
                case Spire.Presentation.ShapeType.CalloutLeftRightArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(81);
                    break;
                case Spire.Presentation.ShapeType.CalloutUpDownArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(82);
                    break;
                case Spire.Presentation.ShapeType.CalloutQuadArrow:
                    break;
                // BentArrow, UTurnArrow, the three circular arrows and SwooshArrow write nothing.
                // The four curved arrows between them use the consecutive codes 102 to 105.
                case Spire.Presentation.ShapeType.BentArrow:
                    break;
                case Spire.Presentation.ShapeType.UTurnArrow:
                    break;
                case Spire.Presentation.ShapeType.CircularArrow:
                    break;
                case Spire.Presentation.ShapeType.LeftCircularArrow:
                    break;
                case Spire.Presentation.ShapeType.LeftRightCircularArrow:
                    break;
                case Spire.Presentation.ShapeType.CurvedRightArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(102);
                    break;
                case Spire.Presentation.ShapeType.CurvedLeftArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(103);
                    break;
                case Spire.Presentation.ShapeType.CurvedUpArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(104);
                    break;
                case Spire.Presentation.ShapeType.CurvedDownArrow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(105);
                    break;
                case Spire.Presentation.ShapeType.SwooshArrow:
                    break;
                case Spire.Presentation.ShapeType.Cube:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(16);
                    break;
                case Spire.Presentation.ShapeType.Can:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(22);
                    break;
                case Spire.Presentation.ShapeType.LightningBolt:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(73);
                    break;
                case Spire.Presentation.ShapeType.Heart:
                    break;
                case Spire.Presentation.ShapeType.Sun:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(183);
                    break;
                case Spire.Presentation.ShapeType.Moon:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(184);
                    break;
                case Spire.Presentation.ShapeType.SmileyFace:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(96);
                    break;
                case Spire.Presentation.ShapeType.IrregularSeal1:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(71);
                    break;
                case Spire.Presentation.ShapeType.IrregularSeal2:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(72);
                    break;
                case Spire.Presentation.ShapeType.FoldedCorner:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(65);
                    break;
                case Spire.Presentation.ShapeType.Bevel:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(84);
                    break;
                // Frame, HalfFrame, Corner, DiagonalStripe and Chord only break. CurvedArc writes
                // 19.
                case Spire.Presentation.ShapeType.Frame:
                    break;
                case Spire.Presentation.ShapeType.HalfFrame:
                    break;
                case Spire.Presentation.ShapeType.Corner:
                    break;
                case Spire.Presentation.ShapeType.DiagonalStripe:
                    break;
                case Spire.Presentation.ShapeType.Chord:
                    break;
                case Spire.Presentation.ShapeType.CurvedArc:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(19);
                    break;
                // The four single brackets and braces take 85 to 88 in case order. The paired
                // forms use 185 and 186.
                case Spire.Presentation.ShapeType.LeftBracket:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(85);
                    break;
                case Spire.Presentation.ShapeType.RightBracket:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(86);
                    break;
                case Spire.Presentation.ShapeType.LeftBrace:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(87);
                    break;
                case Spire.Presentation.ShapeType.RightBrace:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(88);
                    break;
                case Spire.Presentation.ShapeType.BracketPair:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(185);
                    break;
                case Spire.Presentation.ShapeType.BracePair:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(186);
                    break;
                // StraightConnector1 writes nothing. BentConnector2 to BentConnector5 use 33 to
                // 36, and CurvedConnector2 to CurvedConnector5 use 37 to 40, so the connector
                // number and the code both rise by one per case.
                case Spire.Presentation.ShapeType.StraightConnector1:
                    break;
                case Spire.Presentation.ShapeType.BentConnector2:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(33);
                    break;
                case Spire.Presentation.ShapeType.BentConnector3:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(34);
                    break;
                case Spire.Presentation.ShapeType.BentConnector4:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(35);
                    break;
                case Spire.Presentation.ShapeType.BentConnector5:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(36);
                    break;
                case Spire.Presentation.ShapeType.CurvedConnector2:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(37);
                    break;
                case Spire.Presentation.ShapeType.CurvedConnector3:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(38);
                    break;
                case Spire.Presentation.ShapeType.CurvedConnector4:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(39);
                    break;
                case Spire.Presentation.ShapeType.CurvedConnector5:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(40);
                    break;
                // The twelve numbered callouts, from Callout1 through Callout3WithBorderAndAccent,
                // take the unbroken run 41 to 52 in the order the cases are listed.
                case Spire.Presentation.ShapeType.Callout1:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(41);
                    break;
                case Spire.Presentation.ShapeType.Callout2:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(42);
                    break;
                case Spire.Presentation.ShapeType.Callout3:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(43);
                    break;
                case Spire.Presentation.ShapeType.Callout1WithAccent:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(44);
                    break;
                case Spire.Presentation.ShapeType.Callout2WithAccent:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(45);
                    break;
                case Spire.Presentation.ShapeType.Callout3WithAccent:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(46);
                    break;
                case Spire.Presentation.ShapeType.Callout1WithBorder:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(47);
                    break;
                case Spire.Presentation.ShapeType.Callout2WithBorder:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(48);
                    break;
                case Spire.Presentation.ShapeType.Callout3WithBorder:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(49);
                    break;
                case Spire.Presentation.ShapeType.Callout1WithBorderAndAccent:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(50);
                    break;
                case Spire.Presentation.ShapeType.Callout2WithBorderAndAccent:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(51);
                    break;
                case Spire.Presentation.ShapeType.Callout3WithBorderAndAccent:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(52);
                    break;
                // The three wedge callouts use 61 to 63 and CalloutCloud uses 106. Plain Cloud,
                // two cases below, only breaks.
                case Spire.Presentation.ShapeType.CalloutWedgeRectangle:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(61);
                    break;
                case Spire.Presentation.ShapeType.CalloutWedgeRoundRectangle:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(62);
                    break;
                case Spire.Presentation.ShapeType.CalloutWedgeEllipse:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(63);
                    break;
                case Spire.Presentation.ShapeType.CalloutCloud:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(106);
                    break;
                case Spire.Presentation.ShapeType.Cloud:
                    break;
                // Ribbon and Ribbon2 use 53 and 54, while the elliptical ribbons use 107 and 108.
                // LeftRightRibbon writes nothing.
                case Spire.Presentation.ShapeType.Ribbon:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(53);
                    break;
                case Spire.Presentation.ShapeType.Ribbon2:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(54);
                    break;
                case Spire.Presentation.ShapeType.EllipseRibbon:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(107);
                    break;
                case Spire.Presentation.ShapeType.EllipseRibbon2:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(108);
                    break;
                case Spire.Presentation.ShapeType.LeftRightRibbon:
                    break;
                // The two scrolls use 97 and 98. Wave (64) and DoubleWave (188) are far apart,
                // although they sit next to each other in the switch.
                case Spire.Presentation.ShapeType.VerticalScroll:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(97);
                    break;
                case Spire.Presentation.ShapeType.HorizontalScroll:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(98);
                    break;
                case Spire.Presentation.ShapeType.Wave:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(64);
                    break;
                case Spire.Presentation.ShapeType.DoubleWave:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(188);
                    break;
                case Spire.Presentation.ShapeType.Plus:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(11);
                    break;
                // The flowchart cases from ProcessFlow to MergeFlow use the unbroken run 109 to
                // 128. OfflineStorageFlow writes nothing, so 129 is never produced here.
                // OnlineStorageFlow to DelayFlow resume at 130 to 135.
                case Spire.Presentation.ShapeType.ProcessFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(109);
                    break;
                case Spire.Presentation.ShapeType.DecisionFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(110);
                    break;
                case Spire.Presentation.ShapeType.InputOutputFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(111);
                    break;
                case Spire.Presentation.ShapeType.PredefinedProcessFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(112);
                    break;
                case Spire.Presentation.ShapeType.InternalStorageFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(113);
                    break;
                case Spire.Presentation.ShapeType.DocumentFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(114);
                    break;
                case Spire.Presentation.ShapeType.MultiDocumentFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(115);
                    break;
                case Spire.Presentation.ShapeType.TerminatorFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(116);
                    break;
                case Spire.Presentation.ShapeType.PreparationFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(117);
                    break;
                case Spire.Presentation.ShapeType.ManualInputFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(118);
                    break;
                case Spire.Presentation.ShapeType.ManualOperationFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(119);
                    break;
                case Spire.Presentation.ShapeType.ConnectorFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(120);
                    break;
                case Spire.Presentation.ShapeType.PunchedCardFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(121);
                    break;
                case Spire.Presentation.ShapeType.PunchedTapeFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(122);
                    break;
                case Spire.Presentation.ShapeType.SummingJunctionFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(123);
                    break;
                case Spire.Presentation.ShapeType.OrFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(124);
                    break;
                case Spire.Presentation.ShapeType.CollateFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(125);
                    break;
                case Spire.Presentation.ShapeType.SortFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(126);
                    break;
                case Spire.Presentation.ShapeType.ExtractFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(127);
                    break;
                case Spire.Presentation.ShapeType.MergeFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(128);
                    break;
                case Spire.Presentation.ShapeType.OfflineStorageFlow:
                    break;
                case Spire.Presentation.ShapeType.OnlineStorageFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(130);
                    break;
                case Spire.Presentation.ShapeType.MagneticTapeFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(131);
                    break;
                case Spire.Presentation.ShapeType.MagneticDiskFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(132);
                    break;
                case Spire.Presentation.ShapeType.MagneticDrumFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(133);
                    break;
                case Spire.Presentation.ShapeType.DisplayFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(134);
                    break;
                case Spire.Presentation.ShapeType.DelayFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(135);
                    break;
                // AlternateProcessFlow (176) and OffPageConnectorFlow (177) sit outside the 109 to
                // 135 flowchart run.
                case Spire.Presentation.ShapeType.AlternateProcessFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(176);
                    break;
                case Spire.Presentation.ShapeType.OffPageConnectorFlow:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(177);
                    break;
                // BlankButton writes nothing. HomeButton through MovieButton use the unbroken run
                // 190 to 200 in case order.
                case Spire.Presentation.ShapeType.BlankButton:
                    break;
                case Spire.Presentation.ShapeType.HomeButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(190);
                    break;
                case Spire.Presentation.ShapeType.HelpButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(191);
                    break;
                case Spire.Presentation.ShapeType.InformationButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(192);
                    break;
                case Spire.Presentation.ShapeType.ForwardOrNextButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(193);
                    break;
                case Spire.Presentation.ShapeType.BackOrPreviousButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(194);
                    break;
                case Spire.Presentation.ShapeType.EndButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(195);
                    break;
                case Spire.Presentation.ShapeType.BeginningButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(196);
                    break;
                case Spire.Presentation.ShapeType.ReturnButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(197);
                    break;
                case Spire.Presentation.ShapeType.DocumentButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(198);
                    break;
                case Spire.Presentation.ShapeType.SoundButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(199);
                    break;
                case Spire.Presentation.ShapeType.MovieButton:
                    shape.Owner().atyz().dyw().__n4e07408562bedb8b60ce05c1(200);
                    break;
                // Any ShapeType not listed above lands here and, like the empty cases, writes no
                // code.
                default:
                    break;
            }

            // Only the fill kind is written here, through the aipl overload that takes the
            // converter's FillType. This method copies no fill colour, gradient stops or pattern
            // data itself.
            Spire.Presentation.Drawing.FillFormatType fillType = picture.Fill.FillType;
            switch (fillType)
            {
                // FillFormatType.None is written as NoFill. The remaining listed kinds up to
                // Picture keep the same name on the converter side.
                case Spire.Presentation.Drawing.FillFormatType.None:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(Spire.Presentation.Converter.Entity.FillType.NoFill);
                    break;
                case Spire.Presentation.Drawing.FillFormatType.Solid:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(Spire.Presentation.Converter.Entity.FillType.Solid);
                    break;
                case Spire.Presentation.Drawing.FillFormatType.Gradient:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(Spire.Presentation.Converter.Entity.FillType.Gradient);
                    break;
                case Spire.Presentation.Drawing.FillFormatType.Pattern:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(Spire.Presentation.Converter.Entity.FillType.Pattern);
                    break;
                case Spire.Presentation.Drawing.FillFormatType.Picture:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(Spire.Presentation.Converter.Entity.FillType.Picture);
                    break;
                // Group fill has no counterpart and is written as NotSupported. The default branch
                // produces the same result for any value not listed.
                case Spire.Presentation.Drawing.FillFormatType.Group:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                    break;
                default:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                    break;
            }

            // A solid outline reverses the atxq(false) made after creation. atxq(true) switches
            // the outline on, then the colour overload of atxq copies SolidFillColor.Color. Any
            // other line fill type skips both calls, so neither enabling nor colour is written.
            if (picture.Line.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
            {
                shape.__n31489056e0916d59fe3add79().atxq(true);
                shape.__n31489056e0916d59fe3add79().atxq(picture.Line.SolidFillColor.Color);
            }

            // RotateWithShape is three-state. Null writes nothing, True writes true and False
            // writes false, using the aipl overload that takes a bool.
            if (picture.Fill.RotateWithShape != Spire.Presentation.TriState.Null)
            {
                EffectWriter fillWriter = shape.__n98010bd9270f9b100b6214a2();
                fillWriter.aipl(picture.Fill.RotateWithShape == Spire.Presentation.TriState.True);
            }

            // The gradient style is read and written whatever the fill kind is. A solid or picture
            // fill therefore still passes on whatever style Fill.Gradient reports.
            Spire.Presentation.Drawing.GradientStyle
             gradientStyle = picture.Fill.Gradient.GradientStyle;
            // None, the four FromCorner values and FromCenter map to the FillKind2 member with the
            // same name. Any other style reaches the default branch and writes nothing.
            switch (gradientStyle)
            {
                // GradientStyle.None still makes a call and writes FillKind2.None. This differs
                // from the default branch, which skips the write.
                case Spire.Presentation.Drawing.GradientStyle.None:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(FillKind2.None);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner1:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(FillKind2.FromCorner1);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner2:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(FillKind2.FromCorner2);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner3:
                    shape.__n98010bd9270f9b100b6214a2()
                       .aipl(FillKind2.FromCorner3);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner4:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(FillKind2.FromCorner4);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCenter:
                    shape.__n98010bd9270f9b100b6214a2()
                        .aipl(FillKind2.FromCenter);
                    break;
                default:
                    break;
            }

            // The && short-circuits, so aicb runs only when bpe is not null. If aicb returns true,
            // 180 is subtracted from the truncated rotation: 45.7 gives 45 and then -135, and 200
            // gives 20. Otherwise the truncated value, 45 in that example, is passed as is. Both
            // branches cast the object returned by rmi to PathRenderer, so it must be one, or the
            // cast throws InvalidCastException.
            if (picture.bpe != null && picture.bpe.aicb())
            {
                ((PathRenderer)shape).__n5feceb66ffc86f38d952786c(
                     (int)picture.Rotation - 180);
            }
            else
            {
                ((PathRenderer)shape).__n5feceb66ffc86f38d952786c(
                     (int)picture.Rotation);
            }

            // IsHidden goes through the bool overload of the member that received the alternative
            // text near the top. It is the last write made to the shape before the method returns.
            shape.__n4b227777d4dd1fc61c6f884f(picture.IsHidden);

        }

    }

}
