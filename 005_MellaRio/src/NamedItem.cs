internal abstract partial class NamedItem : ChartElement
{
    #region Internal class fields
    internal CdrPoint FirstSlot;

    internal CdrPoint SecondSlot;

    internal CdrExtent DefaultBinding;

    /// <summary>
    /// The owning element is kept as the general ChartElement type.
    /// </summary>
    internal ChartElement ParentElement;
    #endregion Internal class fields

    #region Constructors
    /// <summary>
    /// Every constructor here only forwards its arguments to the matching ChartElement constructor,
    /// so the slot, binding and parent fields keep their default values until assigned.
    /// </summary>
    internal NamedItem() : base()
    {
    }

    internal NamedItem(string baseName) : base(baseName)
    {
    }

    internal NamedItem(string baseName, string suffix) : base(baseName, suffix)
    {
    }
    #endregion Constructors
}
