/*
 * Writes a shape group as XML. Write opens an anchor element and writes a start marker from the
 * first child's position. For a one-cell anchor it then writes a size element in EMU, and
 * otherwise an end marker. It then calls WriteShapeTree and closes the anchor. WriteShapeTree
 * takes the group's properties and transform from the first child. It then hands each later child
 * to a writer chosen by the child's type and recurses for nested groups. Both methods call
 * context.Initialize and write nothing when the first child entry is null.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ShapeWriter : AnchorWriter
{
    public override void Write(XmlWriter writer, XlsShape shape, WriteContext context, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 5));
        }

        context.Initialize();
        // Entry 0 supplies the group's own position and properties. WriteShapeTree writes the
        // members from index 1 on.
        XlsShape parent = shape.ChildShapes[0];
        if (parent == null)
        {
            return;
        }

        ClientAnchorRecord anchor = parent.ClientAnchor;
        if (anchor != null)
        {
            if (anchor.IsOneCellAnchor())
            {
                writer.WriteStartElement(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
            }
            else
            {
                writer.WriteStartElement(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
            }

            WriteMarker(writer, RecordTableEnumerator.GetString("", 5), parent.LeftColumn, parent.LeftColumnOffset, parent.TopRow, parent.TopRowOffset, parent.Worksheet, RecordTableEnumerator.GetString("", 5));

            if (anchor.IsOneCellAnchor())
            {
                writer.WriteStartElement(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
                // The cast to int truncates the converted width and height.
                int pt = (int)UnitConverter.ConvertToAnotherUnit(parent.Width, MeasureUnits.EMU);
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), pt.ToString());
                pt = (int)UnitConverter.ConvertToAnotherUnit(parent.Height, MeasureUnits.EMU);
                writer.WriteAttributeString(RecordTableEnumerator.GetString("", 5), pt.ToString());
                writer.WriteEndElement();
            }
            else
            {
                WriteMarker(writer, RecordTableEnumerator.GetString("", 5), parent.RightColumn, parent.RightColumnOffset, parent.BottomRow, parent.BottomRowOffset, parent.Worksheet, RecordTableEnumerator.GetString("", 5));
            }
        }

        // The shape tree is written inside the anchor element opened above, so it comes after the
        // markers and before the anchor is closed.
        WriteShapeTree(writer, shape, context, relations);

        string anchorName;
        // The name chosen here depends on whether the group's shape collection belongs to a
        // worksheet.
        if (parent.ParentShapes.Worksheet != null)
        {
            anchorName = RecordTableEnumerator.GetString("", 5);
        }
        else
        {
            anchorName = RecordTableEnumerator.GetString("", 5);
        }

        if (anchorName == RecordTableEnumerator.GetString("", 5))
        {
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 5), RecordTableEnumerator.GetString("", 5));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    public void WriteShapeTree(XmlWriter writer, XlsShape shape, WriteContext context, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 11));
        }

        context.Initialize();
        XlsShape parent = shape.ChildShapes[0];
        if (parent == null)
        {
            return;
        }

        string ns;
        // Every group element below uses this namespace, which depends on whether the group's
        // collection belongs to a worksheet.
        if (parent.ParentShapes.Worksheet != null)
        {
            ns = RecordTableEnumerator.GetString("", 11);
        }
        else
        {
            ns = RecordTableEnumerator.GetString("", 11);
        }

        // This opens the group element and its non-visual element, writes the properties, and
        // writes a nested pair of empty elements. Three levels close before the shape-properties
        // element opens to hold the transform and shape type.
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), ns);
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), ns);
        WriteProperties(writer, parent, context, ns);
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), ns);
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), ns);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 11), ns);

        AnchorBounds bounds = null;
        // The child anchor bounds are used only when the group sets UseChildAnchor. Otherwise the
        // fixed transform below is written, with offset 0,1 and extents 2076450 by 1557338.
        if (shape.UseChildAnchor)
        {
            bounds = parent.ChildAnchor;
        }

        if (bounds != null)
        {
            int left = bounds.Left();
            int top = bounds.Top();
            // Width and height are differences of the bounds; for example, Left 100 and Right 400
            // give a width of 300.
            int width = bounds.Right() - bounds.Left();
            int height = bounds.Bottom() - bounds.Top();
            AnchorWriter.WriteTransform(writer, RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11), left, top, width, height, parent);
        }
        else
        {
            AnchorWriter.WriteTransform(writer, RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11), 0, 1, 2076450, 1557338, parent);
        }

        WriteShapeType(writer, parent.ShapeType);
        writer.WriteEndElement();

        // The loop starts at 1 because entry 0 was already written as the group itself. A child
        // that matches none of the four cases is not written.
        for (int i = 1; i < shape.ChildShapes.Count; i++)
        {
            XlsShape child = shape.ChildShapes[i];
            // A VML-only child is skipped unless it has EnableAlternateContent set.
            if (child.VmlShape && !child.EnableAlternateContent)
            {
                continue;
            }

            if (child is XlsBitmapShape)
            {
                new BitmapShapeWriter().Write(writer, child as XlsBitmapShape, context, context.GetRelations());
            }
            else if (child is XlsTextBoxShape)
            {
                new ShapeElementWriter().Write(writer, child, context);
            }
            else if (child is XlsLineShape)
            {
                new LineShapeWriter().Write(writer, child as XlsLineShape, context);
            }
            else if (child.IsGroup)
            {
                // A nested group goes through WriteShapeTree rather than Write, so it gets no
                // anchor element of its own.
                new ShapeWriter().WriteShapeTree(writer, child, context, context.GetRelations());
            }
        }

        // This closes the group element opened at the start of the method.
        writer.WriteEndElement();
    }
}
