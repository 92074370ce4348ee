/*
 * Holds twelve settings as plain read-write properties with no checks and no links between them.
 * Several fields start at -1 and one at -2, so a freshly built instance is not all zeros.
 */
using System;

internal class BindingKey
{
    /// <summary>
    /// index, isVisible, count, depth and isLocked keep the language defaults of 0 and false. The
    /// other seven fields start from the explicit values given here.
    /// </summary>
    private int index;
    /// <summary>
    /// Starts at -2, while weight, scale, rank and mode, the other short fields, start at -1. Code
    /// that compares against an initial value has to use the matching default for each field.
    /// </summary>
    private short flags = -2;
    private short weight = -1;
    private short scale = -1;
    private short rank = -1;
    private bool isVisible;
    private int count;
    private int gap = -1;
    private int depth;
    private int delay = -1;
    private short mode = -1;
    private bool isLocked;

    internal int Index
    {
        get { return this.index; }
        set { this.index = value; }
    }

    internal short Flags
    {
        get { return this.flags; }
        set { this.flags = value; }
    }

    internal short Weight
    {
        get { return this.weight; }
        set { this.weight = value; }
    }

    internal short Scale
    {
        get { return this.scale; }
        set { this.scale = value; }
    }

    internal short Rank
    {
        get { return this.rank; }
        set { this.rank = value; }
    }

    internal bool IsLocked
    {
        get { return this.isLocked; }
        set { this.isLocked = value; }
    }

    internal bool IsVisible
    {
        get { return this.isVisible; }
        set { this.isVisible = value; }
    }

    internal int Count
    {
        get { return this.count; }
        set { this.count = value; }
    }

    internal int Depth
    {
        get { return this.depth; }
        set { this.depth = value; }
    }

    internal int Gap
    {
        get { return this.gap; }
        set { this.gap = value; }
    }

    internal int Delay
    {
        get { return this.delay; }
        set { this.delay = value; }
    }

    internal short Mode
    {
        get { return this.mode; }
        set { this.mode = value; }
    }
}
