/*
 * Renders a single item or a group in two steps. First it writes the node's formatting into the
 * scope's target, using that target's styles and theme. Then it passes the node's ExtendedRecord
 * entry to NodeRenderer on the context's canvas. Both DrawingScope overloads end in the
 * NodeContext overload, which does the drawing.
 */
using System;

partial class ShapeDrawing
{
    public static void Render(DrawingScope scope, ItemNode node, RenderOptions options)
    {
        ExtendedRecord record;
        // A null node, or a node without a record, throws InvalidOperationException before
        // FormatWriter.Write runs, so nothing is written to the target.
        if (node == null)
        {
            throw new InvalidOperationException();
        }
        if (node.Record() == null)
        {
            throw new InvalidOperationException();
        }
        FormatWriter.Write(scope.Context().Target(), scope.Context().Target().Styles(), scope.Context().Target().Theme(), node, options);
        // The record is read after FormatWriter.Write has run, so the rendered record is whatever
        // the node holds at that point.
        record = node.Record();
        Render(scope.Context(), record, options);
    }

    public static void Render(DrawingScope scope, GroupShape3 group, RenderOptions options)
    {
        ExtendedRecord record;
        // This follows the same checks and order as the item overload, but formatting goes through
        // GroupFormatWriter.
        if (group == null)
        {
            throw new InvalidOperationException();
        }
        if (group.Record() == null)
        {
            throw new InvalidOperationException();
        }
        GroupFormatWriter.Write(scope.Context().Target(), scope.Context().Target().Styles(), scope.Context().Target().Theme(), group, options);
        record = group.Record();
        Render(scope.Context(), record, options);
    }

    public static void Render(NodeContext context, ExtendedRecord record, RenderOptions options)
    {
        // Only the record is checked here, and its Entry is what NodeRenderer draws.
        if (record == null)
        {
            throw new InvalidOperationException();
        }
        NodeRenderer.Render(context.Canvas(), record.Entry(), options);
    }
}
