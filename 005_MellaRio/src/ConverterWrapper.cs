internal class ConverterWrapper : XfCollection
{
    /// <summary>
    /// Initialize an instance of ConverterWrapper.
    /// </summary>
    internal ConverterWrapper(BindingSource source, object parent)
        : base(source, parent)
    {
    }
}
