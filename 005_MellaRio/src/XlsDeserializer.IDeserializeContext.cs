/*
 * Parses a worksheet from an XML spreadsheet stream into the shared WorkbookContext4.
 * ReadSheetName and ReadSheetElement walk the children of the current element with an
 * XmlTextReader, compare local names with RecordTableEnumerator.Decode results and skip any child
 * that matches none. Matched children set sheet settings, options, visibility, the title or the
 * style index on the context. After the child loop of a non-empty sheet element, ApplyCellStyles
 * copies format indexes onto cells and renumbers the style entries.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads a worksheet from the XML spreadsheet format.
/// </summary>
internal partial class WorksheetReader
{
	private NameEntry m_nameEntry;
	private LinkedSheet m_linkedSheet;
	private WorkbookContext2 styleTable;
	private WorkbookContext4 context;
	private Hashtable m_sheetNames;
	private string attributeKey;
	private string attributeValue;
	private bool hasPendingValue;
	private Hashtable attributeMap = new Hashtable();
	private ArrayList DefinedNames = new ArrayList();
	/// <summary>
	/// Indexed by a cell's style id in ApplyCellStyles, so it must hold at least as many items as
	/// the context's style records.
	/// </summary>
	private ArrayList m_rowInfos = new ArrayList();

	/// <summary>
	/// The style table comes from the linked sheet's workbook, so linkedSheet and its Workbook must
	/// be non-null.
	/// </summary>
	internal WorksheetReader( LinkedSheet linkedSheet, NameEntry nameEntry, WorkbookContext4 workbookContext, Hashtable sheetNames )
	{
		m_linkedSheet = linkedSheet;
		m_nameEntry = nameEntry;
		context = workbookContext;
		styleTable = m_linkedSheet.Workbook.GetStyleTable();
		m_sheetNames = sheetNames;
	}

	/// <summary>
	/// Runs in two passes. First, each cell whose style id is in range takes the format index of
	/// the RowInfo at that id. Second, entries of style records that have a parent are numbered
	/// consecutively. For example, parented records with 3 and 2 entries get indexes 0 to 4, and
	/// EntryCount becomes 5.
	/// </summary>
	private void ApplyCellStyles()
	{
		int nextIndex = 0;
		int count = context.GetStyleRecords().Count;
		CellCollection cells = context.GetSheet().GetCells();

		if ( cells != null )
		{
			foreach ( FieldRecord record in cells )
			{
				// A cell with a style id such as -1, or one equal to count, keeps its current
				// format index.
				if ( record.GetStyleId() < 0 || record.GetStyleId() >= count )
					continue;

				RowInfo info = (RowInfo)m_rowInfos[record.GetStyleId()];
				record.SetFormatIndex( info.GetFormatIndex() );
			}
		}

		for ( int i = 0; i < count; i++ )
		{
			RowInfo info = context.GetStyleRecords().GetAt( i );
			// Records without a parent keep their entry indexes and add nothing to EntryCount.
			if ( info.GetParent() == null )
				continue;

			for ( int j = 0; j < info.GetEntries().Count; j++ )
				info.GetEntries().GetAt( j ).SetIndex( nextIndex++ );
		}

		context.EntryCount = nextIndex;
	}

	internal void ReadSheetName( XmlTextReader reader )
	{
		ReadRootAttributes( reader );
		if ( reader.IsEmptyElement )
			return;

		reader.Read();
		// The loop stops at the first EndElement at this level, so every branch must move the
		// reader past its child.
		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.MoveToContent();
			if ( reader.LocalName == RecordTableEnumerator.Decode( "", 2 ) )
			{
				CellData data = ReadDefaultFormat( reader );
				if ( data.FormatName != null )
				{
					// The format name is converted through the workbook style table and also
					// stored as text in Options.
					context.GetSheetSettings().SetDefaultFormat( ValueConverter.ToStyle( data.FormatName, styleTable ) );
					context.Options.DefaultFormatName = data.FormatName;
				}
			}
			else
				reader.Skip();
		}
	}

	internal void ReadSheetElement( XmlTextReader reader )
	{
		// The page kind is set before the empty-element check, so even an empty element marks the
		// page as a worksheet.
		context.SetPageKind( PageKind.Worksheet );
		ReadRootAttributes( reader );
		if ( reader.IsEmptyElement )
			return;

		reader.Read();
		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.MoveToContent();
			if ( reader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
			{
				// An empty element here is rejected with an exception that carries the element
				// name.
				if ( reader.IsEmptyElement )
					throw new FormulaParseException( ErrorCode.InvalidFormat, RecordTableEnumerator.Decode( "", 10 ) );

				ReadWorksheetElement( reader );
			}
			else if ( reader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
			{
				string visibility = ReadAttributeText( reader );
				// Visibility changes only on an exact match. A missing attribute leaves the
				// current visibility unchanged.
				if ( visibility != null && visibility == RecordTableEnumerator.Decode( "", 10 ) )
					context.SetVisible( false );
			}
			else if ( reader.LocalName == RecordTableEnumerator.Decode( "", 10 ) && !reader.IsEmptyElement )
			{
				ReadSheetData( reader, context.GetSheetSettings().GetPrintSettings() );
			}
			else if ( reader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
			{
				context.Options.AttributeValue = reader.GetAttribute( RecordTableEnumerator.Decode( "", 10 ), RecordTableEnumerator.Decode( "", 10 ) );
				reader.Skip();
			}
			else if ( reader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
			{
				string indexText = ReadAttributeText( reader );
				if ( indexText != null )
				{
					int index = ValueConverter.ParseInteger( indexText );
					// Values outside 1 to 48, such as 0 or 49, are ignored without error.
					if ( index >= 1 && index <= 48 )
						ApplyStyleIndex( index );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.Decode( "", 10 ) && !reader.IsEmptyElement )
			{
				ReadStringValue( reader );
			}
			else if ( reader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
			{
				// ReadOuterXml keeps the raw XML and moves the main reader past the element. A
				// second reader then checks a fixed nested path in that copy.
				context.Options.OptionsXml = reader.ReadOuterXml();
				XmlTextReader optionsReader = XmlReaderFactory.Create( new StringReader( context.Options.OptionsXml ) );
				optionsReader.Read();
				optionsReader.MoveToContent();

				if ( optionsReader.NodeType == XmlNodeType.Element && optionsReader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
				{
					optionsReader.Read();
					optionsReader.MoveToContent();
					if ( optionsReader.NodeType == XmlNodeType.Element && optionsReader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
					{
						optionsReader.Read();
						optionsReader.MoveToContent();
						if ( optionsReader.NodeType == XmlNodeType.Element && optionsReader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
						{
							// The element at this level is skipped whole rather than entered
							// before the reader moves on.
							optionsReader.Skip();
							optionsReader.Read();
							optionsReader.MoveToContent();
							if ( optionsReader.NodeType == XmlNodeType.Element && optionsReader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
							{
								optionsReader.Read();
								optionsReader.MoveToContent();
								if ( optionsReader.NodeType == XmlNodeType.Element && optionsReader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
								{
									string indexText = ReadAttributeText( optionsReader );
									if ( indexText != null )
									{
										int index = ValueConverter.ParseInteger( indexText );
										if ( index >= 1 && index <= 48 )
										{
											ApplyStyleIndex( index );
											// The raw XML is dropped only when an in-range style
											// index was applied. Otherwise it stays in Options.
											context.Options.OptionsXml = null;
										}
									}
								}
							}
						}
					}
				}

				optionsReader.Close();
			}
			else if ( reader.LocalName == RecordTableEnumerator.Decode( "", 10 ) )
			{
				context.Options.ExtraXml = reader.ReadOuterXml();
			}
			else
				reader.Skip();
		}

		// Runs after every child has been read, so all style records from this element are
		// included.
		ApplyCellStyles();
	}

	private void ApplyStyleIndex( int index )
	{
		context.SetStyleIndex( index );

		// Indexes 41 to 48 also force a white default fill, thin borders and black border color.
		// Indexes 1 to 40 only record the index.
		switch ( index )
		{
			case 41:
			case 42:
			case 43:
			case 44:
			case 45:
			case 46:
			case 47:
			case 48:
				context.GetSheetSettings().GetDefaultFormat().SetFillColor( Color.White );
				context.GetSheetSettings().GetBorders().SetLineStyle( BorderStyle3.Thin );
				context.GetSheetSettings().GetBorders().SetColor( Color.Black );
				break;
		}
	}

	private void ReadStringValue( XmlTextReader reader )
	{
		reader.Read();
		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.MoveToContent();
			if ( reader.NodeType != XmlNodeType.Element )
			{
				reader.Skip();
				continue;
			}

			if ( reader.LocalName == RecordTableEnumerator.Decode( "", 0 ) )
			{
				string value = reader.ReadElementString();
				// The value is trimmed, and a leading bracketed prefix is removed: "[x]Name"
				// becomes "Name", "[x]" yields no title, and "[x" with no closing bracket stays
				// unchanged.
				if ( value != null && value.Length > 0 )
				{
					value = value.Trim();
					if ( value.Length > 0 && value[0] == '[' )
					{
						int closing = value.IndexOf( ']' );
						if ( closing != -1 )
						{
							if ( value.Length > closing + 1 )
								value = value.Substring( closing + 1 );
							else
								value = null;
						}
					}

					// If several matching children appear, SetTitle is called once for each
					// non-empty value, in document order.
					if ( value != null && value.Length > 0 )
						context.SetTitle( value );
				}
			}
			else
				reader.Skip();
		}

		// Consumes the closing tag of the parent element, which the loop stopped on.
		reader.ReadEndElement();
	}
}
