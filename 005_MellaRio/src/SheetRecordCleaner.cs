/// <summary>
/// Checks for and clears a keyed record held by the workbook context. HasCachedRecord looks in the
/// sheet collection's property bag first. When there is no bag, it checks a context flag and then
/// scans the aema entries. ResetRecords removes the key from the bag and clears the collection's
/// srp list and each worksheet's pending list.
/// </summary>
class SheetRecordCleaner
{
    internal WorkbookContext Model;

    internal SheetRecordCleaner(WorkbookContext context)
    {
        Model = context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasCachedRecord()
    {
        int keyLength = 16;
        IPropertyBag bag = Model.aemy().sre();
        if (bag != null)
        {
            return bag.lpv().ContainsKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyLength));
        }

        if (!Model.aemp().yvv())
        {
            return false;
        }

        if (Model.aemy().sre() != null)
        {
            return Model.aemy().sre().lpv().vnv(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyLength)) != null;
        }

        if (Model.aema == null)
        {
            return false;
        }

        foreach (RecordEntry3 entry in Model.aema.hsu)
        {
            if (entry.kil.Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyLength)))
            {
                return true;
            }
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDirty()
    {
        Model.aemy().sre();
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsDirty(bool value)
    {
    }

    internal void ResetRecords()
    {
        // yvw(false) runs before the null check, so the flag is cleared even when there is no
        // property bag and nothing else gets reset.
        int keyLength = 10;
        Model.aemp().yvw(false);
        IPropertyBag bag = Model.aemy().sre();
        if (bag == null)
        {
            return;
        }

        bag.lpv().Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyLength));
        bag.lpv().Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyLength));
        Model.aemy().srp().Clear();
        Model.aemy().sri(false);
        Model.aemp().yvg(false);
        // The loop runs up to the collection's Count, so every worksheet's pending list is
        // emptied, and no list is touched when Count is zero.
        for (int index = 0; index < Model.aemy().Count; index++)
        {
            WorksheetRecord sheet = Model.aemy().sru(index);
            sheet.GetPendingList().Clear();
        }
    }
}
