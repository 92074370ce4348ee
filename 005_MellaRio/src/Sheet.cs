/*
 * Keeps a workbook's list of CellStyle2 entries, where each list position serves as the entry's
 * index, and returns those indices to callers. Lookup goes by reference, by equal apcg() values,
 * or through the apcn(CellStyle2) comparison. Several methods add a derived entry that points back
 * at a parent position through apcn(int) and apcr(). MergeCell picks one of three paths from the
 * style's apcr() and apcg() values and returns the index of a match or of a new entry.
 * InitializeSheet seeds 21 entries that MergeCell depends on, because it reads index 15 and scans
 * from index 16 upward, so it must run before MergeCell sees an unnamed style.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class Sheet
    : CollectionBase
{
	/// <summary>
	/// Passed to every CellStyle2 and FontInfo4 this class creates; MergeCell compares a style's
	/// apcm() with it to tell local styles from ones belonging to another workbook.
	/// </summary>
	private Workbook2 workbook;

	///Constructor
	internal Sheet
		(Workbook2 sheetParser)
	{
		workbook = sheetParser;
	}

	///<summary>
	///Gets or sets the element with the specified index in the collection.
	///</summary>
	///<param name="index">The index of the element.</param>
	public CellStyle2 this[int index]
	{
		get
		{
			return (CellStyle2)base.InnerList[index];
		}
		set
		{
			base.InnerList[index] = value;
		}
	}

	/// <summary>
	/// Appends without checking for duplicates; Count - 1 after the add is the new entry's
	/// position.
	/// </summary>
	internal int AddCell(CellStyle2 hyperLink)
	{
		this.InnerList.Add(hyperLink);
		return this.Count - 1;
	}

	/// <summary>
	/// Compares apcg() with string equality and returns the first match, or null when nothing
	/// matches.
	/// </summary>
	internal CellStyle2 FindCell(string sheetName)
	{
        foreach (CellStyle2 hyperLink in InnerList)
        {
            if (hyperLink.apcg() == sheetName)
            {
                return hyperLink;
            }
        }
        return null;
	}

	/// <summary>
	/// Returns the position of an entry that derives from parentIndex and matches style, adding one
	/// if none exists; the earlier apcq value is saved so it can be put back after the new entry is
	/// added.
	/// </summary>
	internal int EnsureCell(CellStyle2 style, int parentIndex)
	{
		bool tempIsStyle = style.apcp();
		style.apcq(true);

        // Only entries after the parent are searched, so a derived entry always sits at a higher
        // index than its parent.
        for (int i = parentIndex + 1; i < Count; i++)
        {
            CellStyle2 item = (CellStyle2)InnerList[i];

            if (style == item)
            {
                return i;
            }

            if (parentIndex == item.apcr() && style.apcn(item))
            {
                return i;
            }
        }

        // The new entry is built from style through apch and is tied to parentIndex through
        // apcn(int).
        CellStyle2 newStyle = new CellStyle2(workbook);
        newStyle.apch(style);
        newStyle.apcn(parentIndex);
        InnerList.Add(newStyle);
        style.apcq(tempIsStyle);

        return Count - 1;
	}

	/// <summary>
	/// Scans backwards and stops above index 15, so the entries at indices 0 to 15 are never
	/// returned; the result is -1 when nothing after them matches.
	/// </summary>
	internal int LastIndexOfCell(CellStyle2 style)
	{
        for (int i = InnerList.Count - 1; i >= 16; i--)
        {
            if (style.apcn((CellStyle2)InnerList[i]))
            {
                return i;
            }
        }

        return -1;
	}

    /// <summary>
    /// Chooses among three paths: a positive apcr() other than 4095 means the style derives from a
    /// parent, an empty or null apcg() means an unnamed style, and anything else is handled as a
    /// named style.
    /// </summary>
    public int MergeCell(CellStyle2 style)
	{
        if (style.apcr() > 0 && style.apcr() != 4095)
        {
            // A style from this same workbook already has a valid parent position here, so the
            // search begins right after apcr().
            if (style.apcm() == workbook)
            {
                for (int i = style.apcr() + 1; i < InnerList.Count; i++)
                {
                    CellStyle2 item = (CellStyle2)InnerList[i];

                    if (style == item)
                    {
                        return i;
                    }

                    if (style.apcr() == item.apcr() && style.apcn(item))
                    {
                        return i;
                    }
                }

                CellStyle2 copy = new CellStyle2(workbook);
                copy.apch(style);
                InnerList.Add(copy);

                return InnerList.Count - 1;
            }

            // A style from another workbook has its parent fetched from that workbook's own list,
            // then matched here by apcg() because positions can differ between workbooks.
            CellStyle2 parent = style.apcm().tev()[style.apcr()];
            int parentIndex = -1;

            for (int i = 0; i < InnerList.Count; i++)
            {
                CellStyle2 item = (CellStyle2)InnerList[i];

                if (item != null && item.apcg() == parent.apcg())
                {
                    parentIndex = i;
                    break;
                }
            }

            // When the parent is absent, two entries are appended: a parent copy keeping the
            // parent's apcg(), then a child pointing at it; with 21 entries the parent lands at
            // 21, the child at 22, and 22 is returned.
            if (parentIndex < 0)
            {
                CellStyle2 parentCopy = new CellStyle2(workbook);
                parentCopy.apch(parent);
                parentCopy.apce(parent.apcg());
                parentCopy.apcq(false);
                InnerList.Add(parentCopy);

                CellStyle2 child = new CellStyle2(workbook);
                child.apch(style);
                child.apcq(true);
                child.apcn(InnerList.Count - 1);
                InnerList.Add(child);

                return InnerList.Count - 1;
            }

            // Same search as in EnsureCell, run against the local position of the parent.
            for (int i = parentIndex + 1; i < InnerList.Count; i++)
            {
                CellStyle2 item = (CellStyle2)InnerList[i];

                if (style == item)
                {
                    return i;
                }

                if (parentIndex == item.apcr() && style.apcn(item))
                {
                    return i;
                }
            }

            CellStyle2 newStyle = new CellStyle2(workbook);
            newStyle.apch(style);
            newStyle.apcn(parentIndex);
            InnerList.Add(newStyle);

            return InnerList.Count - 1;
        }

        // Index 15 is checked first, which needs at least 16 entries; InitializeSheet provides 21.
        if (style.apcg() == null || style.apcg() == "")
        {
            if (style.apcn((CellStyle2)InnerList[15]))
            {
                return 15;
            }

            // The backwards scan takes only entries whose apcr() is 0 and skips indices 0 to 15.
            for (int i = InnerList.Count - 1; i >= 16; i--)
            {
                CellStyle2 item = (CellStyle2)InnerList[i];

                if (item.apcr() == 0 && style.apcn(item))
                {
                    return i;
                }
            }

            CellStyle2 copy = new CellStyle2(workbook);
            copy.apch(style);
            InnerList.Add(copy);

            return InnerList.Count - 1;
        }

        // For a named style, the first entry equal by reference or by apcg() is found, and an
        // entry with the same name is replaced by the passed style.
        int styleIndex = -1;
        for (int i = 0; i < InnerList.Count; i++)
        {
            CellStyle2 item = (CellStyle2)InnerList[i];

            if (item == null)
            {
                continue;
            }

            if (item == style || item.apcg() == style.apcg())
            {
                if (item != style)
                {
                    InnerList[i] = style;
                }
                styleIndex = i;
                break;
            }
        }

        // An unseen name appends the style itself and then a child pointing at it, and the child's
        // index is returned, not the style's; with 21 entries the style goes to 21 and 22 is
        // returned.
        if (styleIndex < 0)
        {
            style.apcq(false);
            InnerList.Add(style);

            CellStyle2 child = new CellStyle2(workbook);
            child.apch(style);
            child.apcq(true);
            child.apce((byte)0);
            child.apcn(InnerList.Count - 1);
            InnerList.Add(child);

            return InnerList.Count - 1;
        }

        style.apcq(true);
        // apcw() is read before the search so the value can be handed to apce(style, format) and
        // then passed back through apce(format) after a new child is added.
        byte format = style.apcw();

        for (int i = styleIndex + 1; i < InnerList.Count; i++)
        {
            CellStyle2 item = (CellStyle2)InnerList[i];

            // Only children of styleIndex are considered, and null entries are skipped.
            if (item != null && item.apcr() == styleIndex && item.apce(style, format))
            {
                style.apcq(false);
                return i;
            }
        }

        CellStyle2 cellStyle = new CellStyle2(workbook);
        cellStyle.apch(style);
        cellStyle.apcq(true);
        cellStyle.apce((byte)0);
        cellStyle.apcn(styleIndex);
        InnerList.Add(cellStyle);
        style.apcq(false);
        style.apce(format);

        return InnerList.Count - 1;
	}

    /// <summary>
    /// Clears apcq on the entry, then appends it without searching.
    /// </summary>
    internal int AppendCell(CellStyle2 hyperlink)
    {
        hyperlink.apcq(false);
        InnerList.Add(hyperlink);
        return Count - 1;
    }

    /// <summary>
    /// Clears apcq, then replaces any entry with the same apcg() and returns its position,
    /// appending only when nothing matches.
    /// </summary>
    internal int SetCell(CellStyle2 linkToAdd)
    {
        linkToAdd.apcq(false);

        for (int result = 0; result < InnerList.Count; ++result)
        {
            CellStyle2 listLink = (CellStyle2)InnerList[result];

            if (listLink == null)
            {
                continue;
            }

            if (listLink == linkToAdd || listLink.apcg() == linkToAdd.apcg())
            {
                if (listLink != linkToAdd)
                {
                    InnerList[result] = linkToAdd;
                }
                return result;
            }
        }

        InnerList.Add(linkToAdd);
        return Count - 1;
    }

    /// <summary>
    /// Like SetCell, but a matching entry is kept and the passed one is dropped.
    /// </summary>
    internal int AddIfMissing(CellStyle2 hyperlinkToAdd)
    {
        hyperlinkToAdd.apcq(false);

        for (int i = 0; i < InnerList.Count; ++i)
        {
            CellStyle2 hyperlink = (CellStyle2)InnerList[i];

            if (hyperlink == null)
            {
                continue;
            }

            if (hyperlink == hyperlinkToAdd || hyperlink.apcg() == hyperlinkToAdd.apcg())
            {
                return i;
            }
        }

        InnerList.Add(hyperlinkToAdd);
        return Count - 1;
    }

	/// <summary>
	/// Same steps and result as SetCell.
	/// </summary>
	internal int UpsertCell(CellStyle2 hyperlink)
	{
        hyperlink.apcq(false);

        for (int i = 0; i < InnerList.Count; ++i)
        {
            CellStyle2 x = (CellStyle2)InnerList[i];

            if (x == null)
            {
                continue;
            }

            if (x == hyperlink || x.apcg() == hyperlink.apcg())
            {
                if (x != hyperlink)
                {
                    InnerList[i] = hyperlink;
                }
                return i;
            }
        }

        InnerList.Add(hyperlink);
        return Count - 1;
    }

	/// <summary>
	/// Copies are appended after any existing entries, so their indices match the source only when
	/// this list starts empty; each copy is bound to this workbook.
	/// </summary>
	internal void CopyCellsFrom(Sheet list)
	{
        for (int i = 0; i < list.Count; i++)
        {
            CellStyle2 temp = new CellStyle2(workbook);
            CellStyle2 current = (CellStyle2)list.InnerList[i];
            temp.apch(current);
            temp.apce(current.apcg());
            InnerList.Add(temp);
        }
	}

	/// <summary>
	/// Adds five FontInfo4 objects to workbook.tch(), numbered 0 to 4 through xqm.
	/// </summary>
	internal void InitializeFormats()
	{
        for (int i = 0; i < 5; i++)
        {
            FontInfo4 styleXF = new FontInfo4(workbook, null, false);
            styleXF.xqm(i);
            workbook.tch().Add(styleXF);
        }
	}

    /// <summary>
    /// Repeats the five FontInfo4 additions from InitializeFormats, so calling both methods adds
    /// ten; it then appends 1 + 2 + 2 + 16 = 21 style entries.
    /// </summary>
    internal void InitializeSheet()
    {
        for (int i = 0; i < 5; i++)
        {
            FontInfo4 font = new FontInfo4(workbook, null, false);
            font.xqm(i);
            workbook.tch().Add(font);
        }

        CellStyle2 macroName;

        macroName = new CellStyle2(workbook);
        macroName.apcq(false);
        macroName.apce(RecordTableEnumerator.b("", 6));
        macroName.apdg().xqm(0);
        macroName.apcw(0);
        macroName.apce((byte)252);
        InnerList.Add(macroName);

        // These loops fill indices 1 to 4, two entries with xqm(1) and two with xqm(2).
        for (int i = 0; i < 2; i++)
        {
            macroName = new CellStyle2(workbook);
            macroName.apcq(false);
            macroName.apdg().xqm(1);
            macroName.apcw(0);
            macroName.apce((byte)8);
            InnerList.Add(macroName);
        }

        for (int i = 0; i < 2; i++)
        {
            macroName = new CellStyle2(workbook);
            macroName.apcq(false);
            macroName.apdg().xqm(2);
            macroName.apcw(0);
            macroName.apce((byte)8);
            InnerList.Add(macroName);
        }

        // These sixteen entries land at indices 5 to 20, so the loop counter plus 5 gives each
        // entry's position.
        for (int i = 0; i < 16; i++)
        {
            macroName = new CellStyle2(workbook);
            macroName.apdg().xqm(0);

            // Loop pass 10 becomes index 15, the only seeded entry with apcq(true) and
            // apce((byte)0), and it is the entry MergeCell checks first for unnamed styles.
            if (i == 10)
            {
                macroName.apcq(true);
            }
            else
            {
                macroName.apcq(false);
            }

            switch (i)
            {
                case 10:
                    macroName.apce((byte)0);
                    break;
                // Passes 11 to 15 fill indices 16 to 20, the lowest positions that LastIndexOfCell
                // and MergeCell's backwards scan can return.
                case 11:
                    macroName.apcw(9);
                    macroName.apce(RecordTableEnumerator.b("", 6));
                    macroName.apce((byte)4);
                    break;
                case 12:
                    macroName.apcw(44);
                    macroName.apce(RecordTableEnumerator.b("", 6));
                    macroName.apce((byte)4);
                    break;
                case 13:
                    macroName.apcw(42);
                    macroName.apce(RecordTableEnumerator.b("", 6));
                    macroName.apce((byte)4);
                    break;
                case 14:
                    macroName.apcw(43);
                    macroName.apce(RecordTableEnumerator.b("", 6));
                    macroName.apce((byte)4);
                    break;
                case 15:
                    macroName.apcw(41);
                    macroName.apce(RecordTableEnumerator.b("", 6));
                    macroName.apce((byte)4);
                    break;
                default:
                    macroName.apce((byte)8);
                    break;
            }

            InnerList.Add(macroName);
        }

        // Passes to workbook.tdt().xpt each entry whose apci() is neither null nor empty, after
        // all 21 entries are in place.
        for (int i = 0; i < InnerList.Count; ++i)
        {
            macroName = (CellStyle2)InnerList[i];

            if (macroName.apci() != null && macroName.apci() != "")
            {
                workbook.tdt().xpt(macroName);
            }
        }
    }
}
