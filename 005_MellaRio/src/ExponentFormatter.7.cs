/*
 * Copies fill, gradient, picture and shape-record settings from source objects (Reader,
 * GradientSource, ColorGroup and the sheet types) into chart-side targets, and supplies small
 * colour helpers. WriteFill picks the fill type from the source's fill kind and hands gradient and
 * picture details to WriteGradientStops and WriteImageFill. WriteShapeSheet and WriteSheetShape
 * copy the element first and then call WriteFill. ApplyGradientPreset and WriteColorBlend build
 * gradient stops from two colours or a ColorBlend. The colour helpers rebuild System.Drawing
 * colours with a new alpha or shade, and FormatCurrency and IsSpecialKind map integer codes and
 * arrow kinds to fixed results.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;

internal partial class ExponentFormatter : IDisposable
{
	private void WriteFill(Reader pr, ChartTarget target)
	{
		// The brush is fetched once and shared by every branch; a fill kind with no case here
		// leaves the fill type and brush untouched.
		FillBrush brush = target.GetFillBrush();
		switch (pr.GetFillKind())
		{
			case FillKind.Pattern:
				// Pattern colours go through ToOpaqueColor, so any alpha on the fore or back
				// colour is dropped and the pattern is drawn fully opaque.
				target.SetFillType(Alignment2.Pattern);
				System.Drawing.Color color = ToOpaqueColor(pr.GetFillFormat().GetForeColor());
				System.Drawing.Color color2 = ToOpaqueColor(pr.GetFillFormat().GetBackColor());
				brush.SetPattern(color, color2, ValueConverter3.Convert(pr.GetPattern()));
				break;
			case FillKind.Gradient:
				target.SetFillType(Alignment2.Gradient);
				WriteGradientStops(pr.GetGradient(), brush.GetGradient());
				break;
			case FillKind.Picture:
				target.SetFillType(Alignment2.Picture);
				// The picture bytes are decoded with Image.FromStream, which throws if they are
				// not a readable image format, before any tiling or stretch settings are written.
				byte[] buffer = pr.GetPicture().GetData();
				MemoryStream stream = new MemoryStream(buffer);
				Image image = Image.FromStream(stream);
				// Tiling, stretch and transparency are written before the decoded image is
				// attached to the brush's picture.
				WriteImageFill(pr, pr.GetPicture(), brush.GetPicture());
				brush.GetPicture().SetImage(image);
				break;
		}
	}
	private void WriteGradientStops(GradientSource source, ChartWriter c)
	{
		// Angle, shape and preset are set before the loop, and stops are appended in the source's
		// order.
		c.SetAngle((float)source.GetAngle());
		c.SetGradientShape(ValueConverter3.Convert(source.GetShape()));
		c.SetPreset(ValueConverter3.Convert(source.GetPreset()));
		for (int i = 0; i < source.GetStops().Count; i++)
		{
			GradientStop cs = source.GetStops().GetStop(i);
			Color color = cs.GetFillColor().Color;
			int red2 = color.R;
			Color color2 = cs.GetFillColor().Color;
			int green2 = color2.G;
			Color color3 = cs.GetFillColor().Color;
			int blue2 = color3.B;
			// Opacity is a percentage scaled to an alpha byte with integer division: opacity 50
			// gives 50*255/100 = 127, opacity 100 gives 255. Only R, G and B are taken from the
			// stop's colour, so its own alpha is replaced.
			Color color4 = Color.FromArgb(cs.GetOpacity() * 255 / 100, red2, green2, blue2);
			c.GetStops().Add(color4, (float)cs.GetPosition());
		}
	}
	private void WriteImageFill(Reader pr, ImageData image, TextWriter writer)
	{
		// Transparency comes from the reader's fill format and is set even when image is null;
		// with a null image nothing else is written.
		writer.SetTransparency(pr.GetFillFormat().GetTransparency());
		if (image != null)
		{
			writer.SetTiled(image.IsTiled());
			// Only one group of settings is written: tile offsets, scale, alignment and mirror
			// when tiled, otherwise the stretch mode and the four edge offsets.
			if (image.IsTiled())
			{
				writer.SetOffsetX(image.GetTile().GetOffsetX());
				writer.SetOffsetY(image.GetTile().GetOffsetY());
				writer.SetScaleX(image.GetTile().GetScaleX());
				writer.SetScaleY(image.GetTile().GetScaleY());
				writer.SetAlignment(ValueConverter3.Convert(image.GetTile().GetAlignment()));
				writer.SetMirror(ValueConverter3.Convert(image.GetTile().GetMirror()));
			}
			else
			{
				writer.SetStretchMode(ValueConverter3.Convert(image.GetStretch().GetMode()));
				writer.SetLeftOffset(image.GetStretch().GetLeftOffset());
				writer.SetTopOffset(image.GetStretch().GetTopOffset());
				writer.SetRightOffset(image.GetStretch().GetRightOffset());
				writer.SetBottomOffset(image.GetStretch().GetBottomOffset());
				writer.SetRotateWithShape(image.GetStretch().GetRotateWithShape());
			}
		}
	}
	/// <summary>
	/// Builds a preset gradient from two colours; num picks the variant, and any value other than
	/// 1, 2 or 3 (including 0 or negatives) takes the last branch of the inner switches.
	/// </summary>
	private void ApplyGradientPreset(ChartWriter c, GradientMode mode, int num, Color color, Color color2)
	{
		switch (mode)
		{
			case GradientMode.Horizontal:
			case GradientMode.Linear:
			case GradientMode.Vertical:
			case GradientMode.DiagonalUp:
			case GradientMode.DiagonalDown:
				// Vertical maps to 0°, DiagonalUp to -45°, DiagonalDown to 45°, and Horizontal and
				// Linear both to 90°.
				if (mode == GradientMode.Vertical)
				{
					c.SetAngle(0f);
				}
				else if (mode == GradientMode.DiagonalUp)
				{
					c.SetAngle(-45f);
				}
				else if (mode == GradientMode.DiagonalDown)
				{
					c.SetAngle(45f);
				}
				else
				{
					c.SetAngle(90f);
				}
				// Variants 1 and 2 run color→color2 and color2→color; variant 3 gives color,
				// color2, color at 0, 50, 100, and the default gives the mirror of that.
				switch (num)
				{
					case 1:
						c.GetStops().Add(color, 0f);
						c.GetStops().Add(color2, 100f);
						return;
					case 2:
						c.GetStops().Add(color2, 0f);
						c.GetStops().Add(color, 100f);
						return;
					case 3:
						c.GetStops().Add(color, 0f);
						c.GetStops().Add(color2, 50f);
						c.GetStops().Add(color, 100f);
						return;
					default:
						c.GetStops().Add(color2, 0f);
						c.GetStops().Add(color, 50f);
						c.GetStops().Add(color2, 100f);
						return;
				}
			// Corner gradients always run color→color2 on a path shape; num only chooses which
			// corner the preset starts from.
			case GradientMode.FromCorner:
				c.GetStops().Add(color, 0f);
				c.GetStops().Add(color2, 100f);
				c.SetGradientShape(GradientShape.Path);
				switch (num)
				{
					case 1:
						c.SetPreset(ColorPreset.FromTopLeft);
						return;
					case 2:
						c.SetPreset(ColorPreset.FromTopRight);
						return;
					case 3:
						c.SetPreset(ColorPreset.FromBottomLeft);
						return;
					default:
						c.SetPreset(ColorPreset.FromBottomRight);
						return;
				}
			// Every other mode becomes a rectangle-shaped gradient with no angle set; only num ==
			// 1 keeps color first, any other num swaps the two colours.
			default:
				c.SetGradientShape(GradientShape.Rectangle);
				if (num == 1)
				{
					c.GetStops().Add(color, 0f);
					c.GetStops().Add(color2, 100f);
				}
				else
				{
					c.GetStops().Add(color2, 0f);
					c.GetStops().Add(color, 100f);
				}
				break;
		}
	}
	private void WriteColorBlend(ChartWriter c, ColorBlend colorBlend, int num)
	{
		c.SetGradientShape(GradientShape.Linear);
		int num2 = num;
		// Incoming angles are remapped: 90 becomes 0, 0 becomes 90, 270 becomes 180, and any other
		// value is passed through.
		switch (num2)
		{
			case 90:
				c.SetAngle(0f);
				break;
			case 0:
				c.SetAngle(90f);
				break;
			case 270:
				c.SetAngle(180f);
				break;
			default:
				c.SetAngle((float)num);
				break;
		}
		// Stops are written in forward order only for inputs 90, 0 and 270; the num == 270 test is
		// needed because its remapped angle is 180. For example, input 180 keeps angle 180 and
		// reverses the blend, so a colour at position 0.25 lands at 75.
		if (c.GetAngle() == 90f || c.GetAngle() == 0f || num == 270)
		{
			// Positions are fractions scaled to percent, and Positions must have at least as many
			// entries as Colors or indexing throws.
			for (int i = 0; i < colorBlend.Colors.Length; i++)
			{
				c.GetStops().Add(colorBlend.Colors[i], colorBlend.Positions[i] * 100f);
			}
		}
		else
		{
			for (int i = colorBlend.Colors.Length - 1; i >= 0; i--)
			{
				c.GetStops().Add(colorBlend.Colors[i], 100f - colorBlend.Positions[i] * 100f);
			}
		}
	}
	/// <summary>
	/// flag starts false and is set true only for codes 14 to 19.
	/// </summary>
	private string FormatCurrency(int format, out bool flag)
	{
		flag = false;
		NumberFormatInfo currentInfo = NumberFormatInfo.CurrentInfo;
		// Codes 0 and 49 and any code outside 0 to 58 return an empty string; codes 5, 6, 42 and
		// 44 prefix the current culture's currency symbol; every other code returns
		// Decimal.MaxValue converted to text under the current culture.
		switch (format)
		{
			case 0:
				return "";
			case 1:
				return Convert.ToString(Decimal.MaxValue);
			case 2:
				return Convert.ToString(Decimal.MaxValue);
			case 3:
				return Convert.ToString(Decimal.MaxValue);
			case 4:
				return Convert.ToString(Decimal.MaxValue);
			case 5:
				return currentInfo.CurrencySymbol + Convert.ToString(Decimal.MaxValue);
			case 6:
				return currentInfo.CurrencySymbol + Convert.ToString(Decimal.MaxValue);
			case 7:
				return Convert.ToString(Decimal.MaxValue);
			case 8:
				return Convert.ToString(Decimal.MaxValue);
			case 9:
				return Convert.ToString(Decimal.MaxValue);
			case 10:
				return Convert.ToString(Decimal.MaxValue);
			case 11:
				return Convert.ToString(Decimal.MaxValue);
			case 12:
				return Convert.ToString(Decimal.MaxValue);
			case 13:
				return Convert.ToString(Decimal.MaxValue);
			case 14:
				flag = true;
				return Convert.ToString(Decimal.MaxValue);
			case 15:
				flag = true;
				return Convert.ToString(Decimal.MaxValue);
			case 16:
				flag = true;
				return Convert.ToString(Decimal.MaxValue);
			case 17:
				flag = true;
				return Convert.ToString(Decimal.MaxValue);
			case 18:
				flag = true;
				return Convert.ToString(Decimal.MaxValue);
			case 19:
				flag = true;
				return Convert.ToString(Decimal.MaxValue);
			case 20:
				return Convert.ToString(Decimal.MaxValue);
			case 21:
				return Convert.ToString(Decimal.MaxValue);
			case 22:
				return Convert.ToString(Decimal.MaxValue);
			case 23:
				return Convert.ToString(Decimal.MaxValue);
			case 24:
				return Convert.ToString(Decimal.MaxValue);
			case 25:
				return Convert.ToString(Decimal.MaxValue);
			case 26:
				return Convert.ToString(Decimal.MaxValue);
			case 27:
				return Convert.ToString(Decimal.MaxValue);
			case 28:
				return Convert.ToString(Decimal.MaxValue);
			case 29:
				return Convert.ToString(Decimal.MaxValue);
			case 30:
				return Convert.ToString(Decimal.MaxValue);
			case 31:
				return Convert.ToString(Decimal.MaxValue);
			case 32:
				return Convert.ToString(Decimal.MaxValue);
			case 33:
				return Convert.ToString(Decimal.MaxValue);
			case 34:
				return Convert.ToString(Decimal.MaxValue);
			case 35:
				return Convert.ToString(Decimal.MaxValue);
			case 36:
				return Convert.ToString(Decimal.MaxValue);
			case 37:
				return Convert.ToString(Decimal.MaxValue);
			case 38:
				return Convert.ToString(Decimal.MaxValue);
			case 39:
				return Convert.ToString(Decimal.MaxValue);
			case 40:
				return Convert.ToString(Decimal.MaxValue);
			case 41:
				return Convert.ToString(Decimal.MaxValue);
			case 42:
				return currentInfo.CurrencySymbol + Convert.ToString(Decimal.MaxValue);
			case 43:
				return Convert.ToString(Decimal.MaxValue);
			case 44:
				return currentInfo.CurrencySymbol + Convert.ToString(Decimal.MaxValue);
			case 45:
				return Convert.ToString(Decimal.MaxValue);
			case 46:
				return Convert.ToString(Decimal.MaxValue);
			case 47:
				return Convert.ToString(Decimal.MaxValue);
			case 48:
				return Convert.ToString(Decimal.MaxValue);
			case 49:
				return "";
			case 50:
				return Convert.ToString(Decimal.MaxValue);
			case 51:
				return Convert.ToString(Decimal.MaxValue);
			case 52:
				return Convert.ToString(Decimal.MaxValue);
			case 53:
				return Convert.ToString(Decimal.MaxValue);
			case 54:
				return Convert.ToString(Decimal.MaxValue);
			case 55:
				return Convert.ToString(Decimal.MaxValue);
			case 56:
				return Convert.ToString(Decimal.MaxValue);
			case 57:
				return Convert.ToString(Decimal.MaxValue);
			case 58:
				return Convert.ToString(Decimal.MaxValue);
			default:
				return "";
		}
	}
	private void WriteRecords(ColumnStyle columnStyle, ColorGroup group)
	{
		// Each node adds one item to the column style, and the index returned by Add is used to
		// fetch that same item back for configuration.
		foreach (Node current in group.GetNodes())
		{
			RecordState state = ValueConverter3.Convert(current.GetKind());
			int num = columnStyle.GetItems().Add(state);
			ItemStyle style = columnStyle.GetItems().GetItem(num);
			style.SetGrouped(current.IsGrouped());
			// Grouped nodes are not given a name.
			if (!current.IsGrouped())
			{
				style.SetName(current.GetName());
			}
			// Every node is cast to ContainerNode, so a node of any other type throws
			// InvalidCastException here.
			this.CopyShapeFormat((ContainerNode)current, style.GetShapeFormat());
			// Text is copied only for text records and the image only for picture records; other
			// kinds get neither.
			if (state == RecordState.Text)
			{
				style.SetText(current.GetText());
			}
			else
			{
				if (state == RecordState.Picture)
				{
					style.SetImage(current.GetImage());
				}
			}
			style.SetVisible(current.IsVisible());
			style.SetBounds(current.GetBounds());
			// Child properties are copied using the group's level, not a per-node level.
			this.CopyNodeProperties(current.GetChildren(), style.GetProperties(), group.GetLevel());
			// Rotation is written only when the node reports one, so otherwise the item keeps
			// whatever rotation it already had.
			if (current.HasRotation())
			{
				style.SetRotation(current.GetRotation());
			}
			style.SetFlipH(current.GetFlipH());
			style.SetFlipV(current.GetFlipV());
			style.SetLocked(current.IsLocked());
		}
	}
	private void WriteShapeSheet(ShapeSheet sheet, ShapeData data)
	{
		// The element is copied before the fill is written.
		this.CopyChartElement(sheet, data.GetElement());
		this.WriteFill(sheet.GetFill(), data.GetFillTarget());
	}
	private void WriteSheetShape(SheetShape shape, ShapeInfo info)
	{
		this.CopyChartElement(shape, info.GetElement());
		this.WriteFill(shape.GetFill(), info.GetFillTarget());
	}
	private System.Drawing.Color ScaleColorAlpha(System.Drawing.Color color, int percent)
	{
		// percent is scaled to an alpha byte while RGB is kept: 50 gives 127. Color.FromArgb
		// throws outside 0 to 255, so percent must stay within 0 to 100 (101 gives 257).
		return System.Drawing.Color.FromArgb(percent * 255 / 100, color);
	}
	private System.Drawing.Color ToOpaqueColor(System.Drawing.Color color)
	{
		// Keeps R, G and B and forces alpha to 255.
		return System.Drawing.Color.FromArgb(255, (int)color.R, (int)color.G, (int)color.B);
	}
	private System.Drawing.Color ShadeColor(System.Drawing.Color color, double ratio)
	{
		// Ratios above 0.5 blend toward white and ratios below 0.5 scale toward black; exactly 0.5
		// returns the colour unchanged, alpha included. Both shading branches rebuild the colour
		// with alpha 255.
		if (ratio > 0.5)
		{
			// For example, ratio 0.75 gives num 0.5, so R = 100 becomes 100 + 155*0.5 = 177 after
			// truncation, and ratio 1 gives white.
			double num = (ratio - 0.5) * 2.0;
			color = System.Drawing.Color.FromArgb((int)((double)((float)color.R) + ((double)255f - (double)((float)color.R)) * num), (int)((double)((float)color.G) + ((double)255f - (double)((float)color.G)) * num), (int)((double)((float)color.B) + ((double)255f - (double)((float)color.B)) * num));
		}
		else
		{
			if (ratio < 0.5)
			{
				// For example, ratio 0.25 gives num2 0.5, so R = 100 becomes 50, and ratio 0 gives
				// black. Ratios outside 0 to 1 push channels past 0 to 255, and FromArgb then
				// throws.
				double num2 = ratio * 2.0;
				color = System.Drawing.Color.FromArgb((int)((float)color.R * num2), (int)((float)color.G * num2), (int)((float)color.B * num2));
			}
		}
		return color;
	}
	private bool IsSpecialKind(ArrowType kind)
	{
		// Returns true for the fourteen arrow kinds listed, in two groups that give the same
		// result, and false for every other kind.
		switch (kind)
		{
			case ArrowType.RightArrow:
			case ArrowType.LeftArrow:
			case ArrowType.UpArrow:
			case ArrowType.DownArrow:
			case ArrowType.LeftRightArrow:
			case ArrowType.UpDownArrow:
			case ArrowType.QuadArrow:
				return true;
			case ArrowType.StripedRightArrow:
			case ArrowType.NotchedRightArrow:
			case ArrowType.BentArrow:
			case ArrowType.UTurnArrow:
			case ArrowType.LeftUpArrow:
			case ArrowType.BentUpArrow:
			case ArrowType.CircularArrow:
				return true;
		}
		return false;
	}
}
