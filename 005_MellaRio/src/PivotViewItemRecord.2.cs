using Spire.License;
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/**
 * Title:        Pivot View Item
 * Description:  Defines the items of a PivotView.
 * REFERENCE:  PG 423 Microsoft Excel 97 Developer's Kit (ISBN: 1-57231-498-2)
 */
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotViewItem)]
[CLSCompliant(false)]
internal partial class PivotViewItemRecord
: BiffRecordBase3
{

    #region Private Fields

    private ushort m_itemType;
    private ushort m_flags;
    private bool m_isExpanded;
    private bool m_showSubtotals;
    private bool m_showParent;
    private bool m_showSort;
    private ushort m_sortOrder;
    private ushort m_captionLength;
    private String m_caption;

    #endregion

    #region Public Constructors

    /// <summary>
    /// Constructor for PivotViewItem record.
    /// </summary>
    public PivotViewItemRecord()
    {
    }

    /// <summary>
    /// Constructor for PivotViewItem record.
    /// <param name="data">Data of record</param>
    /// <param name="pos">Start position of the record in data</param>
    /// </summary>
    public PivotViewItemRecord(Stream data, out int pos)
        : base(data, out pos)
    {
    }


    /// <summary>
    /// Constructor for PivotViewItem record.
    /// <param name="id">The id of the record</param>
    /// </summary>
    public PivotViewItemRecord(int id) : base(id) { }

    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the Get Item Type.
    /// </summary>
    public ItemTypes ItemType
    {
        get
        {
            return (ItemTypes)m_itemType;
        }
        set
        {
            m_itemType = (ushort)value;
        }
    }
    /// <summary>
    /// Gets the flags.
    /// </summary>
    public ushort Flags
    {
        get
        {
            return m_flags;
        }
    }

    public bool IsExpanded
    {
        get
        {
            return m_isExpanded;
        }
        set
        {
            m_isExpanded = value;
        }
    }

    public bool ShowSubtotals
    {
        get
        {
            return m_showSubtotals;
        }
        set
        {
            m_showSubtotals = value;
        }
    }

    public bool ShowParent
    {
        get
        {
            return m_showParent;
        }
        set
        {
            m_showParent = value;
        }
    }

    public bool ShowSort
    {
        get
        {
            return m_showSort;
        }
        set
        {
            m_showSort = value;
        }
    }

    /// <summary>
    /// Gets or sets the sort order.
    /// </summary>
    public ushort SortOrder
    {
        get
        {
            return m_sortOrder;
        }
        set
        {
            m_sortOrder = value;
        }
    }

    /// <summary>
    /// Gets the length of the caption.
    /// </summary>
    public ushort ItemIndex
    {
        get
        {
            return m_captionLength;
        }
    }

    /// <summary>
    /// Gets or sets the caption.
    /// </summary>
    public String Caption
    {
        get
        {
            return m_caption;
        }
        set
        {
            if (value != null)
            {
                if (value.Length > 0xFFFF)
                    throw new ArgumentOutOfRangeException("name", "name");

                m_captionLength = (ushort)value.Length;
            }
            else
            {
                m_captionLength = 0xFFFF;
            }

            m_caption = value;
        }
    }
    #endregion

    #region Abstract Methods Impls

    public override void Parse()
    {
        m_itemType = GetUInt16(0);
        m_flags = GetUInt16(2);
        m_isExpanded = GetBit(2, 0);
        m_showSubtotals = GetBit(2, 1);
        m_showParent = GetBit(2, 2);
        m_showSort = GetBit(2, 3);
        m_sortOrder = GetUInt16(4);
        m_captionLength = GetUInt16(6);

        if (m_captionLength != 0xFFFF)
        {
            m_caption = ReadString(8, m_captionLength);
        }
        else
        {
            m_caption = null;
        }
    }

    public override void Serialize(ExcelVersion version)
    {
        m_iLength = 8;

        m_data = new byte[m_iLength];

        SetUInt16(0, m_itemType);
        SetUInt16(2, m_flags);
        SetBit(2, m_isExpanded, 0);
        SetBit(2, m_showSubtotals, 1);
        SetBit(2, m_showParent, 2);
        SetBit(2, m_showSort, 3);
        SetUInt16(4, m_sortOrder);
        SetUInt16(6, m_captionLength);

        if (m_caption != null)
            m_iLength += WriteString(8, m_caption);
    }

    #endregion
}
