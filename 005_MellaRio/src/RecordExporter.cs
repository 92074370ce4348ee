/*
 * Builds lists of CellInfo3 records and writes each list as one standalone XML document: a root
 * element with one attribute, then one child element per record. ExportRecords adds three fixed
 * records, one more when context.abve() is true, a copy of each entry in context.absw.afna.hve,
 * and a last one when afpa() returns a non-empty array. CollectRecords adds three or four fixed
 * records. Both pass their list to WriteRecordList.
 */
using System;
using System.Xml;
using System.Collections;
internal class RecordExporter
{
	internal static void ExportRecords(ExportContext2 context, XmlTextWriter writer)
	{
		ArrayList records = new ArrayList();
		// Post-increment numbers the ids in order: the first three get 1, 2 and 3, the optional
		// record gets 4, and copied entries continue from there.
		int number = 1;
		CellInfo3 info = null;
		info = new CellInfo3("A" + number++, "A", "A", null);
		records.Add(info);
		info = new CellInfo3("B" + number++, "A", "A", null);
		records.Add(info);
		info = new CellInfo3("C" + number++, "A", "A", null);
		records.Add(info);
		if (context.abve())
		{
			info = new CellInfo3("A" + number++, "A", "A", null);
			records.Add(info);
		}
		if (context.absw.afna != null && context.absw.afna.hve.Count > 0)
		{
			int index = 0;
			while (index < context.absw.afna.hve.Count)
			{
				// Throws InvalidCastException if an entry is not a CellInfo3.
				CellInfo3 source = (CellInfo3)context.absw.afna.hve[index];
				info = new CellInfo3("A" + number++, source.abrz, source.absa, source.absb);
				records.Add(info);
				index++;
			}
		}
		if (context.absw.afpa() != null && context.absw.afpa().Length > 0)
		{
			info = new CellInfo3("A", "A", "A", null);
			records.Add(info);
		}
		WriteRecordList(writer, records);
	}
	internal static void CollectRecords(ExportContext2 context, XmlTextWriter writer)
	{
		ArrayList records = new ArrayList();
		CellInfo3 info = new CellInfo3("A", "A", "A", null);
		records.Add(info);
		if (context.abve())
		{
			info = new CellInfo3("A", "A", "A", null);
			records.Add(info);
		}
		info = new CellInfo3("A", "A", "A", null);
		records.Add(info);
		info = new CellInfo3("A", "A", "A", null);
		records.Add(info);
		WriteRecordList(writer, records);
	}
	internal static void WriteRecordList(XmlTextWriter writer, ArrayList records)
	{
		// Writes a standalone="yes" declaration, so each writer can take only one list.
		writer.WriteStartDocument(true);
		writer.WriteStartElement("A");
		writer.WriteAttributeString(null, "A", null, "A");
		for (int m0 = 0; m0 < records.Count; m0++)
		{
			CellInfo3 info = (CellInfo3)records[m0];
			WriteRecord(writer, info);
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}
	internal static void WriteRecord(XmlTextWriter writer, CellInfo3 record)
	{
		writer.WriteStartElement("A");
		writer.WriteAttributeString("A", record.abry);
		writer.WriteAttributeString("A", record.abrz);
		writer.WriteAttributeString("A", ValueFormatter.angd(record.absa));
		// The attribute is left out for null or empty values, as in every record built with null
		// here.
		if (record.absb != null && record.absb.Length != 0)
		{
			writer.WriteAttributeString("A", record.absb);
		}
		writer.WriteEndElement();
	}
}
