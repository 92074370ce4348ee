/*
 * Holds queue items in an untyped list, appended in order by Enqueue, and derives a length from
 * their count plus the State and IsCompact flags.
 */
using System.Collections;

class ItemQueue
{
    #region Fields
    internal bool IsSealed;
    internal long StartOffset;
    internal long EndOffset;
    private ArrayList items;
    internal int ComputeLength()
    {
        // Two per item, plus two each for a terminated state and a non-compact form; for example,
        // three items, terminated and non-compact, gives 6+2+2=10.
        int length = 2 * Items().Count;
        if (State == StepState.Terminated)
        {
            length += 2;
        }
        if (!IsCompact)
        {
            length += 2;
        }
        return length;
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets the instances.
    /// </summary>
    public System.Collections.ArrayList Items()
    {
        // Returns the live list, not a copy, so items added through it change what ComputeLength
        // counts.
        return items;
    }
    internal StepState State = StepState.None;
    internal bool IsCompact = true;
    #endregion
    #region "Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="ItemQueue"/> class.
    /// </summary>
    public ItemQueue()
    {
        items = new ArrayList();
    }
    #endregion
    #region Methods
    public void Enqueue(QueueItem instance)
    {
        items.Add(instance);
    }
    #endregion
}
