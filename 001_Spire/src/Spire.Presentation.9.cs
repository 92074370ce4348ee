internal sealed partial class PresentationLoader {
    #region Methods
    /// <summary>
    /// Adds one picture to the parent for a picture shape and copies its alt text, fill type, fill
    /// color, content, visibility, rotation, name and count onto the result.
    /// </summary>
    private void ConvertPictureShape(PictureShape3 shape1, Container2 parent) {
        // A shape without picture data adds nothing to the parent, so it never shows up in the
        // output.
        if (shape1.GetPictureData() == null) {
            return;
        }
        System.IO.Stream stream = shape1.GetPictureData().Stream;
        // Each coordinate is cast to int before it is multiplied by 8, so fractions are dropped
        // first: an X of 10.7 becomes 10 * 8 = 80, not 85.
        DualTargetAccessor autoShape = parent.AddPicture((int)shape1.X * 8, (int)shape1.Y * 8, (int)shape1.Width * 8, (int)shape1.Height * 8, stream);
        autoShape.SetAlternativeText(shape1.AlternativeText);
        Spire.Presentation.Drawing.FillFormatType fillType = shape1.Fill.FillType;
        // Maps each source fill kind to the matching target fill type; any kind not listed here
        // falls to NotSupported.
        switch (fillType) {
            case Spire.Presentation.Drawing.FillFormatType.None: {
                autoShape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;
            }
            case Spire.Presentation.Drawing.FillFormatType.Solid: {
                autoShape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;
            }
            case Spire.Presentation.Drawing.FillFormatType.Gradient: {
                autoShape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;
            }
            case Spire.Presentation.Drawing.FillFormatType.Pattern: {
                autoShape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;
            }
            case Spire.Presentation.Drawing.FillFormatType.Picture: {
                autoShape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;
            }
            default: {
                autoShape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
            }
        }
        System.Drawing.Color color = shape1.Fill.SolidColor.Color;
        // Colors are compared by name, and the color is set only when that name differs from
        // Color.Empty's name, so an unset solid color leaves the target fill color as it was.
        if (color.Name != System.Drawing.Color.Empty.Name) {
            autoShape.GetFill().SetColor(shape1.Fill.SolidColor.Color);
        }
        autoShape.Content = shape1.GetContent();
        autoShape.SetHidden(shape1.IsHidden);
        // Without a transform, no rotation is set. A flipped transform stores the truncated angle
        // minus 180, so an angle of 200.6 becomes 200 - 180 = 20.
        if (shape1.Transform != null) {
            if (shape1.Transform.IsFlipped()) {
                ((PathRenderer)autoShape).SetRotation((int)shape1.Transform.GetAngle() - 180);
            } else {
                ((PathRenderer)autoShape).SetRotation((int)shape1.Transform.GetAngle());
            }
        }
        autoShape.SetName(shape1.Name);
        // The count is truncated to int on assignment.
        autoShape.Count = (int)shape1.GetCount();
    }

    /// <summary>
    /// Adds a line to the parent for a connector shape, using the same times-8 scaling, rotation
    /// rule and fill mapping as ConvertPictureShape. It copies no content, name or count, and
    /// unlike ConvertPictureShape it sets rotation before fill.
    /// </summary>
    private void ConvertAutoShape(ConnectorShape2 line2, Container2 parent) {
        // The name is passed to AddLine here instead of being set afterwards, and this method does
        // no null check on its input before adding the line.
        TextLineAdapter line = parent.AddLine((int)line2.X * 8, (int)line2.Y * 8, (int)line2.Width * 8, (int)line2.Height * 8, line2.Name);
        line.SetAlternativeText(line2.AlternativeText);
        line.SetHidden(line2.IsHidden);
        if (line2.Transform != null) {
            if (line2.Transform.IsFlipped()) {
                ((PathRenderer)line).SetRotation((int)line2.Transform.GetAngle() - 180);
            } else {
                ((PathRenderer)line).SetRotation((int)line2.Transform.GetAngle());
            }
        }
        Spire.Presentation.Drawing.FillFormatType fillType = line2.Fill.FillType;
        switch (fillType) {
            case Spire.Presentation.Drawing.FillFormatType.None: {
                line.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;
            }
            case Spire.Presentation.Drawing.FillFormatType.Solid: {
                line.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;
            }
            case Spire.Presentation.Drawing.FillFormatType.Gradient: {
                line.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;
            }
            case Spire.Presentation.Drawing.FillFormatType.Pattern: {
                line.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;
            }
            case Spire.Presentation.Drawing.FillFormatType.Picture: {
                line.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;
            }
            default: {
                line.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
            }
        }
        // Uses the same name-based test as ConvertPictureShape, so a connector with an unset solid
        // color keeps the line's default fill color.
        System.Drawing.Color color = line2.Fill.SolidColor.Color;
        if (color.Name != System.Drawing.Color.Empty.Name) {
            line.GetFill().SetColor(line2.Fill.SolidColor.Color);
        }
    }
    #endregion
}
