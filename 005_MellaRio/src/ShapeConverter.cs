/*
 * Turns spreadsheet drawing objects into rendering data and images. Every entry point first sends
 * charts to their bound sheet context, which measures or draws itself. Any other object gets a
 * ShapeStyle whose kind comes from MapShapeKind, is filled in by CollectShapeData, and is then
 * handed to Render, which sizes an EMF renderer from the style's bounds. CollectShapeData recurses
 * into groups, ordering children by z-order and building a nested style for each one, then adds
 * fill, line and flip data to every shape it doesn't skip. The switch-based Map overloads
 * translate source enums into the renderer's enums, each with a default for values it doesn't
 * list.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ShapeConverter
{
	/// <summary>
	/// Measures the bounds of a shape.
	/// </summary>
	internal static RectangleF GetBounds(Cell4 shape)
	{
		// A chart's bounds are read straight from its bound context's shape, so no style is built
		// for it.
		if (shape.GetObjectKind() == ObjectKind.Chart)
		{
			SheetContext2 context = ((ContextBinding)shape).Binding();
			return new RectangleF((float)context.GetShape().GetLeft(), (float)context.GetShape().GetTop(), (float)context.GetShape().GetWidth(), (float)context.GetShape().GetHeight());
		}
		// For other kinds the bounds come from the collected style. If CollectShapeData stopped
		// early (kind None, bad size or hidden), CalculateBounds works only with the insets and
		// whatever else was set before the stop.
		ShapeStyle style = new ShapeStyle(MapShapeKind(shape.GetObjectKind()));
		CollectShapeData(shape, style);
		style.CalculateBounds();
		return style.GetBounds();
	}

	/// <summary>
	/// Renders a shape to a stream and returns its offset.
	/// </summary>
	internal static PointF MeasureExport(Stream stream, ConverterSetting setting, Cell4 shape)
	{
		// A chart writes its own image to the stream, and the reported offset is (0, 0).
		if (shape.GetObjectKind() == ObjectKind.Chart)
		{
			SheetContext2 binding = ((ContextBinding)shape).Binding();
			binding.ToImage(stream, setting);
			return new PointF(0f, 0f);
		}
		ShapeStyle style = new ShapeStyle(MapShapeKind(shape.GetObjectKind()));
		CollectShapeData(shape, style);
		// IsNested is set only on child styles inside CollectShapeData's group loop. For a style
		// that isn't nested, the offsets CollectShapeData stored (sheet Left/Top, or summed group
		// offsets) are reset to zero so the image is drawn from its own origin.
		if (!style.IsNested)
		{
			style.SetOffsetX(0f);
			style.SetOffsetY(0f);
		}
		// When the style can't be rendered, nothing is written and PointF.Empty, which is (0, 0),
		// is returned.
		if (!style.IsRenderable())
		{
			return PointF.Empty;
		}
		ImageFormat format = setting.ImageFormat;
		RenderContext context = Render(shape, style, stream, format, setting);
		if (context == null)
		{
			return PointF.Empty;
		}
		// The context is disposed once the image is written. The offset returned is read back from
		// the style, so it is (0, 0) unless the style is nested.
		context.Dispose();
		return new PointF(style.GetOffsetX(), style.GetOffsetY());
	}

	/// <summary>
	/// Saves a shape image to a stream in the given format.
	/// </summary>
	internal static void SaveShapeToStream(Stream stream, ImageFormat format, Cell4 shape)
	{
		// This chart path uses the ToImage overload that takes only an image format, not a
		// converter setting.
		if (shape.GetObjectKind() == ObjectKind.Chart)
		{
			SheetContext2 binding = ((ContextBinding)shape).Binding();
			binding.ToImage(stream, format);
			return;
		}
		ShapeStyle style = new ShapeStyle(MapShapeKind(shape.GetObjectKind()));
		CollectShapeData(shape, style);
		if (!style.IsNested)
		{
			style.SetOffsetX(0f);
			style.SetOffsetY(0f);
		}
		if (!style.IsRenderable())
		{
			return;
		}
		// Render needs a converter setting, so a default one is built that carries only the
		// requested format.
		ConverterSetting setting = new ConverterSetting();
		setting.ImageFormat = format;
		RenderContext context = Render(shape, style, stream, format, setting);
		if (context != null)
		{
			context.Dispose();
		}
	}

	/// <summary>
	/// Saves a shape image to a file; the format follows the file extension.
	/// </summary>
	internal static void SaveShapeToFile(string path, ConverterSetting setting, Cell4 shape)
	{
		if (shape.GetObjectKind() == ObjectKind.Chart)
		{
			SheetContext2 binding = ((ContextBinding)shape).Binding();
			binding.ToImage(path, setting);
			return;
		}
		ShapeStyle style = new ShapeStyle(MapShapeKind(shape.GetObjectKind()));
		CollectShapeData(shape, style);
		if (!style.IsNested)
		{
			style.SetOffsetX(0f);
			style.SetOffsetY(0f);
		}
		if (!style.IsRenderable())
		{
			return;
		}
		// Bmp is passed to GetImageFormat together with the extension, which Path.GetExtension
		// returns with its dot, such as ".png". The result replaces the Bmp value.
		ImageFormat imageFormat = ImageFormat.Bmp;
		imageFormat = ImageHelper.GetImageFormat(Path.GetExtension(path), imageFormat);
		// The file is opened only after the chart and renderable checks. A skipped shape therefore
		// creates no file, and FileMode.Create truncates any existing file only when rendering is
		// actually attempted.
		using (FileStream stream = new FileStream(path, FileMode.Create))
		{
			RenderContext context = Render(shape, style, stream, imageFormat, setting);
			if (context != null)
			{
				context.Dispose();
			}
		}
	}

	/// <summary>
	/// Saves a shape image to a stream using the converter setting.
	/// </summary>
	internal static void ExportShapeToStream(Stream stream, ConverterSetting setting, Cell4 shape)
	{
		if (shape.GetObjectKind() == ObjectKind.Chart)
		{
			SheetContext2 binding = ((ContextBinding)shape).Binding();
			binding.ToImage(stream, setting);
			return;
		}
		ShapeStyle style = new ShapeStyle(MapShapeKind(shape.GetObjectKind()));
		CollectShapeData(shape, style);
		if (!style.IsNested)
		{
			style.SetOffsetX(0f);
			style.SetOffsetY(0f);
		}
		if (!style.IsRenderable())
		{
			return;
		}
		// The output format comes from the caller's setting, not from a path or a parameter.
		ImageFormat format = setting.ImageFormat;
		RenderContext context = Render(shape, style, stream, format, setting);
		if (context != null)
		{
			context.Dispose();
		}
	}

	/// <summary>
	/// Renders a shape to a bitmap.
	/// </summary>
	internal static Bitmap RenderToBitmap(ConverterSetting setting, Cell4 shape)
	{
		if (shape.GetObjectKind() == ObjectKind.Chart)
		{
			SheetContext2 binding = ((ContextBinding)shape).Binding();
			return binding.ToImage(setting);
		}
		ShapeStyle style = new ShapeStyle(MapShapeKind(shape.GetObjectKind()));
		CollectShapeData(shape, style);
		if (!style.IsNested)
		{
			style.SetOffsetX(0f);
			style.SetOffsetY(0f);
		}
		if (!style.IsRenderable())
		{
			return null;
		}
		// No stream is given here. The image is read back from the render context through
		// GetBitmap, and null is returned when rendering yields no context.
		ImageFormat format = ImageFormat.Bmp;
		RenderContext context = Render(shape, style, (Stream)null, format, setting);
		if (context == null)
		{
			return null;
		}
		Bitmap bitmap = context.GetBitmap();
		return bitmap;
	}

	/// <summary>
	/// Width and height are rounded up to whole pixels before the EMF renderer is created. For
	/// example, bounds of 120.2 × 40.0 give a 121 × 40 surface. The renderer scale is taken from
	/// EmfRendererFactory. Every caller treats a null context as "nothing rendered".
	/// </summary>
	private static RenderContext Render(Cell4 shape, ShapeStyle style, Stream stream, ImageFormat format, ConverterSetting setting)
	{
		int scale = EmfRendererFactory.Scale;
		RenderContext context = EmfRendererFactory.Render(scale, (int)Math.Ceiling((double)style.GetBounds().Width), (int)Math.Ceiling((double)style.GetBounds().Height), format, setting, stream, (DrawingSource)style);
		return context;
	}

	/// <summary>
	/// Sums the offsets of a shape inside its parent groups.
	/// </summary>
	internal static float[] GetOffsets(Cell4 shape)
	{
		// Walks up the parent chain, adding each level's position inside its parent. The topmost
		// ancestor's own sheet position is never added.
		float offsetX = 0f;
		float offsetY = 0f;
		while (shape.HasParent())
		{
			Cell4 parent = (Cell4)shape.GetParent();
			// The relative anchor position is scaled by the parent's size and divided by 4000.
			// Example: a child at relative X 1000 in a group 200 wide adds 200 × 1000 / 4000 = 50.
			// If that group sits at relative X 2000 in an outer group 800 wide, another 400 is
			// added, for 450 in total.
			offsetX += parent.GetWidth() * shape.GetAnchor().GetRelativePosition().X() / 4000f;
			offsetY += parent.GetHeight() * shape.GetAnchor().GetRelativePosition().Y() / 4000f;
			shape = parent;
		}
		// Index 0 holds the X offset and index 1 the Y offset, which is the order CollectShapeData
		// reads them in.
		float[] offsets = new float[2];
		offsets[0] = offsetX;
		offsets[1] = offsetY;
		return offsets;
	}

	/// <summary>
	/// Collects position, size, text, fill and line data of a shape.
	/// </summary>
	internal static void CollectShapeData(Cell4 shape, ShapeStyle style)
	{
		// Insets are stored first, for every kind, so even a shape that is skipped below still
		// carries margins.
		TextInsets insets = shape.GetTextInsets();
		ShapeTransform margins = new ShapeTransform();
		// Default insets give zero margins on all four sides.
		if (shape.GetTextInsets().IsDefault())
		{
			margins.SetLeft(0d);
			margins.SetRight(0d);
			margins.SetTop(0d);
			margins.SetBottom(0d);
		}
		else
		{
			// Each inset is scaled by the sheet view's DPI divided by 72, turning point values
			// into device units.
			margins.SetLeft(insets.Left() * (shape.GetSheetView().GetDpiX() / 72));
			margins.SetRight(insets.Right() * (shape.GetSheetView().GetDpiY() / 72));
			margins.SetTop(insets.Top() * (shape.GetSheetView().GetDpiY() / 72));
			margins.SetBottom(insets.Bottom() * (shape.GetSheetView().GetDpiY() / 72));
		}
		style.SetInsets(margins);
		// A kind that MapShapeKind turns into None gets nothing beyond its insets: no size,
		// offsets, content, fill or line.
		if (style.GetKind() == RenderShapeKind.None)
		{
			return;
		}
		// Invalid sizes and hidden shapes also stop here, so their width and height are never set
		// on the style.
		if (!HasValidSize(shape))
		{
			return;
		}
		if (shape.IsHidden())
		{
			return;
		}
		// Indices 2 and 3 of the rotated bounds are used below as the width and height of the
		// rotated box.
		int[] rotatedBounds = shape.GetRotatedBounds((double)shape.GetRotation());
		// A grouped shape's offset is its summed position inside its parent groups. A top-level
		// shape uses its own sheet Left and Top.
		if (shape.HasParent())
		{
			float[] offsets = GetOffsets(shape);
			style.SetOffsetX(offsets[0]);
			style.SetOffsetY(offsets[1]);
		}
		else
		{
			style.SetOffsetX((float)shape.GetLeft());
			style.SetOffsetY((float)shape.GetTop());
		}
		// Lines, straight connectors and non-primitive shapes keep their unrotated width and
		// height. Every other geometry type takes the size of its rotated bounding box.
		if (shape.GetGeometryType() == ItemType.Line || shape.GetGeometryType() == ItemType.StraightConnector1 || shape.GetGeometryType() == ItemType.NotPrimitive)
		{
			style.SetWidth((float)shape.GetWidth());
			style.SetHeight((float)shape.GetHeight());
		}
		else
		{
			style.SetWidth((float)rotatedBounds[2]);
			style.SetHeight((float)rotatedBounds[3]);
		}
		style.Id = shape.GetId();
		style.SetItemType(shape.GetShapeType());
		// Each case casts the shape to the concrete type for its kind. A shape whose runtime type
		// doesn't match its reported kind throws InvalidCastException here.
		switch (shape.GetObjectKind())
		{
			case ObjectKind.Group:
			{
				RecordContainer2 container = (RecordContainer2)shape;
				// Builds the child list by insertion sort on z-order. Each item goes in before the
				// first entry with a strictly greater z-order, so items with equal z-orders keep
				// their source order. Example: z-orders 3, 1, 2 give [3], then [1, 3], then [1, 2,
				// 3].
				ArrayList children = new ArrayList();
				Cell4[] items = container.ToArray();
				for (int index = 0; index < items.Length; index++)
				{
					Cell4 item = items[index];
					if (children.Count == 0)
					{
						children.Add(item);
						continue;
					}
					bool inserted = false;
					for (int position = 0; position < children.Count; position++)
					{
						Cell4 current = (Cell4)children[position];
						if (current.GetZOrder() > item.GetZOrder())
						{
							children.Insert(position, item);
							inserted = true;
							break;
						}
					}
					if (!inserted)
					{
						children.Add(item);
					}
				}
				// Children are processed in sorted order. Parent and IsNested are set before the
				// recursive call, and so is the chart context for chart children.
				for (int index = 0; index < children.Count; index++)
				{
					Cell4 child = (Cell4)children[index];
					ShapeStyle childStyle = new ShapeStyle(MapShapeKind(child.GetObjectKind()));
					childStyle.Parent = style;
					childStyle.IsNested = true;
					// Chart children are not routed to their sheet context here. They go through
					// CollectShapeData like any other child, with their binding attached to the
					// style.
					if (child.GetObjectKind() == ObjectKind.Chart)
					{
						childStyle.HasContext = true;
						childStyle.Context = ((ContextBinding)children[index]).Binding();
					}
					CollectShapeData(child, childStyle);
					// The child style is appended only after its own subtree is complete, so
					// Children ends up in ascending z-order.
					style.Children.Add(childStyle);
				}
				break;
			}
			// Text boxes get layout and flip mode from the GroupRecord overload of
			// ApplyTextLayout. Their text is not read through ApplyText.
			case ObjectKind.TextBox:
			{
				GroupRecord textBox = (GroupRecord)shape;
				ApplyTextLayout(textBox, style);
				ApplyFlipMode(shape, style);
				break;
			}
			case ObjectKind.Button:
			{
				AutoShape button = (AutoShape)shape;
				ApplyText(button.GetTextFrame(), style);
				ApplyRotation(shape, style);
				break;
			}
			case ObjectKind.Label:
			{
				ControlRecord label = (ControlRecord)shape;
				ApplyText(label.GetTextFrame(), style);
				break;
			}
			// Plain shapes keep the source object on the style and add flip mode, text, adjust
			// values and rotation, but no text layout, geometry or shadow.
			case ObjectKind.Shape:
				style.Source = shape;
				ApplyFlipMode(shape, style);
				ApplyText(shape.GetTextFrame(), style);
				ApplyAdjustValues(shape, style);
				ApplyRotation(shape, style);
				break;
			case ObjectKind.GroupBox:
			{
				FormulaRecord2 groupBox = (FormulaRecord2)shape;
				ApplyText(groupBox.GetTextFrame(), style);
				break;
			}
			case ObjectKind.EditBox:
			{
				BorderRecord editBox = (BorderRecord)shape;
				ApplyText(editBox.GetTextFrame(), style);
				break;
			}
			// Pictures and OLE objects contribute only their source object. Their size, fill and
			// line still come from the shared steps.
			case ObjectKind.Picture:
			case ObjectKind.OleObject:
				style.Source = shape;
				break;
			// Polygons run the full set of shape steps except the shadow, using the HeaderRecord3
			// text layout overload.
			case ObjectKind.Polygon:
				style.Source = shape;
				ApplyFlipMode(shape, style);
				ApplyTextLayout((HeaderRecord3)shape, style);
				ApplyAdjustValues(shape, style);
				ApplyText(shape.GetTextFrame(), style);
				ApplyRotation(shape, style);
				ApplyTextEffect(shape, style);
				ApplyGeometry(shape, style);
				break;
			case ObjectKind.CheckBox:
			{
				StyleRecord checkBox = (StyleRecord)shape;
				ApplyText(checkBox.GetTextFrame(), style);
				// The check state is translated from the box's DisplayFlag, which allows a mixed
				// state.
				style.SetCheckState(Map(checkBox.GetCheckState()));
				break;
			}
			case ObjectKind.OptionButton:
			{
				OleShape optionButton = (OleShape)shape;
				ApplyText(optionButton.GetTextFrame(), style);
				// Option buttons allow only two states, so mixed is never set here.
				if (!optionButton.IsChecked())
				{
					style.SetCheckState(ScrollState.Unchecked);
				}
				else
				{
					style.SetCheckState(ScrollState.Checked);
				}
				break;
			}
			case ObjectKind.Hyperlink:
			{
				HyperlinkRecord hyperlink = (HyperlinkRecord)shape;
				ApplyText(hyperlink.GetTextFrame(), style);
				break;
			}
			case ObjectKind.ListBox:
			{
				ChartFrameShape listBox = (ChartFrameShape)shape;
				// When the input range is null or empty, the case ends at once, so no items are
				// added and no selection is copied either.
				if (listBox.GetInputRange() == null || !(listBox.GetInputRange() != ""))
				{
					break;
				}
				// Items come from one column, from FirstRow through LastRow inclusive, using each
				// cell's display text. For example, rows 2 to 4 give three items.
				for (int row = listBox.GetInputArea().FirstRow; row <= listBox.GetInputArea().LastRow; row++)
				{
					string item = listBox.GetWorksheet().GetCells().GetCell(row, listBox.GetInputArea().Column, false).GetDisplayText();
					style.GetItems().Add(item);
				}
				if (listBox.GetSelectedIndexes() != null)
				{
					style.SetSelectedIndexes((IList)listBox.GetSelectedIndexes());
				}
				break;
			}
			case ObjectKind.ScrollBar:
			{
				AxisRecord scrollBar = (AxisRecord)shape;
				ApplyText(scrollBar.GetTextFrame(), style);
				break;
			}
			case ObjectKind.ComboBox:
			{
				ButtonShape comboBox = (ButtonShape)shape;
				// Combo boxes fill their items the same way as list boxes, but copy a single
				// selected value instead of a list of indexes.
				if (comboBox.GetInputRange() == null || !(comboBox.GetInputRange() != ""))
				{
					break;
				}
				for (int row = comboBox.GetInputArea().FirstRow; row <= comboBox.GetInputArea().LastRow; row++)
				{
					string item = comboBox.GetWorksheet().GetCells().GetCell(row, comboBox.GetInputArea().Column, false).GetDisplayText();
					style.GetItems().Add(item);
				}
				if (comboBox.GetSelectedValue() != null)
				{
					style.SetSelectedValue(comboBox.GetSelectedValue());
				}
				break;
			}
			case ObjectKind.Spinner:
			{
				// The spinner's text frame is reached through its content object rather than
				// directly on the shape.
				TextBody spinner = (TextBody)shape;
				ApplyText(spinner.GetContent().GetTextFrame(), style);
				break;
			}
			// Preset shapes run every step that polygons do, using the AverageRecord layout
			// overload, and also copy the shadow.
			case ObjectKind.PresetShape:
				style.Source = shape;
				ApplyFlipMode(shape, style);
				ApplyTextLayout((AverageRecord)shape, style);
				ApplyAdjustValues(shape, style);
				ApplyText(shape.GetTextFrame(), style);
				ApplyRotation(shape, style);
				ApplyTextEffect(shape, style);
				ApplyGeometry(shape, style);
				ApplyShadow(shape, style);
				break;
		}
		// These steps run for every shape that got past the early returns, including groups and
		// chart children.
		ApplyFill(shape, style);
		ApplyLine(shape, style);
		ApplyFlip(shape, style);
	}

	/// <summary>
	/// Stores flips as two booleans. This runs for every collected shape, separately from the
	/// numeric FlipMode that only some kinds set.
	/// </summary>
	private static void ApplyFlip(Cell4 shape, ShapeStyle style)
	{
		style.SetFlipHorizontal(shape.GetAnchor().GetFlip().IsFlippedHorizontally());
		style.SetFlipVertical(shape.GetAnchor().GetFlip().IsFlippedVertically());
	}

	private static bool HasValidSize(Cell4 shape)
	{
		ItemType type = shape.GetShapeType();
		// Lines and connectors may have one zero dimension. A horizontal line of 100 × 0 passes,
		// while 0 × 0 or any negative side fails.
		if (type == ItemType.NotPrimitive || type == ItemType.Line || type == ItemType.StraightConnector1 || type == ItemType.BentConnector3)
		{
			if (shape.GetWidth() == 0 && shape.GetHeight() == 0)
			{
				return false;
			}
			return shape.GetWidth() >= 0 && shape.GetHeight() >= 0;
		}
		// All other geometry types need both sides strictly positive.
		return shape.GetWidth() > 0 && shape.GetHeight() > 0;
	}

	private static Color ApplyTransparency(double transparency, Color color)
	{
		// Transparency runs from 0 (opaque) to 1 (clear) and becomes an alpha value by truncation.
		// A value of 0 gives 255, 0.5 gives 127 and 1 gives 0. A value outside 0–1 produces an
		// alpha outside 0–255, which Color.FromArgb rejects with ArgumentException.
		return Color.FromArgb((int)((1d - transparency) * 255d), color);
	}

	private static void ApplyFill(Cell4 shape, ShapeStyle style)
	{
		// An invisible fill leaves the style's fill exactly as the ShapeStyle constructor made it.
		if (!shape.GetFillFormat().IsVisible())
		{
			return;
		}
		ContextInfo fillInfo = shape.GetFillInfo();
		BrushInfo brush = style.GetFill().GetBrush();
		style.GetFill().SetBrush(brush);
		switch (fillInfo.GetFillType())
		{
			// Automatic fill is drawn as opaque white with no brush.
			case BorderStyle2.Automatic:
				style.GetFill().SetNoFill(false);
				style.GetFill().SetColor(ApplyTransparency(0d, Color.White));
				style.GetFill().SetBrush(null);
				break;
			case BorderStyle2.None:
				style.GetFill().SetNoFill(true);
				break;
			case BorderStyle2.Solid:
				style.GetFill().SetNoFill(false);
				// A solid fill carries its color with transparency applied. The brush is cleared
				// so the plain color is used.
				style.GetFill().SetColor(ApplyTransparency(fillInfo.GetSolidFill().Transparency(), fillInfo.GetSolidFill().GetColor()));
				style.GetFill().SetBrush(null);
				break;
			case BorderStyle2.Gradient:
				style.GetFill().SetNoFill(false);
				// The gradient settings are written into the brush's existing gradient object,
				// which keeps the brush in place.
				ApplyGradient(shape, brush.GetGradient());
				break;
			case BorderStyle2.Picture:
				style.GetFill().SetNoFill(false);
				// Tiling or stretch settings are copied first. The image is then decoded from the
				// raw bytes and attached to the brush, sized to the style's image bounds.
				ApplyPictureFormat(fillInfo, brush.GetPicture());
				if (fillInfo.GetPictureFormat().GetImageData() != null)
				{
					byte[] data = fillInfo.GetPictureFormat().GetImageData();
					MemoryStream stream = new MemoryStream(data);
					Image image = Image.FromStream(stream);
					brush.SetImage(image, style.GetImageBounds());
				}
				break;
			case BorderStyle2.Pattern:
				style.GetFill().SetNoFill(false);
				// Foreground and background colors go through Map(Color), so a color with alpha 0
				// is drawn opaque.
				brush.SetPattern(Map(shape.GetFillFormat().ForeColor()), Map(shape.GetFillFormat().BackColor()), Map(fillInfo.GetPattern()));
				break;
		}
	}

	private static void ApplyPictureFormat(ContextInfo fillInfo, PictureFill picture)
	{
		FormatInfo format = fillInfo.GetPictureFormat();
		// Tiled and stretched settings are mutually exclusive. A tiled picture returns after its
		// tile values, so no crop or stretch data is set on it.
		if (format == null)
		{
			return;
		}
		picture.SetTiled(format.IsTiled());
		if (format.IsTiled())
		{
			picture.SetTileOffsetX(format.GetTile().OffsetX());
			picture.SetTileOffsetY(format.GetTile().OffsetY());
			picture.SetTileScaleX(format.GetTile().ScaleX());
			picture.SetTileScaleY(format.GetTile().ScaleY());
			picture.SetTileFlip(Map(format.GetTile().Flip()));
			picture.SetTileAlignment(Map(format.GetTile().Alignment()));
			return;
		}
		picture.SetStretchMode(Map(format.GetStretch().Mode()));
		picture.SetCropLeft(format.GetStretch().Left());
		picture.SetCropTop(format.GetStretch().Top());
		picture.SetCropRight(format.GetStretch().Right());
		picture.SetCropBottom(format.GetStretch().Bottom());
		picture.SetStretchScale(format.GetStretch().Scale());
	}

	/// <summary>
	/// Unlisted alignment modes become PenAlignmentKind.Default.
	/// </summary>
	private static PenAlignmentKind Map(AlignMode mode)
	{
		switch (mode)
		{
			case AlignMode.Center:
				return PenAlignmentKind.Center;
			case AlignMode.Inset:
				return PenAlignmentKind.Inset;
			default:
				return PenAlignmentKind.Default;
		}
	}

	private static LineCapKind Map(LineCapStyle cap)
	{
		switch (cap)
		{
			case LineCapStyle.Round:
				return LineCapKind.Round;
			case LineCapStyle.Square:
				return LineCapKind.Square;
			case LineCapStyle.Flat:
				return LineCapKind.Flat;
			default:
				return LineCapKind.Default;
		}
	}

	/// <summary>
	/// The system dash and system dot styles both become Solid. Any unlisted style becomes
	/// LongDashDot.
	/// </summary>
	private static DashKind Map(BorderSettings dash)
	{
		switch (dash)
		{
			case BorderSettings.Solid:
				return DashKind.Solid;
			case BorderSettings.SystemDash:
				return DashKind.Solid;
			case BorderSettings.SystemDot:
				return DashKind.Solid;
			case BorderSettings.Dot:
				return DashKind.Dot;
			case BorderSettings.Dash:
				return DashKind.Dash;
			case BorderSettings.DashDot:
				return DashKind.DashDot;
			case BorderSettings.LongDash:
				return DashKind.LongDash;
			case BorderSettings.LongDashDot:
				return DashKind.LongDashDot;
			case BorderSettings.LongDashDotDot:
				return DashKind.LongDashDotDot;
			default:
				return DashKind.LongDashDot;
		}
	}

	/// <summary>
	/// Nothing is changed when the fill has no gradient data.
	/// </summary>
	private static void ApplyGradient(Cell4 shape, GradientFill gradient)
	{
		if (shape.GetFillInfo().GetGradient() == null)
		{
			return;
		}
		HyperlinkInfo source = shape.GetFillInfo().GetGradient();
		gradient.SetAngle((float)source.Angle());
		gradient.SetGradientType(Map(source.GradientType()));
		gradient.SetDirection(Map(source.Direction()));
		for (int index = 0; index < source.GetStops().Count; index++)
		{
			ColorStopItem stop = source.GetStops().GetAt(index);
			int red = stop.GetColor().Color.R;
			int green = stop.GetColor().Color.G;
			int blue = stop.GetColor().Color.B;
			// Stop opacity is a percentage turned into alpha with integer arithmetic. An opacity
			// of 100 gives 255, and 50 gives 12750 / 100 = 127. The stop color's own alpha is not
			// used.
			Color color = Color.FromArgb(stop.Opacity() * 255 / 100, red, green, blue);
			// Stops are appended in source order, with their position converted to float.
			gradient.GetColorStops().Add(color, (float)stop.Position());
		}
	}

	/// <summary>
	/// Unlisted layouts become Center.
	/// </summary>
	internal static FillLayout Map(DataFormat layout)
	{
		switch (layout)
		{
			case DataFormat.Stretch:
				return FillLayout.Stretch;
			case DataFormat.Tile:
				return FillLayout.Tile;
			case DataFormat.Center:
				return FillLayout.Center;
			case DataFormat.Zoom:
				return FillLayout.Zoom;
			default:
				return FillLayout.Center;
		}
	}

	/// <summary>
	/// Any value past Darken, or one that isn't listed, becomes DarkenLess.
	/// </summary>
	internal static PathFillKind Map(PathShape fill)
	{
		switch (fill)
		{
			case PathShape.Normal:
				return PathFillKind.Normal;
			case PathShape.None:
				return PathFillKind.None;
			case PathShape.Lighten:
				return PathFillKind.Lighten;
			case PathShape.LightenLess:
				return PathFillKind.LightenLess;
			case PathShape.Darken:
				return PathFillKind.Darken;
			default:
				return PathFillKind.DarkenLess;
		}
	}

	private static void ApplyLine(Cell4 shape, ShapeStyle style)
	{
		// The no-line flag is always written, so an invisible line returns with only that flag
		// changed.
		style.GetFormat().SetNoLine(!shape.GetFormat().Visible());
		if (!shape.GetFormat().Visible())
		{
			return;
		}
		ShapeFormat format = shape.GetFormat();
		style.GetFormat().SetLineAlignment(Map(format.Alignment()));
		style.GetFormat().SetDashStyle(Map(format.Direction()));
		// The line width is converted from points to device units and rounded half up by adding
		// 0.5 and truncating. Example: 2 pt at 96 DPI gives 2.667 + 0.5, which truncates to 3.
		style.GetFormat().SetLineWidth((float)(int)(format.LineWidth() * shape.GetSheetView().GetDpiY() / 72d + 0.5));
		// Widths that round to 0 are raised to 1, so a visible line is never thinner than one
		// unit.
		if (style.GetFormat().GetLineWidth() < 1f)
		{
			style.GetFormat().SetLineWidth(1f);
		}
		style.GetFormat().SetLineColor(ApplyTransparency(format.Transparency(), format.FillColor()));
	}

	/// <summary>
	/// Copies text layout straight from the record into the style's format. The AverageRecord and
	/// HeaderRecord3 overloads do the same through the record's format object.
	/// </summary>
	private static void ApplyTextLayout(GroupRecord record, ShapeStyle style)
	{
		style.GetFormat().SetVerticalAlignment(Map(record.VerticalAlignment()));
		style.GetFormat().SetTextRotation(Map(record.Rotation()));
		style.GetFormat().SetWrap(Map(record.Wrap()));
		style.GetFormat().SetHorizontalAlignment(Map(record.HorizontalAlignment()));
		style.GetFormat().SetFlip(Map(record.Flip()));
		style.GetFormat().SetOverflow(Map(record.Overflow()));
	}

	private static void ApplyText(SheetSection section, ShapeStyle style)
	{
		// Null or empty text leaves the style without text, font or alignment changes.
		if (section.Name() == null)
		{
			return;
		}
		if (section.Name() == "")
		{
			return;
		}
		style.SetText(section.Name());
		// The section's table supplies the base font and an opaque text color.
		if (section.GetTable() != null)
		{
			style.SetFont(CreateFont(section.PrepareTable()));
			style.SetTextColor(Color.FromArgb(255, section.PrepareTable().GetColor()));
		}
		style.SetHorizontalAlignment(Map(section.HorizontalAlignment()));
		style.SetVerticalAlignment(Map(section.VerticalAlignment()));
		style.SetTextStyle(Map(section.Style()));
		// Without entries, the text is drawn with the base font only.
		if (!section.HasEntries())
		{
			return;
		}
		ArrayList segments = section.BuildSegments();
		// With a single segment, only the font is replaced by that segment's font. No runs are
		// added and the color stays as it was.
		if (segments.Count == 1)
		{
			AreaRecord single = (AreaRecord)segments[0];
			style.SetFont(CreateFont(single.GetFont()));
			return;
		}
		// Each segment becomes a formatted run of the substring it covers. The style's text color
		// is overwritten on every pass, so it ends as the last segment's color.
		for (int index = 0; index < segments.Count; index++)
		{
			AreaRecord segment = (AreaRecord)segments[index];
			string text = section.Name().Substring(segment.StartIndex(), segment.Length());
			Font font = CreateFont(segment.GetFont());
			style.SetTextColor(Color.FromArgb(255, segment.GetFont().GetColor()));
			TextRun run = new TextRun(text, font, Color.FromArgb(255, segment.GetFont().GetColor()), TextRunKind.Formatted);
			style.GetTextRuns().Add(run);
		}
	}

	/// <summary>
	/// Stores the flip as a code: 1 for no flip, 2 for vertical only, 3 for both and 4 for
	/// horizontal only.
	/// </summary>
	private static void ApplyFlipMode(Cell4 shape, ShapeStyle style)
	{
		bool flipVertical = shape.GetAnchor().GetFlip().IsFlippedVertically();
		bool flipHorizontal = shape.GetAnchor().GetFlip().IsFlippedHorizontally();
		if (!flipVertical && !flipHorizontal)
		{
			style.FlipMode = 1;
		}
		else if (flipVertical && flipHorizontal)
		{
			style.FlipMode = 3;
		}
		else if (flipVertical)
		{
			style.FlipMode = 2;
		}
		else
		{
			style.FlipMode = 4;
		}
	}

	/// <summary>
	/// Creates a GDI+ font from the font settings.
	/// </summary>
	internal static Font CreateFont(CellInfo3 font)
	{
		// Bold, italic and strikeout add their flags. Any underline other than None adds the
		// single Underline flag. The size is passed to Font in points, which is that constructor's
		// default unit.
		FontStyle fontStyle = FontStyle.Regular;
		if (font.IsBold())
		{
			fontStyle |= FontStyle.Bold;
		}
		if (font.IsItalic())
		{
			fontStyle |= FontStyle.Italic;
		}
		if (font.IsStrikeout())
		{
			fontStyle |= FontStyle.Strikeout;
		}
		if (font.GetUnderline() != FontUnderline.None)
		{
			fontStyle |= FontStyle.Underline;
		}
		double size = font.GetSize();
		return new Font(font.GetName(), (float)size, fontStyle);
	}

	/// <summary>
	/// A fully transparent color is treated as opaque with the same RGB values. For example, ARGB
	/// (0, 255, 0, 0) becomes (255, 255, 0, 0). Any other alpha is kept.
	/// </summary>
	private static Color Map(Color color)
	{
		if (color.A == 0)
		{
			return Color.FromArgb(255, color);
		}
		return color;
	}

	/// <summary>
	/// Maps an object kind to the kind used for rendering.
	/// </summary>
	internal static RenderShapeKind MapShapeKind(ObjectKind kind)
	{
		// Shape and PresetShape both map to PresetShape. Any kind not listed maps to None, which
		// makes CollectShapeData stop after the insets.
		switch (kind)
		{
			case ObjectKind.Group:
				return RenderShapeKind.Group;
			case ObjectKind.TextBox:
				return RenderShapeKind.TextBox;
			case ObjectKind.Button:
				return RenderShapeKind.Button;
			case ObjectKind.Label:
				return RenderShapeKind.Label;
			case ObjectKind.Shape:
				return RenderShapeKind.PresetShape;
			case ObjectKind.Chart:
				return RenderShapeKind.Chart;
			case ObjectKind.GroupBox:
				return RenderShapeKind.GroupBox;
			case ObjectKind.EditBox:
				return RenderShapeKind.EditBox;
			case ObjectKind.Picture:
				return RenderShapeKind.Picture;
			case ObjectKind.Polygon:
				return RenderShapeKind.Polygon;
			case ObjectKind.CheckBox:
				return RenderShapeKind.CheckBox;
			case ObjectKind.OptionButton:
				return RenderShapeKind.OptionButton;
			case ObjectKind.Hyperlink:
				return RenderShapeKind.Hyperlink;
			case ObjectKind.ListBox:
				return RenderShapeKind.ListBox;
			case ObjectKind.ScrollBar:
				return RenderShapeKind.ScrollBar;
			case ObjectKind.ComboBox:
				return RenderShapeKind.ComboBox;
			case ObjectKind.OleObject:
				return RenderShapeKind.OleObject;
			case ObjectKind.Spinner:
				return RenderShapeKind.Spinner;
			case ObjectKind.Arc:
				return RenderShapeKind.Arc;
			case ObjectKind.PresetShape:
				return RenderShapeKind.PresetShape;
			default:
				return RenderShapeKind.None;
		}
	}

	/// <summary>
	/// Unlisted anchors become Justified.
	/// </summary>
	private static TextAnchorKind Map(AlignmentKind anchor)
	{
		switch (anchor)
		{
			case AlignmentKind.Top:
				return TextAnchorKind.Top;
			case AlignmentKind.Middle:
				return TextAnchorKind.Middle;
			case AlignmentKind.Bottom:
				return TextAnchorKind.Bottom;
			case AlignmentKind.TopCentered:
				return TextAnchorKind.TopCentered;
			case AlignmentKind.MiddleCentered:
				return TextAnchorKind.MiddleCentered;
			case AlignmentKind.BottomCentered:
				return TextAnchorKind.BottomCentered;
			case AlignmentKind.Justified:
				return TextAnchorKind.Justified;
			case AlignmentKind.Distributed:
				return TextAnchorKind.Distributed;
			default:
				return TextAnchorKind.Justified;
		}
	}

	/// <summary>
	/// Unlisted directions become Horizontal.
	/// </summary>
	private static TextOrientation Map(TextDirection direction)
	{
		switch (direction)
		{
			case TextDirection.Horizontal:
				return TextOrientation.Horizontal;
			case TextDirection.Vertical:
				return TextOrientation.Vertical;
			case TextDirection.Rotated90:
				return TextOrientation.Rotated90;
			case TextDirection.Rotated270:
				return TextOrientation.Rotated270;
			case TextDirection.Stacked:
				return TextOrientation.Stacked;
			default:
				return TextOrientation.Horizontal;
		}
	}

	/// <summary>
	/// Unlisted compound line types become None.
	/// </summary>
	private static BorderLineStyle Map(LineAlignment2 compound)
	{
		switch (compound)
		{
			case LineAlignment2.Single:
				return BorderLineStyle.Single;
			case LineAlignment2.Double:
				return BorderLineStyle.Double;
			case LineAlignment2.ThinThick:
				return BorderLineStyle.ThinThick;
			case LineAlignment2.ThickThin:
				return BorderLineStyle.ThickThin;
			case LineAlignment2.Triple:
				return BorderLineStyle.Triple;
			default:
				return BorderLineStyle.None;
		}
	}

	/// <summary>
	/// Unlisted values become FlipKind.None.
	/// </summary>
	private static FlipKind Map(ShapeRotation flip)
	{
		switch (flip)
		{
			case ShapeRotation.None:
				return FlipKind.None;
			case ShapeRotation.Horizontal:
				return FlipKind.Horizontal;
			case ShapeRotation.Vertical:
				return FlipKind.Vertical;
			default:
				return FlipKind.None;
		}
	}

	/// <summary>
	/// Unlisted wrap values become WrapMode.None.
	/// </summary>
	private static WrapMode Map(TextWrap wrap)
	{
		switch (wrap)
		{
			case TextWrap.None:
				return WrapMode.None;
			case TextWrap.Square:
				return WrapMode.Square;
			case TextWrap.Shape:
				return WrapMode.Shape;
			default:
				return WrapMode.None;
		}
	}

	/// <summary>
	/// Unlisted states become Unchecked.
	/// </summary>
	private static ScrollState Map(DisplayFlag state)
	{
		switch (state)
		{
			case DisplayFlag.Unchecked:
				return ScrollState.Unchecked;
			case DisplayFlag.Checked:
				return ScrollState.Checked;
			case DisplayFlag.Mixed:
				return ScrollState.Mixed;
			default:
				return ScrollState.Unchecked;
		}
	}

	/// <summary>
	/// Each listed pattern maps to the GDI+ hatch style of the same name. Unlisted patterns become
	/// Cross.
	/// </summary>
	private static HatchStyle Map(KeyLabel pattern)
	{
		switch (pattern)
		{
			case KeyLabel.Percent05:
				return HatchStyle.Percent05;
			case KeyLabel.Percent10:
				return HatchStyle.Percent10;
			case KeyLabel.Percent20:
				return HatchStyle.Percent20;
			case KeyLabel.Percent30:
				return HatchStyle.Percent30;
			case KeyLabel.Percent40:
				return HatchStyle.Percent40;
			case KeyLabel.Percent50:
				return HatchStyle.Percent50;
			case KeyLabel.Percent60:
				return HatchStyle.Percent60;
			case KeyLabel.Percent70:
				return HatchStyle.Percent70;
			case KeyLabel.Percent75:
				return HatchStyle.Percent75;
			case KeyLabel.Percent80:
				return HatchStyle.Percent80;
			case KeyLabel.Percent90:
				return HatchStyle.Percent90;
			case KeyLabel.Percent25:
				return HatchStyle.Percent25;
			case KeyLabel.LightDownwardDiagonal:
				return HatchStyle.LightDownwardDiagonal;
			case KeyLabel.LightUpwardDiagonal:
				return HatchStyle.LightUpwardDiagonal;
			case KeyLabel.DarkDownwardDiagonal:
				return HatchStyle.DarkDownwardDiagonal;
			case KeyLabel.DarkUpwardDiagonal:
				return HatchStyle.DarkUpwardDiagonal;
			case KeyLabel.WideDownwardDiagonal:
				return HatchStyle.WideDownwardDiagonal;
			case KeyLabel.WideUpwardDiagonal:
				return HatchStyle.WideUpwardDiagonal;
			case KeyLabel.LightVertical:
				return HatchStyle.LightVertical;
			case KeyLabel.LightHorizontal:
				return HatchStyle.LightHorizontal;
			case KeyLabel.NarrowVertical:
				return HatchStyle.NarrowVertical;
			case KeyLabel.NarrowHorizontal:
				return HatchStyle.NarrowHorizontal;
			case KeyLabel.DarkVertical:
				return HatchStyle.DarkVertical;
			case KeyLabel.DarkHorizontal:
				return HatchStyle.DarkHorizontal;
			case KeyLabel.DashedDownwardDiagonal:
				return HatchStyle.DashedDownwardDiagonal;
			case KeyLabel.DashedUpwardDiagonal:
				return HatchStyle.DashedUpwardDiagonal;
			case KeyLabel.DashedVertical:
				return HatchStyle.DashedVertical;
			case KeyLabel.DashedHorizontal:
				return HatchStyle.DashedHorizontal;
			case KeyLabel.SmallConfetti:
				return HatchStyle.SmallConfetti;
			case KeyLabel.LargeConfetti:
				return HatchStyle.LargeConfetti;
			case KeyLabel.ZigZag:
				return HatchStyle.ZigZag;
			case KeyLabel.Wave:
				return HatchStyle.Wave;
			case KeyLabel.DiagonalBrick:
				return HatchStyle.DiagonalBrick;
			case KeyLabel.HorizontalBrick:
				return HatchStyle.HorizontalBrick;
			case KeyLabel.Weave:
				return HatchStyle.Weave;
			case KeyLabel.Plaid:
				return HatchStyle.Plaid;
			case KeyLabel.Divot:
				return HatchStyle.Divot;
			case KeyLabel.DottedGrid:
				return HatchStyle.DottedGrid;
			case KeyLabel.DottedDiamond:
				return HatchStyle.DottedDiamond;
			case KeyLabel.Shingle:
				return HatchStyle.Shingle;
			case KeyLabel.Trellis:
				return HatchStyle.Trellis;
			case KeyLabel.Sphere:
				return HatchStyle.Sphere;
			case KeyLabel.SmallGrid:
				return HatchStyle.SmallGrid;
			case KeyLabel.Cross:
				return HatchStyle.Cross;
			case KeyLabel.SmallCheckerBoard:
				return HatchStyle.SmallCheckerBoard;
			case KeyLabel.LargeCheckerBoard:
				return HatchStyle.LargeCheckerBoard;
			case KeyLabel.OutlinedDiamond:
				return HatchStyle.OutlinedDiamond;
			case KeyLabel.SolidDiamond:
				return HatchStyle.SolidDiamond;
			default:
				return HatchStyle.Cross;
		}
	}

	/// <summary>
	/// Unlisted gradient kinds become Shape.
	/// </summary>
	internal static FillMode3 Map(GradientKind kind)
	{
		switch (kind)
		{
			case GradientKind.Linear:
				return FillMode3.Linear;
			case GradientKind.Radial:
				return FillMode3.Radial;
			case GradientKind.Rectangular:
				return FillMode3.Rectangular;
			case GradientKind.Path:
				return FillMode3.Path;
			case GradientKind.Shape:
				return FillMode3.Shape;
			case GradientKind.Circle:
				return FillMode3.Circle;
			default:
				return FillMode3.Shape;
		}
	}

	/// <summary>
	/// Directions 1 to 4 select a corner. Any other number, including 0, becomes FromTopLeft.
	/// </summary>
	internal static GradientDirection Map(int direction)
	{
		switch (direction)
		{
			case 1:
				return GradientDirection.FromTopLeft;
			case 2:
				return GradientDirection.FromTopRight;
			case 3:
				return GradientDirection.FromBottomLeft;
			case 4:
				return GradientDirection.FromBottomRight;
			default:
				return GradientDirection.FromTopLeft;
		}
	}

	/// <summary>
	/// General keeps its own value. Unlisted alignments become Left.
	/// </summary>
	internal static ShapeKind2 Map(FillKind2 alignment)
	{
		switch (alignment)
		{
			case FillKind2.General:
				return ShapeKind2.General;
			case FillKind2.Left:
				return ShapeKind2.Left;
			case FillKind2.Center:
				return ShapeKind2.Center;
			case FillKind2.Right:
				return ShapeKind2.Right;
			case FillKind2.Fill:
				return ShapeKind2.Fill;
			case FillKind2.Justify:
				return ShapeKind2.Justify;
			case FillKind2.CenterAcrossSelection:
				return ShapeKind2.CenterAcrossSelection;
			case FillKind2.Distributed:
				return ShapeKind2.Distributed;
			case FillKind2.JustifyLow:
				return ShapeKind2.JustifyLow;
			case FillKind2.ThaiDistributed:
				return ShapeKind2.ThaiDistributed;
			default:
				return ShapeKind2.Left;
		}
	}

	/// <summary>
	/// Unlisted vertical alignments become Bottom.
	/// </summary>
	internal static FrameShape2 Map(TextDirection2 alignment)
	{
		switch (alignment)
		{
			case TextDirection2.Top:
				return FrameShape2.Top;
			case TextDirection2.Center:
				return FrameShape2.Center;
			case TextDirection2.Bottom:
				return FrameShape2.Bottom;
			case TextDirection2.Justify:
				return FrameShape2.Justify;
			default:
				return FrameShape2.Bottom;
		}
	}

	private static void ApplyTextLayout(AverageRecord record, ShapeStyle style)
	{
		style.GetFormat().SetVerticalAlignment(Map(record.GetFormat().VerticalAlignment()));
		style.GetFormat().SetTextRotation(Map(record.GetFormat().Rotation()));
		style.GetFormat().SetWrap(Map(record.GetFormat().Wrap()));
		style.GetFormat().SetHorizontalAlignment(Map(record.GetFormat().HorizontalAlignment()));
		style.GetFormat().SetFlip(Map(record.GetFormat().Flip()));
		style.GetFormat().SetOverflow(Map(record.GetFormat().Overflow()));
	}

	private static void ApplyTextLayout(HeaderRecord3 record, ShapeStyle style)
	{
		style.GetFormat().SetVerticalAlignment(Map(record.GetFormat().VerticalAlignment()));
		style.GetFormat().SetTextRotation(Map(record.GetFormat().Rotation()));
		style.GetFormat().SetWrap(Map(record.GetFormat().Wrap()));
		style.GetFormat().SetHorizontalAlignment(Map(record.GetFormat().HorizontalAlignment()));
		style.GetFormat().SetFlip(Map(record.GetFormat().Flip()));
		style.GetFormat().SetOverflow(Map(record.GetFormat().Overflow()));
	}

	private static void ApplyAdjustValues(Cell4 shape, ShapeStyle style)
	{
		// A new list replaces any earlier adjust values on the style before it is filled.
		style.AdjustValues = new AdjustValueList();
		ShapePropertyTable properties = shape.GetShapeProperties();
		// Every PropertyId enum value is tested, and only those the shape defines within
		// AdjustValue through Adjust10Value inclusive are kept. Enum.GetValues returns them in
		// ascending order, so the list follows that order. Each entry's index is the raw enum
		// value, not a zero-based position.
		foreach (PropertyId id in Enum.GetValues(typeof(PropertyId)))
		{
			if (!properties.Contains(id))
			{
				continue;
			}
			if (id < PropertyId.AdjustValue || id > PropertyId.Adjust10Value)
			{
				continue;
			}
			int value = properties.GetInt(id);
			AdjustValue adjustValue = new AdjustValue();
			adjustValue.SetIndex((int)id);
			adjustValue.SetValue(value);
			style.AdjustValues.Items.Add(adjustValue);
		}
	}

	private static void ApplyRotation(Cell4 shape, ShapeStyle style)
	{
		// The rotation angle is truncated toward zero, so 45.9 becomes 45.
		style.SetRotation((int)shape.GetRotationAngle());
	}

	private static void ApplyTextEffect(Cell4 shape, ShapeStyle style)
	{
		// Copies the shape's text effect settings into a new options object, translating its
		// alignment and shape enums.
		TextEffectInfo effect = shape.GetTextEffect();
		ShapeOptions options = new ShapeOptions();
		options.Title = effect.GetTitle();
		options.Description = effect.GetDescription();
		options.Selected = effect.IsSelected();
		options.Visible = effect.IsVisible();
		options.Enabled = effect.IsEnabled();
		options.Count = effect.GetCount();
		options.Owner = Map(effect.GetOwner());
		options.Style = Map(effect.GetStyle());
		style.SetTextEffect(options);
	}

	/// <summary>
	/// Unlisted alignments become Center.
	/// </summary>
	private static ShapeOwner Map(TextEffectAlignment alignment)
	{
		switch (alignment)
		{
			case TextEffectAlignment.Stretch:
				return ShapeOwner.Stretch;
			case TextEffectAlignment.Center:
				return ShapeOwner.Center;
			case TextEffectAlignment.Left:
				return ShapeOwner.Left;
			case TextEffectAlignment.Right:
				return ShapeOwner.Right;
			case TextEffectAlignment.LetterJustify:
				return ShapeOwner.LetterJustify;
			case TextEffectAlignment.WordJustify:
				return ShapeOwner.WordJustify;
			case TextEffectAlignment.Invalid:
				return ShapeOwner.Invalid;
			default:
				return ShapeOwner.Center;
		}
	}

	/// <summary>
	/// Unlisted text effect shapes become TextArchDownCurve.
	/// </summary>
	private static ShapeStyleKind Map(TextEffectShape shape)
	{
		switch (shape)
		{
			case TextEffectShape.TextPlainText:
				return ShapeStyleKind.TextPlainText;
			case TextEffectShape.TextStop:
				return ShapeStyleKind.TextStop;
			case TextEffectShape.TextTriangle:
				return ShapeStyleKind.TextTriangle;
			case TextEffectShape.TextTriangleInverted:
				return ShapeStyleKind.TextTriangleInverted;
			case TextEffectShape.TextChevron:
				return ShapeStyleKind.TextChevron;
			case TextEffectShape.TextChevronInverted:
				return ShapeStyleKind.TextChevronInverted;
			case TextEffectShape.TextRingInside:
				return ShapeStyleKind.TextRingInside;
			case TextEffectShape.TextRingOutside:
				return ShapeStyleKind.TextRingOutside;
			case TextEffectShape.TextArchUpCurve:
				return ShapeStyleKind.TextArchUpCurve;
			case TextEffectShape.TextArchDownCurve:
				return ShapeStyleKind.TextArchDownCurve;
			case TextEffectShape.TextCircleCurve:
				return ShapeStyleKind.TextCircleCurve;
			case TextEffectShape.TextButtonCurve:
				return ShapeStyleKind.TextButtonCurve;
			case TextEffectShape.TextArchUpPour:
				return ShapeStyleKind.TextArchUpPour;
			case TextEffectShape.TextArchDownPour:
				return ShapeStyleKind.TextArchDownPour;
			case TextEffectShape.TextCirclePour:
				return ShapeStyleKind.TextCirclePour;
			case TextEffectShape.TextButtonPour:
				return ShapeStyleKind.TextButtonPour;
			case TextEffectShape.TextCurveUp:
				return ShapeStyleKind.TextCurveUp;
			case TextEffectShape.TextCurveDown:
				return ShapeStyleKind.TextCurveDown;
			case TextEffectShape.TextCascadeUp:
				return ShapeStyleKind.TextCascadeUp;
			case TextEffectShape.TextCascadeDown:
				return ShapeStyleKind.TextCascadeDown;
			case TextEffectShape.TextWave1:
				return ShapeStyleKind.TextWave1;
			case TextEffectShape.TextWave2:
				return ShapeStyleKind.TextWave2;
			case TextEffectShape.TextWave3:
				return ShapeStyleKind.TextWave3;
			case TextEffectShape.TextWave4:
				return ShapeStyleKind.TextWave4;
			case TextEffectShape.TextInflate:
				return ShapeStyleKind.TextInflate;
			case TextEffectShape.TextDeflate:
				return ShapeStyleKind.TextDeflate;
			case TextEffectShape.TextInflateBottom:
				return ShapeStyleKind.TextInflateBottom;
			case TextEffectShape.TextDeflateBottom:
				return ShapeStyleKind.TextDeflateBottom;
			case TextEffectShape.TextInflateTop:
				return ShapeStyleKind.TextInflateTop;
			case TextEffectShape.TextDeflateTop:
				return ShapeStyleKind.TextDeflateTop;
			case TextEffectShape.TextDeflateInflate:
				return ShapeStyleKind.TextDeflateInflate;
			case TextEffectShape.TextDeflateInflateDeflate:
				return ShapeStyleKind.TextDeflateInflateDeflate;
			case TextEffectShape.TextFadeRight:
				return ShapeStyleKind.TextFadeRight;
			case TextEffectShape.TextFadeLeft:
				return ShapeStyleKind.TextFadeLeft;
			case TextEffectShape.TextFadeUp:
				return ShapeStyleKind.TextFadeUp;
			case TextEffectShape.TextFadeDown:
				return ShapeStyleKind.TextFadeDown;
			case TextEffectShape.TextSlantUp:
				return ShapeStyleKind.TextSlantUp;
			case TextEffectShape.TextSlantDown:
				return ShapeStyleKind.TextSlantDown;
			case TextEffectShape.TextCanUp:
				return ShapeStyleKind.TextCanUp;
			case TextEffectShape.TextCanDown:
				return ShapeStyleKind.TextCanDown;
			case TextEffectShape.TextNone:
				return ShapeStyleKind.TextNone;
			default:
				return ShapeStyleKind.TextArchDownCurve;
		}
	}

	private static void ApplyGeometry(Cell4 shape, ShapeStyle style)
	{
		ArrayList queues = shape.GetGeometry().GetPaths();
		PathDataList paths = new PathDataList();
		ArrayList pathData = new ArrayList();
		// With no source paths the style's paths stay untouched. Otherwise a new list replaces
		// them, and that list can be empty if no path is compact.
		if (queues.Count == 0)
		{
			return;
		}
		foreach (ItemQueue queue in queues)
		{
			// Only compact paths are converted. The others are skipped.
			if (!queue.IsCompact)
			{
				continue;
			}
			ArrayList segments = new ArrayList();
			PathData data = new PathData();
			foreach (QueueItem item in queue.Items())
			{
				PathSegment segment = new PathSegment();
				segment.SetCommand(Map(item.GetCommand()));
				segment.SetPoints(item.GetPoints());
				segments.Add(segment);
			}
			data.SetSegments(segments);
			// Each path keeps its start and end offsets next to its converted segments.
			data.SetEnd(queue.EndOffset);
			data.SetStart(queue.StartOffset);
			pathData.Add(data);
		}
		paths.SetPaths(pathData);
		style.SetPaths(paths);
	}

	private static void ApplyShadow(Cell4 shape, ShapeStyle style)
	{
		ShadowInfo source = shape.GetShadow();
		// A new shadow object is built on every call and copied field by field. Only the alignment
		// is translated; all other values pass through as they are.
		ShadowFormat shadow = new ShadowFormat();
		shadow.SetAlignment(Map(source.Alignment()));
		shadow.SetColor(source.Color());
		shadow.SetVisible(source.IsVisible());
		shadow.SetType(source.Type());
		shadow.SetTransparency(source.Transparency());
		shadow.SetBlur(source.Blur());
		shadow.SetAngle(source.Angle());
		shadow.SetDistance(source.Distance());
		shadow.SetSize(source.Size());
		shadow.SetOffsetX(source.OffsetX());
		shadow.SetOffsetY(source.OffsetY());
		shadow.SetScaleX(source.ScaleX());
		shadow.SetScaleY(source.ScaleY());
		shadow.SetSkewX(source.SkewX());
		shadow.SetSkewY(source.SkewY());
		shadow.SetRotateWithShape(source.RotateWithShape());
		shadow.SetOriginX(source.OriginX());
		shadow.SetOriginY(source.OriginY());
		shadow.SetObscured(source.Obscured());
		style.SetShadow(shadow);
	}

	/// <summary>
	/// Unlisted path commands become Unknown.
	/// </summary>
	private static PathCommandKind Map(RecordKind3 command)
	{
		switch (command)
		{
			case RecordKind3.MoveTo:
				return PathCommandKind.MoveTo;
			case RecordKind3.LineTo:
				return PathCommandKind.LineTo;
			case RecordKind3.CurveTo:
				return PathCommandKind.CurveTo;
			case RecordKind3.Close:
				return PathCommandKind.Close;
			case RecordKind3.End:
				return PathCommandKind.End;
			default:
				return PathCommandKind.Unknown;
		}
	}

	/// <summary>
	/// Unlisted shadow types become Outer.
	/// </summary>
	private static ShadowKind Map(AlignStyle kind)
	{
		switch (kind)
		{
			case AlignStyle.None:
				return ShadowKind.None;
			case AlignStyle.Outer:
				return ShadowKind.Outer;
			case AlignStyle.Inner:
				return ShadowKind.Inner;
			case AlignStyle.Perspective:
				return ShadowKind.Perspective;
			case AlignStyle.Preset:
				return ShadowKind.Preset;
			case AlignStyle.Custom:
				return ShadowKind.Custom;
			default:
				return ShadowKind.Outer;
		}
	}
}
