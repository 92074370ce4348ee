/*
 * Writes parts of a sheet to an XmlTextWriter as XML. WriteNode opens one element for a
 * CellRecord3 and tags it with the record's id and the caller's index. It then sorts the record's
 * kind into predicate groups, and those groups decide which values, styles, shape properties,
 * child runs, formats and range sub-elements follow before the element closes. WriteCellStyle,
 * WriteSheetItems and WriteItem emit optional sub-elements, and FormatReference rewrites a range's
 * text into the reference form used when writing ranges.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter2
{
	private void WriteNode(XmlTextWriter A_0, CellRecord3 A_1, int A_2)
	{
		// Each flag below is an OR of kind predicates. Later blocks combine them, so one kind can
		// turn on several sections at once.
		TokenKind5 kind = A_1.aujl().akux();
		bool flag = ShapeCollection2.IsFreeKind(kind) || ShapeCollection2.IsCommentKind(kind);
		bool flag2 = ShapeCollection2.IsLabelKind(kind) || ShapeCollection2.IsLockedKind(kind);
		bool flag3 = ShapeCollection2.IsGroupKind(kind) || ShapeCollection2.IsTitleKind(kind);
		bool flag4 = ShapeCollection2.IsBorderKind(kind);
		bool flag5 = ShapeCollection2.IsTableKind(kind);
		bool flag6 = CodeTranslator.IsSeparatorOperator(kind);
		bool flag7 = ShapeCollection2.IsHiddenKind(kind);
		bool flag8 = ShapeCollection2.IsAutoShapeKind(kind);
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), CodeTranslator.anil(A_1.aujh()));
		WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), CodeTranslator.anil(A_2));
		WriteCellValue(A_0, A_1);
		// For the two bubble kinds, fmv() runs on the secondary value before it is written, so the
		// output at the next step reflects that call.
		if (kind == TokenKind5.Bubble || kind == TokenKind5.Bubble3D)
		{
			A_1.aujk().fmv();
		}
		WriteCellValue(A_0, A_1.aujk());
		if (flag3)
		{
			WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), CodeTranslator.anil(A_1.aumh()));
		}
		if (flag || flag7)
		{
			if (A_1.auji().ort())
			{
				WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
			else
			{
				WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
			// WriteRaw emits kpv without escaping, so that string must already be well-formed XML.
			// It is written only in the same ort() case that chose the first attribute.
			if (A_1.auji().ort() && A_1.auii.kpv != null)
			{
				A_0.WriteRaw(A_1.auii.kpv);
			}
		}
		if (flag || flag4)
		{
			WriteCellStyle(A_0, A_1);
		}
		// Only aule() is tested for null, but aulc() and aukr() supply the properties.
		if ((flag2 || flag5 || flag6) && A_1.aule() != null)
		{
			WriteShapeProperties(A_0, A_1.aulc(), A_1.aukr(), A_1);
		}
		// Presence is tested on aujn(), while the items come from aujm().
		if (A_1.aujn() != null)
		{
			ItemList itemList = A_1.aujm();
			for (int i = 0; i < itemList.khh(); i++)
			{
				CellRecord7 record = itemList.khf(i);
				// Items for which abed() is true produce no element at all.
				if (record.abed())
				{
					continue;
				}
				A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
				WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), CodeTranslator.anil(record.abdn));
				// Group and title kinds repeat this attribute on a child only when its value
				// differs from the parent's aumh(), which was written above. A matching value is
				// left implicit.
				if (flag3 && record.abea() != A_1.aumh())
				{
					WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), CodeTranslator.anil(record.abea()));
				}
				if (flag)
				{
					if (record.abeg().ort())
					{
						WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
					}
					else
					{
						WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
					}
				}
				WriteRunProperties(A_0, record.abev());
				if ((flag2 || flag5 || flag6) && record.abej() != null)
				{
					WriteShapeProperties(A_0, record.abei(), record.abec(), record);
				}
				A_0.WriteEndElement();
			}
		}
		WriteObjectTree(A_0, A_1);
		// Group, title and separator kinds never write this collection. An empty collection is
		// skipped as well, so no empty element appears.
		if (!flag3 && !flag6 && A_1.auko() != null && A_1.aukn().Count > 0)
		{
			WriteRecordCollection(A_0, A_1.aukn());
		}
		// A format whose level is ark2 is treated as absent and written nothing for.
		if (!flag3 && !flag6 && A_1.aulo() != null && A_1.auln().arhn() != LevelKind.ark2)
		{
			WriteConditionalFormat(A_0, A_1.auln());
		}
		// Table kinds may carry a second conditional format from aull(), which is checked the same
		// way.
		if (flag5 && A_1.aulm() != null && A_1.aull().arhn() != LevelKind.ark2)
		{
			WriteConditionalFormat(A_0, A_1.aull());
		}
		// Table and hidden kinds write their two ranges, each in its own wrapper, and the first
		// sets the pivot option flag. Every other kind goes through WriteItem and
		// WriteShapeElement instead.
		if (flag5 || flag7)
		{
			if (A_1.aukj() != null)
			{
				A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
				WriteNodeWithFlags(A_0, A_1.aukj(), true, false);
				A_0.WriteEndElement();
			}
			if (A_1.aukh() != null)
			{
				A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
				WriteNodeWithFlags(A_0, A_1.aukh(), false, false);
				A_0.WriteEndElement();
			}
		}
		else
		{
			WriteItem(A_0, A_1);
			WriteShapeElement(A_0, A_1);
		}
		if (flag7)
		{
			if (A_1.aukm() != null)
			{
				A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
				WriteNodeWithFlags(A_0, A_1.aukm(), false, false);
				A_0.WriteEndElement();
			}
			if (A_1.aukq())
			{
				WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
		}
		if (flag2 || flag5)
		{
			if (A_1.aukp())
			{
				WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
			else
			{
				WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
			}
		}
		if (flag && flag8)
		{
			// angw may return null, and in that case the attribute is omitted.
			string attVal = CodeTranslator.angw(A_1.aukt());
			if (attVal != null)
			{
				WriteNamedAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), attVal);
			}
		}
		A_0.WriteEndElement();
	}

	private void WriteCellStyle(XmlTextWriter A_0, CellRecord3 A_1)
	{
		// Writes nothing unless every check in the chain passes: a non-null aujp(), alignment
		// arlh, fill kind bbep, and a holder whose agii() is false. Each failed check returns
		// before any element is opened.
		if (A_1.aujp() == null)
		{
			return;
		}
		if (A_1.auji().ors() != CellAlignment2.arlh)
		{
			return;
		}
		if (A_1.auji().oru().bbfe() != FillKind.bbep)
		{
			return;
		}
		FormatHolder holder = A_1.auji().oru().bbfg();
		if (holder.agii())
		{
			return;
		}
		CellFormat9 format = holder.agij();
		A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		// The three coded elements are written only when their flag is false, so a true flag
		// leaves its default unwritten.
		if (!format.IsHidden())
		{
			WriteCodedElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		if (!format.IsLocked())
		{
			WriteCodedElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		if (!format.IsWrapped())
		{
			WriteCodedElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		string text = CodeTranslator.ToText(format.Font());
		WriteCodedElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), text);
		// The scale element is added only when the font value is arqj. Other values write the font
		// text alone.
		if (format.Font() == ColorKind2.arqj)
		{
			WriteCodedElement(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), CodeTranslator.angw(format.Scale()));
		}
		A_0.WriteEndElement();
	}

	private void WriteSheetItems(XmlTextWriter A_0)
	{
		// Only the first item whose aulk() is false is used, even if its range is null. Later
		// items are never examined, so a null range here means no element is written.
		CellRange6 range = null;
		foreach (CellRecord3 item in workbookContext.rpz())
		{
			if (!item.aulk())
			{
				range = item.aukj();
				break;
			}
		}
		if (range != null)
		{
			A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			WriteNodeWithFlags(A_0, range, isUpatePivotOption: true, showFormula: false);
			A_0.WriteEndElement();
		}
	}

	private void WriteItem(XmlTextWriter A_0, CellRecord3 A_1)
	{
		CellRange6 range = A_1.aukj();
		if (range != null)
		{
			A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
			// showFormula is true when the helper finds any of the workbook's rpr() values in this
			// range.
			bool showFormula = TextParsingHelper.ContainsAnyValue(range, workbookContext.rpr());
			WriteNodeWithFlags(A_0, range, isUpatePivotOption: true, showFormula);
			A_0.WriteEndElement();
		}
	}

	private string FormatReference(CellRange6 A_0)
	{
		string text = A_0.__ne7f6c011776e8db7cd330b54();
		if (text == null)
		{
			// A range without text yields null, and callers must handle that.
			return null;
		}
		// A text without '!' in orientation arue gets a prefix, and a leading '=' is dropped
		// first. For example, "=A1" and "A1" both become the prefix followed by "A1".
		if (A_0.__ne629fa6598d732768f7c726b() == PrintOrientation.arue && text.IndexOf('!') == -1)
		{
			if (text[0] == '=')
			{
				text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + text.Substring(1);
			}
			else
			{
				text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + text;
			}
		}
		text = CodeTranslator.StripFormulaPrefix(text);
		// For arth or Union, a comma-separated text that does not start with '(' or '{' is wrapped
		// between two copies of the same string used as the prefix above. For example, "A1,B2"
		// gets that string on both sides.
		if ((A_0.__ne629fa6598d732768f7c726b() == PrintOrientation.arth || A_0.__ne629fa6598d732768f7c726b() == PrintOrientation.Union) && text[0] != '(' && text.IndexOf(',') != -1 && text[0] != '{')
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + text + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
		}
		return text;
	}
}
