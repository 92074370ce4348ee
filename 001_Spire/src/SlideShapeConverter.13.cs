/*
 * Converts two kinds of slide shapes into elements built by a PathSegmentFactory, copying
 * geometry, fill and display settings. Each method asks the factory for a new element from the
 * shape's box scaled by 8, then sets alternative text, hidden state, an optional rotation and the
 * fill type and colour on it. WriteSlideShape also gives the factory a stream taken from the
 * shape, and skips the shape entirely when that source is null. It additionally copies the name
 * and two further values. WriteShape gives the factory the shape name instead of a stream.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using System.IO;
using system = System;
using collection = System.Collections.Generic;
using systemdrawing = System.Drawing;
using systemdrawingimaging = System.Drawing.Imaging;
using io = System.IO;
using lanvodex = LanvoDex;
using string_format = System.String;
using Type = System.Type;
using hashTable = System.Collections.Hashtable;

internal sealed partial class SlideShapeConverter
{
    private void WriteSlideShape(AudioShape2 shape, PathSegmentFactory factory)
    {
        ShapeElement3 fill = default;
        Spire.Presentation.Drawing.FillFormatType fillFormatType = default;
        Color colr = default;
        Stream imageStream;
        Color def;
        // Without this source there is no stream to give the factory, so no element is created and
        // nothing is written for the shape.
        if (shape.__n7902699be42c8a8e46fbbb45() == null)
        {
            return;
        }

        imageStream = shape.__n7902699be42c8a8e46fbbb45().Stream;
        // Each coordinate is truncated to int before scaling, so X = 12.7 becomes 12 and then 96,
        // and fractions never reach the factory.
        fill = factory.rml((int)shape.X * 8, (int)shape.Y * 8, (int)shape.Width * 8, (int)shape.Height * 8, imageStream);
        fill.__n4b227777d4dd1fc61c6f884f(shape.AlternativeText);
        fillFormatType = shape.Fill.FillType;
        // Maps the presentation fill type one to one onto the converter's FillType; any value not
        // listed becomes NotSupported rather than failing.
        switch (fillFormatType)
        {
            case Spire.Presentation.Drawing.FillFormatType.None:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;

            case Spire.Presentation.Drawing.FillFormatType.Solid:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;

            case Spire.Presentation.Drawing.FillFormatType.Gradient:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;

            case Spire.Presentation.Drawing.FillFormatType.Pattern:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;

            case Spire.Presentation.Drawing.FillFormatType.Picture:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;

            default:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
        }

        colr = shape.Fill.SolidColor.Color;
        def = Color.Empty;
        // Compared by Name rather than by value. The colour is written only when its name differs
        // from Color.Empty's, so an unset colour leaves the element's colour as it was, whatever
        // fill type was chosen above.
        if (colr.Name != def.Name)
        {
            fill.__n98010bd9270f9b100b6214a2().aipw(shape.Fill.SolidColor.Color);
        }

        fill.sas(shape.__nd4735e3a265e16eee03f5971());
        fill.__n4b227777d4dd1fc61c6f884f(shape.IsHidden);
        // Applies only when bpg exists. When aich() is true the value is shifted by 180, so 200
        // becomes 20; otherwise it is passed unchanged. The cast throws InvalidCastException if
        // the element is not a PathExtruder.
        if (shape.bpg != null && shape.bpg.aich())
        {
            ((PathExtruder)fill).__n5feceb66ffc86f38d952786c((int)shape.bpg.__n6b86b273ff34fce19d6b804e() - 180);
        }
        else if (shape.bpg != null)
        {
            ((PathExtruder)fill).__n5feceb66ffc86f38d952786c((int)shape.bpg.__n6b86b273ff34fce19d6b804e());
        }

        fill.__nef2d127de37b942baad06145(shape.Name);
        // The value is truncated to int before it is passed on.
        fill.sav((int)shape.__nef2d127de37b942baad06145());
    }

    private void WriteShape(MediaShape shape, PathSegmentFactory factory)
    {
        Spire.Presentation.Drawing.FillFormatType fillFormatType = default;
        Color colr = default;
        SimpleShapeHandle fill;
        Color def;

        // Uses the same scaling as WriteSlideShape, but the factory gets the shape's name and no
        // stream, so unlike WriteSlideShape there is no early return.
        fill = factory.rmk((int)shape.X * 8, (int)shape.Y * 8, (int)shape.Width * 8, (int)shape.Height * 8, shape.Name);
        fill.__n4b227777d4dd1fc61c6f884f(shape.AlternativeText);
        fill.__n4b227777d4dd1fc61c6f884f(shape.IsHidden);
        // Follows the same rotation rule as WriteSlideShape: subtract 180 when aich() is true, and
        // skip this step entirely when bpg is null.
        if (shape.bpg != null && shape.bpg.aich())
        {
            ((PathExtruder)fill).__n5feceb66ffc86f38d952786c((int)shape.bpg.__n6b86b273ff34fce19d6b804e() - 180);
        }
        else if (shape.bpg != null)
        {
            ((PathExtruder)fill).__n5feceb66ffc86f38d952786c((int)shape.bpg.__n6b86b273ff34fce19d6b804e());
        }

        fillFormatType = shape.Fill.FillType;
        // Uses the same mapping as WriteSlideShape, so a new FillFormatType value has to be added
        // to both switches to avoid becoming NotSupported in one of them.
        switch (fillFormatType)
        {
            case Spire.Presentation.Drawing.FillFormatType.None:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.NoFill);
                break;

            case Spire.Presentation.Drawing.FillFormatType.Solid:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Solid);
                break;

            case Spire.Presentation.Drawing.FillFormatType.Gradient:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Gradient);
                break;

            case Spire.Presentation.Drawing.FillFormatType.Pattern:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Pattern);
                break;

            case Spire.Presentation.Drawing.FillFormatType.Picture:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.Picture);
                break;

            default:
                fill.__n98010bd9270f9b100b6214a2().aipr(Spire.Presentation.Converter.Entity.FillType.NotSupported);
                break;
        }

        colr = shape.Fill.SolidColor.Color;
        def = Color.Empty;
        // Uses the same name-based check as WriteSlideShape: a colour named like Color.Empty
        // leaves the element's colour unset.
        if (colr.Name != def.Name)
        {
            fill.__n98010bd9270f9b100b6214a2().aipw(shape.Fill.SolidColor.Color);
        }
    }
}
