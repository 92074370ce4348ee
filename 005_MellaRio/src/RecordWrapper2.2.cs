/*
 * Content node that hands its sheet and parent to base.
 */
#region Concreted Records

internal class RecordWrapper2 : ContentNode
{
    internal RecordWrapper2(SheetContextBase sheet, object parent)
        : base((ImplementationHost)sheet, parent)
    {
    }
}

#endregion
