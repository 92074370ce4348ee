/*
 * Pairs a Transform owner and a ShapeContext bounds with an unsigned order number, and its setters
 * reject null for owner and bounds.
 */
using System;

internal sealed class LineFormat3
{
    private Transform owner;
    private ShapeContext bounds;
    private uint order;

    /// <summary>
    /// Assigns through the setters, so a null owner or bounds throws ArgumentNullException here.
    /// </summary>
    internal LineFormat3(Transform startContainer, ShapeContext relativeBounds, uint allocation)
    {
        this.Owner = startContainer;
        this.Bounds = relativeBounds;
        this.Order = allocation;
    }

    internal Transform Owner
    {
        get { return this.owner; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            this.owner = value;
        }
    }

    internal ShapeContext Bounds
    {
        get
        {
            return this.bounds;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            this.bounds = value;
        }
    }

    internal uint Order
    {
        get
        {
            return this.order;
        }
        set
        {
            this.order = value;
        }
    }

    /// <summary>
    /// The new instance gets the results of owner.qlm() and bounds.adwg() along with the same order
    /// value.
    /// </summary>
    internal LineFormat3 Copy() =>
        new LineFormat3(this.owner.qlm(), this.bounds.adwg(), this.order);
}
