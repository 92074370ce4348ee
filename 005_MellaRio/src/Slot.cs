/*
 * Holds a CellStyle4 value, String by default, plus an optional extra object; CopyFrom takes both
 * from another Slot.
 */
using System;

internal partial class Slot
{
    private object extra;

    private CellStyle4 primary = CellStyle4.String;

    internal void CopyFrom(Slot other)
    {
        this.primary = other.primary;
        this.extra = other.extra;
    }

    public CellStyle4 Primary
    {
        get { return this.primary; }
        set { this.primary = value; }
    }

    public object Extra
    {
        get { return this.extra; }
        set { this.extra = value; }
    }

    /// <summary>
    /// True when Extra is null or its ToString() text is empty.
    /// </summary>
    internal bool IsEmpty
    {
        get
        {
            if (this.extra != null)
            {
                return this.extra.ToString() == "";
            }

            return true;
        }
    }
}
