[System.CLSCompliant(false)]
internal interface IRecordVisitor
{
    /// <summary>
    /// Called with either a client anchor entry or an integer value.
    /// </summary>
    void Visit(ClientAnchorRecord.aea anchor);
    void Visit(int value);
}
