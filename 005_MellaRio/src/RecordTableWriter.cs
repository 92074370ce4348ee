/*
 * Builds lists of record entries and writes each list as its own XML document, with a Records root
 * in the SpreadsheetML main namespace. SaveRecordTable assembles three fixed numbered entries, an
 * optional entry when style records exist, one entry per cached file and a final entry when
 * external data is present. WriteRecordEntries assembles a short fixed list instead. Both pass
 * their list to WriteRecordList, which opens the document and calls WriteRecord once per entry in
 * list order.
 */
using System.Collections;
using System.Xml;

internal partial class RecordTableWriter
{
	internal static void SaveRecordTable( SpreadsheetPackageWriter packageWriter, XmlTextWriter writer )
	{
		int i = 1;
		ArrayList list;
		CacheFileInfo record;

		list = new ArrayList();

		// The post-increment numbers the fixed entries x1, x2 and x3. With style records the next
		// entry gets x4, and two cached files would then get x5 and x6.
		list.Add( new CacheFileInfo( "x" + (i++).ToString(), "-", "-", null ) );

		list.Add( new CacheFileInfo( "x" + (i++).ToString(), "-", "-", null ) );

		list.Add( new CacheFileInfo( "x" + (i++).ToString(), "-", "-", null ) );

		if( packageWriter.HasStyleRecords() )
		{
			list.Add( new CacheFileInfo( "x" + (i++).ToString(), "-", "-", null ) );
		}

		// The null test runs first, so a model without a cache collection skips the loop without
		// reading Entries.
		if( packageWriter.WorkbookModel.CacheFiles != null && packageWriter.WorkbookModel.CacheFiles.Entries.Count > 0 )
		{
			for( int j = 0; j < packageWriter.WorkbookModel.CacheFiles.Entries.Count; j++ )
			{
				record = (CacheFileInfo)packageWriter.WorkbookModel.CacheFiles.Entries[j];

				// Each cached entry is rebuilt as a new entry with the next sequential id, keeping
				// its name, color and formula.
				list.Add( new CacheFileInfo( "x" + (i++).ToString(), record.Name, record.Color, record.Formula ) );
			}
		}

		if( packageWriter.WorkbookModel.GetExternalData() != null && packageWriter.WorkbookModel.GetExternalData().Length > 0 )
		{
			list.Add( new CacheFileInfo( "x", "-", "-", null ) );
		}

		WriteRecordList( writer, list );
	}

	internal static void WriteRecordEntries( SpreadsheetPackageWriter packageWriter, XmlTextWriter writer )
	{
		ArrayList list;

		list = new ArrayList();

		list.Add( new CacheFileInfo( "x", "-", "-", null ) );

		if( packageWriter.HasStyleRecords() )
		{
			list.Add( new CacheFileInfo( "x", "-", "-", null ) );
		}

		list.Add( new CacheFileInfo( "x", "-", "-", null ) );

		list.Add( new CacheFileInfo( "x", "-", "-", null ) );

		WriteRecordList( writer, list );
	}

	internal static void WriteRecordList( XmlTextWriter writer, ArrayList list )
	{
		writer.WriteStartDocument(true);

		writer.WriteStartElement("Records");
		writer.WriteAttributeString(null, "xmlns", null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");

		foreach(CacheFileInfo node in list)
		{
			WriteRecord( writer, node );
		}

		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	internal static void WriteRecord( XmlTextWriter writer, CacheFileInfo node )
	{
		writer.WriteStartElement("record");

		writer.WriteAttributeString("id", node.Id );
		writer.WriteAttributeString("name", node.Name );

		// The color always passes through NormalizeColor. The formula attribute is written only
		// when the formula is neither null nor empty.
		writer.WriteAttributeString( "color", CodeMapper.NormalizeColor( node.Color ) );
		if( node.Formula != null && node.Formula.Length != 0 )
		{
			writer.WriteAttributeString( "formula", node.Formula );
		}

		writer.WriteEndElement();
	}
}
