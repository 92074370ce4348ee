/*
 * Builds RunAccessor wrappers over the ParagraphMarker and SpanRun nodes of a ContentSource and
 * keeps that list in step with the nodes when runs are added, removed or cleared. A run belongs to
 * the marker just before it, and RemoveRun finds that marker through its style reference.
 */
using System.Collections;

#pragma warning disable 109
internal partial class RunCollection
{
    internal ArrayList Items = new ArrayList();

    private ShapeInfo2 shape;

    private ContentSource source;

    public int Count
    {
        get
        {
            return Items.Count;
        }
    }

    internal RunCollection(ShapeInfo2 shapeInfo, ContentSource contentSource)
    {
        shape = shapeInfo;
        source = contentSource;
        // A marker whose style has a positive TopOffset sets flag, and the next SpanRun clears it,
        // so each such marker yields at most one accessor. A later marker without a positive
        // offset does not clear flag but does replace styleRecord.
        bool flag = false;
        StyleRecord styleRecord = null;
        if (source == null)
        {
            throw new MissingElementException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3));
        }
        for (int i = 0; i < source.Nodes.Count; i++)
        {
            if (source.Nodes[i] is ParagraphMarker)
            {
                styleRecord = ((ParagraphMarker)source.Nodes[i]).Style;
                if (styleRecord != null && styleRecord.TopOffset > 0)
                {
                    flag = true;
                }
            }
            else if (source.Nodes[i] is SpanRun && flag)
            {
                SpanRun run = source.Nodes[i] as SpanRun;
                Items.Add(new RunAccessor(styleRecord, run, shape));
                flag = false;
            }
        }
    }

    public RunAccessor this[int index]
    {
        get
        {
            return (RunAccessor)Items[index];
        }
    }

    public RunAccessor AddRun()
    {
        // The marker is appended before the run because the constructor and RemoveRun pair each
        // marker with the run that follows it.
        ParagraphMarker marker = new ParagraphMarker();
        StyleRecord styleRecord = marker.Style;
        SpanRun run = new SpanRun(source);
        source.Nodes.Add(marker);
        source.Nodes.Add(run);
        Placeholder placeholder = shape.TextPlaceholder;
        // When the shape has no text placeholder, one is created and inserted at index 1 of
        // Placeholders.
        if (placeholder == null)
        {
            placeholder = new Placeholder();
            shape.Placeholders.Insert(1, placeholder);
        }
        RunAccessor accessor = new RunAccessor(styleRecord, run, shape);
        Items.Add(accessor);
        return accessor;
    }

    public void ClearRuns()
    {
        for (int num = Count - 1; num >= 0; num--)
        {
            this[num].Detach();
        }
        // Every ParagraphMarker and SpanRun node is removed, including ones no accessor wraps;
        // nodes of other types stay.
        for (int num2 = source.Nodes.Count - 1; num2 >= 0; num2--)
        {
            if (source.Nodes[num2] is ParagraphMarker)
            {
                source.Nodes.RemoveAt(num2);
            }
            else if (source.Nodes[num2] is SpanRun)
            {
                source.Nodes.RemoveAt(num2);
            }
        }
        Items.Clear();
    }

    public void RemoveRun(int index)
    {
        // An out-of-range index throws here, before anything changes. The marker is found by
        // reference equality with the accessor's style, and the run after it is removed first so
        // that index i still points at the marker.
        this[index].Detach();
        StyleRecord styleRecord = this[index].Style;
        for (int i = 0; i < source.Nodes.Count; i++)
        {
            if (source.Nodes[i] is ParagraphMarker)
            {
                ParagraphMarker marker = source.Nodes[i] as ParagraphMarker;
                if (marker.Style == styleRecord)
                {
                    if (i + 1 < source.Nodes.Count && source.Nodes[i + 1] is SpanRun)
                    {
                        source.Nodes.RemoveAt(i + 1);
                    }
                    source.Nodes.RemoveAt(i);
                    break;
                }
            }
        }
        Items.RemoveAt(index);
    }

    public IEnumerator GetEnumerator()
    {
        return Items.GetEnumerator();
    }
}
