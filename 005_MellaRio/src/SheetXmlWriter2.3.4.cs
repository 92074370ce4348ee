/*
 * Each method writes one BiffRecord as a single XML element through the caller's XmlTextWriter. It
 * picks the element name from the record's token kind, then writes fixed child elements through
 * WriteSimpleElement. It then scans the workbook's cell collection and passes every cell whose
 * auhz() returns this same record object to WriteNode, along with the cell's index. Optional
 * children follow, chosen by record values. Each method closes every element it opens, so it can
 * be called inside an element the caller has left open.
 */
using System.Xml;

internal partial class SheetXmlWriter2
{
	private void WriteItemList(System.Xml.XmlTextWriter writer, BiffRecord record)
	{
		writer.WriteStartElement("dataField");
		string name;
		if(record.akug())
			name = "";
		else
			name = "";
		WriteSimpleElement(writer, "name", name);
		CellCollection cells = workbook.roo();
		// The comparison is by reference, so only cells pointing at this exact record instance are
		// written, in collection order, each with its position i. A record that no cell points to
		// gets no nodes.
		for(int i = 0; i < cells.Count; i++)
		{
			WorksheetCell cell = cells.akrk(i);
			if(ReferenceEquals(cell.auhz(), record))
			{
				this.WriteNode(writer, cell, i);
			}
		}
		// Zero counts as absent: an akui of 0 writes no baseField, while 3 writes one formatted by
		// anha.
		if(record.akui() != 0)
			WriteSimpleElement(writer, "baseField", ValueFormatter.anha(record.akui()));
		WriteSimpleElement(writer, "fld", ValueFormatter.anha(record.aktw()));
		writer.WriteEndElement();
	}

