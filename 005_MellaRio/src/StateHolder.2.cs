internal partial class StateHolder
{
    /// <summary>
    /// Stores the session as given; Count is left at its default zero.
    /// </summary>
    internal StateHolder(ChunkNode session)
    {
        Session = session;
    }

    #region Fields
    internal ChunkNode Session;
    internal int Count;
    #endregion
}
