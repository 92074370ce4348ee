/// <summary>
/// A field whose type is Date unless one is passed; the copying constructor sets Date first, then
/// copies from the given cache field.
/// </summary>
internal class DefaultSessionState : BaseField
{
    public DefaultSessionState()
        : base()
    {
        _ptType = ArgumentKind2.Date;
    }

    public DefaultSessionState(ArgumentKind2 type)
    {
        _ptType = type;
    }

    internal DefaultSessionState(BaseField cacheField)
    {
        _ptType = ArgumentKind2.Date;
        this.CopyFromXlsPivotTableCacheField(cacheField);
    }
}
