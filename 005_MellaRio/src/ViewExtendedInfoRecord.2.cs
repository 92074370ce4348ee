using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// View Extended Info
/// </summary>
[RecordType(TBIFFRecord.ViewExtendedInfo)]
[CLSCompliant(false)]
internal class ViewExtendedInfoRecord : BiffRecordBase3
{
	#region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewExtendedInfoRecord"/> class.
    /// </summary>
    public ViewExtendedInfoRecord()
    {

    }
    /// <summary>
    /// Initializes a new instance of the <see cref="ViewExtendedInfoRecord"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="curOffset">The cur offset.</param>
    public ViewExtendedInfoRecord(Stream stream, out int curOffset)
        : base(stream, out curOffset)
    {
        
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="ViewExtendedInfoRecord"/> class.
    /// </summary>
    /// <param name="ID">The ID.</param>
    public ViewExtendedInfoRecord(int ID):base(ID)
    {

    }
	#endregion Constructors

    #region Public
    
    #region Properties

    /// <summary>
    /// Gets the id.
    /// </summary>
    public ushort GetId()
    {
        return m_id;
    }

    /// <summary>
    /// Sets the id.
    /// </summary>
    public void SetId(ushort value)
    {
        m_id = value;
    }

    /// <summary>
    /// Gets the length of the first name.
    /// </summary>
    public short GetFirstNameLength()
    {
        return m_firstNameLength;
    }

    /// <summary>
    /// Gets the length of the second name.
    /// </summary>
    public short GetSecondNameLength()
    {
        return m_secondNameLength;
    }

    /// <summary>
    /// Gets the length of the third name.
    /// </summary>
    public short GetThirdNameLength()
    {
        return m_thirdNameLength;
    }

    /// <summary>
    /// Gets the column count.
    /// </summary>
    public ushort GetColumnCount()
    {
        return m_columnCount;
    }

    /// <summary>
    /// Sets the column count.
    /// </summary>
    public void SetColumnCount(ushort value)
    {
        m_columnCount = value;
    }

    /// <summary>
    /// Gets the row count.
    /// </summary>
    public ushort GetRowCount()
    {
        return m_rowCount;
    }

    /// <summary>
    /// Sets the row count.
    /// </summary>
    public void SetRowCount(ushort value)
    {
        m_rowCount = value;
    }

    /// <summary>
    /// Gets the scroll position.
    /// </summary>
    public ushort GetScrollPosition()
    {
        return m_scrollPosition;
    }

    /// <summary>
    /// Sets the scroll position.
    /// </summary>
    public void SetScrollPosition(ushort value)
    {
        m_scrollPosition = value;
    }

    /// <summary>
    /// Gets the options.
    /// </summary>
    public ushort GetOptions()
    {
        return m_options;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is hidden.
    /// </summary>
    public bool GetIsHidden()
    {
        return m_bIsHidden;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is hidden.
    /// </summary>
    public void SetIsHidden(bool value)
    {
        m_bIsHidden = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is selected.
    /// </summary>
    public bool GetIsSelected()
    {
        return m_bIsSelected;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is selected.
    /// </summary>
    public void SetIsSelected(bool value)
    {
        m_bIsSelected = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is locked.
    /// </summary>
    public bool GetIsLocked()
    {
        return m_bIsLocked;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is locked.
    /// </summary>
    public void SetIsLocked(bool value)
    {
        m_bIsLocked = value;
    }

    /// <summary>
    /// Gets the option level, stored in bits 1-4 of the options.
    /// </summary>
    public ushort GetOptionLevel()
    {
        return (ushort)(BiffRecordRaw.GetUInt16BitsByMask(m_options, (ushort)30) >> 1);
    }

    /// <summary>
    /// Sets the option level, stored in bits 1-4 of the options.
    /// </summary>
    public void SetOptionLevel(ushort value)
    {
        BiffRecordRaw.SetUInt16BitsByMask(ref m_options, (ushort)30, (ushort)(value << 1));
    }

    /// <summary>
    /// Gets the flags.
    /// </summary>
    public ushort GetFlags()
    {
        return m_flags;
    }

    /// <summary>
    /// Sets the flags.
    /// </summary>
    public void SetFlags(ushort value)
    {
        m_flags = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is displayed.
    /// </summary>
    public bool GetIsDisplayed()
    {
        return m_bIsDisplayed;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is displayed.
    /// </summary>
    public void SetIsDisplayed(bool value)
    {
        m_bIsDisplayed = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is filtered.
    /// </summary>
    public bool GetIsFiltered()
    {
        return m_bIsFiltered;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is filtered.
    /// </summary>
    public void SetIsFiltered(bool value)
    {
        m_bIsFiltered = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is sorted.
    /// </summary>
    public bool GetIsSorted()
    {
        return m_bIsSorted;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is sorted.
    /// </summary>
    public void SetIsSorted(bool value)
    {
        m_bIsSorted = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is grouped.
    /// </summary>
    public bool GetIsGrouped()
    {
        return m_bIsGrouped;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is grouped.
    /// </summary>
    public void SetIsGrouped(bool value)
    {
        m_bIsGrouped = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is expanded.
    /// </summary>
    public bool GetIsExpanded()
    {
        return m_bIsExpanded;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is expanded.
    /// </summary>
    public void SetIsExpanded(bool value)
    {
        m_bIsExpanded = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is collapsed.
    /// </summary>
    public bool GetIsCollapsed()
    {
        return m_bIsCollapsed;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is collapsed.
    /// </summary>
    public void SetIsCollapsed(bool value)
    {
        m_bIsCollapsed = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is pinned.
    /// </summary>
    public bool GetIsPinned()
    {
        return m_bIsPinned;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is pinned.
    /// </summary>
    public void SetIsPinned(bool value)
    {
        m_bIsPinned = value;
    }

    /// <summary>
    /// Gets a value indicating whether this instance is active.
    /// </summary>
    public bool GetIsActive()
    {
        return m_bIsActive;
    }

    /// <summary>
    /// Sets a value indicating whether this instance is active.
    /// </summary>
    public void SetIsActive(bool value)
    {
        m_bIsActive = value;
    }

    /// <summary>
    /// Gets the length of the fourth name.
    /// </summary>
    public short GetFourthNameLength()
    {
        return m_fourthNameLength;
    }

    /// <summary>
    /// Gets the length of the fifth name.
    /// </summary>
    public short GetFifthNameLength()
    {
        return m_fifthNameLength;
    }

    /// <summary>
    /// Gets the length of the sixth name.
    /// </summary>
    public short GetSixthNameLength()
    {
        return m_sixthNameLength;
    }

    /// <summary>
    /// Gets the first name.
    /// </summary>
    public string GetFirstName()
    {
        return m_firstName;
    }

    /// <summary>
    /// Sets the first name.
    /// </summary>
    public void SetFirstName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        m_firstName = value;
        m_firstNameLength = (short) value.Length;
    }

    /// <summary>
    /// Gets the second name.
    /// </summary>
    public string GetSecondName()
    {
        return m_secondName;
    }

    /// <summary>
    /// Sets the second name.
    /// </summary>
    public void SetSecondName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        m_secondName = value;
        m_secondNameLength = (short) value.Length;
    }

    /// <summary>
    /// Gets the third name.
    /// </summary>
    public string GetThirdName()
    {
        return m_thirdName;
    }

    /// <summary>
    /// Sets the third name.
    /// </summary>
    public void SetThirdName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        m_thirdName = value;
        m_thirdNameLength = (short) value.Length;
    }

    /// <summary>
    /// Gets the fourth name.
    /// </summary>
    public string GetFourthName()
    {
        return m_fourthName;
    }

    /// <summary>
    /// Sets the fourth name.
    /// </summary>
    public void SetFourthName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        m_fourthName = value;
        m_fourthNameLength = (short) value.Length;
    }

    /// <summary>
    /// Gets the fifth name.
    /// </summary>
    public string GetFifthName()
    {
        return m_fifthName;
    }

    /// <summary>
    /// Sets the fifth name.
    /// </summary>
    public void SetFifthName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        m_fifthName = value;
        m_fifthNameLength = (short) value.Length;
    }

    /// <summary>
    /// Gets the sixth name.
    /// </summary>
    public string GetSixthName()
    {
        return m_sixthName;
    }

    /// <summary>
    /// Sets the sixth name.
    /// </summary>
    public void SetSixthName(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        m_sixthName = value;
        m_sixthNameLength = (short) value.Length;
    }

    #endregion
    #region Methods

    /// <summary>
    /// Reads the record data.
    /// </summary>
    public override void ReadData()
    {
        m_id = GetUInt16(0);
        m_firstNameLength = GetInt16(2);
        m_secondNameLength = GetInt16(4);
        m_thirdNameLength = GetInt16(6);
        m_columnCount = GetUInt16(8);
        m_rowCount = GetUInt16(10);
        m_scrollPosition = GetUInt16(12);
        m_options = GetUInt16(14);

        //Bitflag
        m_bIsHidden = GetBit(14, 0);
        m_bIsSelected = GetBit(14, 5);
        m_bIsLocked = GetBit(14, 6);
        //end

        m_flags = GetUInt16(16);

        //Bitflag
        m_bIsDisplayed = GetBit(16, 0);
        m_bIsFiltered = GetBit(16, 1);
        m_bIsSorted = GetBit(16, 2);
        m_bIsGrouped = GetBit(16, 3);
        m_bIsExpanded = GetBit(16, 4);
        m_bIsCollapsed = GetBit(16, 5);
        m_bIsPinned = GetBit(16, 6);
        m_bIsActive = GetBit(16, 7);
        //end

        m_fourthNameLength = GetInt16(18);
        m_fifthNameLength = GetInt16(20);
        m_sixthNameLength = GetInt16(22);

        if (m_iLength <= 24)
        {
            return;
        }

        int offset = 24;
        if (m_firstNameLength > 0)
        {
            m_firstName = GetString(ref offset, m_firstNameLength);
        }
        if (m_secondNameLength > 0)
        {
            m_secondName = GetString(ref offset, m_secondNameLength);
        }
        if (m_thirdNameLength > 0)
        {
            m_thirdName = GetString(ref offset, m_thirdNameLength);
        }
        if (m_fourthNameLength > 0)
        {
            m_fourthName = GetString(ref offset, m_fourthNameLength);
        }
        if (m_fifthNameLength > 0)
        {
            m_fifthName = GetString(ref offset, m_fifthNameLength);
        }
        if (m_sixthNameLength > 0)
        {
            m_sixthName = GetString(ref offset, m_sixthNameLength);
        }
    }

    /// <summary>
    /// Writes the record data.
    /// </summary>
    public override void WriteData(ExcelVersion version)
    {
        if (m_buffer == null)
        {
            m_buffer = new byte[24];
        }

        SetUInt16(0, m_id);
        SetInt16(2, m_firstNameLength);
        SetInt16(4, m_secondNameLength);
        SetInt16(6, m_thirdNameLength);
        SetUInt16(8, m_columnCount);
        SetUInt16(10, m_rowCount);
        SetUInt16(12, m_scrollPosition);
        SetUInt16(14, m_options);
        //BitFlag
        SetBit(14, m_bIsHidden, 0);
        SetBit(14, m_bIsSelected, 5);
        SetBit(14, m_bIsLocked, 6);
        //end

        SetUInt16(16, m_flags);

        //BitFlag
        SetBit(16, m_bIsDisplayed, 0);
        SetBit(16, m_bIsFiltered, 1);
        SetBit(16, m_bIsSorted, 2);
        SetBit(16, m_bIsGrouped, 3);
        SetBit(16, m_bIsExpanded, 4);
        SetBit(16, m_bIsCollapsed, 5);
        SetBit(16, m_bIsPinned, 6);
        SetBit(16, m_bIsActive, 7);
        //end

        SetInt16(18, m_fourthNameLength);
        SetInt16(20, m_fifthNameLength);
        SetInt16(22, m_sixthNameLength);

        m_iLength = 24;
        AutoGrowData = true;

        if (m_firstNameLength > 0)
        {
            m_iLength += ComputeStringLengthAndWriteDirectly(m_iLength, m_firstName);
        }
        if (m_secondNameLength > 0)
        {
            m_iLength += ComputeStringLengthAndWriteDirectly(m_iLength, m_secondName);
        }
        if (m_thirdNameLength > 0)
        {
            m_iLength += ComputeStringLengthAndWriteDirectly(m_iLength, m_thirdName);
        }
        if (m_fourthNameLength > 0)
        {
            m_iLength += ComputeStringLengthAndWriteDirectly(m_iLength, m_fourthName);
        }
        if (m_fifthNameLength > 0)
        {
            m_iLength += ComputeStringLengthAndWriteDirectly(m_iLength, m_fifthName);
        }
        if (m_sixthNameLength > 0)
        {
            m_iLength += ComputeStringLengthAndWriteDirectly(m_iLength, m_sixthName);
        }
    }

	#endregion Methods
	
    #endregion

    #region Fields

    private ushort m_id;

    private short m_firstNameLength;

    private short m_secondNameLength;

    private short m_thirdNameLength;

    private ushort m_columnCount;

    private ushort m_rowCount;

    private ushort m_scrollPosition;

    private ushort m_options;
    
////////////////////////////////Begin Bit Flag//////////////////////////
    private bool m_bIsHidden;

    private bool m_bIsSelected;
    
    private bool m_bIsLocked;
//////////////////////end Bit Flag/////////////////////////

    private ushort m_flags;
	
//////////////////////Begin Bit Flag//////////////////////////
    private bool m_bIsDisplayed;

    private bool m_bIsFiltered;

    private bool m_bIsSorted;

    private bool m_bIsGrouped;

    private bool m_bIsExpanded;

    private bool m_bIsCollapsed;

    private bool m_bIsPinned;

    private bool m_bIsActive;
 /////////////////////end Bit Flag/////////////////////////

    private short m_fourthNameLength;

    private short m_fifthNameLength;

    private short m_sixthNameLength;

    private string m_firstName;

    private string m_secondName;

    private string m_thirdName;

    private string m_fourthName;

    private string m_fifthName;

    private string m_sixthName;

    #endregion
}
