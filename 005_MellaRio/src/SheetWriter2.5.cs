/*
 * These methods are parts of SheetWriter2 that emit XML through an XmlTextWriter. Their values are
 * read mainly from agso, with smaller reads from agsn, agsq and a passed Row2. Most attributes are
 * written only when a flag is set or a value differs from a fixed default, so output stays small
 * for typical sheets. Each method except WriteCellAttributes opens and closes its own elements;
 * WriteCellAttributes writes attributes only, so it needs an element whose start tag is still
 * open.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetWriter2
{
	private void WriteCellElement(XmlTextWriter writer)
	{
		string text;
		writer.WriteStartElement(RecordTableEnumerator.b("", 8));
		// The combined value is built only when both indices from afrl(0) and afqt(0) are
		// non-negative; otherwise a fixed attribute is written.
		if (agso.lhr().afrl(0) >= 0 && agso.lhr().afqt(0) >= 0)
		{
			// The pieces concatenate in order: converted afrd(), one-based afsc(), a separator,
			// converted afrl(0), and one-based afqt(0); with afsc() at 0 and afqt(0) at 4, the
			// numeric parts become 1 and 5.
			object[] obj = new object[5]
			{
				DateConverter.auac(agso.lhr().afrd()),
				agso.lhr().afsc() + 1,
				RecordTableEnumerator.b("", 8),
				DateConverter.auac(agso.lhr().afrl(0)),
				agso.lhr().afqt(0) + 1
			};
			text = string.Concat(obj);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), text);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		}
		writer.WriteEndElement();
	}

	private void WriteRowElement(XmlTextWriter writer)
	{
		// Two nested elements are opened here and both are closed at the end, after the optional
		// pane child and the entry children.
		writer.WriteStartElement(RecordTableEnumerator.b("", 3));
		writer.WriteStartElement(RecordTableEnumerator.b("", 3));
		// Every attribute of the inner element must be written before the first child start
		// element, because XmlTextWriter accepts attributes only while the start tag is still
		// open.
		if (agsn.aepe().swa())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		if (agso.lia())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		if (!agso.lid())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		if (!agso.lif())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		if (!agso.lii())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		if (agso.lij())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		if (agso.lil())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		if (!agso.lik())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		// Read once and checked twice; an index of 64 or more skips both related attributes.
		int gridColorIndex = agso.lkp();
		if (gridColorIndex < 64)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		string viewName = ValueFormatter.amep(agso.lkj());
		if (viewName != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), viewName);
		}
		// Written only when the mode is Manual and lkl() is false.
		if (agso.lkj() == CalcMode.Manual && !agso.lkl())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		}
		// The fixed values 100, 60 and 100 act as defaults, so an attribute is written only when a
		// value differs from them.
		if (agso.lki() != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueFormatter.amge(agso.lki()));
		}
		if (agso.lkh()[0] != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueFormatter.amge(agso.lkh()[0]));
		}
		if (agso.lkh()[1] != 60)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueFormatter.amge(agso.lkh()[1]));
		}
		if (agso.lkh()[2] != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueFormatter.amge(agso.lkh()[2]));
		}
		if (gridColorIndex < 64)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueFormatter.amge(gridColorIndex));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		// The column passes through DateConverter.auac and the zero-based row gets 1 added; a row
		// of 0 yields 1.
		string topLeftCell = DateConverter.auac(agso.lkg()) + ValueFormatter.amge(agso.lkf() + 1);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 3), topLeftCell);
		StyleBinding binding = StyleBinding.baex(agso);
		// A null baev means no pane child is written; zero doubles and null strings in it are left
		// out, while aaxs is always written.
		if (binding.baev != null)
		{
			CellRange3 pane = binding.baev;
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			if (pane.aaxt != 0.0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueFormatter.amep(pane.aaxt));
			}
			if (pane.aaxu != 0.0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueFormatter.amep(pane.aaxu));
			}
			if (pane.aaxv != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), pane.aaxv);
			}
			if (pane.aaxw != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), pane.aaxw);
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), pane.aaxs);
			writer.WriteEndElement();
		}
		ArrayList entries = binding.baew;
		for (int index = 0; index < entries.Count; index++)
		{
			// Each item must be a MergeEntry, or the cast throws InvalidCastException.
			MergeEntry entry = (MergeEntry)entries[index];
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			if (entry.rrr != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), entry.rrr);
			}
			if (entry.rrs != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), entry.rrs);
			}
			if (entry.rrt != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), ValueFormatter.amge(entry.rrt));
			}
			// Unlike rrr and rrs, rru is also skipped when it is empty.
			if (entry.rru != null && entry.rru.Length > 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 3), entry.rru);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteItemList(XmlTextWriter writer)
	{
		// An empty collection writes nothing at all; otherwise a count attribute comes first,
		// followed by one child per Bounds2 in index order.
		if (agso.lhr().afsa().Count != 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 15));
			ChangeNotifier items = agso.lhr().afsa();
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), ValueFormatter.amge(items.Count));
			for (int index = 0; index < items.Count; index++)
			{
				Bounds2 bounds = items.lqi(index);
				writer.WriteStartElement(RecordTableEnumerator.b("", 15));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 15), ValueFormatter.ameq(bounds));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	private void WriteCellAttributes(Row2 row, int styleIndex, int firstColumn, int lastColumn, XmlTextWriter writer)
	{
		// A span attribute is written only for more than one column; firstColumn 0 and lastColumn
		// 4 yield 1, a separator, and 5.
		if (lastColumn > firstColumn)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), string.Concat(firstColumn + 1, RecordTableEnumerator.b("", 6), lastColumn + 1));
		}
		// The style lookup needs a non-negative index that is present in agsq.xyn, and the stored
		// value is cast to string.
		if (styleIndex > -1 && agsq.xyn.Contains(styleIndex))
		{
			string text = (string)agsq.xyn[styleIndex];
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), text);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		// Height is always written, unlike the flag attributes that follow.
		double height = row.ajcc();
		writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.amep(height));
		if (!row.ajcg())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		if (row.ajbn())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		if (row.ajbq() != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.amep(row.ajbq()));
		}
		if (row.ajbo())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
	}
}
