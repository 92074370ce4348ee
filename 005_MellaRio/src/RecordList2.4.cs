/*
 * Keeps an ordered list of BiffRecord entries tied to one context and avoids duplicates by
 * comparing the first 16 bytes of each record's key. When FindOrAppend or ReadFrom finds an entry
 * whose bytes match, it calls aoqt() on that stored entry and returns its position. Otherwise a
 * new record is appended. FindOrAppend reports positions 1-based, while ReadFrom reports them
 * 0-based. TotalSize sums aoqn() plus 8 for each record.
 */
using System;
using System.Collections;

internal partial class RecordList2 : CollectionBase
{
    private WorkbookContext4 context;

    /// <summary>
    /// Initializes a new instance of this class.
    /// </summary>
    internal RecordList2(WorkbookContext4 context)
    {
        this.context = context;
    }

    /// <summary>
    /// Copies the records of another collection.
    /// </summary>
    internal void AddRange(RecordList2 source)
    {
        foreach (BiffRecord hyperLinkImpl in source)
        {
            BiffRecord _hyperLink_ = new BiffRecord();
            // A new BiffRecord is filled from each source record via aoqn(record), rather than
            // adding the source instance itself.
            _hyperLink_.aoqn(hyperLinkImpl);
            this.InnerList.Add((object)_hyperLink_);
        }
    }

    /// <summary>
    /// Returns a length of record.
    /// </summary>
    internal UInt32 TotalSize()
    {
        UInt32 recordSize = 0;
        foreach (BiffRecord _hyperLink_ in this)
            recordSize += 8 + _hyperLink_.aoqn();

        return recordSize;
    }

    internal WorkbookContext4 Context()
    {
        return this.context;
    }

    /// <summary>
    /// Gets item with specified index in collection.
    /// </summary>
    /// <param name="index"></param>
    public BiffRecord this[Int32 index]
    {
        get { return (BiffRecord)this.InnerList[index]; }
    }

    internal Int32 FindOrAppend(BiffRecord link, Int32 hyperLinkIndex, bool bIsHybridWorkbook)
    {
        // In hybrid mode nothing is searched or appended: aoqt() is called on the passed record,
        // and the caller's index comes back unchanged.
        if (bIsHybridWorkbook)
        {
            link.aoqt();
            return hyperLinkIndex;
        }
        for (Int32 i = 0; i < Count; i++)
        {
            BiffRecord commonLink = this[i];
            bool bNoNeedCreateNewCOMMON = true;
            // Only the first 16 bytes are compared, so both key arrays must hold at least 16
            // bytes.
            for (Int32 j = 0; j < 16; j++)
            {
                if (link.aoqp().abua[j] != commonLink.aoqp().abua[j])
                {
                    bNoNeedCreateNewCOMMON = false;
                    break;
                }
            }
            if (!bNoNeedCreateNewCOMMON)
            {
                continue;
            }
            else
            {
                commonLink.aoqt();
                // The result is 1-based, so a match at position 0 returns 1. After an append,
                // Count is likewise the new record's 1-based position.
                return i + 1;
            }
        }
        BiffRecord _hyperLink_ = new BiffRecord();
        _hyperLink_.aoqn(link);
        _hyperLink_.aoqt();
        this.InnerList.Add((object)_hyperLink_);
        return this.Count;
    }

    internal void Add(BiffRecord link)
    {
        this.InnerList.Add((object)link);
    }

    /// <summary>
    /// Reads a record from the stream and adds it unless an equal one exists.
    /// </summary>
    /// <param name="stream">the stream to read</param>
    /// <returns>index of the matching or added element</returns>
    internal Int32 ReadFrom(System.IO.Stream stream)
    {
        try
        {
            byte[] byLinkData = StreamHelper.jjc(stream, false);

            BiffRecord HyperLinkObj = new BiffRecord(byLinkData,
                this.context.aoqd().shh());
            byte[] hyperLinkData = HyperLinkObj.aoqs();

            for (Int32 i = 0; i < Count; i++)
            {
                BiffRecord _hyperLink_ = this[i];

                bool bNoNeedCreateNewCOMMON = true;
                for (Int32 j = 0; j < 16; j++)
                {
                    // The new record's aoqs() bytes are compared with each stored record's
                    // aoqp().abua bytes.
                    if (hyperLinkData[j] != _hyperLink_.aoqp().abua[j])
                    {
                        bNoNeedCreateNewCOMMON = false;
                        break;
                    }
                }
                if (!bNoNeedCreateNewCOMMON)
                {
                    continue;
                }
                else
                {
                    _hyperLink_.aoqt();
                    // This result is 0-based, unlike FindOrAppend. On a match the freshly read
                    // record is discarded.
                    return i;
                }
            }

            this.InnerList.Add(HyperLinkObj);
            return Count - 1;
        }
        catch (Exception ex)
        {
            // Any failure while reading or comparing is rethrown as a FormulaException, with the
            // original message appended.
            throw new FormulaException(ErrorCode2.RecordTableExceptionMessage,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(".,.7)3&.b.#/*+%5.7/'&3%,?(<9.<$+<&5'5:.,)", 9) + ex.Message);
        }
    }
}
