/*
 * Writes arrays of group shapes and item nodes, choosing one of four paths for each element from
 * the fill kind that GetFillKind reads off its style. For Default, Body and Drawing, it asks
 * registry.Factory for a template by a key from TextLineFormatCollection.b, clones it, and passes
 * the clone's content, its extensions or the drawing itself to BodyWriter, FormatWriter or
 * ShapeDrawing.Render. Inline hands the element to WriteShape or WriteItem, which check its
 * optional parts one by one and clone a fresh template for each part that is present. Each writer
 * receives the Clone result, not the object the factory returns.
 */
using System;
using Spire.Presentation.Collections;

internal partial class ShapeTreeWriter
{
    public delegate void ElementAction(ItemContainer items);

    /// <summary>
    /// A null array writes nothing. Every branch asks the factory with the same key, b with
    /// argument 16, but casts the clone to a different type, so a factory object not of the type a
    /// kind expects fails with InvalidCastException.
    /// </summary>
    public static void WriteShapes(ElementRegistry registry, GroupShape3[] shapes, WriteContext context)
    {
        if (shapes != null)
        {
            for (int i = 0; i < shapes.Length; i++)
            {
                // A null entry throws NullReferenceException when its Style is read.
                GroupShape3 shape = shapes[i];
                FillKind kind = GetFillKind(shape.Style);
                switch (kind)
                {
                    case FillKind.Default:
                        AlignFormat format = (AlignFormat)registry.Factory.Invoke(TextLineFormatCollection.b("", 16)).Clone();
                        BodyWriter.Write(format.Content, format.Content.Properties, format.Content.Entries, shape, context);
                        break;

                    case FillKind.Body:
                        TextBodyElement body = (TextBodyElement)registry.Factory.Invoke(TextLineFormatCollection.b("", 16)).Clone();
                        BodyWriter.Write(body.Extensions, body.Extensions.Properties, body.Extensions.Entries, shape, context);
                        break;

                    case FillKind.Inline:
                        WriteShape(registry, shape, context);
                        break;

                    case FillKind.Drawing:
                        DrawingElement drawing = (DrawingElement)registry.Factory.Invoke(TextLineFormatCollection.b("", 16)).Clone();
                        ShapeDrawing.Render(drawing, shape, context);
                        break;

                    default:
                        // Reached for any FillKind value other than the four handled above.
                        throw new InvalidOperationException();
                }
            }
        }
    }

    /// <summary>
    /// Mirrors WriteShapes for item nodes, using key argument 15 and FormatWriter in place of
    /// BodyWriter; a null or empty array writes nothing.
    /// </summary>
    public static void WriteItems(ElementRegistry registry, ItemNode[] items, WriteContext context)
    {
        if (items != null && items.Length != 0)
        {
            for (int i = 0; i < items.Length; i++)
            {
                ItemNode item = items[i];
                FillKind kind = GetFillKind(item.Style);
                switch (kind)
                {
                    case FillKind.Default:
                        AlignFormat format = (AlignFormat)registry.Factory.Invoke(TextLineFormatCollection.b("", 15)).Clone();
                        FormatWriter.Write(format.Content, format.Content.Properties, format.Content.Entries, item, context);
                        break;

                    case FillKind.Body:
                        TextBodyElement body = (TextBodyElement)registry.Factory.Invoke(TextLineFormatCollection.b("", 15)).Clone();
                        FormatWriter.Write(body.Extensions, body.Extensions.Properties, body.Extensions.Entries, item, context);
                        break;

                    case FillKind.Inline:
                        WriteItem(registry, item, context);
                        break;

                    case FillKind.Drawing:
                        DrawingElement drawing = (DrawingElement)registry.Factory.Invoke(TextLineFormatCollection.b("", 15)).Clone();
                        ShapeDrawing.Render(drawing, item, context);
                        break;

                    default:
                        throw new InvalidOperationException();
                }
            }
        }
    }

    /// <summary>
    /// Each of the eight parts is checked on its own, so a shape with several non-null parts is
    /// written once per part, in this order, and all templates come from the key with argument 5.
    /// The connection part is written as an end connection, while WriteItem writes a start
    /// connection.
    /// </summary>
    private static void WriteShape(ElementRegistry registry, GroupShape3 shape, WriteContext context)
    {
        if (shape.Diagram != null)
        {
            DiagramShape diagram = (DiagramShape)registry.Factory.Invoke(TextLineFormatCollection.b("", 5)).Clone();
            DiagramWriter.Write(diagram, shape, context);
        }

        if (shape.Format != null)
        {
            ShapeFormat format = (ShapeFormat)registry.Factory.Invoke(TextLineFormatCollection.b("", 5)).Clone();
            TextBoxWriter.Write(format, shape, context);
        }

        if (shape.Frame != null)
        {
            FrameShape2 frame = (FrameShape2)registry.Factory.Invoke(TextLineFormatCollection.b("", 5)).Clone();
            FrameWriter.Write(frame, shape, context);
        }

        if (shape.Embedded != null)
        {
            EmbeddedShape embedded = (EmbeddedShape)registry.Factory.Invoke(TextLineFormatCollection.b("", 5)).Clone();
            ElementSerializer.WriteElement(embedded, shape, context);
        }

        if (shape.Tabs != null)
        {
            TabFormat tabs = (TabFormat)registry.Factory.Invoke(TextLineFormatCollection.b("", 5)).Clone();
            TableWriter.Write(tabs, shape, context);
        }

        if (shape.Chart != null)
        {
            ChartShape chart = (ChartShape)registry.Factory.Invoke(TextLineFormatCollection.b("", 5)).Clone();
            ChartWriter.Write(chart, shape, context);
        }

        if (shape.Media != null)
        {
            MediaShape media = (MediaShape)registry.Factory.Invoke(TextLineFormatCollection.b("", 5)).Clone();
            MediaWriter.Write(media, shape, context);
        }

        if (shape.Connection != null)
        {
            BulletFormat2 connection = (BulletFormat2)registry.Factory.Invoke(TextLineFormatCollection.b("", 5)).Clone();
            ConnectionSiteWriter.WriteEndConnection(connection, shape, context);
        }
    }

    /// <summary>
    /// Handles only three parts, format, media and connection, with templates from the key with
    /// argument 8.
    /// </summary>
    private static void WriteItem(ElementRegistry registry, ItemNode item, WriteContext context)
    {
        if (item.Format != null)
        {
            ShapeFormat format = (ShapeFormat)registry.Factory.Invoke(TextLineFormatCollection.b("", 8)).Clone();
            TextBoxWriter.Write(format, item, context);
        }

        if (item.Media != null)
        {
            MediaShape media = (MediaShape)registry.Factory.Invoke(TextLineFormatCollection.b("", 8)).Clone();
            MediaWriter.Write(media, item, context);
        }

        if (item.Connection != null)
        {
            BulletFormat2 connection = (BulletFormat2)registry.Factory.Invoke(TextLineFormatCollection.b("", 8)).Clone();
            ConnectionSiteWriter.WriteStartConnection(connection, item, context);
        }
    }

    /// <summary>
    /// Falls back to Default both for a null style and for one whose HasKind is false, so Kind is
    /// read only when HasKind says it is set; for example, a style with HasKind false and Kind
    /// Drawing still yields Default.
    /// </summary>
    private static FillKind GetFillKind(StyledElement style)
    {
        if (style == null)
        {
            return FillKind.Default;
        }

        if (style.HasKind)
        {
            return style.Kind;
        }

        return FillKind.Default;
    }
}
