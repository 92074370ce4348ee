/*
 * Walks a slide's shape tree and passes each shape to the writer for its runtime type, recursing
 * into nested groups with the same path factory and locator. CollectShapeFills handles a smaller
 * set of shape types, while RenderShapes adds layout picture placeholders, audio, media, tables
 * and charts. Both skip rectangles that have no text, line or fill. Both replace a group-type fill
 * with a solid fill in the parent group's color before converting, which changes the source shape.
 * ConvertFill renders a chart shape to a bitmap, registers it as an image and writes its fill,
 * line, rotation and hidden state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal sealed partial class SlideShapeConverter
{
	#region SlideShapeConverter
	/// <summary>
	/// Recurses through nested groups depth-first, in collection order, so output follows the
	/// document's nesting and z-order.
	/// </summary>
	private void CollectShapeFills(MasterSlide master, GroupShape group, PathSegmentFactory pathFactory, CellLocator locator, Dictionary<int, TextFont> fonts, Dictionary<string, TextStyle> styles)
	{
		ShapeCollection shapes = group.Shapes;
		for (int i = 0; i < shapes.Count; i++)
		{
			// The type checks below have no else, so a shape that matches more than one of them
			// goes to each matching writer in turn.
			TextShape2 textShape = shapes[i] as TextShape2;
			if (textShape != null)
			{
				// A rectangle counts as empty when its text body is null or its text is "", and
				// both its line and its fill are UnDefined or None; such a shape would draw
				// nothing.
				bool isEmptyRectangle = textShape.ShapeType == ShapeType.Rectangle
				    && (textShape.GetTextBody() == null || textShape.GetTextBody().Text == "")
				    && (textShape.Line.FillType == FillFormatType.UnDefined || textShape.Line.FillType == FillFormatType.None)
				    && (textShape.Fill.FillType == FillFormatType.UnDefined || textShape.Fill.FillType == FillFormatType.None);
				if (!isEmptyRectangle)
				{
					// The parent group's SolidColor is copied whatever fill type the group itself
					// has, and the assignment writes back into the shape's own fill.
					if (textShape.Fill.FillType == FillFormatType.Group)
					{
						textShape.Fill.FillType = FillFormatType.Solid;
						textShape.Fill.SolidColor.Color = group.Fill.SolidColor.Color;
					}
					this.ConvertShape(master, textShape, pathFactory, locator, fonts, styles);
				}
			}

			GroupShape childGroup = shapes[i] as GroupShape;
			if (childGroup != null)
			{
				this.CollectShapeFills(master, childGroup, pathFactory, locator, fonts, styles);
			}

			SlidePicture picture = shapes[i] as SlidePicture;
			if (picture != null)
			{
				this.WritePictureShape(picture, locator, pathFactory);
			}

			AutoShape autoShape = shapes[i] as AutoShape;
			if (autoShape != null)
			{
				this.WriteShapeStyle(autoShape, pathFactory);
			}

			ConnectorShape connector = shapes[i] as ConnectorShape;
			if (connector != null)
			{
				this.WriteConnector(connector, pathFactory);
			}
		}
	}

	/// <summary>
	/// Works like CollectShapeFills but for slide content; shapeId is passed unchanged to every
	/// export call and to the recursive calls.
	/// </summary>
	private void RenderShapes(SlideContainer container, GroupShape group, PathSegmentFactory pathFactory, CellLocator locator, Dictionary<int, TextFont> fonts, uint shapeId, Dictionary<string, TextStyle> styles)
	{
		ShapeCollection shapes = group.Shapes;
		for (int i = 0; i < shapes.Count; i++)
		{
			TextShape2 textShape = shapes[i] as TextShape2;
			if (textShape != null)
			{
				// Only placeholders with Index above 0 are matched. A layout Picture placeholder
				// with the same index supplies an embedded image, which is placed at this shape's
				// bounds. The cast binds before the multiply, so X = 12.7 gives 12 * 8 = 96.
				if (textShape.Placeholder != null && textShape.Placeholder.Index > 0)
				{
					foreach (Shape layoutShape in container.GetLayoutSlide().Shapes)
					{
						if (layoutShape.Placeholder != null
						    && textShape.Placeholder.Index == layoutShape.Placeholder.Index
						    && layoutShape.Placeholder.Type == PlaceholderType.Picture)
						{
							IImageData image = layoutShape.Fill.PictureFill.Picture.EmbedImage;
							if (image != null)
							{
								System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Image);
								ImagePart imagePart = new ImagePart(locator, bitmap);
								locator.ColorSchemeAccess().AddImage(imagePart);
								pathFactory.AddPicture(imagePart.GetIndex(), (int)textShape.X * 8, (int)textShape.Y * 8, (int)textShape.Width * 8, (int)textShape.Height * 8);
							}
						}
					}
				}

				// The placeholder image above is written before this check, so an empty
				// placeholder rectangle still yields its layout picture.
				bool isEmptyRectangle = textShape.ShapeType == ShapeType.Rectangle
				    && (textShape.GetTextBody() == null || textShape.GetTextBody().Text == "")
				    && (textShape.Line.FillType == FillFormatType.UnDefined || textShape.Line.FillType == FillFormatType.None)
				    && (textShape.Fill.FillType == FillFormatType.UnDefined || textShape.Fill.FillType == FillFormatType.None);
				if (!isEmptyRectangle)
				{
					if (textShape.Fill.FillType == FillFormatType.Group)
					{
						textShape.Fill.FillType = FillFormatType.Solid;
						textShape.Fill.SolidColor.Color = group.Fill.SolidColor.Color;
					}
					// The cast throws InvalidCastException when the container is not an
					// ActiveSlide.
					this.ExportSlideShapes((ActiveSlide)container, textShape, pathFactory, locator, fonts, shapeId, styles);
				}
			}

			GroupShape childGroup = shapes[i] as GroupShape;
			if (childGroup != null)
			{
				this.RenderShapes(container, childGroup, pathFactory, locator, fonts, shapeId, styles);
			}

			SlidePicture picture = shapes[i] as SlidePicture;
			if (picture != null)
			{
				this.WritePictureShape(picture, locator, pathFactory);
			}

			AudioShape2 audioShape = shapes[i] as AudioShape2;
			if (audioShape != null)
			{
				this.WriteSlideShape(audioShape, pathFactory);
			}

			MediaShape mediaShape = shapes[i] as MediaShape;
			if (mediaShape != null)
			{
				this.WriteShape(mediaShape, pathFactory);
			}

			CustomSlide table = shapes[i] as CustomSlide;
			if (table != null)
			{
				this.ConvertTable(container, table, pathFactory, locator, fonts, styles);
			}

			AutoShape autoShape = shapes[i] as AutoShape;
			if (autoShape != null)
			{
				this.WriteShapeStyle(autoShape, pathFactory);
			}

			ConnectorShape connector = shapes[i] as ConnectorShape;
			if (connector != null)
			{
				this.WriteConnector(connector, pathFactory);
			}

			ChartHelper chartShape = shapes[i] as ChartHelper;
			if (chartShape != null)
			{
				this.ConvertFill(container, chartShape, pathFactory, locator);
			}
		}
	}

	private void ConvertFill(SlideContainer container, ChartHelper shape, PathSegmentFactory pathFactory, CellLocator locator)
	{
		System.Drawing.SizeF slideSize = GetSlideSize().Size;
		System.Drawing.Size size;
		// The longer slide side becomes 256 pixels and the other is scaled and rounded up; a 960 x
		// 540 slide gives 256 x ceil(144) = 256 x 144, and 540 x 960 gives 144 x 256.
		if (slideSize.Width > slideSize.Height)
			size = new System.Drawing.Size(256, (int)Math.Ceiling(256f * slideSize.Height / slideSize.Width));
		else size = new System.Drawing.Size((int)Math.Ceiling(256f * slideSize.Width / slideSize.Height), 256);

		// The cache is new for each call, so nothing drawn here is shared between charts.
		Hashtable cache = new Hashtable();
		System.Drawing.Bitmap bitmap
							  = new System.Drawing.Bitmap(size.Width, size.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
		bitmap.SetResolution(96, 96);
		// The canvas gets the slide's dimensions along with the bitmap, so the chart is drawn in
		// slide coordinates into the 256-pixel image.
		BitmapCanvas canvas
			= new BitmapCanvas(bitmap, slideSize.Width, slideSize.Height);

		try
		{
			canvas.FillRectangle(new System.Drawing.RectangleF(-1, -1, slideSize.Width, slideSize.Height),
								 (BrushOptions)null, new Border(System.Drawing.Color.White));
			RenderOptions2 renderOptions = new RenderOptions2();
			PaintOptions2 paintOptions = new PaintOptions2(container, cache, renderOptions);
			shape.Draw(canvas, paintOptions);
		}
		finally
		{
			// Only the canvas is disposed; the bitmap stays alive because the ImagePart below
			// takes it.
			if (canvas != null)
			{
				((IDisposable)canvas).Dispose();
			}
		}

		ImagePart imagePart = new ImagePart(locator, bitmap);
		int imageIndex = locator.ColorSchemeAccess().AddImage(imagePart);
		// The image holds the whole slide-sized drawing but is placed at the chart's own bounds,
		// truncated and multiplied by 8 as for placeholders.
		FillFormatWriter writer = pathFactory.AddPicture(imageIndex, (int)shape.X * 8, (int)shape.Y * 8, (int)shape.Width * 8, (int)shape.Height * 8);
		// Group and any unlisted fill type both map to NotSupported.
		switch (shape.GetFillFormat().FillType)
		{
			case FillFormatType.None:
				{
					writer.GetFillWriter().SetFillType(Spire.Presentation.Converter.Entity.FillType.NoFill);
				} break;
			case FillFormatType.Solid:
				{
					writer.GetFillWriter().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
				} break;
			case FillFormatType.Gradient:
				{
					writer.GetFillWriter().SetFillType(Spire.Presentation.Converter.Entity.FillType.Gradient);
				} break;
			case FillFormatType.Pattern:
				{
					writer.GetFillWriter().SetFillType(Spire.Presentation.Converter.Entity.FillType.Pattern);
				} break;
			case FillFormatType.Picture:
				{
					writer.GetFillWriter().SetFillType(Spire.Presentation.Converter.Entity.FillType.Picture);
				} break;
			case FillFormatType.Group:
				{
					writer.GetFillWriter().SetFillType(Spire.Presentation.Converter.Entity.FillType.NotSupported);
				} break;
			default:
				{
					writer.GetFillWriter().SetFillType(Spire.Presentation.Converter.Entity.FillType.NotSupported);
				} break;
		}

		// A Null tri-state leaves rotate-with-shape unset.
		if (shape.GetFillFormat().RotateWithShape != TriState.Null)
		{
			FillWriter fillWriter = writer.GetFillWriter();
			fillWriter.SetRotateWithShape(shape.GetFillFormat().RotateWithShape == TriState.True);
		}

		// The solid color is written for every fill type, not only Solid.
		writer.GetFillWriter().SetColor(shape.GetFillFormat().SolidColor.Color);
		// A gradient style not listed here adds no further fill-kind call.
		switch (shape.GetFillFormat().Gradient.GradientStyle)
		{
			case GradientStyle.None:
				{
					writer.GetFillWriter().SetFillType(FillKind.None);
				} break;
			case GradientStyle.FromCorner1:
				{
					writer.GetFillWriter().SetFillType(FillKind.TileInBottomLeftCorner);
				} break;
			case GradientStyle.FromCorner2:
				{
					writer.GetFillWriter().SetFillType(FillKind.TileInTopRightCorner);
				} break;
			case GradientStyle.FromCorner3:
				{
					writer.GetFillWriter().SetFillType(FillKind.TileInBottomRightCorner);
				} break;
			case GradientStyle.FromCorner4:
				{
					writer.GetFillWriter().SetFillType(FillKind.TileInTopLeftcorner);
				} break;
			case GradientStyle.FromCenter:
				{
					writer.GetFillWriter().SetFillType(FillKind.ShadeToTitle);
				} break;
		}

		// Line visibility is written only for a solid line fill; any other line is left unset.
		if (shape.Line != null && shape.Line.FillType == FillFormatType.Solid)
		{
			LineFormatWriter lineWriter = writer.GetLineWriter();
			if (!shape.Line.IsNoLine)
			{
				lineWriter.SetVisible(true);
			}
			else
			{
				lineWriter.SetVisible(false);
			}
		}

		// A flipped shape has 180 subtracted after the rotation is truncated, so 30.9 degrees
		// flipped gives 30 - 180 = -150.
		if (shape.FlipInfo != null && shape.FlipInfo.IsFlipped())
			((PathExtruder)writer).SetRotation((int)shape.Rotation - 180);
		else ((PathExtruder)writer).SetRotation((int)shape.Rotation);

		writer.SetHidden(shape.IsHidden);
	}
	#endregion
}
