/// <summary>
/// Wraps one WorksheetPart and exposes its relationship id as PartName and its index as PartIndex.
/// Both are read from the part on every call, not cached.
/// </summary>
class PartInfoAdapter
{
    #region Variables (Private)

    WorksheetPart part;

    #endregion

    #region Constructors (Internal)

    internal PartInfoAdapter(WorksheetPart worksheetPart)
    {
        // No null check here, so a null part fails only when a getter is called.
        part = worksheetPart;
    }

    #endregion

    #region Properties (Public)

    [System.Runtime.CompilerServices.SpecialName]
    public string PartName()
    {
        return part.RelationshipId();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int PartIndex()
    {
        return part.Index();
    }

    #endregion
}
