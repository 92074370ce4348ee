internal class RecordStreamWrapper : XlsExtendedFormat
{
    #region Constructors

    internal RecordStreamWrapper(BindingSource arguments, object metadata) : base((AppBase)arguments, metadata)
    {
    }

    #endregion
}
