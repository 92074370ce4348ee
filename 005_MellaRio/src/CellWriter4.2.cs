/*
 * Holds pending formatting, text runs, an index, colours, a border and a name for a cell or text
 * element, and pushes them onto several target types through the ApplyTo overloads. SetText or
 * Text fill a list of TextItem runs. Each overload copies the parent style from the target's sheet
 * into pendingStyle through InheritStyle, then resolves style text through ResolveText. It then
 * writes either one run with its style or a concatenated string plus one AreaRecord per run. Most
 * targets get the border last.
 */
using System;
using System.Text;
using System.Collections;

internal partial class CellWriter4
{
	internal bool m_bIsHide;
	/// <summary>
	/// Null until a style is given or an ApplyTo overload creates one; InheritStyle writes into it,
	/// so it must be non-null before that call.
	/// </summary>
	internal FormatRecord2 pendingStyle;
	internal bool m_bIsLock;
	/// <summary>
	/// TextItem runs; hud is a run's text and huc its own style, either of which may be null.
	/// </summary>
	internal ArrayList m_arrItems;
	internal string m_strKey;
	internal string m_strName;

	/// <summary>
	/// -1 means no explicit index, and the overloads then leave the target's index alone.
	/// </summary>
	internal int m_iIndex = -1;
	/// <summary>
	/// Cleared only by the Background setter, so false means a background was set and must be
	/// written to the target.
	/// </summary>
	internal bool m_bIsDefaultBackground = true;
	/// <summary>
	/// Cleared only by the Foreground setter; the overloads read false as "a foreground was set"
	/// and write it.
	/// </summary>
	internal bool showLabel = true;
	private FillKind2 m_eBackground = (FillKind2)9;
	/// <summary>
	/// Copied into each AreaRecord's amke by the SheetSection overload and the first ApplyTo
	/// overload; -1 is the default.
	/// </summary>
	internal float m_fPercent = -1f;
	private FillKind2 m_eForeground = (FillKind2)7;
	internal BorderKind m_eBorder = (BorderKind)1;

	public FillKind2 Background
	{
		get { return m_eBackground; }
		set { m_eBackground = value; m_bIsDefaultBackground = false; }
	}

	public FillKind2 Foreground
	{
		get { return m_eForeground; }
		set { m_eForeground = value; showLabel = false; }
	}

	public CellWriter4()
	{
	}

	/// <summary>
	/// Strips at most one leading '{' and one trailing '}' and stores the rest as a single run:
	/// "{abc}" gives "abc", and "{" gives "" because the first strip leaves nothing for the second.
	/// A null value still sets the name but leaves the runs untouched.
	/// </summary>
	internal void SetText(string strName, string strValue)
	{
		m_strName = strName;
		if (strValue == null)
			return;

		if (strValue.Length > 0 && strValue[0] == '{')
			strValue = strValue.Substring(1);

		int iLen = strValue.Length;
		if (iLen > 0 && strValue[iLen - 1] == '}')
			strValue = strValue.Substring(0, iLen - 1);

		Text = strValue;
	}

