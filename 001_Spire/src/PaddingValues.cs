/// <summary>
/// Holds four padding sides as doubles, with NaN meaning a side is unset. Load reads them from a
/// PresentationXmlElement2 through GetLengthAttribute, Save writes them back through
/// SetLengthAttribute, and the float get/set pairs expose them to callers.
/// </summary>
internal class PaddingValues
{
    protected double leftValue;
    protected double topValue;
    protected double rightValue;
    protected double bottomValue;
    private string attributeName;

    public PaddingValues()
    {
        // Every side starts as NaN, so an instance made this way is unset and Save writes nothing
        // until all four sides are given values.
        this.leftValue = double.NaN;
        this.topValue = double.NaN;
        this.rightValue = double.NaN;
        this.bottomValue = double.NaN;
        this.attributeName = @"";

    }

    public PaddingValues(PresentationXmlElement2 element)
    {
        this.leftValue = double.NaN;
        this.topValue = double.NaN;
        this.rightValue = double.NaN;
        this.bottomValue = double.NaN;
        this.attributeName = @"";

        // A null element skips Load, so all four sides stay NaN, just as with the parameterless
        // constructor.
        if (element != null)
            Load(element);
    }

    internal void Load(PresentationXmlElement2 element)
    {
        if (element != null)
        {
            // NaN is passed as the default, so a side whose attribute is absent stays unset.
            this.leftValue = element.GetLengthAttribute(@"calcPr", this.attributeName, double.NaN);
            this.topValue = element.GetLengthAttribute(@"calcPr", this.attributeName, double.NaN);
            this.rightValue = element.GetLengthAttribute(@"calcPr", this.attributeName, double.NaN);
            this.bottomValue = element.GetLengthAttribute(@"calcPr", this.attributeName, double.NaN);

            return;
        }
        // Loading from null resets every side to unset instead of keeping earlier values.
        this.bottomValue = this.rightValue = this.topValue = this.leftValue = double.NaN;
    }

    internal void Save(PresentationXmlElement2 element)
    {
        if (element != null)
        {
            // Writing is all-or-nothing: with Left=2, Top=3, Right=4 and Bottom unset, no
            // attribute is written at all.
            if (double.IsNaN(this.leftValue) || double.IsNaN(this.topValue) || double.IsNaN(this.rightValue) || double.IsNaN(this.bottomValue))
                return;

            element.SetLengthAttribute(@"calcPr", this.attributeName, this.leftValue);
            element.SetLengthAttribute(@"calcPr", this.attributeName, this.topValue);
            element.SetLengthAttribute(@"calcPr", this.attributeName, this.rightValue);
            element.SetLengthAttribute(@"calcPr", this.attributeName, this.bottomValue);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float get_Left()
    {

        // Narrowing to float keeps NaN, so an unset side reads back as float.NaN.
        return (float)this.leftValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Left(float value)
    {

        // Passing float.NaN marks the side unset again, which blocks the next Save.
        this.leftValue = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public float get_Top()
    {

        return (float)this.topValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Top(float value)
    {

        this.topValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float get_Right()
    {

        return (float)this.rightValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Right(float value)
    {

        this.rightValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float get_Bottom()
    {

        return (float)this.bottomValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Bottom(float value)
    {

        this.bottomValue = value;
    }
}
