/*
 * Keeps an origin and two axes, defaulting to origin (0,0,0) with unit X and Y axes, and copies
 * itself through Duplicate.
 */
using System;

internal sealed class CoordinateFrame : ICloneable
{
    // Private Fields
    private spr13302 origin;
    private belsarel402 xAxis;

    private belsarel402 yAxis;
    // Public Constructors
    public CoordinateFrame()
    {
        this.origin = new spr13302(0, 0, 0);

        this.xAxis = new belsarel402(1, 0, 0);
        this.yAxis = new belsarel402(0, 1, 0);
    }

    // Public Properties
    public spr13302 Origin
    {
        get =>
            this.origin;

        set =>
            this.origin = value;
    }

    public belsarel402 XAxis
    {
        get =>
            this.xAxis;

        set =>
            this.xAxis = value;
    }

    public belsarel402 YAxis
    {
        get =>
            this.yAxis;

        set =>
            this.yAxis = value;
    }

    // Public Methods
    public object Clone() =>
        this.Duplicate();

    /// <summary>
    /// Starts from a default frame, then overwrites all three members with this frame's values;
    /// Clone returns the same result as object for ICloneable.
    /// </summary>
    public CoordinateFrame Duplicate()
    {
        CoordinateFrame clone = new CoordinateFrame();

        clone.origin = this.origin;
        clone.xAxis = this.xAxis;
        clone.yAxis = this.yAxis;

        return clone;
    }
}