	internal string Text
	{
		// Joins the text of every run, skipping null ones, so runs "ab", null, "c" give "abc";
		// returns null when no run list exists.
		get
		{
			if (m_arrItems == null)
				return null;

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < m_arrItems.Count; i++)
			{
				TextItem oItem = (TextItem)m_arrItems[i];
				if (oItem.hud == null)
					continue;
				sb.Append(oItem.hud);
			}
			return sb.ToString();
		}
		set
		{
			// Any non-null value replaces the whole run list with one unstyled run, dropping
			// earlier runs and their styles.
			if (value == null)
				return;
			TextItem oItem = new TextItem();
			oItem.hud = value;
			m_arrItems = new ArrayList();
			m_arrItems.Add(oItem);
		}
	}

	/// <summary>
	/// Copies the parent style of the sheet's rlh record into pendingStyle, passing a factor of 1.2
	/// when scaled and 1 otherwise; it returns without change when the sheet or its parent style is
	/// null.
	/// </summary>
	internal void InheritStyle(SheetContext2 oSheet, bool bScaled)
	{
		if (oSheet == null)
			return;
		FormatRecord2 oParent = oSheet.rlh.pez;
		if (oParent == null)
			return;
		double dFactor = bScaled ? 1.2 : 1d;
		pendingStyle.CopyFrom(oParent, dFactor);
	}

	/// <summary>
	/// When no pending style exists, oStyle is adopted as-is, with no inheritance or text
	/// resolution; only an already pending style gets the parent style and resolved text.
	/// </summary>
	internal void ApplyTo(FormatRecord2 oStyle, TextElement2 oElement, SheetContext3 oContext, bool bScaled)
	{
		if (pendingStyle == null)
		{
			pendingStyle = oStyle;
		}
		else
		{
			InheritStyle(oElement.rjl(), bScaled);
			ResolveText(pendingStyle, oContext);
		}

		// Without an explicit index the element gets adwn() - 1, but only when advw exists and its
		// token kind is not 6.
		if (m_iIndex != -1)
			oElement.adwo(m_iIndex);
		else if (oElement.advw != null && oElement.advw.twr().rom() != (TokenKind2)6)
			oElement.adwo(oElement.adwn() - 1);

		if (!m_bIsDefaultBackground)
			oElement.adwm(Background);
		if (!showLabel)
			oElement.adwk(Foreground);

		if (m_arrItems != null && m_arrItems.Count > 0)
		{
			// A single run's own style first receives the pending style through CopyFrom, and only
			// its changes are written into the element's info.
			if (m_arrItems.Count == 1)
			{
				TextItem oItem = (TextItem)m_arrItems[0];
				FormatRecord2 oItemStyle = oItem.huc;
				if (oItemStyle != null)
					oItemStyle.CopyFrom(pendingStyle, 1d);
				else
					oItemStyle = pendingStyle;
				CellInfo3 oInfo = oElement.__n2c624232cdd221771294dfbb();
				if (oItemStyle != null)
				{
					ResolveText(oItemStyle, oContext);
					oItemStyle.WriteChangesTo(oInfo);
				}
				oElement.adwu(oItem.hud);
			}
			else
			{
				oElement.adwm(new ArrayList());
				StringBuilder sb = new StringBuilder();
				int iStart = 0;
				// Each run becomes an AreaRecord over its span of the joined text: runs "ab" and
				// "cde" give areas (0,2) and (2,3) and the text "abcde". Null runs are skipped and
				// do not advance the offset.
				for (int i = 0; i < m_arrItems.Count; i++)
				{
					TextItem oItem = (TextItem)m_arrItems[i];
					if (oItem.hud == null)
						continue;
					int iLen = oItem.hud.Length;
					AreaRecord oArea = new AreaRecord(iStart, iLen, oContext, true);
					oArea.amke = m_fPercent;
					FormatRecord2 oItemStyle = oItem.huc;
					if (oItemStyle != null)
						oItem.huc.CopyFrom(pendingStyle, 1d);
					else
						oItemStyle = pendingStyle;
					// Each run gets fresh info, seeded from the element's sheet before the run
					// style is written over it.
					CellInfo3 oInfo = new CellInfo3(oContext, null, true);
					TextElement2.adwm(oElement.rjl(), oInfo, bScaled);
					if (oItemStyle != null)
					{
						ResolveText(oItemStyle, oContext);
						oItemStyle.WriteTo(oInfo);
					}
					oArea.amkh(oInfo);
					iStart += iLen;
					sb.Append(oItem.hud);
					oElement.adwq().Add(oArea);
				}
				oElement.adwu(sb.ToString());
			}
		}

		if (m_strName != null)
			oElement.adwk(m_strName);
		oElement.adwm(m_eBorder);
	}

	/// <summary>
	/// Always builds and resolves a pending style before writing, unlike the overload above, which
	/// can adopt a caller's style unresolved.
	/// </summary>
	internal void ApplyTo(TextElement2 oElement, SheetContext3 oContext, bool bScaled)
	{
		if (pendingStyle == null)
			pendingStyle = new FormatRecord2();

		InheritStyle(oElement.rjl(), bScaled);
		ResolveText(pendingStyle, oContext);

		// Defaults that apply only when the tracker does not report the property as changed: angle
		// 360 for scaled output (flag 2048), and strikeout on (flag 2).
		if (bScaled && !pendingStyle.Tracker.yqn((ChangeFlag)2048))
			pendingStyle.RawAngle = 360;
		if (!pendingStyle.Tracker.yqn((ChangeFlag)2))
			pendingStyle.IsStrikeout = true;

		// The style goes into the element's info when rjs() returns something; otherwise it goes
		// in as the string ValueFormatter.anfl produces.
		if (oElement.rjs() != null)
			pendingStyle.WriteTo(oElement.__n2c624232cdd221771294dfbb());
		else
			oElement.rju(ValueFormatter.anfl(pendingStyle, oContext));

		if (m_iIndex != -1)
			oElement.adwo(m_iIndex);
		if (!m_bIsDefaultBackground)
			oElement.adwm(Background);
		if (!showLabel)
			oElement.adwk(Foreground);

		if (m_arrItems != null && m_arrItems.Count > 0)
		{
			if (m_arrItems.Count == 1)
			{
				// Here the run's own style is written without first copying the pending style into
				// it.
				TextItem oItem = (TextItem)m_arrItems[0];
				FormatRecord2 oItemStyle = oItem.huc;
				if (oItemStyle == null)
					oItemStyle = pendingStyle;
				if (oItemStyle != null)
				{
					ResolveText(oItemStyle, oContext);
					oItemStyle.WriteTo(oElement.__n2c624232cdd221771294dfbb());
				}
				oElement.adwu(oItem.hud);
			}
			else
			{
				oElement.adwm(new ArrayList());
				StringBuilder sb = new StringBuilder();
				int iStart = 0;
				for (int i = 0; i < m_arrItems.Count; i++)
				{
					TextItem oItem = (TextItem)m_arrItems[i];
					if (oItem.hud == null)
						continue;
					int iLen = oItem.hud.Length;
					AreaRecord oArea = new AreaRecord(iStart, iLen, oContext, true);
					if (oItem.huc != null)
					{
						oItem.huc.CopyFrom(pendingStyle, 1d);
						CellInfo3 oInfo = new CellInfo3(oContext, null, true);
						ResolveText(oItem.huc, oContext);
						oItem.huc.WriteTo(oInfo);
						oArea.amkh(oInfo);
					}
					else
					{
						// Runs without their own style are given the pending style directly on the
						// area's info.
						pendingStyle.WriteTo(oArea.amkj());
					}
					iStart += iLen;
					sb.Append(oItem.hud);
					oElement.adwq().Add(oArea);
				}
				oElement.adwu(sb.ToString());
			}
		}

		if (m_strName != null)
			oElement.adwk(m_strName);
		oElement.adwm(m_eBorder);
	}

	/// <summary>
	/// Fills oStyle.Text from the workbook's bblq lookup. The lookup is keyed by Tag and Label when
	/// zqw() is 0, and by the zqw() value otherwise. A null lookup result leaves Text unchanged.
	/// </summary>
	internal void ResolveText(FormatRecord2 oStyle, SheetContext3 oContext)
	{
		Workbook3 oBook = oContext.tby();
		string strText;

		if (string.IsNullOrEmpty(oStyle.Text))
		{
			// Empty text with any of Caption, Note or Hint present: look up and stop, even if the
			// lookup gives null.
			if (!string.IsNullOrEmpty(oStyle.Caption) || !string.IsNullOrEmpty(oStyle.Note) || !string.IsNullOrEmpty(oStyle.Hint))
			{
				if (oBook.afmz().zqw() == 0)
					strText = oBook.afmo.bblq.bblm(oStyle.Tag, oStyle.Label, oStyle);
				else
					strText = oBook.afmo.bblq.bblm(oBook.afmz().zqw(), oStyle);
				if (strText != null)
					oStyle.Text = strText;
				return;
			}
		}
		else if (oStyle.Text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
			&& (oStyle.Text.Equals(oStyle.Caption) || oStyle.Text.Equals(oStyle.Note) || oStyle.Text.Equals(oStyle.Hint)))
		{
			if (oBook.afmz().zqw() == 0 && oStyle.Tag != null)
				strText = oBook.afmo.bblq.bblm(oStyle.Tag, oStyle.Label, oStyle);
			else
				strText = oBook.afmo.bblq.bblm(oBook.afmz().zqw(), oStyle);
			if (strText != null)
				oStyle.Text = strText;
			return;
		}

		// The Title-based lookup runs only for null Text, so an empty Text with no Caption, Note
		// or Hint stays empty.
		if (oStyle.Text != null || oStyle.Title == null)
			return;

		bool bFlag = oStyle.Title.ToLower() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
		if (oBook.afmz().zqw() == 0)
			strText = oBook.afmo.bblq.bblm(oStyle.Tag, oStyle.Label, bFlag);
		else
			strText = oBook.afmo.bblq.bblm(oBook.afmz().zqw(), bFlag);
		if (strText != null)
			oStyle.Text = strText;
	}

	/// <summary>
	/// The name is set first, and an existing aeak() value then makes it call adzx(false).
	/// </summary>
	internal void ApplyTo(CellHyperlinkSet oCells, SheetContext3 oContext)
	{
		if (m_strName != null && m_strName != "")
		{
			oCells.aeab(m_strName);
			if (oCells.aeak() != null)
				oCells.adzx(false);
		}

		// With no pending style and a Cell3 target, the runs are written plainly with no
		// inheritance, index, colours or border. Any other target gets a new pending style and
		// takes the full path below.
		if (pendingStyle == null)
		{
			if (oCells.aebq() is Cell3)
			{
				if (m_arrItems == null)
					return;

				// A single run with null text ends the call without writing anything more.
				if (m_arrItems.Count == 1)
				{
					TextItem oFirst = (TextItem)m_arrItems[0];
					if (oFirst.hud == null)
						return;
					oCells.aeae(oFirst.hud);
					oCells.adzx(false);
					FormatRecord2 oFirstStyle = oFirst.huc;
					if (oFirstStyle == null)
						return;
					if (oCells.rjs() != null)
					{
						oFirstStyle.WriteTo(oCells.__n2c624232cdd221771294dfbb());
					}
					else
					{
						ResolveText(oFirstStyle, oContext);
						oCells.rju(ValueFormatter.anfl(oFirstStyle, oContext));
					}
					return;
				}

				oCells.adzx(new ArrayList());
				StringBuilder sbCell = new StringBuilder();
				int iCellStart = 0;
				for (int i = 0; i < m_arrItems.Count; i++)
				{
					TextItem oItem = (TextItem)m_arrItems[i];
					if (oItem.hud == null)
						continue;
					int iLen = oItem.hud.Length;
					AreaRecord oArea = new AreaRecord(iCellStart, iLen, oContext, true);
					// Only runs with their own style get area info on this path; the others carry
					// just their span.
					if (oItem.huc != null)
					{
						CellInfo3 oInfo = new CellInfo3(oContext, null, true);
						ResolveText(oItem.huc, oContext);
						oItem.huc.WriteTo(oInfo);
						oArea.amkh(oInfo);
					}
					iCellStart += iLen;
					sbCell.Append(oItem.hud);
					oCells.aeai().Add(oArea);
				}
				// adzx(false) is called only when some run text was written.
				if (sbCell.Length > 0)
					oCells.adzx(false);
				oCells.aeae(sbCell.ToString());
				return;
			}

			pendingStyle = new FormatRecord2();
		}

		InheritStyle(oCells.rjl(), false);
		if (pendingStyle != null)
			ResolveText(pendingStyle, oContext);

		if (m_iIndex != -1)
			oCells.aeah(m_iIndex);
		if (!m_bIsDefaultBackground)
			oCells.adzx(Background);
		if (!showLabel)
			oCells.aeab(Foreground);

		// With no runs only the style is written; with several, the whole-cell style is written
		// before the per-run areas.
		if (m_arrItems == null)
		{
			if (oCells.rjs() != null)
				pendingStyle.WriteTo(oCells.__n2c624232cdd221771294dfbb());
			else
				oCells.rju(ValueFormatter.anfl(pendingStyle, oContext));
		}
		else if (m_arrItems.Count == 1)
		{
			TextItem oItem = (TextItem)m_arrItems[0];
			if (oItem.hud != null)
			{
				oCells.aeae(oItem.hud);
				FormatRecord2 oItemStyle = oItem.huc;
				if (oItemStyle == null)
					oItemStyle = pendingStyle;
				if (oItemStyle != null)
				{
					ResolveText(oItemStyle, oContext);
					if (oCells.rjs() != null)
						oItemStyle.WriteTo(oCells.__n2c624232cdd221771294dfbb());
					else
						oCells.rju(ValueFormatter.anfl(oItemStyle, oContext));
				}
			}
		}
		else
		{
			if (oCells.rjs() != null)
				pendingStyle.WriteTo(oCells.__n2c624232cdd221771294dfbb());
			else
				oCells.rju(ValueFormatter.anfl(pendingStyle, oContext));

			oCells.adzx(new ArrayList());
			StringBuilder sb = new StringBuilder();
			int iStart = 0;
			for (int i = 0; i < m_arrItems.Count; i++)
			{
				TextItem oItem = (TextItem)m_arrItems[i];
				if (oItem.hud == null)
					continue;
				int iLen = oItem.hud.Length;
				AreaRecord oArea = new AreaRecord(iStart, iLen, oContext, true);
				// Here text is resolved before the pending style is copied in, which is the
				// reverse of the TextElement2 overload.
				if (oItem.huc != null)
				{
					ResolveText(oItem.huc, oContext);
					oItem.huc.CopyFrom(pendingStyle, 1d);
					CellInfo3 oInfo = new CellInfo3(oContext, null, true);
					oItem.huc.WriteTo(oInfo);
					oArea.amkh(oInfo);
				}
				else
				{
					pendingStyle.WriteTo(oArea.amkj());
				}
				iStart += iLen;
				sb.Append(oItem.hud);
				oCells.aeai().Add(oArea);
			}
			oCells.aeae(sb.ToString());
		}

		oCells.aeac(m_eBorder);
	}

	/// <summary>
	/// Writes the index, the formatted pending style (after inheriting the sheet's parent style)
	/// when one exists, and the border. Runs, colours and name are not written.
	/// </summary>
	internal void ApplyTo(ArchiveWriter2 oWriter, SheetContext2 oSheet, SheetContext3 oContext)
	{
		if (m_iIndex != -1)
			oWriter.akqy(m_iIndex);
		if (pendingStyle != null)
		{
			InheritStyle(oSheet, false);
			oWriter.akqu(ValueFormatter.anfl(pendingStyle, oContext));
		}
		oWriter.akra(m_eBorder);
	}

	/// <summary>
	/// The foreground is written as horizontal alignment whether or not it was set.
	/// </summary>
	internal void ApplyTo(SheetSection oSection, SheetContext3 oContext)
	{
		oSection.HorizontalAlignment = Foreground;
		if (pendingStyle != null)
			oSection.Style = ValueFormatter.anfl(pendingStyle, oContext);

		if (m_arrItems != null)
		{
			if (oSection.Entries == null)
				oSection.Entries = new ArrayList();

			StringBuilder sb = new StringBuilder();
			// Runs are appended after the section's existing name: with Name "Q1 " and runs "ab"
			// and "c", the areas are (3,2) and (5,1) and the sheet is renamed "Q1 abc".
			int iStart = 0;
			if (oSection.Name != null)
				iStart = oSection.Name.Length;

			for (int i = 0; i < m_arrItems.Count; i++)
			{
				TextItem oItem = (TextItem)m_arrItems[i];
				if (oItem.hud == null)
					continue;
				int iLen = oItem.hud.Length;
				AreaRecord oArea = new AreaRecord(iStart, iLen, oContext, true);
				oArea.amke = m_fPercent;
				CellInfo3 oInfo = null;
				FormatRecord2 oItemStyle = oItem.huc;
				if (oItem.huc != null)
				{
					Workbook3 oBook = oContext.tby();
					// Inline text resolution follows ResolveText's first case, but its fallback
					// keys on the section table's xoz() rather than the style's Title, and
					// compares it with another fixed string.
					if (string.IsNullOrEmpty(oItemStyle.Text)
						&& (!string.IsNullOrEmpty(oItemStyle.Caption) || !string.IsNullOrEmpty(oItemStyle.Note) || !string.IsNullOrEmpty(oItemStyle.Hint)))
					{
						string strText;
						if (oBook.afmz().zqw() == 0)
							strText = oBook.afmo.bblq.bblm(oItem.huc.Tag, oItem.huc.Label, oItemStyle);
						else
							strText = oBook.afmo.bblq.bblm(oBook.afmz().zqw(), oItemStyle);
						if (strText != null)
							oItem.huc.Text = strText;
					}
					else if (oItem.huc.Text == null && oSection.PrepareTable().xoz() != null)
					{
						bool bFlag = oSection.PrepareTable().xoz().ToLower() != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
						string strText;
						if (oBook.afmz().zqw() == 0)
							strText = oBook.afmo.bblq.bblm(oItem.huc.Tag, oItem.huc.Label, bFlag);
						else
							strText = oBook.afmo.bblq.bblm(oBook.afmz().zqw(), bFlag);
						if (strText != null)
							oItem.huc.Text = strText;
					}

					// A run pattern for which gyy() is true is replaced by the section table's xon
					// pattern.
					if (oItem.huc.Pattern != null && oItem.huc.Pattern.gyy())
						oItem.huc.Pattern = oSection.PrepareTable().xon;

					oItem.huc.CopyFrom(pendingStyle, 1d);
					oInfo = new CellInfo3(oContext, null, true);
					oItem.huc.WriteTo(oInfo);
					oArea.amkh(oInfo);
				}
				else if (pendingStyle != null)
				{
					pendingStyle.WriteTo(oArea.amkj());
				}

				iStart += iLen;
				sb.Append(oItem.hud);
				oSection.Entries.Add(oArea);

				// With no pending style, the section style comes from the first run's info, and
				// only when run 0 has text and its own style.
				if (pendingStyle == null && i == 0 && oInfo != null)
					oSection.Style = ValueFormatter.anfl(oInfo, oContext);
			}

			if (oSection.Name != null)
				oSection.RenameSheet(oSection.Name + sb.ToString());
			else
				oSection.RenameSheet(sb.ToString());
		}

		// A key, when present, is stored in the section cache under CellKey 1.
		if (m_strKey != null)
			oSection.GetCache().ayop((CellKey)1, m_strKey);
	}

	/// <summary>
	/// Writes the name first and inherits the parent style, but never calls ResolveText. Of the
	/// runs, only the first is used, so a non-null list must hold at least one item.
	/// </summary>
	internal void ApplyTo(ElementWriter oWriter, SheetContext3 oContext)
	{
		if (m_strName != null)
			oWriter.aphv(m_strName);
		if (pendingStyle == null)
			pendingStyle = new FormatRecord2();

		InheritStyle(oWriter.rjl(), false);

		if (m_iIndex != -1)
			oWriter.aphv(m_iIndex);
		if (!m_bIsDefaultBackground)
			oWriter.aphu(Background);
		if (!showLabel)
			oWriter.aphv(Foreground);

		if (m_arrItems != null)
		{
			TextItem oItem = (TextItem)m_arrItems[0];
			if (oItem.hud != null)
			{
				oWriter.aphw(oItem.hud);
				FormatRecord2 oItemStyle = oItem.huc;
				if (oItemStyle == null)
					oItemStyle = pendingStyle;
				if (oItemStyle != null)
				{
					if (oWriter.rjs() != null)
						oItemStyle.WriteTo(oWriter.__n2c624232cdd221771294dfbb());
					else
						oWriter.rju(ValueFormatter.anfl(oItemStyle, oContext));
				}
			}
		}
		else if (oWriter.rjs() != null)
		{
			pendingStyle.WriteTo(oWriter.__n2c624232cdd221771294dfbb());
		}
		else
		{
			oWriter.rju(ValueFormatter.anfl(pendingStyle, oContext));
		}

		oWriter.aphu(m_eBorder);
	}
}
