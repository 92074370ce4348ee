/*
 * Writes a record holding offsets from a list set by SetPages. It keeps the writer's abqh() value,
 * read at the start of Serialize, for GetOffset.
 */
using System;
using System.Collections;

internal class PageIndex : PacketBase
{
    #region Fields

    private ArrayList m_mergedCell;
    /// <summary>
    /// Zero until Serialize runs.
    /// </summary>
    private long m_maxOriginalRecordIndex = 0L;

    #endregion
    #region 访问器

    internal long GetOffset()
    {
        return m_maxOriginalRecordIndex;
    }

    /// <summary>
    /// Sets the list of row offsets.
    /// </summary>
    internal void SetPages(ArrayList value)
    {
        m_mergedCell = value;
    }

    #endregion

    #region 构造函数

    /// <summary>
    /// Initializes a new instance of the <see cref="PageIndex"/> class.
    /// </summary>
    internal PageIndex()
    {
        fye((short)215);
    }

    #endregion

    /// <summary>
    /// Writes the record into the writer.
    /// </summary>
    /// <param name="arrRecords">The writer.</param>
    internal override void Serialize(RecordWriter6 arrRecords)
    {
        // SetPages must be called first, because a null list throws at the Count check below. List
        // entries must be boxed uint values, or the unboxing casts throw.
        m_maxOriginalRecordIndex = arrRecords.abqh();

        if (m_mergedCell.Count > 0)
        {
            fya((short)(2 * m_mergedCell.Count));
            arrRecords.abqh(fyd());
            arrRecords.abqh(fxz());

            int count = m_mergedCell.Count;
            for (int i = 0; i < count; i++)
            {
                uint offset = (uint)m_mergedCell[i];

                if (i == 0)
                {
                    // The first entry is written as the saved value minus the offset. Example:
                    // 1000 with offsets [400, 450, 470] gives 600, and index 2 then writes 470 -
                    // 450 = 20 as a ushort.
                    arrRecords.abqh((uint)m_maxOriginalRecordIndex - offset);
                }
                else if (i > 1)
                {
                    arrRecords.abqh((ushort)(offset - (uint)m_mergedCell[i - 1]));
                }
            }
        }
        else
        {
            // With no offsets a fixed body is written: fyd(), then 4 through abqg, then 0.
            arrRecords.abqh(fyd());
            arrRecords.abqg(4);
            arrRecords.abqh(0);
        }
    }
}
