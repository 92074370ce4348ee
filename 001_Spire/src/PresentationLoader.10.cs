/*
 * Converts one source presentation text shape into a shape record inside a target container,
 * copying its position, text frame settings, geometry kind, fill, outline, rotation and
 * paragraphs. The steps run in a fixed order. A text box is added to the container, and the newest
 * shape record is fetched back and set up one source property at a time. Then each source
 * paragraph and text range is rebuilt as a Paragraph with runs. Fonts are shared across calls
 * through the caller's index-to-font dictionary, which grows as new fonts appear and is mirrored
 * into the resolver's document font list and font reference list. For placeholder shapes, master
 * level styles override the paragraph's own spacing but are themselves overridden by each text
 * range's formatting.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Converter.Entity;
using Spire.Presentation.Drawing;

internal sealed partial class PresentationLoader
{
	/// <summary>
	/// The caller's fonts dictionary is shared, mutable state. Its keys are run font indexes, and
	/// each new font is added under key fonts.Count. For placeholder shapes the styles dictionary
	/// must hold every key looked up below, because indexing a Dictionary with a missing key throws
	/// KeyNotFoundException. The resolver receives every picture, bullet image and font reference
	/// created here. The master slide supplies scheme colors for bullets and the theme's major
	/// Latin font that every run starts from.
	/// </summary>
	private void ConvertShape(MasterSlide masterSlide, TextShape2 shape, Container2 container, EntryResolver resolver, Dictionary<int, TextFont> fonts, Dictionary<string, TextStyle> styles)
	{
		// The cast binds before the multiplication, so each value is truncated and then scaled by
		// 8. An X of 12.7 becomes 12 and then 96, and a width of 0.9 becomes 0. The paragraph loop
		// reads paragraph 0 from this box, so after SetText the box must already hold one
		// paragraph.
		FillConverterBase textBox = container.AddTextShape((int)shape.X * 8, (int)shape.Y * 8, (int)shape.Width * 8, (int)shape.Height * 8).SetText("");
		// Kept as a live list: the paragraph loop writes into its first entry and appends every
		// later paragraph to it.
		ParagraphList2 paragraphs = textBox.GetParagraphs();
		// Middle anchoring and word wrap are the values for a shape without a text frame. A frame
		// replaces the anchor, and only a frame with text replaces the wrap setting.
		textBox.SetAnchor(AnchorCode.Middle);
		// False is passed to the text box's line here. Every later outline setting goes through
		// the shape record fetched back from the container.
		textBox.GetLine().Apply(false);
		textBox.SetWordWrap(true);
		if (shape.GetTextFrame() != null)
		{
			// Top, Center and Bottom map directly. Any other anchor value takes the default branch
			// and becomes Top, not the Middle set above.
			TextAnchorType anchorType = shape.GetTextFrame().AnchoringType;
			switch (anchorType)
			{
			case TextAnchorType.Top:
				textBox.SetAnchor(AnchorCode.Top);
				break;

			case TextAnchorType.Center:
				textBox.SetAnchor(AnchorCode.Middle);
				break;

			case TextAnchorType.Bottom:
				textBox.SetAnchor(AnchorCode.Bottom);
				break;

			default:
				textBox.SetAnchor(AnchorCode.Top);
				break;
			}
			// Both vertical types give the same result: SetSelected(true) plus a 270 degree text
			// rotation. Every other vertical type calls SetSelected(false) and leaves the rotation
			// untouched.
			if (shape.GetTextFrame().VerticalTextType == VerticalTextType.Vertical || shape.GetTextFrame().VerticalTextType == VerticalTextType.EastAsianVertical)
			{
				textBox.SetSelected(true);
				textBox.SetTextRotation(RotationCode.Rotate270);
			}
			else
			{
				textBox.SetSelected(false);
			}
			// With empty frame text, word wrap stays true from above and autofit is never touched.
			if (shape.GetTextFrame().Text != "")
			{
				textBox.SetWordWrap(shape.GetTextFrame().WordWrap);
				// Shape autofit passes true, Normal autofit passes false, and every other autofit
				// type clears the setting instead of passing a value.
				if (shape.GetTextFrame().AutofitType == TextAutofitType.Shape)
				{
					textBox.SetAutoFit(true);
				}
				else if (shape.GetTextFrame().AutofitType == TextAutofitType.Normal)
				{
					textBox.SetAutoFit(false);
				}
				else
				{
					textBox.ClearAutoFit();
				}
			}
		}
		// This fetches the record that AddTextShape just created, assuming it was appended as the
		// container's last shape. Adding or removing container shapes between these two points
		// would make Count - 1 point at a different shape.
		PathRenderer shapeRecord = container.GetShape(container.Count - 1);
		// The source name is copied as is, with no check for null or duplicates.
		shapeRecord.SetName(shape.Name);
		// Text boxes and hidden shapes set the same flag. For any other shape the flag is not
		// written.
		if (shape.IsTextBox || shape.IsHidden)
		{
			shapeRecord.SetFlag(true);
		}
		// Each listed source type writes one numeric kind into the header of the record's owner.
		// Types without a case, including ShapeType.None, leave the header kind unchanged. Only
		// the kind is copied; no geometry adjustments or path data are transferred here.
		ShapeType shapeType = shape.ShapeType;
		switch (shapeType)
		{
		// Custom geometry gets kind 0; its path points are not carried over by this method.
		case ShapeType.Custom:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(0);
			break;

		// A Line gets its kind here; its outline color can be replaced later from the shape style
		// in the Line-only block.
		case ShapeType.Line:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(20);
			break;

		case ShapeType.Triangle:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(5);
			break;

		case ShapeType.RightTriangle:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(6);
			break;

		// Rectangle is also excluded from the shape-style block further down, so it gets only the
		// fill and outline handled in between.
		case ShapeType.Rectangle:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(1);
			break;

		case ShapeType.Diamond:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(4);
			break;

		case ShapeType.Parallelogram:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(7);
			break;

		case ShapeType.Pentagon:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(56);
			break;

		case ShapeType.Hexagon:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(9);
			break;

		case ShapeType.Octagon:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(10);
			break;

		case ShapeType.FourPointedStar:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(187);
			break;

		case ShapeType.FivePointedStar:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(12);
			break;

		case ShapeType.EightPointedStar:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(58);
			break;

		case ShapeType.SixteenPointedStar:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(59);
			break;

		case ShapeType.TwentyFourPointedStar:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(92);
			break;

		case ShapeType.ThirtyTwoPointedStar:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(60);
			break;

		case ShapeType.RoundCornerRectangle:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(2);
			break;

		case ShapeType.Plaque:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(21);
			break;

		case ShapeType.Ellipse:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(3);
			break;

		case ShapeType.HomePlate:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(15);
			break;

		case ShapeType.Chevron:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(55);
			break;

		case ShapeType.BlockArc:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(95);
			break;

		case ShapeType.Donut:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(23);
			break;

		case ShapeType.NoSmoking:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(57);
			break;

		case ShapeType.RightArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(13);
			break;

		case ShapeType.LeftArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(66);
			break;

		case ShapeType.UpArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(68);
			break;

		case ShapeType.DownArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(67);
			break;

		case ShapeType.NotchedRightArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(94);
			break;

		case ShapeType.LeftRightArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(69);
			break;

		case ShapeType.UpDownArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(70);
			break;

		case ShapeType.CalloutLeftArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(77);
			break;

		case ShapeType.CalloutRightArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(78);
			break;

		case ShapeType.CalloutUpArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(79);
			break;

		case ShapeType.CalloutDownArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(80);
			break;

		case ShapeType.CalloutLeftRightArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(81);
			break;

		case ShapeType.CalloutUpDownArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(82);
			break;

		case ShapeType.CurvedRightArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(102);
			break;

		case ShapeType.CurvedLeftArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(103);
			break;

		case ShapeType.CurvedUpArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(104);
			break;

		case ShapeType.CurvedDownArrow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(105);
			break;

		case ShapeType.Cube:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(16);
			break;

		case ShapeType.Can:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(22);
			break;

		case ShapeType.LightningBolt:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(73);
			break;

		case ShapeType.Sun:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(183);
			break;

		case ShapeType.Moon:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(184);
			break;

		case ShapeType.SmileyFace:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(96);
			break;

		case ShapeType.IrregularSeal1:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(71);
			break;

		case ShapeType.IrregularSeal2:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(72);
			break;

		case ShapeType.FoldedCorner:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(65);
			break;

		case ShapeType.Bevel:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(84);
			break;

		case ShapeType.CurvedArc:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(19);
			break;

		case ShapeType.LeftBracket:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(85);
			break;

		case ShapeType.RightBracket:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(86);
			break;

		case ShapeType.LeftBrace:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(87);
			break;

		case ShapeType.RightBrace:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(88);
			break;

		case ShapeType.BracketPair:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(185);
			break;

		case ShapeType.BracePair:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(186);
			break;

		case ShapeType.BentConnector2:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(33);
			break;

		case ShapeType.BentConnector3:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(34);
			break;

		case ShapeType.BentConnector4:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(35);
			break;

		case ShapeType.BentConnector5:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(36);
			break;

		case ShapeType.CurvedConnector2:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(37);
			break;

		case ShapeType.CurvedConnector3:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(38);
			break;

		case ShapeType.CurvedConnector4:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(39);
			break;

		case ShapeType.CurvedConnector5:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(40);
			break;

		case ShapeType.Callout1:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(41);
			break;

		case ShapeType.Callout2:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(42);
			break;

		case ShapeType.Callout3:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(43);
			break;

		case ShapeType.Callout1WithAccent:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(44);
			break;

		case ShapeType.Callout2WithAccent:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(45);
			break;

		case ShapeType.Callout3WithAccent:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(46);
			break;

		case ShapeType.Callout1WithBorder:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(47);
			break;

		case ShapeType.Callout2WithBorder:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(48);
			break;

		case ShapeType.Callout3WithBorder:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(49);
			break;

		case ShapeType.Callout1WithBorderAndAccent:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(50);
			break;

		case ShapeType.Callout2WithBorderAndAccent:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(51);
			break;

		case ShapeType.Callout3WithBorderAndAccent:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(52);
			break;

		case ShapeType.CalloutWedgeRectangle:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(61);
			break;

		case ShapeType.CalloutWedgeRoundRectangle:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(62);
			break;

		case ShapeType.CalloutWedgeEllipse:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(63);
			break;

		case ShapeType.CalloutCloud:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(106);
			break;

		case ShapeType.Ribbon:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(53);
			break;

		case ShapeType.Ribbon2:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(54);
			break;

		case ShapeType.EllipseRibbon:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(107);
			break;

		case ShapeType.EllipseRibbon2:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(108);
			break;

		case ShapeType.VerticalScroll:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(97);
			break;

		case ShapeType.HorizontalScroll:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(98);
			break;

		case ShapeType.Wave:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(64);
			break;

		case ShapeType.DoubleWave:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(188);
			break;

		case ShapeType.Plus:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(11);
			break;

		case ShapeType.ProcessFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(109);
			break;

		case ShapeType.DecisionFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(110);
			break;

		case ShapeType.InputOutputFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(111);
			break;

		case ShapeType.PredefinedProcessFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(112);
			break;

		case ShapeType.InternalStorageFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(113);
			break;

		case ShapeType.DocumentFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(114);
			break;

		case ShapeType.MultiDocumentFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(115);
			break;

		case ShapeType.TerminatorFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(116);
			break;

		case ShapeType.PreparationFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(117);
			break;

		case ShapeType.ManualInputFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(118);
			break;

		case ShapeType.ManualOperationFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(119);
			break;

		case ShapeType.ConnectorFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(120);
			break;

		case ShapeType.PunchedCardFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(121);
			break;

		case ShapeType.PunchedTapeFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(122);
			break;

		case ShapeType.SummingJunctionFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(123);
			break;

		case ShapeType.OrFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(124);
			break;

		case ShapeType.CollateFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(125);
			break;

		case ShapeType.SortFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(126);
			break;

		case ShapeType.ExtractFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(127);
			break;

		case ShapeType.MergeFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(128);
			break;

		case ShapeType.OnlineStorageFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(130);
			break;

		case ShapeType.MagneticTapeFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(131);
			break;

		case ShapeType.MagneticDiskFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(132);
			break;

		case ShapeType.MagneticDrumFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(133);
			break;

		case ShapeType.DisplayFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(134);
			break;

		case ShapeType.DelayFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(135);
			break;

		case ShapeType.AlternateProcessFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(176);
			break;

		case ShapeType.OffPageConnectorFlow:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(177);
			break;

		case ShapeType.HomeButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(190);
			break;

		case ShapeType.HelpButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(191);
			break;

		case ShapeType.InformationButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(192);
			break;

		case ShapeType.ForwardOrNextButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(193);
			break;

		case ShapeType.BackOrPreviousButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(194);
			break;

		case ShapeType.EndButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(195);
			break;

		case ShapeType.BeginningButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(196);
			break;

		case ShapeType.ReturnButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(197);
			break;

		case ShapeType.DocumentButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(198);
			break;

		case ShapeType.SoundButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(199);
			break;

		case ShapeType.MovieButton:
			shapeRecord.Owner().GetRecord().GetHeader().SetShapeKind(200);
			break;
		}
		// This sets only the fill kind. Gradient stops, the solid color and picture data are added
		// by later blocks that test the same FillType again. Any fill type not listed becomes
		// NotSupported.
		FillFormatType fillType = shape.Fill.FillType;
		switch (fillType)
		{
		case FillFormatType.Solid:
			shapeRecord.GetFill().Apply(FillType.Solid);
			break;

		case FillFormatType.Gradient:
			shapeRecord.GetFill().Apply(FillType.Gradient);
			break;

		case FillFormatType.Pattern:
			shapeRecord.GetFill().Apply(FillType.Pattern);
			break;

		case FillFormatType.Picture:
			shapeRecord.GetFill().Apply(FillType.Picture);
			break;

		default:
			shapeRecord.GetFill().Apply(FillType.NotSupported);
			break;
		}
		// Only a solid outline copies a color. A gradient outline passes true but keeps whatever
		// color the line already has, and any other outline fill type leaves both the flag and the
		// color untouched.
		if (shape.Line.FillType == FillFormatType.Solid)
		{
			shapeRecord.GetLine().Apply(true);
			shapeRecord.GetLine().Apply(shape.Line.SolidFillColor.Color);
		}
		else
		{
			if (shape.Line.FillType == FillFormatType.Gradient)
			{
				shapeRecord.GetLine().Apply(true);
			}
		}
		// None and Single both map to Simple; styles without a case leave the compound style
		// unchanged.
		TextLineStyle lineStyle = shape.Line.Style;
		switch (lineStyle)
		{
		case TextLineStyle.None:
			shapeRecord.GetLine().Apply(ZOrder.Simple);
			break;

		case TextLineStyle.Single:
			shapeRecord.GetLine().Apply(ZOrder.Simple);
			break;

		case TextLineStyle.ThinThin:
			shapeRecord.GetLine().Apply(ZOrder.Double);
			break;

		case TextLineStyle.ThinThick:
			shapeRecord.GetLine().Apply(ZOrder.ThinThick);
			break;

		case TextLineStyle.ThickThin:
			shapeRecord.GetLine().Apply(ZOrder.ThickThin);
			break;

		case TextLineStyle.ThickBetweenThin:
			shapeRecord.GetLine().Apply(ZOrder.Triple);
			break;
		}
		// A NaN width is replaced by 2.0, and any other width passes through unchanged, so 0.75
		// stays 0.75.
		shapeRecord.GetLine().Apply(double.IsNaN(shape.Line.Width) ? 2.0 : shape.Line.Width);
		// None, Solid and the default branch all give Solid, so every dash type ends with some
		// value.
		LineDashStyleType dashStyle = shape.Line.DashStyle;
		switch (dashStyle)
		{
		case LineDashStyleType.None:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.Solid);
			break;

		case LineDashStyleType.Solid:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.Solid);
			break;

		case LineDashStyleType.Dot:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.Dot);
			break;

		case LineDashStyleType.Dash:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.Dash);
			break;

		case LineDashStyleType.LargeDash:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.LargeDash);
			break;

		case LineDashStyleType.DashDot:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.DashDot);
			break;

		case LineDashStyleType.LargeDashDot:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.LargeDashDot);
			break;

		case LineDashStyleType.LargeDashDotDot:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.LargeDashDotDot);
			break;

		case LineDashStyleType.SystemDash:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.SystemDash);
			break;

		case LineDashStyleType.SystemDashDot:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.SystemDashDot);
			break;

		case LineDashStyleType.SystemDot:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.SystemDot);
			break;

		default:
			shapeRecord.GetLine().ApplyAlternate(DozenCode.Solid);
			break;
		}
		// Begin and end settings use different overloads. Begin length goes through Apply and end
		// length through ApplyAlternate. For arrow type and arrow width it is the reverse: begin
		// goes through ApplyAlternate and end through Apply. Keep this pairing when editing any of
		// these six switches.
		LineEndLength beginLength = shape.Line.LineBeginLength;
		switch (beginLength)
		{
		// None is treated as Short; lengths without a case leave the begin length unchanged.
		case LineEndLength.None:
			shapeRecord.GetLine().Apply(TextAnchor.Short);
			break;

		case LineEndLength.Short:
			shapeRecord.GetLine().Apply(TextAnchor.Short);
			break;

		case LineEndLength.Medium:
			shapeRecord.GetLine().Apply(TextAnchor.Medium);
			break;

		case LineEndLength.Long:
			shapeRecord.GetLine().Apply(TextAnchor.Long);
			break;
		}
		LineJoinType joinStyle = shape.Line.JoinStyle;
		switch (joinStyle)
		{
		// A join of None becomes Bevel; joins without a case leave the setting unchanged.
		case LineJoinType.None:
			shapeRecord.GetLine().Apply(LineJoinKind.Bevel);
			break;

		case LineJoinType.Bevel:
			shapeRecord.GetLine().Apply(LineJoinKind.Bevel);
			break;

		case LineJoinType.Miter:
			shapeRecord.GetLine().Apply(LineJoinKind.Miter);
			break;

		case LineJoinType.Round:
			shapeRecord.GetLine().Apply(LineJoinKind.Round);
			break;
		}
		// NoEnd maps to Open, while None and every type without a case map to None, so the begin
		// arrow always gets a value.
		LineEndType beginType = shape.Line.LineBeginType;
		switch (beginType)
		{
		case LineEndType.None:
			shapeRecord.GetLine().ApplyAlternate(DashStyle2.None);
			break;

		case LineEndType.NoEnd:
			shapeRecord.GetLine().ApplyAlternate(DashStyle2.Open);
			break;

		case LineEndType.Diamond:
			shapeRecord.GetLine().ApplyAlternate(DashStyle2.Diamond);
			break;

		case LineEndType.Oval:
			shapeRecord.GetLine().ApplyAlternate(DashStyle2.Oval);
			break;

		case LineEndType.TriangleArrowHead:
			shapeRecord.GetLine().ApplyAlternate(DashStyle2.Triangle);
			break;

		case LineEndType.StealthArrow:
			shapeRecord.GetLine().ApplyAlternate(DashStyle2.Stealth);
			break;

		default:
			shapeRecord.GetLine().ApplyAlternate(DashStyle2.None);
			break;
		}
		LineEndWidth beginWidth = shape.Line.LineBeginWidth;
		switch (beginWidth)
		{
		// None is treated as Narrow, matching the end width mapping below.
		case LineEndWidth.None:
			shapeRecord.GetLine().ApplyAlternate(Orientation2.Narrow);
			break;

		case LineEndWidth.Narrow:
			shapeRecord.GetLine().ApplyAlternate(Orientation2.Narrow);
			break;

		case LineEndWidth.Medium:
			shapeRecord.GetLine().ApplyAlternate(Orientation2.Medium);
			break;

		case LineEndWidth.Wide:
			shapeRecord.GetLine().ApplyAlternate(Orientation2.Wide);
			break;
		}
		// Same mapping as the begin length, sent through ApplyAlternate.
		LineEndLength endLength = shape.Line.LineEndLength;
		switch (endLength)
		{
		case LineEndLength.None:
			shapeRecord.GetLine().ApplyAlternate(TextAnchor.Short);
			break;

		case LineEndLength.Short:
			shapeRecord.GetLine().ApplyAlternate(TextAnchor.Short);
			break;

		case LineEndLength.Medium:
			shapeRecord.GetLine().ApplyAlternate(TextAnchor.Medium);
			break;

		case LineEndLength.Long:
			shapeRecord.GetLine().ApplyAlternate(TextAnchor.Long);
			break;
		}
		// Same mapping as the begin type, sent through Apply, with None as the fallback.
		LineEndType endType = shape.Line.LineEndType;
		switch (endType)
		{
		case LineEndType.None:
			shapeRecord.GetLine().Apply(DashStyle2.None);
			break;

		case LineEndType.NoEnd:
			shapeRecord.GetLine().Apply(DashStyle2.Open);
			break;

		case LineEndType.Diamond:
			shapeRecord.GetLine().Apply(DashStyle2.Diamond);
			break;

		case LineEndType.Oval:
			shapeRecord.GetLine().Apply(DashStyle2.Oval);
			break;

		case LineEndType.TriangleArrowHead:
			shapeRecord.GetLine().Apply(DashStyle2.Triangle);
			break;

		case LineEndType.StealthArrow:
			shapeRecord.GetLine().Apply(DashStyle2.Stealth);
			break;

		default:
			shapeRecord.GetLine().Apply(DashStyle2.None);
			break;
		}
		// None is treated as Narrow; widths without a case leave the end width unchanged.
		LineEndWidth endWidth = shape.Line.LineEndWidth;
		switch (endWidth)
		{
		case LineEndWidth.None:
			shapeRecord.GetLine().Apply(Orientation2.Narrow);
			break;

		case LineEndWidth.Narrow:
			shapeRecord.GetLine().Apply(Orientation2.Narrow);
			break;

		case LineEndWidth.Medium:
			shapeRecord.GetLine().Apply(Orientation2.Medium);
			break;

		case LineEndWidth.Wide:
			shapeRecord.GetLine().Apply(Orientation2.Wide);
			break;
		}
		// None, the four corners and the center map to their own kinds. Every other gradient style
		// falls through to Linear.
		if (shape.Fill.FillType == FillFormatType.Gradient)
		{
			GradientStyle gradientStyle = shape.Fill.Gradient.GradientStyle;
			switch (gradientStyle)
			{
			case GradientStyle.None:
				shapeRecord.GetFill().Apply(FillKind2.None);
				break;

			case GradientStyle.FromCorner1:
				shapeRecord.GetFill().Apply(FillKind2.Corner1);
				break;

			case GradientStyle.FromCorner2:
				shapeRecord.GetFill().Apply(FillKind2.Corner2);
				break;

			case GradientStyle.FromCorner3:
				shapeRecord.GetFill().Apply(FillKind2.Corner3);
				break;

			case GradientStyle.FromCorner4:
				shapeRecord.GetFill().Apply(FillKind2.Corner4);
				break;

			case GradientStyle.FromCenter:
				shapeRecord.GetFill().Apply(FillKind2.Center);
				break;

			default:
				shapeRecord.GetFill().Apply(FillKind2.Linear);
				break;
			}
			// ColorBlend allocates its Colors and Positions arrays at the stop count, so each stop
			// writes into the slot with its own index. For three stops at 0, 0.5 and 1, Positions
			// becomes {0, 0.5, 1} and Colors holds the three stop colors.
			ColorBlend blend = new ColorBlend(shape.Fill.Gradient.GradientStops.Count);
			// With no stops the blend is created but never applied, so the fill keeps only its
			// gradient kind.
			if (shape.Fill.Gradient.GradientStops.Count > 0)
			{
				for (int stopIndex = 0; stopIndex < shape.Fill.Gradient.GradientStops.Count; stopIndex++)
				{
					GradientStop stop = shape.Fill.Gradient.GradientStops[stopIndex];
					Color stopColor = stop.Color.Color;
					// A stop whose color name equals Color.Empty's name is not copied. Its color
					// slot keeps the array's default Color, while its position is still written.
					if (stopColor.Name != Color.Empty.Name)
					{
						blend.Colors[stopIndex] = stop.Color.Color;
					}
					blend.Positions[stopIndex] = stop.Position;
				}
				// Applied once, after every slot has been filled.
				shapeRecord.GetFill().Apply(blend);
			}
		}
		// This repeats the Solid kind from the switch above and then assigns the color. Both
		// happen only when the color's name differs from Color.Empty's; otherwise the kind is
		// still Solid from before, with no color assigned here.
		if (shape.Fill.FillType == FillFormatType.Solid)
		{
			Color solidColor = shape.Fill.SolidColor.Color;
			if (solidColor.Name != Color.Empty.Name)
			{
				shapeRecord.GetFill().Apply(FillType.Solid);
				shapeRecord.GetFill().Assign(shape.Fill.SolidColor.Color);
			}
		}
		// Only the Line branch inside does any work. A Line already passes both outer tests, so
		// the inner condition alone decides.
		if (shape.ShapeType != ShapeType.None && shape.ShapeType != ShapeType.Rectangle)
		{
			// A Line with a shape style gets a Solid fill kind and takes its outline color from
			// the style's fill color. This runs after the outline color from the line's own solid
			// fill, so in this case the style color is applied last.
			if (shape.ShapeType == ShapeType.Line && shape.ShapeStyle != null)
			{
				shapeRecord.GetFill().Apply(FillType.Solid);
				shapeRecord.GetLine().Apply(shape.ShapeStyle.FillColor.Color);
				// For a gradient fill the gradient kind and stops are applied a second time,
				// replacing the Solid kind set just above. The mapping and stop copying match the
				// earlier gradient block.
				if (shape.Fill.FillType == FillFormatType.Gradient)
				{
					GradientStyle lineGradientStyle = shape.Fill.Gradient.GradientStyle;
					switch (lineGradientStyle)
					{
					case GradientStyle.None:
						shapeRecord.GetFill().Apply(FillKind2.None);
						break;

					case GradientStyle.FromCorner1:
						shapeRecord.GetFill().Apply(FillKind2.Corner1);
						break;

					case GradientStyle.FromCorner2:
						shapeRecord.GetFill().Apply(FillKind2.Corner2);
						break;

					case GradientStyle.FromCorner3:
						shapeRecord.GetFill().Apply(FillKind2.Corner3);
						break;

					case GradientStyle.FromCorner4:
						shapeRecord.GetFill().Apply(FillKind2.Corner4);
						break;

					case GradientStyle.FromCenter:
						shapeRecord.GetFill().Apply(FillKind2.Center);
						break;

					default:
						shapeRecord.GetFill().Apply(FillKind2.Linear);
						break;
					}
					// Same layout as the first blend: one slot per stop, positions always copied,
					// and colors skipped when their name equals Color.Empty's.
					ColorBlend lineBlend = new ColorBlend(shape.Fill.Gradient.GradientStops.Count);
					if (shape.Fill.Gradient.GradientStops.Count > 0)
					{
						for (int stopIndex = 0; stopIndex < shape.Fill.Gradient.GradientStops.Count; stopIndex++)
						{
							GradientStop lineStop = shape.Fill.Gradient.GradientStops[stopIndex];
							Color lineStopColor = lineStop.Color.Color;
							if (lineStopColor.Name != Color.Empty.Name)
							{
								lineBlend.Colors[stopIndex] = lineStop.Color.Color;
							}
							lineBlend.Positions[stopIndex] = lineStop.Position;
						}
						shapeRecord.GetFill().Apply(lineBlend);
					}
				}
			}
		}
		// The embedded image is copied into a new Bitmap, wrapped for the resolver and registered,
		// and the fill stores the index that Register returns. A picture fill without an embedded
		// image keeps the Picture kind but gets no image index.
		if (shape.Fill.FillType == FillFormatType.Picture)
		{
			IImageData imageData = shape.Fill.PictureFill.Picture.EmbedImage;
			if (imageData != null)
			{
				Bitmap bmp = new Bitmap(imageData.Image);
				ImagePart image = new ImagePart(resolver, bmp);
				int pictureIndex = resolver.GetImages().Register(image);
				shapeRecord.GetFill().Assign(pictureIndex);
			}
		}
		// A Null tri-state leaves the fill's rotate-with-shape setting alone. True and False pass
		// true and false.
		if (shape.Fill.RotateWithShape != TriState.Null)
		{
			shapeRecord.GetFill().Apply(shape.Fill.RotateWithShape == TriState.True);
		}
		// Without a transform, the rotation is truncated to an int, so 45.9 degrees becomes 45.
		// With a transform, a horizontal or a vertical flip replaces the rotation with 180
		// whatever the source angle, and an unflipped shape uses the truncated rotation.
		if (shape.Transform == null)
		{
			shapeRecord.SetRotation((int)shape.Rotation);
		}
		else
		{
			if (shape.Transform.IsFlippedHorizontally())
			{
				shapeRecord.SetRotation(180);
			}
			else
			{
				if (shape.Transform.IsFlippedVertically())
				{
					shapeRecord.SetRotation(180);
				}
				else
				{
					shapeRecord.SetRotation((int)shape.Rotation);
				}
			}
		}
		// Source paragraphs are rebuilt in order. Paragraph 0 is written into the box's existing
		// first paragraph. Each later paragraph is a new object appended only at the end of its
		// iteration, after its properties and runs are set.
		if (shape.GetTextFrame() != null && shape.GetTextFrame().Paragraphs.Count > 0)
		{
			for (int i = 0; i < shape.GetTextFrame().Paragraphs.Count; i++)
			{
				TextParagraph paragraph = shape.GetTextFrame().Paragraphs[i];
				Paragraph pp;
				if (i == 0)
				{
					pp = paragraphs.GetAt(0);
				}
				else
				{
					pp = new Paragraph();
				}
				// The bullet flag is always copied. The other bullet fields are set only when it
				// is true, so a paragraph without a bullet keeps their current values.
				pp.Set(paragraph.HasBullet);
				if (paragraph.HasBullet)
				{
					pp.Set(paragraph.BulletChar);
					ColorType bulletColorType = paragraph.BulletColor.ColorType;
					// Only KnownColor, Scheme and RGB set a bullet color; any other color type
					// leaves it unset. Scheme colors are resolved through the master slide, and
					// known colors through a ColorFormat built with no slide.
					switch (bulletColorType)
					{
					case ColorType.KnownColor:
						pp.SetBulletColor(new ColorFormat((IActiveSlide)null, paragraph.BulletColor.KnownColor).Color);
						break;

					case ColorType.Scheme:
						pp.SetBulletColor(masterSlide.GetSchemeColor(paragraph.BulletColor.SchemeColor).Color);
						break;

					case ColorType.RGB:
						pp.SetBulletColor(paragraph.BulletColor.Color);
						break;
					}
					// A NaN size is skipped. Other sizes are truncated to short, so 87.5 becomes
					// 87.
					if (!float.IsNaN(paragraph.BulletSize))
					{
						pp.SetBulletSize((short)paragraph.BulletSize);
					}
					TextBulletType bulletType = paragraph.BulletType;
					// Only Numbered also copies the start number. Bullet types without a case
					// leave the mode unchanged.
					switch (bulletType)
					{
					case TextBulletType.Symbol:
						pp.Set(SelectionMode.Symbol);
						break;

					case TextBulletType.Numbered:
						pp.Set(SelectionMode.Numbered);
						pp.SetStartNumber(paragraph.BulletNumber);
						break;

					case TextBulletType.Picture:
						pp.Set(SelectionMode.Picture);
						break;
					}
					// Each numbered style maps to one ResultCode2 value; styles without a case
					// leave the numbering format unchanged.
					if (paragraph.BulletType == TextBulletType.Numbered)
					{
						NumberedBulletStyle bulletStyle = paragraph.BulletStyle;
						switch (bulletStyle)
						{
						case NumberedBulletStyle.BulletAlphaLCPeriod:
							pp.Set(ResultCode2.AlphaLowerPeriod);
							break;

						case NumberedBulletStyle.BulletAlphaUCPeriod:
							pp.Set(ResultCode2.AlphaUpperPeriod);
							break;

						case NumberedBulletStyle.BulletArabicParenRight:
							pp.Set(ResultCode2.ArabicParenRight);
							break;

						case NumberedBulletStyle.BulletArabicPeriod:
							pp.Set(ResultCode2.ArabicPeriod);
							break;

						case NumberedBulletStyle.BulletRomanLCParenBoth:
							pp.Set(ResultCode2.RomanLowerParenBoth);
							break;

						case NumberedBulletStyle.BulletRomanLCParenRight:
							pp.Set(ResultCode2.RomanLowerParenRight);
							break;

						case NumberedBulletStyle.BulletRomanLCPeriod:
							pp.Set(ResultCode2.RomanLowerPeriod);
							break;

						case NumberedBulletStyle.BulletRomanUCPeriod:
							pp.Set(ResultCode2.RomanUpperPeriod);
							break;

						case NumberedBulletStyle.BulletAlphaLCParenBoth:
							pp.Set(ResultCode2.AlphaLowerParenBoth);
							break;

						case NumberedBulletStyle.BulletAlphaLCParenRight:
							pp.Set(ResultCode2.AlphaLowerParenRight);
							break;

						case NumberedBulletStyle.BulletAlphaUCParenBoth:
							pp.Set(ResultCode2.AlphaUpperParenBoth);
							break;

						case NumberedBulletStyle.BulletAlphaUCParenRight:
							pp.Set(ResultCode2.AlphaUpperParenRight);
							break;

						case NumberedBulletStyle.BulletArabicParenBoth:
							pp.Set(ResultCode2.ArabicParenBoth);
							break;

						case NumberedBulletStyle.BulletArabicPlain:
							pp.Set(ResultCode2.ArabicPlain);
							break;

						case NumberedBulletStyle.BulletRomanUCParenBoth:
							pp.Set(ResultCode2.RomanUpperParenBoth);
							break;

						case NumberedBulletStyle.BulletRomanUCParenRight:
							pp.Set(ResultCode2.RomanUpperParenRight);
							break;

						case NumberedBulletStyle.BulletSimpChinPlain:
							pp.Set(ResultCode2.SimplifiedChinesePlain);
							break;

						case NumberedBulletStyle.BulletSimpChinPeriod:
							pp.Set(ResultCode2.SimplifiedChinesePeriod);
							break;

						case NumberedBulletStyle.BulletCircleNumDBPlain:
							pp.Set(ResultCode2.CircleNumberDoubleBytePlain);
							break;

						case NumberedBulletStyle.BulletCircleNumWDWhitePlain:
							pp.Set(ResultCode2.CircleNumberWingdingsWhitePlain);
							break;

						case NumberedBulletStyle.BulletCircleNumWDBlackPlain:
							pp.Set(ResultCode2.CircleNumberWingdingsBlackPlain);
							break;

						case NumberedBulletStyle.BulletTradChinPlain:
							pp.Set(ResultCode2.TraditionalChinesePlain);
							break;

						case NumberedBulletStyle.BulletTradChinPeriod:
							pp.Set(ResultCode2.TraditionalChinesePeriod);
							break;

						case NumberedBulletStyle.BulletArabicAlphaDash:
							pp.Set(ResultCode2.ArabicAlphaDash);
							break;

						case NumberedBulletStyle.BulletArabicAbjadDash:
							pp.Set(ResultCode2.ArabicAbjadDash);
							break;

						case NumberedBulletStyle.BulletHebrewAlphaDash:
							pp.Set(ResultCode2.HebrewAlphaDash);
							break;

						case NumberedBulletStyle.BulletKanjiKoreanPlain:
							pp.Set(ResultCode2.KanjiKoreanPlain);
							break;

						case NumberedBulletStyle.BulletKanjiKoreanPeriod:
							pp.Set(ResultCode2.KanjiKoreanPeriod);
							break;

						case NumberedBulletStyle.BulletArabicDBPlain:
							pp.Set(ResultCode2.ArabicDoubleBytePlain);
							break;

						case NumberedBulletStyle.BulletArabicDBPeriod:
							pp.Set(ResultCode2.ArabicDoubleBytePeriod);
							break;

						case NumberedBulletStyle.BulletThaiAlphaPeriod:
							pp.Set(ResultCode2.ThaiAlphaPeriod);
							break;

						case NumberedBulletStyle.BulletThaiAlphaParenRight:
							pp.Set(ResultCode2.ThaiAlphaParenRight);
							break;

						case NumberedBulletStyle.BulletThaiAlphaParenBoth:
							pp.Set(ResultCode2.ThaiAlphaParenBoth);
							break;

						case NumberedBulletStyle.BulletThaiNumPeriod:
							pp.Set(ResultCode2.ThaiNumberPeriod);
							break;

						case NumberedBulletStyle.BulletThaiNumParenRight:
							pp.Set(ResultCode2.ThaiNumberParenRight);
							break;

						case NumberedBulletStyle.BulletThaiNumParenBoth:
							pp.Set(ResultCode2.ThaiNumberParenBoth);
							break;

						case NumberedBulletStyle.BulletHindiAlphaPeriod:
							pp.Set(ResultCode2.HindiAlphaPeriod);
							break;

						case NumberedBulletStyle.BulletHindiNumPeriod:
							pp.Set(ResultCode2.HindiNumberPeriod);
							break;

						case NumberedBulletStyle.BulletKanjiSimpChinDBPeriod:
							pp.Set(ResultCode2.KanjiKoreanPeriod);
							break;

						case NumberedBulletStyle.BulletHindiNumParenRight:
							pp.Set(ResultCode2.HindiNumberPeriod);
							break;

						case NumberedBulletStyle.BulletHindiAlpha1Period:
							pp.Set(ResultCode2.HindiAlphaPeriod);
							break;
						}
					}
					// Bullet images go into a plain list, and the paragraph stores the new image's
					// position, Count - 1 after the Add, cast to short. With two images already in
					// the list, this one gets index 2. Each bulleted paragraph with a picture adds
					// its own entry, even if the image repeats.
					if (paragraph.BulletPicture.EmbedImage != null)
					{
						Bitmap bitmap = new Bitmap(paragraph.BulletPicture.EmbedImage.Image);
						BulletImagePart bulletImage = new BulletImagePart(resolver, bitmap);
						resolver.GetBulletImages().Add(bulletImage);
						pp.SetBulletImageIndex((short)(resolver.GetBulletImages().Count - 1));
					}
				}
				// NaN values are skipped, and the rest are truncated to short. For placeholder
				// shapes, the level styles applied next can override all three.
				if (!float.IsNaN(paragraph.DefaultTabSize))
				{
					pp.SetTabSize((short)paragraph.DefaultTabSize);
				}
				if (!float.IsNaN(paragraph.SpaceAfter))
				{
					pp.SetSpaceAfter((short)paragraph.SpaceAfter);
				}
				if (!float.IsNaN(paragraph.SpaceBefore))
				{
					pp.SetSpaceBefore((short)paragraph.SpaceBefore);
				}
				string text = paragraph.Text.Replace("", " ");
				// Each vertical tab becomes one space, so the stored text keeps the same length as
				// the source text.
				text = text.Replace('\v', ' ');
				pp.Set(text);
				// For placeholder shapes, the master style for the placeholder kind overrides tab
				// size and spacing at the paragraph's level. These calls run after the paragraph's
				// own values, so a paragraph SpaceBefore of 6 with a level style SpaceBefore of 12
				// ends as 12. Title and Body use their own style entries, and every other
				// placeholder type uses one shared entry.
				if (shape.Placeholder != null)
				{
					switch (shape.Placeholder.Type)
					{
					case PlaceholderType.Title:
						TextStyle titleStyle = styles["title"];
						// Negative levels skip the style. The level is otherwise used directly as
						// an index, so it must lie within the range of LevelStyles.
						if (paragraph.ParagraphProperties.Level >= 0)
						{
							if (titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
							{
								if (!float.IsNaN(titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize))
								{
									pp.SetTabSize((short)titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize);
								}
								if (!float.IsNaN(titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter))
								{
									pp.SetSpaceAfter((short)titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter);
								}
								if (!float.IsNaN(titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore))
								{
									pp.SetSpaceBefore((short)titleStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore);
								}
							}
						}
						break;

					// Same overrides as the title case, read from the body style.
					case PlaceholderType.Body:
						TextStyle bodyStyle = styles["body"];
						if (paragraph.ParagraphProperties.Level >= 0)
						{
							if (bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
							{
								if (!float.IsNaN(bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize))
								{
									pp.SetTabSize((short)bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize);
								}
								if (!float.IsNaN(bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter))
								{
									pp.SetSpaceAfter((short)bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter);
								}
								if (!float.IsNaN(bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore))
								{
									pp.SetSpaceBefore((short)bodyStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore);
								}
							}
						}
						break;

					// Same overrides again, from the entry shared by all other placeholder types.
					default:
						TextStyle otherStyle = styles[""];
						if (paragraph.ParagraphProperties.Level >= 0)
						{
							if (otherStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
							{
								if (!float.IsNaN(otherStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize))
								{
									pp.SetTabSize((short)otherStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTabSize);
								}
								if (!float.IsNaN(otherStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter))
								{
									pp.SetSpaceAfter((short)otherStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceAfter);
								}
								if (!float.IsNaN(otherStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore))
								{
									pp.SetSpaceBefore((short)otherStyle.LevelStyles[(int)paragraph.ParagraphProperties.Level].SpaceBefore);
								}
							}
						}
						break;
					}
				}
				// When the source paragraph has ranges, the paragraph's existing runs are cleared
				// and one run is built per range. A paragraph without ranges keeps whatever runs
				// it already had.
				if (paragraph.TextRanges.Count > 0)
				{
					pp.GetRuns().Clear();
					for (int j = 0; j < paragraph.TextRanges.Count; j++)
					{
						// Each run is built in layers. It starts from the theme's major Latin font
						// at size 18, then takes placeholder level defaults, then the range's own
						// formatting, then the paragraph's default Latin font. Each later layer
						// overwrites what an earlier one set.
						LineFormat4 ff = new LineFormat4();
						FontBuilder themeFontBuilder = new FontBuilder();
						// A font not yet in the dictionary is added under key fonts.Count, which
						// keeps the keys dense. With three fonts keyed 0 to 2, the new font gets
						// key 3, instance 3 and run index 3. The same builder is added to the
						// document font list and wrapped in a new FontReference, so the
						// dictionary, font list and reference list grow together.
						TextFont majorFont = masterSlide.Theme.FontScheme.MajorFont.LatinFont;
						if (!fonts.ContainsValue(majorFont))
						{
							themeFontBuilder.SetName(majorFont.FontName);
							themeFontBuilder.SetCharSet(majorFont.CharSet);
							themeFontBuilder.SetPitch(majorFont.PitchFamily);
							themeFontBuilder.SetFamily(majorFont.PitchFamily);
							fonts.Add(fonts.Count, majorFont);
							themeFontBuilder.SetInstance((short)(fonts.Count - 1));
							ff.SetFontIndex(fonts.Count - 1);
							resolver.GetDocument().GetEnvironment().GetFontCollection().GetFontList().GetItems().Add(themeFontBuilder);
							resolver.GetFontReferences().Add(new FontReference(themeFontBuilder));
						}
						else
						{
							// A known font is found by name. The loop does not stop at its first
							// match, so if several entries share the name, the last one enumerated
							// sets the index.
							foreach (KeyValuePair<int, TextFont> current in fonts)
							{
								if (current.Value.FontName == majorFont.FontName)
								{
									ff.SetFontIndex(current.Key);
								}
							}
						}
						// 18 is kept unless a level style or the range itself supplies a height.
						ff.SetFontSize((short)18);
						if (shape.Placeholder != null)
						{
							// One builder serves whichever style branch runs, since only one case
							// executes for each run.
							FontBuilder placeholderFontBuilder = new FontBuilder();
							switch (shape.Placeholder.Type)
							{
							case PlaceholderType.Title:
								TextStyle cr = styles["title"];
								// Level defaults for the run: height, bold, italic, underline and
								// Latin font, each copied only when it is set, meaning not NaN and
								// not Null.
								if (paragraph.ParagraphProperties.Level >= 0)
								{
									if (cr.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
									{
										if (!float.IsNaN(cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight))
										{
											ff.SetFontSize((short)cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight);
										}
										if (cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold != TriState.Null)
										{
											ff.SetBold(cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold == TriState.True);
										}
										if (cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic != TriState.Null)
										{
											ff.SetItalic(cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic == TriState.True);
										}
										if (cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine != TriState.Null)
										{
											ff.SetUnderline(cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine == TriState.True);
										}
										if (cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont != null)
										{
											TextFont latinFont = cr.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont;
											// The level's Latin font is registered or looked up
											// exactly like the theme font above, and it replaces
											// the theme font's index on the run.
											if (!fonts.ContainsValue(latinFont))
											{
												placeholderFontBuilder.SetName(latinFont.FontName);
												placeholderFontBuilder.SetCharSet(latinFont.CharSet);
												placeholderFontBuilder.SetPitch(latinFont.PitchFamily);
												placeholderFontBuilder.SetFamily(latinFont.PitchFamily);
												fonts.Add(fonts.Count, latinFont);
												placeholderFontBuilder.SetInstance((short)(fonts.Count - 1));
												ff.SetFontIndex(fonts.Count - 1);
												resolver.GetDocument().GetEnvironment().GetFontCollection().GetFontList().GetItems().Add(placeholderFontBuilder);
												resolver.GetFontReferences().Add(new FontReference(placeholderFontBuilder));
											}
											else
											{
												foreach (KeyValuePair<int, TextFont> current2 in fonts)
												{
													if (current2.Value.FontName == latinFont.FontName)
													{
														ff.SetFontIndex(current2.Key);
													}
												}
											}
										}
									}
								}
								break;

							case PlaceholderType.Body:
								// Same run defaults as the title case, read from the body style.
								TextStyle oe = styles["body"];
								if (paragraph.ParagraphProperties.Level >= 0)
								{
									if (oe.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
									{
										if (!float.IsNaN(oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight))
										{
											ff.SetFontSize((short)oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight);
										}
										if (oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold != TriState.Null)
										{
											ff.SetBold(oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold == TriState.True);
										}
										if (oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic != TriState.Null)
										{
											ff.SetItalic(oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic == TriState.True);
										}
										if (oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine != TriState.Null)
										{
											ff.SetUnderline(oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine == TriState.True);
										}
										if (oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont != null)
										{
											TextFont latinFont2 = oe.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont;
											if (!fonts.ContainsValue(latinFont2))
											{
												placeholderFontBuilder.SetName(latinFont2.FontName);
												placeholderFontBuilder.SetCharSet(latinFont2.CharSet);
												placeholderFontBuilder.SetPitch(latinFont2.PitchFamily);
												placeholderFontBuilder.SetFamily(latinFont2.PitchFamily);
												fonts.Add(fonts.Count, latinFont2);
												placeholderFontBuilder.SetInstance((short)(fonts.Count - 1));
												ff.SetFontIndex(fonts.Count - 1);
												resolver.GetDocument().GetEnvironment().GetFontCollection().GetFontList().GetItems().Add(placeholderFontBuilder);
												resolver.GetFontReferences().Add(new FontReference(placeholderFontBuilder));
											}
											else
											{
												foreach (KeyValuePair<int, TextFont> current3 in fonts)
												{
													if (current3.Value.FontName == latinFont2.FontName)
													{
														ff.SetFontIndex(current3.Key);
													}
												}
											}
										}
									}
								}
								break;

							default:
								// Same run defaults from the entry shared by other placeholder
								// types.
								TextStyle f2 = styles[""];
								if (paragraph.ParagraphProperties.Level >= 0)
								{
									if (f2.LevelStyles[(int)paragraph.ParagraphProperties.Level] != null)
									{
										if (!float.IsNaN(f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight))
										{
											ff.SetFontSize((short)f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight);
										}
										if (!float.IsNaN(f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight))
										{
											ff.SetFontSize((short)f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.FontHeight);
										}
										if (f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold != TriState.Null)
										{
											ff.SetBold(f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsBold == TriState.True);
										}
										if (f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic != TriState.Null)
										{
											ff.SetItalic(f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsItalic == TriState.True);
										}
										if (f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine != TriState.Null)
										{
											ff.SetUnderline(f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.IsInheritUnderlineLine == TriState.True);
										}
										if (f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont != null)
										{
											TextFont latinFont3 = f2.LevelStyles[(int)paragraph.ParagraphProperties.Level].DefaultTextRangeProperties.LatinFont;
											if (!fonts.ContainsValue(latinFont3))
											{
												placeholderFontBuilder.SetName(latinFont3.FontName);
												placeholderFontBuilder.SetCharSet(latinFont3.CharSet);
												placeholderFontBuilder.SetPitch(latinFont3.PitchFamily);
												placeholderFontBuilder.SetFamily(latinFont3.PitchFamily);
												fonts.Add(fonts.Count, latinFont3);
												placeholderFontBuilder.SetInstance((short)(fonts.Count - 1));
												ff.SetFontIndex(fonts.Count - 1);
												resolver.GetDocument().GetEnvironment().GetFontCollection().GetFontList().GetItems().Add(placeholderFontBuilder);
												resolver.GetFontReferences().Add(new FontReference(placeholderFontBuilder));
											}
											else
											{
												foreach (KeyValuePair<int, TextFont> current4 in fonts)
												{
													if (current4.Value.FontName == latinFont3.FontName)
													{
														ff.SetFontIndex(current4.Key);
													}
												}
											}
										}
									}
								}
								break;
							}
						}
						// The range's own formatting comes next and overrides the theme and level
						// defaults set above.
						TextRange tempRange = paragraph.TextRanges[j];
						FontBuilder rangeFontBuilder = new FontBuilder();
						// Both the internal and the displayed text are stored, with vertical tabs
						// turned into spaces as in the paragraph text.
						ff.SetRawText(tempRange.TextInternal.Replace("", " ").Replace("\v", " "));
						ff.SetText(tempRange.Text.Replace("", " ").Replace("\v", " "));
						// Ranges at a negative level always copy the solid fill color. Other
						// ranges copy it only when SolidColor exists and its color passes the name
						// check.
						if (paragraph.ParagraphProperties.Level < 0)
						{
							ff.SetColor(tempRange.Fill.SolidColor.Color);
						}
						else if (tempRange.Fill.SolidColor != null)
						{
							Color rangeColor = tempRange.Fill.SolidColor.Color;
							if (rangeColor.Name != "")
							{
								ff.SetColor(tempRange.Fill.SolidColor.Color);
							}
						}
						// Height, bold, italic and underline follow the same rule as the level
						// defaults: NaN and Null keep the earlier value. A range height of 24.6
						// gives size 24.
						if (!float.IsNaN(tempRange.FontHeight))
						{
							ff.SetFontSize((short)tempRange.FontHeight);
						}
						if (tempRange.IsBold != TriState.Null)
						{
							ff.SetBold(tempRange.IsBold == TriState.True);
						}
						if (tempRange.IsItalic != TriState.Null)
						{
							ff.SetItalic(tempRange.IsItalic == TriState.True);
						}
						if (tempRange.IsInheritUnderlineLine != TriState.Null)
						{
							ff.SetUnderline(tempRange.IsInheritUnderlineLine == TriState.True);
						}
						// A new range font takes its instance number from the last font
						// reference's index plus one, not from the dictionary count, so this path
						// needs at least one font reference to exist already. If the last
						// reference has index 4, the builder gets instance 5, while the run index
						// is still fonts.Count - 1.
						if (tempRange.LatinFont != null)
						{
							TextFont latinFont4 = tempRange.LatinFont;
							if (!fonts.ContainsValue(latinFont4))
							{
								rangeFontBuilder.SetName(latinFont4.FontName);
								rangeFontBuilder.SetCharSet(latinFont4.CharSet);
								rangeFontBuilder.SetPitch(latinFont4.PitchFamily);
								rangeFontBuilder.SetFamily(latinFont4.PitchFamily);
								int num2 = resolver.GetFontReferences().GetAt(resolver.GetFontReferences().Count - 1).GetIndex() + 1;
								rangeFontBuilder.SetInstance((short)num2);
								fonts.Add(fonts.Count, latinFont4);
								ff.SetFontIndex(fonts.Count - 1);
								resolver.GetDocument().GetEnvironment().GetFontCollection().GetFontList().GetItems().Add(rangeFontBuilder);
								resolver.GetFontReferences().Add(new FontReference(rangeFontBuilder));
							}
							else
							{
								// A known range font is matched by reference identity here, not by
								// name as with the theme and level fonts.
								foreach (KeyValuePair<int, TextFont> current5 in fonts)
								{
									if (ReferenceEquals(current5.Value, tempRange.LatinFont))
									{
										ff.SetFontIndex(current5.Key);
									}
								}
							}
						}
						// The paragraph's default Latin font is handled after the range's own
						// font. When both are present, the run ends with the paragraph default's
						// index. It fills the same builder created for this range.
						if (tempRange.Paragraph.DefaultCharacterProperties.LatinFont != null)
						{
							TextFont latinFont5 = tempRange.Paragraph.DefaultCharacterProperties.LatinFont;
							if (!fonts.ContainsValue(latinFont5))
							{
								rangeFontBuilder.SetName(latinFont5.FontName);
								rangeFontBuilder.SetCharSet(latinFont5.CharSet);
								rangeFontBuilder.SetPitch(latinFont5.PitchFamily);
								rangeFontBuilder.SetFamily(latinFont5.PitchFamily);
								// Same instance rule as for the range font: last font reference
								// index plus one.
								int num3 = resolver.GetFontReferences().GetAt(resolver.GetFontReferences().Count - 1).GetIndex() + 1;
								rangeFontBuilder.SetInstance((short)num3);
								fonts.Add(fonts.Count, latinFont5);
								ff.SetFontIndex(fonts.Count - 1);
								resolver.GetDocument().GetEnvironment().GetFontCollection().GetFontList().GetItems().Add(rangeFontBuilder);
								resolver.GetFontReferences().Add(new FontReference(rangeFontBuilder));
							}
							else
							{
								foreach (KeyValuePair<int, TextFont> current6 in fonts)
								{
									if (ReferenceEquals(current6.Value, tempRange.Paragraph.DefaultCharacterProperties.LatinFont))
									{
										ff.SetFontIndex(current6.Key);
									}
								}
							}
						}
						// Runs are appended in source range order, one per range.
						pp.GetRuns().Add(ff);
					}
				}
				// Null leaves hanging punctuation unset; True and False pass true and false.
				if (paragraph.HangingPunctuation != TriState.Null)
				{
					pp.SetHangingPunctuation(paragraph.HangingPunctuation == TriState.True);
				}
				// Left, Center, Right and Justify map directly; any other alignment becomes Unset.
				TextAlignmentType alignment = paragraph.Alignment;
				switch (alignment)
				{
				case TextAlignmentType.Left:
					pp.SetAlignment(AlignmentCode.Left);
					break;

				case TextAlignmentType.Center:
					pp.SetAlignment(AlignmentCode.Center);
					break;

				case TextAlignmentType.Right:
					pp.SetAlignment(AlignmentCode.Right);
					break;

				case TextAlignmentType.Justify:
					pp.SetAlignment(AlignmentCode.Justify);
					break;

				default:
					pp.SetAlignment(AlignmentCode.Unset);
					break;
				}
				// Paragraph 0 is already in the list, so only later paragraphs are appended, each
				// after it is fully built.
				if (i > 0)
				{
					paragraphs.Add(pp);
				}
			}
		}
	}
}
