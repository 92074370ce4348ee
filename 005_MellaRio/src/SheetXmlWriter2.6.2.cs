/*
 * Writes cell and sheet data to an XmlTextWriter for the partial class SheetXmlWriter2. WriteRoot
 * and WriteCellNode open an element and tag it with a GetHashCode value. Each then calls WriteNode
 * for a value child and WriteDetails for further content, and finishes with the number or kind of
 * a second CellData. WriteDetails ends by handing a CellData3 to WriteCell. Doubles go through
 * ValueFormatter.angb, and with the percent flag they are multiplied by 0.01 first.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Base;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.QuickSorting;
using MellaRio.Core.Spreadsheet;
internal partial class SheetXmlWriter2
{
	/// <summary>
	/// The fixed string in str is swapped for another when cell.tym() is true. The two optional
	/// values are written only when txu() or txm() returns false, and each goes through
	/// FormatValue, so percent scaling applies to both.
	/// </summary>
	private void WriteNode(System.Xml.XmlTextWriter writer, CellData cell, bool percent)
	{
		string str = RecordTableEnumerator.b("", 9);
		if (cell.tym())
			str = RecordTableEnumerator.b("", 9);
		writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
		if (cell.tyl())
			WriteAttribute(writer, RecordTableEnumerator.b("", 9), ValueFormatter.angb(cell.tyk()));
		WriteAttribute(writer, RecordTableEnumerator.b("", 9), str);
		if (!cell.txu())
		{
			string sfi = this.FormatValue(cell.txv(), percent);
			WriteAttribute(writer, RecordTableEnumerator.b("", 9), sfi);
		}
		if (!cell.txm())
		{
			string sfj = this.FormatValue(cell.txp(), percent);
			WriteAttribute(writer, RecordTableEnumerator.b("", 9), sfj);
		}
		writer.WriteEndElement();
	}
	/// <summary>
	/// With percent true a double is multiplied by 0.01, so 50 becomes 0.5 before angb. A DateTime
	/// becomes its OLE Automation day count, in which noon adds 0.5 to the day. Any other type
	/// falls to ToString, so an int is neither scaled nor formatted by angb.
	/// </summary>
	private string FormatValue(object value, bool percent)
	{
		string a;
		if (value is double)
		{
			double b = (double)value;
			if (percent)
				b *= 0.01;
			a = ValueFormatter.angb(b);
		}
		else if (value is System.DateTime)
		{
			System.DateTime dt = (System.DateTime)value;
			a = ValueFormatter.angb(dt.ToOADate());
		}
		else
		{
			a = value.ToString();
		}
		return a;
	}
	/// <summary>
	/// Writes the optional pieces of one cell in a fixed order and finishes by passing the
	/// CellData3 chosen from tyo() to WriteCell.
	/// </summary>
	private void WriteDetails(System.Xml.XmlTextWriter writer, CellData cell)
	{
		if (cell.tya() != null)
			this.WriteNode(writer, cell.tya(), false);
		// The first text block is written when tzc() is non-null and tzd().arfz() holds, or
		// whenever anha accepts sheetContext.rpc(), even if tzc() is null.
		if ((cell.tzc() != null && cell.tzd().arfz()) || ValueFormatter.anha(sheetContext.rpc()))
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
			this.WriteCellText(writer, cell.tzi());
			writer.WriteEndElement();
		}
		if (cell.txi() != null && cell.tze().arfz())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
			this.WriteCellText(writer, cell.tzj());
			writer.WriteEndElement();
		}
		// When tzb() holds, a fixed attribute goes out before a child element that carries the
		// FormatCondition string of tyo(). Otherwise only the fixed attribute in the else branch
		// is written.
		if (cell.tzb())
		{
			WriteAttribute(writer, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
			writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
			if (cell.tyo().akrx())
			{
				string condition = this.FormatCondition(cell.tyo());
				writer.WriteAttributeString(RecordTableEnumerator.b("", 19), condition);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
			}
			else
			{
				string condition = this.FormatCondition(cell.tyo());
				writer.WriteAttributeString(RecordTableEnumerator.b("", 19), condition);
				writer.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
			}
			writer.WriteEndElement();
		}
		else
		{
			WriteAttribute(writer, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
		}
		{
			string text = ValueFormatter.angb(cell.tyd());
			WriteAttribute(writer, RecordTableEnumerator.b("", 19), text);
		}
		{
			string text = ValueFormatter.angb(cell.tye());
			WriteAttribute(writer, RecordTableEnumerator.b("", 19), text);
		}
		string d = ValueFormatter.angb(cell.tyf());
		// The angb text of tyf() is replaced by a fixed string only when all four tests pass: anha
		// accepts rpc(), txh() casts to 0, rmn is non-empty and its first entry fails akvh(). The
		// Count check comes first so that mjv(0) is never reached on an empty rmn.
		if (ValueFormatter.anha(sheetContext.rpc()) && (int)cell.txh() == 0 && sheetContext.rmn.Count > 0 && !sheetContext.rmn.mjv(0).akvh())
			d = RecordTableEnumerator.b("", 19);
		WriteAttribute(writer, RecordTableEnumerator.b("", 19), d);
		this.WriteCellText(writer, cell.tzh());
		// Nothing more is written when rkh() already contains akrl() and akrt() is 0.
		if (ContainsValue(sheetContext.rpi().rkh(), cell.tyo().akrl()) && cell.tyo().akrt() == 0)
			return;
		// akrk() replaces a null akrl() only when akrt() is non-zero. With akrt() at 0 and akrl()
		// null, WriteCell receives null.
		CellData3 c0 = cell.tyo().akrl();
		if (c0 == null && cell.tyo().akrt() != 0)
			c0 = cell.tyo().akrk();
		this.WriteCell(writer, c0, cell.tyo().akru(), cell.tyo().akrt(), null);
	}
	/// <summary>
	/// The element for sheetContext.rpn() is followed by the number or kind of sheetContext.rpk().
	/// The two are linked through their GetHashCode values, and txo() and tys() of the first are
	/// written last.
	/// </summary>
	private void WriteRoot(System.Xml.XmlTextWriter writer)
	{
		CellData mrj = sheetContext.rpn();
		writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
		WriteAttribute(writer, RecordTableEnumerator.b("", 0), ValueFormatter.anhq(mrj.GetHashCode()));
		this.WriteNode(writer, mrj, false);
		string sg = RecordTableEnumerator.b("", 0);
		WriteAttribute(writer, RecordTableEnumerator.b("", 0), sg);
		this.WriteDetails(writer, mrj);
		CellData ss = sheetContext.rpk();
		WriteAttribute(writer, RecordTableEnumerator.b("", 0), ValueFormatter.anhq(ss.GetHashCode()));
		// A Number kind writes the double from tyg(); any other kind writes the ValueKind5 value
		// itself through angb.
		if (ss.tyi() == ValueKind5.Number)
		{
			double dbl = ss.tyg();
			WriteAttribute(writer, RecordTableEnumerator.b("", 0), ValueFormatter.angb(dbl));
		}
		else
		{
			string text = ValueFormatter.angb(ss.tyi());
			WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
		}
		{
			string text = ValueFormatter.anhq(mrj.txo());
			WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
		}
		{
			string text = ValueFormatter.anhq(mrj.tys());
			WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
		}
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes one cell element, then details of source, whose Number value is scaled by percent.
	/// Custom cells get a different set of attributes from all other DataType3 values.
	/// </summary>
	private void WriteCellNode(System.Xml.XmlTextWriter writer, CellData cell, CellData source, bool percent, bool useAlternate)
	{
		if (cell.tyr() != DataType3.Custom)
			writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
		else
			writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);
		{
			string text = ValueFormatter.anhq(cell.GetHashCode());
			WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
		}
		this.WriteNode(writer, cell, false);
		// The arguments go in as (cell, source), so inside ResolveCellValue the tym() test runs on
		// source.
		string sg1 = this.ResolveCellValue(cell, source, false, useAlternate);
		WriteAttribute(writer, RecordTableEnumerator.b("", 0), sg1);
		this.WriteDetails(writer, cell);
		{
			string text = ValueFormatter.anhq(source.GetHashCode());
			WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
		}
		if (source.tyi() == ValueKind5.Number)
		{
			double c = source.tyg();
			// With percent true, a tyg() of 25 is written as 0.25.
			if (percent)
				c *= 0.01;
			string text = ValueFormatter.angb(c);
			WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
		}
		else
		{
			string text = ValueFormatter.angb(source.tyi());
			WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
		}
		if (cell.twt)
		{
			if (cell.tyr() != DataType3.Default)
				WriteAttribute(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			else
				WriteAttribute(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		}
		// For non-Custom cells, txo() is written only when tyq() is false, and tys() is written
		// only when it differs from 1. A span of 1 therefore leaves no attribute.
		if (cell.tyr() != DataType3.Custom)
		{
			{
				string text = ValueFormatter.anhq(cell.tyo().akrv());
				WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
			}
			if (!cell.tyq())
			{
				string text = ValueFormatter.anhq(cell.txo());
				WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
			}
			if (cell.tys() != 1)
			{
				string text = ValueFormatter.anhq(cell.tys());
				WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
			}
		}
		else
		{
			// For Custom cells, each value or pair is written only when its flag (tyy(), txt(),
			// txr()) returns false.
			if (!cell.tyy())
			{
				string text = ValueFormatter.angb(cell.tyx());
				WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
			}
			if (!cell.txt())
			{
				{
					string text = ValueFormatter.angb(cell.txx());
					WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
				}
				{
					string text = ValueFormatter.angb(cell.tyz());
					WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
				}
			}
			if (!cell.txr())
			{
				{
					string text = ValueFormatter.angb(cell.txz());
					WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
				}
				{
					string text = ValueFormatter.angb(cell.tza());
					WriteAttribute(writer, RecordTableEnumerator.b("", 0), text);
				}
			}
		}
		string name = RecordTableEnumerator.b("", 0);
		string t;
		if (cell.tzg())
			t = RecordTableEnumerator.b("", 0);
		else
			t = RecordTableEnumerator.b("", 0);
		WriteAttribute(writer, name, t);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Picks one fixed string from isCondition, then txh() of source equal to 0 or useAlternate,
	/// then tym() of cell. Every path assigns a, so the initial null never reaches the return.
	/// </summary>
	private string ResolveCellValue(CellData source, CellData cell, bool isCondition, bool useAlternate)
	{
		string a = null;
		if (isCondition)
		{
			if ((int)source.txh() == 0)
			{
				if (cell.tym())
					a = RecordTableEnumerator.b("", 3);
				else
					a = RecordTableEnumerator.b("", 3);
			}
			else if (useAlternate)
			{
				if (cell.tym())
					a = RecordTableEnumerator.b("", 3);
				else
					a = RecordTableEnumerator.b("", 3);
			}
			else
			{
				if (cell.tym())
					a = RecordTableEnumerator.b("", 3);
				else
					a = RecordTableEnumerator.b("", 3);
			}
		}
		else if (useAlternate)
		{
			if (cell.tym())
				a = RecordTableEnumerator.b("", 3);
			else
				a = RecordTableEnumerator.b("", 3);
		}
		else
		{
			if (cell.tym())
				a = RecordTableEnumerator.b("", 3);
			else
				a = RecordTableEnumerator.b("", 3);
		}
		return a;
	}
}
