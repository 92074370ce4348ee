/*
 * Owns a host object for a set of workbooks. On Dispose or finalization it closes every workbook
 * the host lists, then refuses further access through Workbooks.
 */
using System;
using System.Diagnostics;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorkbookSession : IDisposable
{
    private UnitConverter m_host;
    private bool m_disposed;

    internal ApplicationHost Workbooks
    {
        [DebuggerStepThrough]
        get
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
            }
            return m_host;
        }
    }

    public bool ReadOnly
    {
        get
        {
            return m_readOnly;
        }
    }

    public void SetReadOnly(bool value)
    {
        m_readOnly = value;
    }

    /// <summary>
    /// A new session therefore reports ReadOnly as true until SetReadOnly(false) is called.
    /// </summary>
    private bool m_readOnly = true;

    public WorkbookSession()
    {
        m_host = new ObjectHandle();
    }

    ~WorkbookSession()
    {
        Dispose();
    }

    public void Dispose()
    {
        if (m_disposed)
        {
            return;
        }
        IWorkbooks workbooks = m_host.__n4e07408562bedb8b60ce05c1();
        // Walks from the last index down, calling cev() and then Close() on each workbook. Indices
        // still to visit stay valid even if closing shrinks the collection.
        for (int i = workbooks.Count - 1; i >= 0; i--)
        {
            (workbooks[i] as XlsWorkbook).cev();
            workbooks[i].Close();
        }
        m_host = null;
        m_disposed = true;
        GC.SuppressFinalize(this);
    }
}
