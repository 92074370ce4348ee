internal class LinkedElement : RecordBase
{
    #region Constructors

    internal LinkedElement(CellList cells) : base(cells, RecordKind3.LinkedElement, cells)
    {
        fqa = new BindingHandler(this);
    }
    #endregion
    #region Methods
    /// <summary>
    /// Copies values from model.
    /// </summary>
    /// <param name="model">Model to copy from.</param>
    /// <param name="context">Copy context.</param>
    internal void SyncWith(LinkedElement model, CopyContext context)
    {
        fql(model, context);
        if (model.fqa != null)
            fva().vbm(model.fqa);
    }
    #endregion
}
