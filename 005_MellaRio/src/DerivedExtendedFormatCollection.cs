    /// <summary>
    /// Adds nothing to ExtendedFormatCollection; its constructor passes parent straight through.
    /// </summary>
    internal class DerivedExtendedFormatCollection : ExtendedFormatCollection
    {
        internal DerivedExtendedFormatCollection(object parent) : base(parent)
        {
        }
    }
