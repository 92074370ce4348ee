/// <summary>
/// Keeps four margin values, with NaN meaning not set, and copies them between memory and an XML
/// element. The constructor that takes an element fills them through LoadFrom, while the
/// parameterless one leaves all four NaN. LoadFrom reads each value as a dimension attribute with
/// NaN as the fallback, and SaveTo writes them back only as a group. The Left2, Top2, Right2 and
/// Bottom2 properties read and write the fields directly, with no checks.
/// </summary>
internal class Margins
{
    protected double Left = double.NaN;
    
    protected double Top = double.NaN;
    
    protected double Right = double.NaN;
    
    protected double Bottom = double.NaN;
    
    private string namespaceUri;
    
    public Margins(XmlElementBase element)
    {
        this.namespaceUri = "";
        if ((element != null))
        {
            this.LoadFrom(element);
        }
    }
    
    public Margins()
    {
        this.namespaceUri = "";
    }
    
    internal void LoadFrom(XmlElementBase element)
    {
        if ((element != null))
        {
            this.Left = element.GetDimensionAttribute("", this.namespaceUri, double.NaN);
            this.Top = element.GetDimensionAttribute("", this.namespaceUri, double.NaN);
            this.Right = element.GetDimensionAttribute("", this.namespaceUri, double.NaN);
            this.Bottom = element.GetDimensionAttribute("", this.namespaceUri, double.NaN);
            return;
        }
        // A null element resets all four values to NaN rather than keeping the old ones.
        this.Left = double.NaN;
        this.Top = double.NaN;
        this.Right = double.NaN;
        this.Bottom = double.NaN;
    }
    
    internal void SaveTo(XmlElementBase element)
    {
        // All or nothing: if any one value is NaN, for example Left set to 5 but Top still NaN,
        // nothing is written and the element is left unchanged.
        if (double.IsNaN(this.Left) || double.IsNaN(this.Top) || double.IsNaN(this.Right) || double.IsNaN(this.Bottom))
        {
            return;
        }
        element.SetDimensionAttribute("", this.namespaceUri, this.Left);
        element.SetDimensionAttribute("", this.namespaceUri, this.Top);
        element.SetDimensionAttribute("", this.namespaceUri, this.Right);
        element.SetDimensionAttribute("", this.namespaceUri, this.Bottom);
    }
    
    public double Left2
    {
        get
        {
            return this.Left;
        }
        set
        {
            this.Left = value;
        }
    }
    
    public double Right2
    {
        get
        {
            return this.Right;
        }
        set
        {
            this.Right = value;
        }
    }
    
    public double Top2
    {
        get
        {
            return this.Top;
        }
        set
        {
            this.Top = value;
        }
    }
    
    public double Bottom2
    {
        get
        {
            return this.Bottom;
        }
        set
        {
            this.Bottom = value;
        }
    }
}
