/*
 * Writes a shape's bounding rectangle with its line and fill, and writes nothing when there is
 * neither a visible line nor a non-empty fill. The two methods are identical except that one takes
 * float bounds and the other integer bounds. When the feature flag is off, gradient fills of the
 * listed kinds are written separately by WriteFillReference and referenced from the element. The
 * fill is then dropped so WriteShapeBody does not write it a second time.
 */
using System.Drawing;

using Spire.Presentation.Converter.Entity;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
	#region Public Methods

	public override void WriteFloatBoundsWithFill(RectangleF dimension, LineFormat2 line, ShapeFill fill)
	{
		bool hasLine = line != null && line.HasLine();
		bool hasFill = fill != null && fill.FillType() != FillType.NoFill;
		if (!hasLine && !hasFill)
		{
			return;
		}
		WriteElementStart();
		string fillReference = null;
		// Path gradients take this route only when they have no path; a path gradient that has one
		// stays inline.
		if (fill != null && fill.FillType() == FillType.Gradient && !FeatureFlags.IsEnabled())
		{
			BrushKind kind = fill.GradientKind();
			if ((kind == BrushKind.Path && fill.Path() == null)
				|| kind == BrushKind.Linear
				|| kind == BrushKind.Radial
				|| kind == BrushKind.Rectangle
				|| kind == BrushKind.Shape)
			{
				WriteFillReference(fill, out fillReference);
				// Cleared so WriteShapeBody emits only the line, since the gradient is already
				// written and referenced.
				fill = null;
			}
		}
		Writer.WriteStartElement("a");
		if (fillReference != null)
		{
			Writer.WriteAttributeString("", fillReference);
		}
		// Bounds are written as rounded X, Y, width and height, after the optional fill reference.
		Writer.WriteAttributeString("", FormatRounded(dimension.X));
		Writer.WriteAttributeString("", FormatRounded(dimension.Y));
		Writer.WriteAttributeString("", FormatRounded(dimension.Width));
		Writer.WriteAttributeString("", FormatRounded(dimension.Height));
		WriteShapeBody(line, true, fill);
		Writer.WriteEndElement();
	}

	public override void WriteBoundsWithFill(Rectangle dimension, LineFormat2 line, ShapeFill fill)
	{
		bool hasLine = line != null && line.HasLine();
		bool hasFill = fill != null && fill.FillType() != FillType.NoFill;
		if (!hasLine && !hasFill)
		{
			return;
		}
		WriteElementStart();
		string fillReference = null;
		// Same gradient handling as WriteFloatBoundsWithFill, so the two methods must be kept in
		// step.
		if (fill != null && fill.FillType() == FillType.Gradient && !FeatureFlags.IsEnabled())
		{
			BrushKind kind = fill.GradientKind();
			if ((kind == BrushKind.Path && fill.Path() == null)
				|| kind == BrushKind.Linear
				|| kind == BrushKind.Radial
				|| kind == BrushKind.Rectangle
				|| kind == BrushKind.Shape)
			{
				WriteFillReference(fill, out fillReference);
				fill = null;
			}
		}
		Writer.WriteStartElement("a");
		if (fillReference != null)
		{
			Writer.WriteAttributeString("", fillReference);
		}
		Writer.WriteAttributeString("", FormatRounded(dimension.X));
		Writer.WriteAttributeString("", FormatRounded(dimension.Y));
		Writer.WriteAttributeString("", FormatRounded(dimension.Width));
		Writer.WriteAttributeString("", FormatRounded(dimension.Height));
		WriteShapeBody(line, true, fill);
		Writer.WriteEndElement();
	}

	#endregion
}
