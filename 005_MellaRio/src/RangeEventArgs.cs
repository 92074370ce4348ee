/*
 * Event arguments carrying two long values, a current one and a total one. Both are set only in
 * the constructor and read back through GetFirstValue and GetLastValue respectively.
 */
using System;

internal class RangeEventArgs : EventArgs
{
    #region Fields
    private long m_lCurrentValue;
    private long m_lTotalValue;
    #endregion 

    #region Constructors
    public RangeEventArgs(long lCurrentValue, long lTotalValue)
    {
        m_lCurrentValue = lCurrentValue;
        m_lTotalValue = lTotalValue;
    }
    #endregion 

    #region Methods
    public long GetFirstValue()
    {
        return m_lCurrentValue;
    }

    public long GetLastValue()
    {
        return m_lTotalValue;
    }
    #endregion
}
