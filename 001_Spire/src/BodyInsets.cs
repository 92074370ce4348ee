/// <summary>
/// Holds four optional inset measurements (left, top, right, bottom) and uses NaN to mean a side is
/// unset. Constructing with a node, or calling ReadInsets later, replaces all four values with
/// results of drt calls on that node. Each drt call passes NaN as its last argument. WriteInsets
/// sends only the non-NaN values back through drs, so unset sides cause no write at all. The getter
/// and setter pairs read and replace the fields directly.
/// </summary>
internal class BodyInsets
{
    /// <summary>
    /// While a field is NaN, WriteInsets skips it, so NaN is the only marker that a side is unset.
    /// </summary>
    protected double LeftInsetValue;
    protected double TopInsetValue;
    protected double RightInsetValue;
    protected double BottomInsetValue;
    /// <summary>
    /// Passed as the second argument of every drt and drs call, and never changed after
    /// construction.
    /// </summary>
    private string namespaceName;

    public BodyInsets(DocumentNode node)
    {
        // Fields start as NaN so that a null node leaves the instance fully unset, the same state
        // the parameterless constructor produces.
        this.LeftInsetValue = double.NaN;
        this.TopInsetValue = double.NaN;
        this.RightInsetValue = double.NaN;
        this.BottomInsetValue = double.NaN;
        this.namespaceName = "";
        if (node != null)
        {
            this.ReadInsets(node);
        }
    }

    public BodyInsets()
    {
        this.LeftInsetValue = double.NaN;
        this.TopInsetValue = double.NaN;
        this.RightInsetValue = double.NaN;
        this.BottomInsetValue = double.NaN;
        this.namespaceName = "";
    }

    internal void ReadInsets(DocumentNode node)
    {
        if (node != null)
        {
            // Every field is overwritten, so values set earlier through the setters are lost when
            // this runs.
            this.LeftInsetValue = node.drt("", this.namespaceName, double.NaN);
            this.TopInsetValue = node.drt("", this.namespaceName, double.NaN);
            this.RightInsetValue = node.drt("", this.namespaceName, double.NaN);
            this.BottomInsetValue = node.drt("", this.namespaceName, double.NaN);
        }
        else
        {
            // A null node resets all four sides rather than keeping their current values.
            this.LeftInsetValue = this.TopInsetValue = this.RightInsetValue = this.BottomInsetValue = double.NaN;
        }
    }

    /// <summary>
    /// The node is used without a null check. For example, after SetLeftInset(5) on a new instance,
    /// exactly one drs call is made.
    /// </summary>
    internal void WriteInsets(DocumentNode node)
    {
        if (!double.IsNaN(this.LeftInsetValue))
        {
            node.drs("", this.namespaceName, this.LeftInsetValue);
        }
        if (!double.IsNaN(this.TopInsetValue))
        {
            node.drs("", this.namespaceName, this.TopInsetValue);
        }
        if (!double.IsNaN(this.RightInsetValue))
        {
            node.drs("", this.namespaceName, this.RightInsetValue);
        }
        if (!double.IsNaN(this.BottomInsetValue))
        {
            node.drs("", this.namespaceName, this.BottomInsetValue);
        }
    }

    public double LeftInset()
    {
        return this.LeftInsetValue;
    }

    /// <summary>
    /// No validation is done, so passing NaN here makes WriteInsets omit this side.
    /// </summary>
    public void SetLeftInset(double value)
    {
        this.LeftInsetValue = value;
    }

    public double RightInset()
    {
        return this.RightInsetValue;
    }

    public void SetRightInset(double value)
    {
        this.RightInsetValue = value;
    }

    public double TopInset()
    {
        return this.TopInsetValue;
    }

    public void SetTopInset(double value)
    {
        this.TopInsetValue = value;
    }

    public double BottomInset()
    {
        return this.BottomInsetValue;
    }

    public void SetBottomInset(double value)
    {
        this.BottomInsetValue = value;
    }
}
