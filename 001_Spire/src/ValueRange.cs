/*
 * Tracks one value for one property of one layout node, kept between two bounds that count as open
 * while NaN. AdjustMaximum raises the lower bound and AdjustMinimum lowers the upper bound, and
 * both pull the value along through SetMaximum.
 */
using System;

internal class ValueRange
{
    private readonly LayoutNode element;

    private readonly ShapeProperty kind;

    private double lowerLimit = double.NaN;

    private double maximum = double.NaN;

    private double upperLimit = double.NaN;

    public LayoutNode Element { get { return element; } }

    public ShapeProperty Kind { get { return kind; } }

    public ValueRange(LayoutNode source, ShapeProperty accessory, double min, double max)
    {
        this.element = source;
        this.kind = accessory;
        this.upperLimit = min;
        this.maximum = max;
    }

    public double Maximum() { return maximum; }

    public void AdjustMaximum(double value)
    {
        if (LowerLimit() < value && value < UpperLimit())
        {
            lowerLimit = value;
            if (double.IsNaN(maximum) || maximum < value)
            {
                SetMaximum(value);
            }
        }
    }

    public void AdjustMinimum(double value)
    {
        if (LowerLimit() < value && value < UpperLimit())
        {
            upperLimit = value;
            // The new upper bound replaces the value when the value is larger in magnitude; with
            // value 5 and a bound of -3, |5| > |-3|, so SetMaximum(-3) is tried.
            if (double.IsNaN(maximum) || System.Math.Abs(maximum) > System.Math.Abs(value))
            {
                SetMaximum(value);
            }
        }
    }

    public void SetMaximum(double value)
    {
        if (LowerLimit() <= value)
        {
            // For these kinds the upper check compares magnitudes, so with an upper bound of -10 a
            // value of 7 passes because |7| <= 10; all other kinds use a plain comparison.
            if (GeometryHelper.bcar(kind) || kind == ShapeProperty.Width || kind == ShapeProperty.Distance)
            {
                if (System.Math.Abs(value) <= System.Math.Abs(UpperLimit()))
                {
                    maximum = value;
                }
            }
            else if (value <= UpperLimit())
            {
                maximum = value;
            }
        }
    }

    /// <summary>
    /// A NaN bound maps to the extreme double, so the comparisons treat an unset side as open.
    /// </summary>
    private double UpperLimit()
    {
        return double.IsNaN(upperLimit) ? double.MaxValue : upperLimit;
    }

    private double LowerLimit()
    {
        return double.IsNaN(lowerLimit) ? double.MinValue : lowerLimit;
    }
}
