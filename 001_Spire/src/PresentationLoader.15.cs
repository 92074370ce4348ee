internal sealed partial class PresentationLoader
{
    /// <summary>
    /// Builds one shape in the container from a graphic frame entry. It works out the shape's two
    /// corner points from the entry's position, size and flip flags, creates the shape, then copies
    /// the rest onto it: line width, fill kind, visibility, solid and gradient colours, the shape
    /// type code on the geometry's descriptor, and the line's style, dash, join, length, width and
    /// arrow-head settings. Each setting is read from the entry and translated case by case into
    /// the converter's own enums or codes. Nothing is returned; the only result is the shape left
    /// in the container.
    /// </summary>
    private void ExportShapeStyle(GraphicFrameEntry entry, Container2 container)
    {
        // Every local is assigned before it is read. The blend, stop and color locals are touched
        // only when the fill is a gradient.
        FillFormatTarget target;
        LineStyleTarget line;
        System.Drawing.Drawing2D.ColorBlend blend;
        Spire.Presentation.Drawing.GradientStop stop;
        System.Drawing.Color color;
        System.Drawing.Point start;
        System.Drawing.Point end;

        // Start is the frame's anchor corner, scaled by 8 from the entry's coordinates. The cast
        // binds tighter than the multiplication, so each coordinate becomes an int first and is
        // then scaled. If X carries a fraction, an X of 10.6 becomes 10 and then 80, not 84.
        start = default(System.Drawing.Point);
        start.X = (int)entry.X * 8;
        start.Y = (int)entry.Y * 8;
        // Both coordinates of end are overwritten below, so its default (0,0) is never used as a
        // corner.
        end = default(System.Drawing.Point);

        // A horizontal flip puts the end point to the left of the start instead of the right, so
        // the direction from start to end carries the flip into CreateShape. With X = 10 and Width
        // = 5, start.X is 80, and end.X is 40 when flipped or 120 when not.
        if (entry.GroupSpaceFrame.IsFlipX)
        {
            end.X = start.X - (int)entry.Width * 8;
        }
        else
        {
            end.X = start.X + (int)entry.Width * 8;
        }

        // The vertical axis follows the same rule: a vertical flip puts end.Y above start.Y. With
        // Y = 4 and Height = 3, start.Y is 32, and end.Y is 8 when flipped or 56 otherwise.
        if (entry.GroupSpaceFrame.IsFlipY)
        {
            end.Y = start.Y - (int)entry.Height * 8;
        }
        else
        {
            end.Y = start.Y + (int)entry.Height * 8;
        }

        // The shape has to exist before any setter below runs, because every later step goes
        // through target and the fill and line objects it hands out.
        target = container.CreateShape(start, end);

        // The width goes through the line object fetched here. Every later line setting fetches
        // the line again through target.GetLine() for each call.
        line = target.GetLine();
        // A NaN width is never passed on; 1 is used in its place. Any other value is passed
        // through unchanged, including 0 or a negative one.
        if (!double.IsNaN(entry.Line.Width))
        {
            line.SetPrimary(entry.Line.Width);
        }
        else
        {
            line.SetPrimary(1d);
        }

        // Maps the entry's fill kind onto the converter's fill type. Only None, Solid, Gradient,
        // Pattern and Picture have a counterpart; every other value falls to NotSupported. For
        // Solid and Gradient this records only the kind, and the colour or the gradient stops are
        // supplied by the blocks further down.
        switch (entry.Fill.FillType)
        {
            case Spire.Presentation.Drawing.FillFormatType.None:
                target.GetFill().SetFill(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;
            case Spire.Presentation.Drawing.FillFormatType.Solid:
                target.GetFill().SetFill(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;
            case Spire.Presentation.Drawing.FillFormatType.Gradient:
                target.GetFill().SetFill(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;
            case Spire.Presentation.Drawing.FillFormatType.Pattern:
                target.GetFill().SetFill(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;
            case Spire.Presentation.Drawing.FillFormatType.Picture:
                target.GetFill().SetFill(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;
            default:
                target.GetFill().SetFill(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
        }

        // Visibility is copied straight from the entry and does not depend on the fill or line
        // settings around it.
        target.SetHidden(entry.IsHidden);

        // The solid colour is set only when the fill kind is Solid. A pattern or picture fill
        // therefore gets a kind from this method but no colour.
        if (entry.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            target.GetFill().SetSolidColor(entry.Fill.SolidColor.Color);
        }

        // The line colour is set only when the line fill is solid. For any other line fill, the
        // line keeps only its width and the style settings applied further down.
        if (entry.Line.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
        {
            // The boolean SetPrimary call comes before the colour call, and both run only in this
            // branch.
            target.GetLine().SetPrimary(true);
            target.GetLine().SetPrimary(entry.Line.SolidFillColor.Color);
        }

        // For a gradient fill, the kind set in the first switch is followed by a second SetFill
        // call with the gradient style, then a third with the colour blend when there are stops.
        if (entry.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Gradient)
        {
            // Six styles keep their own value. Any other style, including a linear one, is mapped
            // to Linear by the default branch.
            switch (entry.Fill.Gradient.GradientStyle)
            {
                // GradientStyle.None is passed on as FillKind2.None, not folded into Linear.
                case Spire.Presentation.Drawing.GradientStyle.None:
                    target.GetFill().SetFill(FillKind2.None);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner1:
                    target.GetFill().SetFill(FillKind2.FromCorner1);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner2:
                    target.GetFill().SetFill(FillKind2.FromCorner2);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner3:
                    target.GetFill().SetFill(FillKind2.FromCorner3);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCorner4:
                    target.GetFill().SetFill(FillKind2.FromCorner4);
                    break;
                case Spire.Presentation.Drawing.GradientStyle.FromCenter:
                    target.GetFill().SetFill(FillKind2.FromCenter);
                    break;
                default:
                    target.GetFill().SetFill(FillKind2.Linear);
                    break;
            }

            // ColorBlend(count) allocates Colors and Positions arrays of exactly that length, so
            // loop index i lines up with stop i. With three stops, both arrays get three slots.
            blend = new System.Drawing.Drawing2D.ColorBlend(entry.Fill.Gradient.GradientStops.Count);
            // With no stops, the blend has empty arrays and is never passed on. The shape then
            // keeps the gradient style but gets no colour blend from this method.
            if (entry.Fill.Gradient.GradientStops.Count > 0)
            {
                for (int index = 0; index < entry.Fill.Gradient.GradientStops.Count; index++)
                {
                    // Stops are read by index in the order the gradient holds them and written to
                    // the same index in the blend. Their order is kept as is and is not sorted by
                    // position.
                    stop = entry.Fill.Gradient.GradientStops[index];
                    color = stop.Color.Color;
                    // A stop whose colour has the same Name as Color.Empty is not written into
                    // Colors, so that slot keeps the array's default Color value. Its position is
                    // still written below, so Positions gets an entry for every stop.
                    if (color.Name != System.Drawing.Color.Empty.Name)
                    {
                        blend.Colors[index] = stop.Color.Color;
                    }
                    // Positions are copied exactly as each stop gives them, with no scaling or
                    // clamping, so whatever range the stops use reaches the blend unchanged.
                    blend.Positions[index] = stop.Position;
                }
                // The blend is handed to the fill only after every stop has been copied into both
                // arrays.
                target.GetFill().SetFill(blend);
            }
        }

        // Translates the entry's shape type into the numeric code stored on the geometry's shape
        // descriptor. Each case walks the same chain of GetGeometry, GetShape and GetDescriptor
        // before setting the code. There is no default branch, so a shape type that is not listed
        // leaves the descriptor's code untouched by this method.
        switch (entry.ShapeType)
        {
            // Custom maps to code 0. The codes do not follow the order of the enum (Line gets 20
            // while Triangle gets 5), so when this table is edited each case must be checked
            // against its own number.
            case Spire.Presentation.ShapeType.Custom:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(0);
                break;
            case Spire.Presentation.ShapeType.Line:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(20);
                break;
            case Spire.Presentation.ShapeType.Triangle:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(5);
                break;
            case Spire.Presentation.ShapeType.RightTriangle:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(6);
                break;
            case Spire.Presentation.ShapeType.Rectangle:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(1);
                break;
            case Spire.Presentation.ShapeType.Diamond:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(4);
                break;
            case Spire.Presentation.ShapeType.Parallelogram:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(7);
                break;
            case Spire.Presentation.ShapeType.Pentagon:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(56);
                break;
            case Spire.Presentation.ShapeType.Hexagon:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(9);
                break;
            case Spire.Presentation.ShapeType.Octagon:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(10);
                break;
            case Spire.Presentation.ShapeType.FourPointedStar:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(187);
                break;
            case Spire.Presentation.ShapeType.FivePointedStar:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(12);
                break;
            case Spire.Presentation.ShapeType.EightPointedStar:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(58);
                break;
            case Spire.Presentation.ShapeType.SixteenPointedStar:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(59);
                break;
            case Spire.Presentation.ShapeType.TwentyFourPointedStar:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(92);
                break;
            case Spire.Presentation.ShapeType.ThirtyTwoPointedStar:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(60);
                break;
            case Spire.Presentation.ShapeType.RoundCornerRectangle:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(2);
                break;
            case Spire.Presentation.ShapeType.Plaque:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(21);
                break;
            case Spire.Presentation.ShapeType.Ellipse:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(3);
                break;
            case Spire.Presentation.ShapeType.HomePlate:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(15);
                break;
            case Spire.Presentation.ShapeType.Chevron:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(55);
                break;
            case Spire.Presentation.ShapeType.BlockArc:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(95);
                break;
            case Spire.Presentation.ShapeType.Donut:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(23);
                break;
            case Spire.Presentation.ShapeType.NoSmoking:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(57);
                break;
            // The four plain arrows do not take adjacent codes in listing order: right is 13, left
            // 66, down 67 and up 68.
            case Spire.Presentation.ShapeType.RightArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(13);
                break;
            case Spire.Presentation.ShapeType.LeftArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(66);
                break;
            case Spire.Presentation.ShapeType.UpArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(68);
                break;
            case Spire.Presentation.ShapeType.DownArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(67);
                break;
            case Spire.Presentation.ShapeType.NotchedRightArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(94);
                break;
            case Spire.Presentation.ShapeType.LeftRightArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(69);
                break;
            case Spire.Presentation.ShapeType.UpDownArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(70);
                break;
            // The six callout arrows take consecutive codes 77 to 82, in the order left, right,
            // up, down, left-right, up-down.
            case Spire.Presentation.ShapeType.CalloutLeftArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(77);
                break;
            case Spire.Presentation.ShapeType.CalloutRightArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(78);
                break;
            case Spire.Presentation.ShapeType.CalloutUpArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(79);
                break;
            case Spire.Presentation.ShapeType.CalloutDownArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(80);
                break;
            case Spire.Presentation.ShapeType.CalloutLeftRightArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(81);
                break;
            case Spire.Presentation.ShapeType.CalloutUpDownArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(82);
                break;
            // The curved arrows take consecutive codes 102 to 105, in the order right, left, up,
            // down.
            case Spire.Presentation.ShapeType.CurvedRightArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(102);
                break;
            case Spire.Presentation.ShapeType.CurvedLeftArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(103);
                break;
            case Spire.Presentation.ShapeType.CurvedUpArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(104);
                break;
            case Spire.Presentation.ShapeType.CurvedDownArrow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(105);
                break;
            case Spire.Presentation.ShapeType.Cube:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(16);
                break;
            case Spire.Presentation.ShapeType.Can:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(22);
                break;
            case Spire.Presentation.ShapeType.LightningBolt:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(73);
                break;
            case Spire.Presentation.ShapeType.Sun:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(183);
                break;
            case Spire.Presentation.ShapeType.Moon:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(184);
                break;
            case Spire.Presentation.ShapeType.SmileyFace:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(96);
                break;
            case Spire.Presentation.ShapeType.IrregularSeal1:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(71);
                break;
            case Spire.Presentation.ShapeType.IrregularSeal2:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(72);
                break;
            case Spire.Presentation.ShapeType.FoldedCorner:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(65);
                break;
            case Spire.Presentation.ShapeType.Bevel:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(84);
                break;
            case Spire.Presentation.ShapeType.CurvedArc:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(19);
                break;
            // The single brackets and braces take codes 85 to 88, while the bracket and brace
            // pairs sit apart at 185 and 186.
            case Spire.Presentation.ShapeType.LeftBracket:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(85);
                break;
            case Spire.Presentation.ShapeType.RightBracket:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(86);
                break;
            case Spire.Presentation.ShapeType.LeftBrace:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(87);
                break;
            case Spire.Presentation.ShapeType.RightBrace:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(88);
                break;
            case Spire.Presentation.ShapeType.BracketPair:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(185);
                break;
            case Spire.Presentation.ShapeType.BracePair:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(186);
                break;
            // The bent and curved connectors take consecutive codes 33 to 40, each group in the
            // order of its suffix 2 to 5.
            case Spire.Presentation.ShapeType.BentConnector2:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(33);
                break;
            case Spire.Presentation.ShapeType.BentConnector3:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(34);
                break;
            case Spire.Presentation.ShapeType.BentConnector4:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(35);
                break;
            case Spire.Presentation.ShapeType.BentConnector5:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(36);
                break;
            case Spire.Presentation.ShapeType.CurvedConnector2:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(37);
                break;
            case Spire.Presentation.ShapeType.CurvedConnector3:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(38);
                break;
            case Spire.Presentation.ShapeType.CurvedConnector4:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(39);
                break;
            case Spire.Presentation.ShapeType.CurvedConnector5:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(40);
                break;
            // The twelve callout variants take consecutive codes 41 to 52, grouped as plain, with
            // accent, with border, and with border and accent, each group in 1-2-3 order.
            case Spire.Presentation.ShapeType.Callout1:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(41);
                break;
            case Spire.Presentation.ShapeType.Callout2:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(42);
                break;
            case Spire.Presentation.ShapeType.Callout3:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(43);
                break;
            case Spire.Presentation.ShapeType.Callout1WithAccent:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(44);
                break;
            case Spire.Presentation.ShapeType.Callout2WithAccent:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(45);
                break;
            case Spire.Presentation.ShapeType.Callout3WithAccent:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(46);
                break;
            case Spire.Presentation.ShapeType.Callout1WithBorder:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(47);
                break;
            case Spire.Presentation.ShapeType.Callout2WithBorder:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(48);
                break;
            case Spire.Presentation.ShapeType.Callout3WithBorder:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(49);
                break;
            case Spire.Presentation.ShapeType.Callout1WithBorderAndAccent:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(50);
                break;
            case Spire.Presentation.ShapeType.Callout2WithBorderAndAccent:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(51);
                break;
            case Spire.Presentation.ShapeType.Callout3WithBorderAndAccent:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(52);
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeRectangle:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(61);
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeRoundRectangle:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(62);
                break;
            case Spire.Presentation.ShapeType.CalloutWedgeEllipse:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(63);
                break;
            case Spire.Presentation.ShapeType.CalloutCloud:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(106);
                break;
            case Spire.Presentation.ShapeType.Ribbon:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(53);
                break;
            case Spire.Presentation.ShapeType.Ribbon2:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(54);
                break;
            case Spire.Presentation.ShapeType.EllipseRibbon:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(107);
                break;
            case Spire.Presentation.ShapeType.EllipseRibbon2:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(108);
                break;
            case Spire.Presentation.ShapeType.VerticalScroll:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(97);
                break;
            case Spire.Presentation.ShapeType.HorizontalScroll:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(98);
                break;
            case Spire.Presentation.ShapeType.Wave:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(64);
                break;
            case Spire.Presentation.ShapeType.DoubleWave:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(188);
                break;
            case Spire.Presentation.ShapeType.Plus:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(11);
                break;
            // The flowchart shapes run from 109 for ProcessFlow to 128 for MergeFlow, then from
            // 130 to 135; no case uses 129. AlternateProcessFlow and OffPageConnectorFlow sit
            // apart at 176 and 177.
            case Spire.Presentation.ShapeType.ProcessFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(109);
                break;
            case Spire.Presentation.ShapeType.DecisionFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(110);
                break;
            case Spire.Presentation.ShapeType.InputOutputFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(111);
                break;
            case Spire.Presentation.ShapeType.PredefinedProcessFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(112);
                break;
            case Spire.Presentation.ShapeType.InternalStorageFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(113);
                break;
            case Spire.Presentation.ShapeType.DocumentFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(114);
                break;
            case Spire.Presentation.ShapeType.MultiDocumentFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(115);
                break;
            case Spire.Presentation.ShapeType.TerminatorFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(116);
                break;
            case Spire.Presentation.ShapeType.PreparationFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(117);
                break;
            case Spire.Presentation.ShapeType.ManualInputFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(118);
                break;
            case Spire.Presentation.ShapeType.ManualOperationFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(119);
                break;
            case Spire.Presentation.ShapeType.ConnectorFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(120);
                break;
            case Spire.Presentation.ShapeType.PunchedCardFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(121);
                break;
            case Spire.Presentation.ShapeType.PunchedTapeFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(122);
                break;
            case Spire.Presentation.ShapeType.SummingJunctionFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(123);
                break;
            case Spire.Presentation.ShapeType.OrFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(124);
                break;
            case Spire.Presentation.ShapeType.CollateFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(125);
                break;
            case Spire.Presentation.ShapeType.SortFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(126);
                break;
            case Spire.Presentation.ShapeType.ExtractFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(127);
                break;
            case Spire.Presentation.ShapeType.MergeFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(128);
                break;
            case Spire.Presentation.ShapeType.OnlineStorageFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(130);
                break;
            case Spire.Presentation.ShapeType.MagneticTapeFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(131);
                break;
            case Spire.Presentation.ShapeType.MagneticDiskFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(132);
                break;
            case Spire.Presentation.ShapeType.MagneticDrumFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(133);
                break;
            case Spire.Presentation.ShapeType.DisplayFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(134);
                break;
            case Spire.Presentation.ShapeType.DelayFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(135);
                break;
            case Spire.Presentation.ShapeType.AlternateProcessFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(176);
                break;
            case Spire.Presentation.ShapeType.OffPageConnectorFlow:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(177);
                break;
            // The eleven action buttons take consecutive codes 190 to 200, from HomeButton to
            // MovieButton in the order listed.
            case Spire.Presentation.ShapeType.HomeButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(190);
                break;
            case Spire.Presentation.ShapeType.HelpButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(191);
                break;
            case Spire.Presentation.ShapeType.InformationButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(192);
                break;
            case Spire.Presentation.ShapeType.ForwardOrNextButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(193);
                break;
            case Spire.Presentation.ShapeType.BackOrPreviousButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(194);
                break;
            case Spire.Presentation.ShapeType.EndButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(195);
                break;
            case Spire.Presentation.ShapeType.BeginningButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(196);
                break;
            case Spire.Presentation.ShapeType.ReturnButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(197);
                break;
            case Spire.Presentation.ShapeType.DocumentButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(198);
                break;
            case Spire.Presentation.ShapeType.SoundButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(199);
                break;
            case Spire.Presentation.ShapeType.MovieButton:
                target.GetGeometry().GetShape().GetDescriptor().SetShapeTypeCode(200);
                break;
        }

        // Compound line style. None and Single both map to Single, so a line with no style is
        // given Single. There is no default branch, so an unlisted style leaves the setting
        // untouched by this method.
        switch (entry.Line.Style)
        {
            case Spire.Presentation.TextLineStyle.None:
                target.GetLine().SetPrimary(ZOrder.Single);
                break;
            case Spire.Presentation.TextLineStyle.Single:
                target.GetLine().SetPrimary(ZOrder.Single);
                break;
            case Spire.Presentation.TextLineStyle.ThinThin:
                target.GetLine().SetPrimary(ZOrder.ThinThin);
                break;
            case Spire.Presentation.TextLineStyle.ThinThick:
                target.GetLine().SetPrimary(ZOrder.ThinThick);
                break;
            case Spire.Presentation.TextLineStyle.ThickThin:
                target.GetLine().SetPrimary(ZOrder.ThickThin);
                break;
            case Spire.Presentation.TextLineStyle.ThickBetweenThin:
                target.GetLine().SetPrimary(ZOrder.ThickBetweenThin);
                break;
        }

        // Dash pattern, set through SetSecondary. None, Solid and any unlisted style all become
        // Solid. The Large styles map to the long dashes, and the three System styles map to the
        // short ones; for example, SystemDashDot gives ShortDashDot.
        switch (entry.Line.DashStyle)
        {
            case Spire.Presentation.LineDashStyleType.None:
                target.GetLine().SetSecondary(DozenCode.Solid);
                break;
            case Spire.Presentation.LineDashStyleType.Solid:
                target.GetLine().SetSecondary(DozenCode.Solid);
                break;
            case Spire.Presentation.LineDashStyleType.Dot:
                target.GetLine().SetSecondary(DozenCode.Dot);
                break;
            case Spire.Presentation.LineDashStyleType.Dash:
                target.GetLine().SetSecondary(DozenCode.Dash);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDash:
                target.GetLine().SetSecondary(DozenCode.LongDash);
                break;
            case Spire.Presentation.LineDashStyleType.DashDot:
                target.GetLine().SetSecondary(DozenCode.DashDot);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDashDot:
                target.GetLine().SetSecondary(DozenCode.LongDashDot);
                break;
            case Spire.Presentation.LineDashStyleType.LargeDashDotDot:
                target.GetLine().SetSecondary(DozenCode.LongDashDotDot);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDash:
                target.GetLine().SetSecondary(DozenCode.ShortDash);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDot:
                target.GetLine().SetSecondary(DozenCode.ShortDot);
                break;
            case Spire.Presentation.LineDashStyleType.SystemDashDot:
                target.GetLine().SetSecondary(DozenCode.ShortDashDot);
                break;
            default:
                target.GetLine().SetSecondary(DozenCode.Solid);
                break;
        }

        // The begin length is set through SetPrimary, and None is treated as Short. With no
        // default branch, any other value leaves the setting as it was.
        switch (entry.Line.LineBeginLength)
        {
            case Spire.Presentation.LineEndLength.None:
                target.GetLine().SetPrimary(TextAnchor.Short);
                break;
            case Spire.Presentation.LineEndLength.Short:
                target.GetLine().SetPrimary(TextAnchor.Short);
                break;
            case Spire.Presentation.LineEndLength.Medium:
                target.GetLine().SetPrimary(TextAnchor.Medium);
                break;
            case Spire.Presentation.LineEndLength.Long:
                target.GetLine().SetPrimary(TextAnchor.Long);
                break;
        }

        // Join style: None is given Bevel, the same as Bevel itself. An unlisted value leaves the
        // join untouched.
        switch (entry.Line.JoinStyle)
        {
            case Spire.Presentation.LineJoinType.None:
                target.GetLine().SetPrimary(LineJoinKind.Bevel);
                break;
            case Spire.Presentation.LineJoinType.Round:
                target.GetLine().SetPrimary(LineJoinKind.Round);
                break;
            case Spire.Presentation.LineJoinType.Bevel:
                target.GetLine().SetPrimary(LineJoinKind.Bevel);
                break;
            case Spire.Presentation.LineJoinType.Miter:
                target.GetLine().SetPrimary(LineJoinKind.Miter);
                break;
        }

        // The begin arrow head is set through SetSecondary. None and any unlisted type become
        // DashStyle2.None, while NoEnd keeps its own value, so the two are not merged.
        switch (entry.Line.LineBeginType)
        {
            case Spire.Presentation.LineEndType.None:
                target.GetLine().SetSecondary(DashStyle2.None);
                break;
            case Spire.Presentation.LineEndType.TriangleArrowHead:
                target.GetLine().SetSecondary(DashStyle2.Triangle);
                break;
            case Spire.Presentation.LineEndType.StealthArrow:
                target.GetLine().SetSecondary(DashStyle2.Stealth);
                break;
            case Spire.Presentation.LineEndType.Diamond:
                target.GetLine().SetSecondary(DashStyle2.Diamond);
                break;
            case Spire.Presentation.LineEndType.Oval:
                target.GetLine().SetSecondary(DashStyle2.Oval);
                break;
            case Spire.Presentation.LineEndType.NoEnd:
                target.GetLine().SetSecondary(DashStyle2.NoEnd);
                break;
            default:
                target.GetLine().SetSecondary(DashStyle2.None);
                break;
        }

        // The begin width is set through SetSecondary, and None is treated as Narrow. Values not
        // listed leave the setting unchanged.
        switch (entry.Line.LineBeginWidth)
        {
            case Spire.Presentation.LineEndWidth.None:
                target.GetLine().SetSecondary(Orientation2.Narrow);
                break;
            case Spire.Presentation.LineEndWidth.Narrow:
                target.GetLine().SetSecondary(Orientation2.Narrow);
                break;
            case Spire.Presentation.LineEndWidth.Medium:
                target.GetLine().SetSecondary(Orientation2.Medium);
                break;
            case Spire.Presentation.LineEndWidth.Wide:
                target.GetLine().SetSecondary(Orientation2.Wide);
                break;
        }

        // The end length uses the same table as the begin length above, with None and Short both
        // giving Short, but goes through SetSecondary.
        switch (entry.Line.LineEndLength)
        {
            case Spire.Presentation.LineEndLength.None:
                target.GetLine().SetSecondary(TextAnchor.Short);
                break;
            case Spire.Presentation.LineEndLength.Short:
                target.GetLine().SetSecondary(TextAnchor.Short);
                break;
            case Spire.Presentation.LineEndLength.Medium:
                target.GetLine().SetSecondary(TextAnchor.Medium);
                break;
            case Spire.Presentation.LineEndLength.Long:
                target.GetLine().SetSecondary(TextAnchor.Long);
                break;
        }

        // The end arrow head uses the same mapping as the begin type but goes through SetPrimary.
        // The two take the same DashStyle2 values, so which setter receives the value is the only
        // thing that separates them.
        switch (entry.Line.LineEndType)
        {
            case Spire.Presentation.LineEndType.None:
                target.GetLine().SetPrimary(DashStyle2.None);
                break;
            case Spire.Presentation.LineEndType.TriangleArrowHead:
                target.GetLine().SetPrimary(DashStyle2.Triangle);
                break;
            case Spire.Presentation.LineEndType.StealthArrow:
                target.GetLine().SetPrimary(DashStyle2.Stealth);
                break;
            case Spire.Presentation.LineEndType.Diamond:
                target.GetLine().SetPrimary(DashStyle2.Diamond);
                break;
            case Spire.Presentation.LineEndType.Oval:
                target.GetLine().SetPrimary(DashStyle2.Oval);
                break;
            case Spire.Presentation.LineEndType.NoEnd:
                target.GetLine().SetPrimary(DashStyle2.NoEnd);
                break;
            default:
                target.GetLine().SetPrimary(DashStyle2.None);
                break;
        }

        // The end width mirrors the begin width table through SetPrimary. None becomes Narrow, and
        // unlisted values leave the setting unchanged.
        switch (entry.Line.LineEndWidth)
        {
            case Spire.Presentation.LineEndWidth.None:
                target.GetLine().SetPrimary(Orientation2.Narrow);
                break;
            case Spire.Presentation.LineEndWidth.Narrow:
                target.GetLine().SetPrimary(Orientation2.Narrow);
                break;
            case Spire.Presentation.LineEndWidth.Medium:
                target.GetLine().SetPrimary(Orientation2.Medium);
                break;
            case Spire.Presentation.LineEndWidth.Wide:
                target.GetLine().SetPrimary(Orientation2.Wide);
                break;
        }
    }
}
