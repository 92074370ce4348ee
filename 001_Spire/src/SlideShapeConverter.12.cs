/*
 * Converts one slide picture into a picture shape through the writer that the factory hands back.
 * The method registers the embedded bitmap first and passes the returned index to the factory. It
 * then copies the alternative text, the preset geometry, the fill type, the line, the
 * rotate-with-shape flag, the gradient style, the rotation and finally the hidden flag onto that
 * writer. All of these settings go through the same writer object, and each is read back from the
 * source picture at the moment it is written.
 */
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal sealed partial class SlideShapeConverter {
	/// <summary>
	/// The locator supplies the image registry, and the factory builds the writer. Nothing is
	/// returned, so the only effects are the added image and the writer's state.
	/// </summary>
	private void WritePictureShape(Spire.Presentation.SlidePicture picture, CellLocator locator, PathSegmentFactory factory)
		{
			// A picture whose fill carries no embedded image produces no output at all.
			IImageData image = picture.PictureFill.Picture.EmbedImage;
			if (image == null)
			{
				// Leaving here means no image is added and the factory is never called.
				return;
			}

			// The embedded image is wrapped in a new Bitmap before it is handed to the ImagePart.
			Bitmap bitmap = new Bitmap(image.Image);
			ImagePart imagePart = new ImagePart(locator, bitmap);
			// The image has to be registered before the writer exists, because the index that
			// AddImage returns is the one CreatePicture links the shape to.
			int imageIndex = locator.ColorSchemeAccess().AddImage(imagePart);
			// Each coordinate is cast to int before it is multiplied, so the fraction is dropped
			// first. For example, an X of 12.7 becomes 12 * 8 = 96, not 101.
			FillFormatWriter writer = factory.CreatePicture(imageIndex, (int)picture.X * 8, (int)picture.Y * 8, (int)picture.Width * 8, (int)picture.Height * 8);
			writer.SetValue(picture.AlternativeText);
			// The outline starts switched off. It is only switched back on further down, when the
			// source line has a solid fill.
			writer.GetLine().Set(false);

			// A value of -1 marks a shape type with no entry in the table below.
			int presetIndex = -1;
			// Each listed ShapeType maps to a fixed preset number. Any type that is not listed
			// leaves the value at -1.
			switch (picture.ShapeType)
			{
			case ShapeType.Custom: presetIndex = 0; break;
			case ShapeType.Line: presetIndex = 20; break;
			case ShapeType.Triangle: presetIndex = 5; break;
			case ShapeType.RightTriangle: presetIndex = 6; break;
			case ShapeType.Rectangle: presetIndex = 1; break;
			case ShapeType.Diamond: presetIndex = 4; break;
			case ShapeType.Parallelogram: presetIndex = 7; break;
			case ShapeType.Pentagon: presetIndex = 56; break;
			case ShapeType.Hexagon: presetIndex = 9; break;
			case ShapeType.Octagon: presetIndex = 10; break;
			case ShapeType.FourPointedStar: presetIndex = 187; break;
			case ShapeType.FivePointedStar: presetIndex = 12; break;
			case ShapeType.EightPointedStar: presetIndex = 58; break;
			case ShapeType.SixteenPointedStar: presetIndex = 59; break;
			case ShapeType.TwentyFourPointedStar: presetIndex = 92; break;
			case ShapeType.ThirtyTwoPointedStar: presetIndex = 60; break;
			case ShapeType.RoundCornerRectangle: presetIndex = 2; break;
			case ShapeType.Plaque: presetIndex = 21; break;
			case ShapeType.Ellipse: presetIndex = 3; break;
			case ShapeType.HomePlate: presetIndex = 15; break;
			case ShapeType.Chevron: presetIndex = 55; break;
			case ShapeType.BlockArc: presetIndex = 95; break;
			case ShapeType.Donut: presetIndex = 23; break;
			case ShapeType.NoSmoking: presetIndex = 57; break;
			case ShapeType.RightArrow: presetIndex = 13; break;
			case ShapeType.LeftArrow: presetIndex = 66; break;
			case ShapeType.UpArrow: presetIndex = 68; break;
			case ShapeType.DownArrow: presetIndex = 67; break;
			case ShapeType.NotchedRightArrow: presetIndex = 94; break;
			case ShapeType.LeftRightArrow: presetIndex = 69; break;
			case ShapeType.UpDownArrow: presetIndex = 70; break;
			case ShapeType.CalloutLeftArrow: presetIndex = 77; break;
			case ShapeType.CalloutRightArrow: presetIndex = 78; break;
			case ShapeType.CalloutUpArrow: presetIndex = 79; break;
			case ShapeType.CalloutDownArrow: presetIndex = 80; break;
			case ShapeType.CalloutLeftRightArrow: presetIndex = 81; break;
			case ShapeType.CalloutUpDownArrow: presetIndex = 82; break;
			case ShapeType.CurvedRightArrow: presetIndex = 102; break;
			case ShapeType.CurvedLeftArrow: presetIndex = 103; break;
			case ShapeType.CurvedUpArrow: presetIndex = 104; break;
			case ShapeType.CurvedDownArrow: presetIndex = 105; break;
			case ShapeType.Cube: presetIndex = 16; break;
			case ShapeType.Can: presetIndex = 22; break;
			case ShapeType.LightningBolt: presetIndex = 73; break;
			case ShapeType.Sun: presetIndex = 183; break;
			case ShapeType.Moon: presetIndex = 184; break;
			case ShapeType.SmileyFace: presetIndex = 96; break;
			case ShapeType.IrregularSeal1: presetIndex = 71; break;
			case ShapeType.IrregularSeal2: presetIndex = 72; break;
			case ShapeType.FoldedCorner: presetIndex = 65; break;
			case ShapeType.Bevel: presetIndex = 84; break;
			case ShapeType.CurvedArc: presetIndex = 19; break;
			case ShapeType.LeftBracket: presetIndex = 85; break;
			case ShapeType.RightBracket: presetIndex = 86; break;
			case ShapeType.LeftBrace: presetIndex = 87; break;
			case ShapeType.RightBrace: presetIndex = 88; break;
			case ShapeType.BracketPair: presetIndex = 185; break;
			case ShapeType.BracePair: presetIndex = 186; break;
			case ShapeType.BentConnector2: presetIndex = 33; break;
			case ShapeType.BentConnector3: presetIndex = 34; break;
			case ShapeType.BentConnector4: presetIndex = 35; break;
			case ShapeType.BentConnector5: presetIndex = 36; break;
			case ShapeType.CurvedConnector2: presetIndex = 37; break;
			case ShapeType.CurvedConnector3: presetIndex = 38; break;
			case ShapeType.CurvedConnector4: presetIndex = 39; break;
			case ShapeType.CurvedConnector5: presetIndex = 40; break;
			case ShapeType.Callout1: presetIndex = 41; break;
			case ShapeType.Callout2: presetIndex = 42; break;
			case ShapeType.Callout3: presetIndex = 43; break;
			case ShapeType.Callout1WithAccent: presetIndex = 44; break;
			case ShapeType.Callout2WithAccent: presetIndex = 45; break;
			case ShapeType.Callout3WithAccent: presetIndex = 46; break;
			case ShapeType.Callout1WithBorder: presetIndex = 47; break;
			case ShapeType.Callout2WithBorder: presetIndex = 48; break;
			case ShapeType.Callout3WithBorder: presetIndex = 49; break;
			case ShapeType.Callout1WithBorderAndAccent: presetIndex = 50; break;
			case ShapeType.Callout2WithBorderAndAccent: presetIndex = 51; break;
			case ShapeType.Callout3WithBorderAndAccent: presetIndex = 52; break;
			case ShapeType.CalloutWedgeRectangle: presetIndex = 61; break;
			case ShapeType.CalloutWedgeRoundRectangle: presetIndex = 62; break;
			case ShapeType.CalloutWedgeEllipse: presetIndex = 63; break;
			case ShapeType.CalloutCloud: presetIndex = 106; break;
			case ShapeType.Ribbon: presetIndex = 53; break;
			case ShapeType.Ribbon2: presetIndex = 54; break;
			case ShapeType.EllipseRibbon: presetIndex = 107; break;
			case ShapeType.EllipseRibbon2: presetIndex = 108; break;
			case ShapeType.VerticalScroll: presetIndex = 97; break;
			case ShapeType.HorizontalScroll: presetIndex = 98; break;
			case ShapeType.Wave: presetIndex = 64; break;
			case ShapeType.DoubleWave: presetIndex = 188; break;
			case ShapeType.Plus: presetIndex = 11; break;
			case ShapeType.ProcessFlow: presetIndex = 109; break;
			case ShapeType.DecisionFlow: presetIndex = 110; break;
			case ShapeType.InputOutputFlow: presetIndex = 111; break;
			case ShapeType.PredefinedProcessFlow: presetIndex = 112; break;
			case ShapeType.InternalStorageFlow: presetIndex = 113; break;
			case ShapeType.DocumentFlow: presetIndex = 114; break;
			case ShapeType.MultiDocumentFlow: presetIndex = 115; break;
			case ShapeType.TerminatorFlow: presetIndex = 116; break;
			case ShapeType.PreparationFlow: presetIndex = 117; break;
			case ShapeType.ManualInputFlow: presetIndex = 118; break;
			case ShapeType.ManualOperationFlow: presetIndex = 119; break;
			case ShapeType.ConnectorFlow: presetIndex = 120; break;
			case ShapeType.PunchedCardFlow: presetIndex = 121; break;
			case ShapeType.PunchedTapeFlow: presetIndex = 122; break;
			case ShapeType.SummingJunctionFlow: presetIndex = 123; break;
			case ShapeType.OrFlow: presetIndex = 124; break;
			case ShapeType.CollateFlow: presetIndex = 125; break;
			case ShapeType.SortFlow: presetIndex = 126; break;
			case ShapeType.ExtractFlow: presetIndex = 127; break;
			case ShapeType.MergeFlow: presetIndex = 128; break;
			case ShapeType.OnlineStorageFlow: presetIndex = 130; break;
			case ShapeType.MagneticTapeFlow: presetIndex = 131; break;
			case ShapeType.MagneticDiskFlow: presetIndex = 132; break;
			case ShapeType.MagneticDrumFlow: presetIndex = 133; break;
			case ShapeType.DisplayFlow: presetIndex = 134; break;
			case ShapeType.DelayFlow: presetIndex = 135; break;
			case ShapeType.AlternateProcessFlow: presetIndex = 176; break;
			case ShapeType.OffPageConnectorFlow: presetIndex = 177; break;
			case ShapeType.HomeButton: presetIndex = 190; break;
			case ShapeType.HelpButton: presetIndex = 191; break;
			case ShapeType.InformationButton: presetIndex = 192; break;
			case ShapeType.ForwardOrNextButton: presetIndex = 193; break;
			case ShapeType.BackOrPreviousButton: presetIndex = 194; break;
			case ShapeType.EndButton: presetIndex = 195; break;
			case ShapeType.BeginningButton: presetIndex = 196; break;
			case ShapeType.ReturnButton: presetIndex = 197; break;
			case ShapeType.DocumentButton: presetIndex = 198; break;
			case ShapeType.SoundButton: presetIndex = 199; break;
			case ShapeType.MovieButton: presetIndex = 200; break;
			}
			// Custom maps to 0, which passes this test, so Custom shapes do get a preset written.
			// Only unlisted types skip this step.
			if (presetIndex >= 0)
			{
				// The preset is reached through the writer's geometry chain. When no preset is
				// written, the writer keeps whatever geometry CreatePicture gave it.
				writer.GetGeometry().GetShape().GetPreset().SetShapeType(presetIndex);
			}

			// The source fill type is translated one-to-one into the converter's own FillType.
			switch (picture.Fill.FillType)
			{
			case FillFormatType.None:
				writer.GetFill().Set(Spire.Presentation.Converter.Entity.FillType.NoFill);
				break;
			case FillFormatType.Solid:
				writer.GetFill().Set(Spire.Presentation.Converter.Entity.FillType.Solid);
				break;
			case FillFormatType.Gradient:
				writer.GetFill().Set(Spire.Presentation.Converter.Entity.FillType.Gradient);
				break;
			case FillFormatType.Pattern:
				writer.GetFill().Set(Spire.Presentation.Converter.Entity.FillType.Pattern);
				break;
			case FillFormatType.Picture:
				writer.GetFill().Set(Spire.Presentation.Converter.Entity.FillType.Picture);
				break;
			// Any fill type other than the five listed, including values added to the enum later,
			// is recorded as NotSupported and is not dropped.
			default:
				writer.GetFill().Set(Spire.Presentation.Converter.Entity.FillType.NotSupported);
				break;
			}

			// Only a solid line turns the outline back on and copies its colour. Gradient, pattern
			// or other line fills leave the outline off, as it was set after the writer was
			// created.
			if (picture.Line.FillType == FillFormatType.Solid)
			{
				writer.GetLine().Set(true);
				// The colour comes from SolidFillColor, which is only consulted once the line fill
				// is known to be solid.
				writer.GetLine().Set(picture.Line.SolidFillColor.Color);
			}

			// The tri-state is collapsed to a bool only when it is set. True gives true and False
			// gives false, while Null skips the call entirely.
			if (picture.Fill.RotateWithShape != TriState.Null)
			{
				FillWriter fill = writer.GetFill();
				// This overload of Set takes a bool and is separate from the FillType and FillKind
				// overloads used before and after it.
				fill.Set(picture.Fill.RotateWithShape == TriState.True);
			}

			// The gradient style is read and written whatever the fill type is. Styles outside the
			// six listed cases leave the FillKind untouched.
			switch (picture.Fill.Gradient.GradientStyle)
			{
			case GradientStyle.None:
				writer.GetFill().Set(FillKind.None);
				break;
			case GradientStyle.FromCorner1:
				writer.GetFill().Set(FillKind.FromCorner1);
				break;
			case GradientStyle.FromCorner2:
				writer.GetFill().Set(FillKind.FromCorner2);
				break;
			case GradientStyle.FromCorner3:
				writer.GetFill().Set(FillKind.FromCorner3);
				break;
			case GradientStyle.FromCorner4:
				writer.GetFill().Set(FillKind.FromCorner4);
				break;
			case GradientStyle.FromCenter:
				writer.GetFill().Set(FillKind.FromCenter);
				break;
			}

			// A missing FlipInfo is treated the same as no flip. The writer returned by
			// CreatePicture must really be a PathExtruder, otherwise the casts below throw
			// InvalidCastException.
			if (picture.FlipInfo != null && picture.FlipInfo.IsFlipped())
			{
				((PathExtruder)writer).SetRotation((int)picture.Rotation - 180);
			}
			else
			{
				((PathExtruder)writer).SetRotation((int)picture.Rotation);
			}

			// The hidden flag is the last value written. It goes through the bool overload of
			// SetValue, which is separate from the string overload used for the alternative text.
			writer.SetValue(picture.IsHidden);
		}
}
