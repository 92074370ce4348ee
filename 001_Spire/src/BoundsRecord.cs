/*
 * Holds four edge coordinates that are loaded from, and saved to, length attributes of an XML
 * element under a fixed namespace. Every edge starts as NaN, which marks it as unset. LoadBounds
 * fills the edges from an element, and SaveBounds writes them back only when all four are set, so
 * a partial rectangle is never written.
 */
using Spire.Presentation.Collections;

internal class BoundsRecord
{
    protected double left;
    protected double top;
    protected double right;
    protected double bottom;
    private string namespaceUri;
    /// <summary>
    /// With a null element the record stays all NaN instead of throwing.
    /// </summary>
    public BoundsRecord(PresentationXmlElement2 element)
    {
        left = (top = (right = (bottom = double.NaN)));
        namespaceUri = AnimationEffectCollection.b("", 2);
        if (element != null)
        {
            LoadBounds(element);
        }
    }

    public BoundsRecord()
    {
        left = (top = (right = (bottom = double.NaN)));
        namespaceUri = AnimationEffectCollection.b("", 19);
    }

    internal void LoadBounds(PresentationXmlElement2 element)
    {
        if (element != null)
        {
            // Each read passes NaN as the fallback value, so a missing attribute keeps the edge
            // marked as unset.
            left = element.GetLengthAttribute(AnimationEffectCollection.b("", 7), this.namespaceUri, double.NaN);
            top = element.GetLengthAttribute(AnimationEffectCollection.b("", 7), this.namespaceUri, double.NaN);
            right = element.GetLengthAttribute(AnimationEffectCollection.b("", 7), this.namespaceUri, double.NaN);
            bottom = element.GetLengthAttribute(AnimationEffectCollection.b("", 7), this.namespaceUri, double.NaN);
            return;
        }
        // A null element resets every edge to NaN, so this call also clears any earlier values.
        this.left = (this.top = (this.right = (this.bottom = double.NaN)));
    }

    internal void SaveBounds(PresentationXmlElement2 element)
    {
        // If even one edge is NaN, nothing is written and the element keeps its existing
        // attributes; for example, left 0, top 0, right 10 and bottom NaN writes none of them.
        if (!double.IsNaN(this.left) && !double.IsNaN(this.top) && !double.IsNaN(this.right) && !double.IsNaN(this.bottom))
        {
            element.SetLengthAttribute(AnimationEffectCollection.b("", 0), this.namespaceUri, this.left);
            element.SetLengthAttribute(AnimationEffectCollection.b("", 0), this.namespaceUri, this.top);
            element.SetLengthAttribute(AnimationEffectCollection.b("", 0), this.namespaceUri, this.right);
            element.SetLengthAttribute(AnimationEffectCollection.b("", 0), this.namespaceUri, this.bottom);
        }
    }

    /// <summary>
    /// The setters accept any value, including NaN; assigning NaN to a single edge makes SaveBounds
    /// skip the whole record.
    /// </summary>
    public double Left
    {
        get
        {
            return this.left;
        }
        set
        {
            this.left = value;
        }
    }

    public double Right
    {
        get
        {
            return this.right;
        }
        set
        {
            this.right = value;
        }
    }

    public double Top
    {
        get
        {
            return this.top;
        }
        set
        {
            this.top = value;
        }
    }

    public double Bottom
    {
        get
        {
            return this.bottom;
        }
        set
        {
            this.bottom = value;
        }
    }
}
