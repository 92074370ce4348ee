/*
 * Holds one cell's formatting state (link, fill colour, alignment, text, indent, border and flag
 * bits) and copies it onto several kinds of target objects. WriteCellTo is the shared core, and
 * most writers call it first and then add their own fields. WriteAllCells sets the lazily created
 * Border's gtg and gth for each container before calling WriteValueTo, so the Border acts as state
 * shared between calls. WriteFormulaTo and WriteValueTo end in WriteStyleRuns when given an index,
 * which pushes the result into each run through CopyStateTo.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class CellStyleWriter : CellContent {

	#region "declarations"
	private Hyperlink link;
	private Alignment2 alignment;
	private string textValue;
	private int indentLevel;
	private Border border;
	private System.Drawing.Color fillColor;
	private WorkbookContext workbook;

	/// <summary>
	/// Starts true and is cleared only by SetCellAlignment; while true, WriteFormulaTo and
	/// WriteValueTo keep the acio() alignment instead of the stored one.
	/// </summary>
	internal bool autoFit = true;
	internal bool wrapText;
	/// <summary>
	/// While true, the writers skip textValue and indentLevel; when false, a non-empty textValue is
	/// used instead of indentLevel.
	/// </summary>
	internal bool shrinkToFit = true;
	/// <summary>
	/// When true, the acis() value is not written by the value writers.
	/// </summary>
	internal bool isMerged;
	/// <summary>
	/// The writers test bits 0x10, 0x40, 0x0004, 0x1000, 0x2000 and 0x4000 of this value.
	/// </summary>
	internal ushort styleFlags;
	internal CellComment commentData;
	internal bool isLocked;
	/// <summary>
	/// When false, WriteCellValuesTo finishes by clearing apjp and setting the fill to None.
	/// </summary>
	internal bool isSpanned;
	internal byte[] richTextBytes;
	internal byte[] richTextRuns;
	private bool dirty;

	#endregion

	#region "constructor"
	internal CellStyleWriter(WorkbookContext workbook, SheetContext sheet) : base(sheet) {
		this.workbook = workbook;
	}

	#endregion

	#region "properties"
	internal bool GetDirty() {
		return dirty;
	}

	internal void SetDirty(bool value) {
		dirty = value;
	}

	/// <summary>
	/// Creates the link on first call and returns that same instance afterwards; the link field
	/// stays null until then.
	/// </summary>
	internal Hyperlink GetOrCreateLink() {
		link = link ?? new Hyperlink(); return link;
	}

	internal System.Drawing.Color GetFillColor() {
		return fillColor;
	}

	internal void SetFillColor(System.Drawing.Color value) {
		fillColor = value;
	}

	/// <summary>
	/// Lazily creates the Border so that the gtg, gth and gti values set by one method are read by
	/// the next; GetBorder below never creates one and can return null.
	/// </summary>
	internal Border GetOrCreateBorder() {
		border = border ?? new Border(); return border;
	}

	internal Border GetBorder() {
		return border;
	}

	internal int GetIndentLevel() {
		return indentLevel;
	}

	internal void SetIndentLevel(int value) {
		indentLevel = value;
	}

	internal string GetTextValue() {
		return textValue;
	}

	internal void SetTextValue(string value) {
		textValue = value;
	}

	internal Alignment2 GetCellAlignment() {
		return alignment;
	}

	/// <summary>
	/// Turns autoFit off, and nothing in this class turns it back on.
	/// </summary>
	internal void SetCellAlignment(Alignment2 value) {
		autoFit = false;
		alignment = value;
	}

    #endregion

    #region "methods"

    /// <summary>
    /// The format index drops by one above 4: qop() 4 reads entry 4, while qop() 6 reads entry 5.
    /// All callers in this class check qop() != -1 first.
    /// </summary>
    internal bool MatchesFillColor() {
		return StyleComparer.aeyv(
			(CellFormat6) workbook.seh()[qop() <= 4 ? qop() : qop() - 1]
		,
			fillColor
		);
	}

	/// <summary>
	/// The fill colour is written only when it differs from the workbook format, and qnw() is
	/// written even when qop() is -1.
	/// </summary>
	internal void WriteFormatTo(CellEntry2 entry) {
		if (qop() != -1) {
			entry.swr(qop());
			entry.sws(commentData != null);
			if (!MatchesFillColor())
				entry.swo().who(fillColor);
		}
		entry.swr(qnw());
	}

	/// <summary>
	/// Copies the link, the format index, the comment and the layout values, then the fill and qok
	/// state. skipLayout bypasses the qpd/qpf block. For Line targets, layout is copied only when
	/// both values exceed -2000, so a qpd() of -2000 skips it.
	/// </summary>
	internal void WriteCellTo(CellTarget target, bool skipLayout, bool keepFlags) {
		target.qns(link);

		if (qop() != -1) {
			target.qoq(qop());
			target.qns(commentData != null, commentData);
			if (!MatchesFillColor())
				target.__n2c624232cdd221771294dfbb().who(fillColor);
		}

		if (!skipLayout && (target.qoi() != CellKind3.Line || (qpd() > -2000 && qpf() > -2000))) {
			target.qpc(qpd());
			target.qpe(qpf());
			target.qpi(qpj());
			target.qph(qpg());
			target.qov(qou());
			target.qox(qow());
			target.qoz(qoy());

			// Unless keepFlags is set, a locked cell or any nonzero qpd/qpf offset forces qov and
			// qox back to false after they were copied.
			if (!keepFlags && (isLocked || qpd() != 0 || qpf() != 0)) {
				target.qov(false);
				target.qox(false);
			}
		}

		target.qns(qnw());

		// Because of this return, qpn below only ever receives false.
		if (qpm())
			return;

		target.qom().nwb(qom());
		target.qok().apix(qok());
		target.qpl(qpk());
		target.qpn(qpm());
	}

	/// <summary>
	/// Runs WriteCellTo with keepFlags true, then replaces the canvas's rich text arrays only when
	/// this cell has them, so existing canvas values survive null fields.
	/// </summary>
	internal void WriteRichCellTo(Canvas canvas, bool skipLayout) {
		WriteCellTo(canvas, skipLayout, true);

		if (richTextRuns != null)
			canvas.zsp = richTextRuns;

		if (richTextBytes != null)
			canvas.zso = richTextBytes;
	}

	internal void WriteRowStyleTo(ChartAxis2 axis) {
		if (qop() != -1) {
			axis.woa(qop());
			axis.woa(commentData != null);
			if (!MatchesFillColor())
				axis.woa().who(fillColor);
		}

		if (!qpm()) {
			axis.woh().apix(qok());
			axis.woa(qnw());
		}
	}

	/// <summary>
	/// apjp, apkf and the Automatic fill are set before WriteCellTo, which can overwrite them. The
	/// isSpanned step at the end runs last, so its values win.
	/// </summary>
	internal void WriteCellValuesTo(CellContent content) {
		content.acik = acik;
		content.qok().apjp(true);
		content.qok().apkf(true);
		content.qom().nwb(FillType.Automatic);
		
		WriteCellTo(content, false, false);
		content.qns(link);
		content.qoz(true);

		// With bit 0x40 clear, acix() and bit 0x10 are written; with it set, aciz gets null.
		if ((styleFlags & 0x40) == 0) {
			content.aciz(acix());
			content.acjd(false);
			content.acip((styleFlags & 0x10) != 0);
		}
		else
			content.aciz((string) null);

		content.acir(acje());
		content.acip(acio());
		content.acir(aciq());

		if (!isMerged)
			content.acit(acis());

		if (aciv() != null)
			content.acir(aciv());

		if (!isSpanned) {
			content.qok().apjp(false);
			content.qom().nwb(FillType.None);
		}
	}

	internal void WriteFieldsTo(Cell cell, FieldEntry field, ArrayList borders) {
		WriteCellTo(field, false, false);
		field.annw(acix());

		// Bit 0x40 makes the owning cell's tao false.
		if ((styleFlags & 0x40) != 0)
			cell.tao(false);

		field.anns = acik;
		field.annu(acje());
		field.annv(acio());
		field.annu(aciq());

		if (!isMerged)
			field.annv(acis());
	}

	/// <summary>
	/// Chooses the target by the border's gtf. The secondary form handles 2 and 3, and the primary
	/// form handles 2, 3 and 7. Any other gtf writes nothing.
	/// </summary>
	internal void WriteEntryTo(SheetContext sheet, bool secondary) {
		if (secondary) {
			switch (GetOrCreateBorder().gtf) {
			case 2:
				WriteCellValuesTo(sheet.qtr().tbu());
				break;
			case 3:
				WriteCellValuesTo(sheet.qts().tbu());
				break;
			}
		}
		else {
			switch (GetOrCreateBorder().gtf) {
			case 2:
				WriteCellValuesTo(sheet.qtq().tbu());
				break;
			case 3:
				WriteCellValuesTo(sheet.qtp().tbu());
				break;
			case 7:
				WriteCellValuesTo(sheet.qtt().tbu());
				break;
			}
		}
	}

	/// <summary>
	/// Only containers whose asmw() is null are written, with gth 65535 and index -1, so
	/// WriteStyleRuns is not reached. The Border keeps the last i afterwards.
	/// </summary>
	internal void WriteAllCells(SheetContext sheet) {
		for (int i = 0; i < sheet.qtk().Count; i++) {
			CellContainer container = sheet.qtk().ajar(i);
			if (container.asmw() == null) {
				GetOrCreateBorder().gtg = (ushort) i;
				GetOrCreateBorder().gth = 65535;
				WriteValueTo(container.asmv(), -1, null);
			}
		}
	}

	/// <summary>
	/// gtg indexes items, gth a point entry in the container's list, 65535 meaning none. An
	/// out-of-range gtg returns early. An item with apij other than 0 or 1 returns, and so does a
	/// null item.
	/// </summary>
	internal void WriteFormulaTo(SheetContext sheet, ArrayList items, ArrayList borders) {
		// Starts from the sheet's kind and is replaced by the container's kind when the item is a
		// container.
		TokenKind2 kind = sheet.qti();
		bool fromContainer = false;
		AttributeSet attributes = null;
		int index = -1;

		if (GetOrCreateBorder().gtg >= items.Count)
			return;

		CellItem2 item = (CellItem2) items[GetOrCreateBorder().gtg];
		if (item == null)
			return;
		if (item != null) {
			if (item.apij == 0) {
				CellContainer container = (CellContainer) item.apii;
				kind = container.asmy();
				fromContainer = true;
				// A real gth targets one point's attributes and leaves index at -1, so no style
				// runs are written. With 65535, the container's own attributes are used, and index
				// lets WriteStyleRuns run at the end.
				if (GetOrCreateBorder().gth != 65535) {
					FormulaCell formulaCell = container.aslm().jnt(GetOrCreateBorder().gth);
					attributes = formulaCell.zuz();
				}
				else {
					index = GetOrCreateBorder().gtg;
					attributes = container.asmv();
				}
			}
			else if (item.apij == 1) {
				CellRecord record = (CellRecord) item.apii;
				attributes = record.asjk();
			}
			else
				return;
		}

		attributes.acle = richTextBytes;
		WriteCellTo(attributes, false, false);
		attributes.acmj(acig);
		attributes.aclm = acik;
		attributes.acmc((styleFlags & 0x10) != 0);
		attributes.acme((styleFlags & 0x40) != 0);
		attributes.acmc(aciv());
		attributes.acmh(acje());
		attributes.acmg(acio());
		attributes.acmc(aciq());

		if (!isMerged)
			attributes.acmm(acis());

		// For pie and doughnut kinds coming from a container, Right is written as General; for
		// example, Right on a Doughnut becomes General, while Right on any other kind stays Right.
		if (!autoFit) {
			if (fromContainer && alignment == Alignment2.Right
			&& (kind == TokenKind2.Pie || kind == TokenKind2.PieExploded
			|| kind == TokenKind2.Doughnut || kind == TokenKind2.DoughnutExploded))
				attributes.acmg(Alignment2.General);
			else
				attributes.acmg(alignment);
		}

		attributes.acnq(shrinkToFit);
		if (!shrinkToFit) {
			if (textValue == null || textValue == "")
				attributes.acna(indentLevel);
			else
				attributes.acmn(textValue);
		}
		attributes.acmf(wrapText);

		// A nonzero gtj maps bits 0x01 through 0x10 to Percentage, SeriesName, Value, Category and
		// LegendKey. A zero gtj falls back to styleFlags bits 0x0004, 0x1000, 0x2000 and 0x4000.
		if (GetOrCreateBorder().gti) {
			byte flags = GetOrCreateBorder().gtj;
			if (flags != 0) {
				attributes.acmc(ShapeLineRole.Percentage, (flags & 0x01) != 0);
				attributes.acmc(ShapeLineRole.SeriesName, (flags & 0x02) != 0);
				attributes.acmc(ShapeLineRole.Value, (flags & 0x04) != 0);
				attributes.acmc(ShapeLineRole.Category, (flags & 0x08) != 0);
				attributes.acmc(ShapeLineRole.LegendKey, (flags & 0x10) != 0);
			}
			else {
				attributes.acmc(ShapeLineRole.Value, (styleFlags & 0x0004) != 0);
				attributes.acmc(ShapeLineRole.Category, (styleFlags & 0x1000) != 0);
				attributes.acmc(ShapeLineRole.LegendKey, (styleFlags & 0x2000) != 0);
				attributes.acmc(ShapeLineRole.SeriesName, (styleFlags & 0x4000) != 0);
			}

			// Only the first character counts. Characters other than space, comma, period,
			// semicolon and newline leave the separator unchanged.
			if (GetOrCreateBorder().gtk != null) {
				char separator = GetOrCreateBorder().gtk[0];
				if (separator == ' ') {
					attributes.acmh(ElementKind.Space);
				} else if (separator == ',') {
					attributes.acmh(ElementKind.Comma);
				} else if (separator == '.') {
					attributes.acmh(ElementKind.Period);
				} else if (separator == ';') {
					attributes.acmh(ElementKind.Semicolon);
				} else if (separator == '\n') {
					attributes.acmh(ElementKind.NewLine);
				}
			}
		}
		else if (!attributes.acly) {
			attributes.acmc(ShapeLineRole.Value, (styleFlags & 0x0004) != 0);
			attributes.acmc(ShapeLineRole.Category, (styleFlags & 0x1000) != 0);
			attributes.acmc(ShapeLineRole.LegendKey, (styleFlags & 0x2000) != 0);
			attributes.acmc(ShapeLineRole.SeriesName, (styleFlags & 0x4000) != 0);
		}
		else {
			attributes.acmc(ShapeLineRole.Value, (styleFlags & 0x0004) != 0);
			attributes.acmc(ShapeLineRole.Category, (styleFlags & 0x1000) != 0);
			attributes.acmc(ShapeLineRole.LegendKey, (styleFlags & 0x2000) != 0);
			if (ChartTypeRules.akuu(kind)) {
				attributes.acmc(ShapeLineRole.Percentage, (styleFlags & 0x4000) != 0);
				attributes.acmc(ShapeLineRole.SeriesName, false);
			}
			else
				attributes.acmc(ShapeLineRole.SeriesName, (styleFlags & 0x4000) != 0);
		}

		if (index != -1)
			WriteStyleRuns(attributes, index, borders);
	}

	/// <summary>
	/// Follows WriteFormulaTo but writes the label flags through acmt, acmu, acna, acnc and acng,
	/// with no pie/doughnut alignment rule. When gti and acly are both false, it writes no label
	/// flags.
	/// </summary>
	internal void WriteValueTo(AttributeSet attributes, int index, ArrayList borders) {
		WriteCellTo(attributes, false, false);
		attributes.acmj(acix());
		attributes.acmc((styleFlags & 0x10) != 0);
		attributes.acmh(acje());
		attributes.acmg(acio());
		attributes.acmc(aciq());

		if (!isMerged)
			attributes.acmm(acis());

		if (!autoFit)
			attributes.acmg(alignment);

		attributes.acnq(shrinkToFit);
		if (!shrinkToFit) {
			if (textValue == null || textValue == "")
				attributes.acna(indentLevel);
			else
				attributes.acmh(textValue);
		}
		attributes.acmn(wrapText);

		if (GetOrCreateBorder().gti) {
			byte flags = GetOrCreateBorder().gtj;
			attributes.acmt((flags & 0x01) != 0);
			attributes.acmu((flags & 0x02) != 0);
			attributes.acna((flags & 0x04) != 0);
			attributes.acnc((flags & 0x08) != 0);
			attributes.acng((flags & 0x10) != 0);

			if (GetOrCreateBorder().gtk != null) {
				char separator = GetOrCreateBorder().gtk[0];
				if (separator == ' ') {
					attributes.acmh(ElementKind.Space);
				} else if (separator == ',') {
					attributes.acmh(ElementKind.Comma);
				} else if (separator == '.') {
					attributes.acmh(ElementKind.Period);
				} else if (separator == ';') {
					attributes.acmh(ElementKind.Semicolon);
				} else if (separator == '\n') {
					attributes.acmh(ElementKind.NewLine);
				}
			}
		}
		else if (attributes.acly) {
			attributes.acna((styleFlags & 0x0004) != 0);
			attributes.acnc((styleFlags & 0x1000) != 0);
			attributes.acng((styleFlags & 0x2000) != 0);
			attributes.acmu((styleFlags & 0x4000) != 0);
		}

		if (index != -1)
			WriteStyleRuns(attributes, index, borders);
	}

	/// <summary>
	/// Returns early when asln() is null. It collects the gth values of border entries whose gtg
	/// equals index, leaving out 65535.
	/// </summary>
	internal void WriteStyleRuns(AttributeSet attributes, int index, ArrayList borders) {
		CellContainer container = (CellContainer) attributes.acnv();
		if (container.asln() == null)
			return;

		ArrayList excluded = new ArrayList();
		Border entry = null;
		if (borders != null) {
			for (int j = borders.Count - 1; j >= 0; j--) {
				entry = (Border) borders[j];
				if (entry.gtg == index && entry.gth != 65535)
					excluded.Add(entry.gth);
			}
		}

		// With nothing excluded, every non-null run receives the state.
		if (excluded.Count == 0) {
			for (int i = 0; i < container.aslm().jnt(); i++) {
				AttributeSet run = container.aslm().jnr(i).zuu();
				if (run != null)
					CopyStateTo(attributes, run);
			}
			return;
		}

		// Skips runs whose ztu is excluded: with a border of gtg 2 and gth 5 and an index of 2,
		// the run with ztu 5 is skipped.
		for (int i = 0; i < container.aslm().jnt(); i++) {
			FormulaCell formulaCell = container.aslm().jnr(i);
			AttributeSet run = formulaCell.zuu();
			if (run == null)
				continue;
			bool include = true;
			foreach (ushort id in excluded) {
				if (id == formulaCell.ztu) {
					include = false;
					break;
				}
			}
			if (include)
				CopyStateTo(attributes, run);
		}
	}

	/// <summary>
	/// The comment is always passed as null. When acnr() is false, a non-empty acnn() is copied in
	/// place of acnp().
	/// </summary>
	internal void CopyStateTo(AttributeSet source, AttributeSet target) {
		target.qns(source.qny(), (CellComment) null);
		target.qos(source.acmx());
		target.qpn(source.qpm());
		target.qok().apix(source.qok());
		target.qom().nwb(source.qom());
		target.qoq(source.qop());

		if (source.acmu() != null)
			target.__n2c624232cdd221771294dfbb().whx(source.acmu());

		target.acnb(source.acnr());
		if (!source.acnr()) {
			if (source.acnn() != null && source.acnn() != "")
				target.acmn(source.acnn());
			else
				target.acna(source.acnp());
		}

		target.acmm(source.acml());
		target.acmg(source.acmf());
		target.acmc(source.acmi());
		target.acmh(source.acms());

		// These flags are only ever set to true, so flags already true on the target stay true.
		if (source.acly) {
			if (source.acmz())
				target.acna(true);

			if (source.acmj())
				target.acnc(true);

			if (source.acnh())
				target.acmu(true);
		}
	}

	#endregion

}