	private void WriteValueRecord(System.Xml.XmlTextWriter writer, BiffRecord record)
	{
		string a;
		writer.WriteStartElement("");
		// Only TokenKind2.Number gives "n"; every other kind, Missing included, gives "s".
		if(record.aktm() == TokenKind2.Number)
			a = "n";
		else
			a = "s";
		WriteSimpleElement(writer, "", a);
		if(record.akug())
			a = "";
		else
			a = "";
		WriteSimpleElement(writer, "", a);
		CellCollection cells = workbook.roo();
		for(int i = 0; i < cells.Count; i++)
		{
			WorksheetCell cell = cells.akrk(i);
			if(ReferenceEquals(cell.auhz(), record))
			{
				this.WriteNode(writer, cell, i);
			}
		}
		// Here and in the other methods 150 is skipped, so any other aktz value is written as a v
		// element.
		if(record.aktz() != 150)
			WriteSimpleElement(writer, "v", ValueFormatter.anha(record.aktz()));
		// The r and e elements are written together or not at all.
		if(!record.akun())
		{
			a = ValueFormatter.anfl(record.akul());
			WriteSimpleElement(writer, "r", a);
			WriteSimpleElement(writer, "e", ValueFormatter.anfl(record.akum()));
		}
		WriteSimpleElement(writer, "a", ValueFormatter.anha(record.akuk()));
		ItemBase item = record.aktn();
		// A non-null item only gates the x element; its text comes from akuw.
		if (item != null)
		{
			writer.WriteStartElement("x");
			this.WriteTextElement(writer, record.akuw());
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	private void WriteNumberRecord(System.Xml.XmlTextWriter writer, BiffRecord record)
	{
		string a;
		// String and Boolean kinds open an s element, and every other kind opens n.
		if(record.aktm() == TokenKind2.String || record.aktm() == TokenKind2.Boolean)
			writer.WriteStartElement("s");
		else
			writer.WriteStartElement("n");
		if(record.akug())
			a = "";
		else
			a = "";
		WriteSimpleElement(writer, "", a);
		CellCollection cells = workbook.roo();
		for(int i = 0; i < cells.Count; i++)
		{
			WorksheetCell cell = cells.akrk(i);
			if(ReferenceEquals(cell.auhz(), record))
			{
				this.WriteNode(writer, cell, i);
			}
		}
		if(record.akui() != 0)
			WriteSimpleElement(writer, "i", ValueFormatter.anha(record.akui()));
		writer.WriteEndElement();
	}

	private void WriteRangeRecord(System.Xml.XmlTextWriter writer, BiffRecord record)
	{
		string a;
		string b;
		RecordPart part = null;
		// The Missing kind also triggers the workbook-level rpk value written near the end.
		if(record.aktm() != TokenKind2.Missing)
			writer.WriteStartElement("");
		else
			writer.WriteStartElement("m");
		a = ValueFormatter.anha(record.aktm());
		WriteSimpleElement(writer, "", a);
		if(record.akug())
			b = "";
		else
			b = "";
		WriteSimpleElement(writer, "", b);
		CellCollection cells = workbook.roo();
		for(int i = 0; i < cells.Count; i++)
		{
			WorksheetCell cell = cells.akrk(i);
			if(ReferenceEquals(cell.auhz(), record))
			{
				this.WriteNode(writer, cell, i);
			}
		}
		if(record.akty() == true)
		{
			writer.WriteStartElement("u");
			this.WriteTextElement(writer, record.akux());
			writer.WriteEndElement();
		}
		if(record.akts() == true)
		{
			writer.WriteStartElement("f");
			this.WriteTextElement(writer, record.akuy());
			writer.WriteEndElement();
		}
		// The wrapper opened here holds an optional v, then the abbw text of aktx and of akud,
		// each in its own element. It is closed last so nesting stays balanced.
		if(record.akuc() == true)
		{
			writer.WriteStartElement("");
			if(record.aktz() != 150)
				WriteSimpleElement(writer, "v", ValueFormatter.anha(record.aktz()));
			writer.WriteStartElement("");
			part = record.aktx();
			this.WriteTextElement(writer, part.abbw());
			writer.WriteEndElement();
			writer.WriteStartElement("");
			part = record.akud();
			this.WriteTextElement(writer, part.abbw());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		WriteSimpleElement(writer, "", "");
		if(record.aktm() == TokenKind2.Missing)
		{
			if(workbook.rpk() != 150)
				WriteSimpleElement(writer, "v", ValueFormatter.anha(workbook.rpk()));
		}

		// Flags are written after all other children, so they end up as the last child of the
		// record element.
		this.WriteFlagsElement(writer, record);
		writer.WriteEndElement();
	}

	private void WriteTextRecord(System.Xml.XmlTextWriter writer, BiffRecord record)
	{
		ItemBase item = null;
		// This flag picks the element name and later also gates the rpk value and the t element.
		bool flag = CellFilter.ammp(record.aktm());
		if(!flag)
			writer.WriteStartElement("tpls");
		else
			writer.WriteStartElement("");
		string a;
		string b;
		// The out overload of anfl splits the token kind into the two strings written as c and d.
		ValueFormatter.anfl(record.aktm(), out a, out b);
		WriteSimpleElement(writer, "c", a);
		WriteSimpleElement(writer, "d", b);
		string name;
		if(record.akug())
			name = "";
		else
			name = "";
		WriteSimpleElement(writer, "", name);
		CellCollection cells = workbook.roo();
		for(int i = 0; i < cells.Count; i++)
		{
			WorksheetCell cell = cells.akrk(i);
			if(ReferenceEquals(cell.auhz(), record))
			{
				this.WriteNode(writer, cell, i);
			}
		}
		// Up to three v elements can follow each other: akuj when nonzero, aktz unless 150, and
		// rpk unless 150 when the flag is set.
		if(record.akuj() != 0)
			WriteSimpleElement(writer, "v", ValueFormatter.anha(record.akuj()));
		if(record.aktz() != 150)
			WriteSimpleElement(writer, "v", ValueFormatter.anha(record.aktz()));
		if(flag == true)
		{
			if(workbook.rpk() != 150)
				WriteSimpleElement(writer, "v", ValueFormatter.anha(workbook.rpk()));
		}
		if(flag == true)
		{
			string c = ValueFormatter.anfl(record.aktm());
			if(c != null)
				WriteSimpleElement(writer, "t", c);
		}
		item = record.aktn();
		// The x element needs aktv to be true and aktn to return non-null.
		if(record.aktv() && item != null)
		{
			writer.WriteStartElement("x");
			this.WriteTextElement(writer, record.akuw());
			writer.WriteEndElement();
		}

		this.WriteFlagsElement(writer, record);
		writer.WriteEndElement();
	}
}
