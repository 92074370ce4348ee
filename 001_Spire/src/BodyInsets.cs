internal class BodyInsets
{
    protected double LeftInsetValue;
    protected double TopInsetValue;
    protected double RightInsetValue;
    protected double BottomInsetValue;
    private string namespaceName;

    public BodyInsets(DocumentNode A_0)
    {
        this.LeftInsetValue = double.NaN;
        this.TopInsetValue = double.NaN;
        this.RightInsetValue = double.NaN;
        this.BottomInsetValue = double.NaN;
        this.namespaceName = "";
        if (A_0 != null)
        {
            this.ReadInsets(A_0);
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

    internal void ReadInsets(DocumentNode A_0)
    {
        if (A_0 != null)
        {
            this.LeftInsetValue = A_0.drt("", this.namespaceName, double.NaN);
            this.TopInsetValue = A_0.drt("", this.namespaceName, double.NaN);
            this.RightInsetValue = A_0.drt("", this.namespaceName, double.NaN);
            this.BottomInsetValue = A_0.drt("", this.namespaceName, double.NaN);
        }
        else
        {
            double num = (this.BottomInsetValue = double.NaN);
            double num3 = (this.RightInsetValue = num);
            double num5 = (this.TopInsetValue = num3);
            this.LeftInsetValue = num5;
        }
    }

    internal void WriteInsets(DocumentNode A_0)
    {
        if (!double.IsNaN(this.LeftInsetValue))
        {
            A_0.drs("", this.namespaceName, this.LeftInsetValue);
        }
        if (!double.IsNaN(this.TopInsetValue))
        {
            A_0.drs("", this.namespaceName, this.TopInsetValue);
        }
        if (!double.IsNaN(this.RightInsetValue))
        {
            A_0.drs("", this.namespaceName, this.RightInsetValue);
        }
        if (!double.IsNaN(this.BottomInsetValue))
        {
            A_0.drs("", this.namespaceName, this.BottomInsetValue);
        }
    }

    public double LeftInset()
    {
        return this.LeftInsetValue;
    }

    public void SetLeftInset(double A_0)
    {
        this.LeftInsetValue = A_0;
    }

    public double RightInset()
    {
        return this.RightInsetValue;
    }

    public void SetRightInset(double A_0)
    {
        this.RightInsetValue = A_0;
    }

    public double TopInset()
    {
        return this.TopInsetValue;
    }

    public void SetTopInset(double A_0)
    {
        this.TopInsetValue = A_0;
    }

    public double BottomInset()
    {
        return this.BottomInsetValue;
    }

    public void SetBottomInset(double A_0)
    {
        this.BottomInsetValue = A_0;
    }
}
