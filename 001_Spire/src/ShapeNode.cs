/*
 * Holds the state of one drawable shape tied to a chart series: an outline format, a scale, a join
 * mode, a style mode, closed and visible flags, two item lists and an ordered list of vertices.
 * The constructor sets the defaults and creates the outline format from the layout it is given.
 * The getters return live references, so callers that change a returned list or format change this
 * node. The Set methods for the item lists swap in a new list, and the Add methods append to
 * whichever list is current.
 */
using System.Collections;
using System.Drawing;

internal class ShapeNode : ShapeBase2
{
    private ChartSeries2 source;
    private double scale;
    private AlignmentMode joinMode;
    private IList primaryItems = new ArrayList();
    private IList secondaryItems = new ArrayList();
    private LabelMode styleMode;
    private bool isClosed;
    private bool isVisible = true;
    private LineFormat geometry;
    /// <summary>
    /// Vertices are kept in insertion order. AddVertex and any code that reads this field directly
    /// share the same list.
    /// </summary>
    internal IList vertices = new ArrayList();

    public ShapeNode(PrintLayout layout, ChartSeries2 series)
    {
        geometry = new LineFormat(layout, EffectKind3.Outline);
        source = series;
        scale = 0d;
        joinMode = AlignmentMode.Center;
        styleMode = LabelMode.Standard;
        isClosed = true;
    }

    internal void AddVertex(PointF point, float scaleX, float scaleY)
    {
        // Each vertex keeps its own x and y scale factors together with the point.
        PointAndScale vertex = new PointAndScale(point, scaleX, scaleY);
        vertices.Add(vertex);
    }

    internal LineFormat GetGeometry()
    {
        return geometry;
    }

    public ChartElement GetLineElement()
    {
        // Returns the same object as GetGeometry, typed as its base class. GetSourceBase does the
        // same for the series.
        return geometry;
    }

    internal ChartSeries2 GetSource()
    {
        return source;
    }

    public BaseEffect GetSourceBase()
    {
        return source;
    }

    public double GetScale()
    {
        return scale;
    }

    public void SetScale(double value)
    {
        scale = value;
    }

    public AlignmentMode GetJoinMode()
    {
        return joinMode;
    }

    public void SetJoinMode(AlignmentMode value)
    {
        joinMode = value;
    }

    public IList GetPrimaryItems()
    {
        return primaryItems;
    }

    public void SetPrimaryItems(IList value)
    {
        // Replaces the reference instead of copying, so later AddPrimaryItems calls add to the
        // caller's list.
        primaryItems = value;
    }

    public IList GetSecondaryItems()
    {
        return secondaryItems;
    }

    public void SetSecondaryItems(IList value)
    {
        secondaryItems = value;
    }

    public LabelMode GetStyleMode()
    {
        return styleMode;
    }

    public void SetStyleMode(LabelMode value)
    {
        styleMode = value;
    }

    public bool GetIsClosed()
    {
        return isClosed;
    }

    public void SetIsClosed(bool value)
    {
        isClosed = value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    /// <summary>
    /// Appends the items in argument order. An empty call adds nothing.
    /// </summary>
    public void AddPrimaryItems(params object[] items)
    {
        object[] list = items;
        int index = 0;
        while (index < list.Length)
        {
            object item = list[index];
            primaryItems.Add(item);
            index++;
        }
    }

    public void AddSecondaryItems(params object[] items)
    {
        object[] list = items;
        int index = 0;
        while (index < list.Length)
        {
            object item = list[index];
            secondaryItems.Add(item);
            index++;
        }
    }
}
