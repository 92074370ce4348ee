/*
 * Holds a data marker's direction, index and label together with the workbook that owns it; the
 * owner is fixed at construction, while the other three values can be changed freely.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.TemplateMarkers;

internal class DataMarker
{
    private DataMarkerDirection m_dataMarkerDirection;
    private int m_index;
    private IWorkbook m_owner;
    private string m_label;

    /// <summary>
    /// A null owner is rejected, and there is no setter, so Workbook always returns the instance
    /// passed here.
    /// </summary>
    public DataMarker(IWorkbook owner)
    {
        if (owner == null)
        {
            throw new ArgumentNullException("owner");
        }
        this.m_owner = owner;
    }

    public DataMarkerDirection Direction
    {
        get
        {
            return this.m_dataMarkerDirection;
        }
        set
        {
            this.m_dataMarkerDirection = value;
        }
    }

    public int Index
    {
        get
        {
            return this.m_index;
        }
        set
        {
            this.m_index = value;
        }
    }

    public IWorkbook Workbook
    {
        get
        {
            return this.m_owner;
        }
    }

    public string Label
    {
        get
        {
            return this.m_label;
        }
        set
        {
            this.m_label = value;
        }
    }
}
