/*
 * Reads three kinds of record elements from worksheet XML (entry, nested and cell) into
 * NamedStyleItem objects, plus two helpers for their nested child blocks. Each record method
 * creates an item from workbook.rhe(), registers it with mdz and gives it a provisional kind
 * through ajtc. It then walks the child elements, sends style blocks to workbook.rhf().ajrb as
 * CellStyle2 objects and joins text children in a StringBuilder. After the end tag it sets the
 * final kind, stores the joined text in entryTexts keyed by the item and passes context.ajtb() to
 * workbook.rgx. Each method starts on an element's start tag and leaves the reader past its end
 * tag.
 */
using System;
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Expects a start tag with content, since reader.Read() runs without an IsEmptyElement check;
	/// isPrimary and the custom flag together pick one of four final kinds.
	/// </summary>
	private void ReadWorksheetEntry( XmlTextReader reader, bool isPrimary )
	{
		// The item is registered before its children are read, so it carries RecordKind2.Entry
		// until the final kind replaces it after the loop.
		NamedStyleItem context = new NamedStyleItem( workbook.rhe() );
		workbook.rhe().mdz( context );
		context.ajtc( RecordKind2.Entry );

		// Stays false when the flag element is absent or ReadStringValue returns null for it.
		bool isCustom = false;
		StringBuilder stringBuilder = new StringBuilder( 20 );
		reader.Read();

		// MoveToContent steps over whitespace and comments, any remaining non-element node is
		// skipped, and the loop ends on this element's own end tag.
		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.MoveToContent();
			if ( reader.NodeType != XmlNodeType.Element )
			{
				reader.Skip();
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 11 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					isCustom = value != RecordTableEnumerator.b( "", 11 );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 11 ) )
			{
				ReadWorksheet( reader, context );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 11 ) )
			{
				String text = ReadStringValue( reader );
				if ( text != null )
				{
					// The separator goes only between pieces, so texts "a" and "b" give "a",
					// separator, "b", and no text children give an empty string.
					if ( stringBuilder.Length > 0 )
					{
						stringBuilder.Append( RecordTableEnumerator.b( "", 11 ) );
					}
					stringBuilder.Append( text );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 11 ) && !reader.IsEmptyElement )
			{
				// Empty style elements fail the IsEmptyElement test, fall to the final Skip and
				// add no CellStyle2.
				CellStyle2 style = new CellStyle2( workbook, workbook );
				ReadNodesWithOptions( reader, style, null );
				workbook.rhf().ajrb( context, style );
			}
			else
			{
				// Skip consumes the whole subtree of an unrecognised element, so its descendants
				// are never matched.
				reader.Skip();
			}
		}
		// Consumes the closing tag, leaving the reader on the next sibling for the caller.
		reader.ReadEndElement();

		// For example, isPrimary true with isCustom true gives EntryCustom, while false and false
		// give LocalEntry.
		if ( isCustom )
		{
			context.ajtc( isPrimary ? RecordKind2.EntryCustom : RecordKind2.LocalEntryCustom );
		}
		else
		{
			context.ajtc( isPrimary ? RecordKind2.Entry : RecordKind2.LocalEntry );
		}

		entryTexts.Add( context, stringBuilder.ToString() );
		// Runs last, after the final kind is set on the item.
		workbook.rgx( context.ajtb() );
	}

	/// <summary>
	/// Reads a nested record in the same loop pattern; unless isShared is set, the final kind comes
	/// from ValueFormatter.amep using the kind text and whether a reference entry points at this
	/// item.
	/// </summary>
	private void ReadNestedFlags( XmlTextReader reader, bool isShared )
	{
		NamedStyleItem context = new NamedStyleItem( workbook.rhe() );
		workbook.rhe().mdz( context );
		context.ajtc( RecordKind2.Nested );
		if ( isShared )
		{
			context.ajtc( RecordKind2.NestedShared );
		}

		// Keeps this default when no kind element appears; unlike the other branches, the kind
		// branch assigns ReadStringValue's result directly, so kindText can become null.
		String kindText = RecordTableEnumerator.b( "", 8 );
		StringBuilder stringBuilder = new StringBuilder( 20 );
		reader.Read();

		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.MoveToContent();
			if ( reader.NodeType != XmlNodeType.Element )
			{
				reader.Skip();
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) )
			{
				kindText = ReadStringValue( reader );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					context.ajtm( value != RecordTableEnumerator.b( "", 8 ) );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) )
			{
				ReadWorksheet( reader, context );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) )
			{
				// The flag is set before the child is read, so an empty child still sets it.
				context.ajtj( true );
				ReadOptionalChild( reader, context.ajum() );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) )
			{
				context.ajti( true );
				ReadOptionalChild( reader, context.ajun() );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) )
			{
				context.ajtq( true );
				ReadNodeChildren( reader, context );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) )
			{
				String text = ReadStringValue( reader );
				if ( text != null )
				{
					if ( stringBuilder.Length > 0 )
					{
						stringBuilder.Append( RecordTableEnumerator.b( "", 8 ) );
					}
					stringBuilder.Append( text );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) && !reader.IsEmptyElement )
			{
				CellStyle2 style = new CellStyle2( workbook, workbook );
				ReadNodesWithOptions( reader, style, null );
				workbook.rhf().ajrb( context, style );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 8 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					workbook.ric( ValueFormatter.amgg( value ) );
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();

		// Scans every entry in workbook.rhf(), including those from earlier records; the reference
		// comparison limits matches to this item, and the first match ends the scan.
		bool isDefault = true;
		EntryList entries = workbook.rhf();
		for ( int index = 0; index < entries.Count; index++ )
		{
			CellEntry entry = entries.ajrb( index );
			if ( Object.ReferenceEquals( entry.ateo(), context ) && entry.atet() != null && entry.ateu() == ValueKind.Reference )
			{
				isDefault = false;
				break;
			}
		}

		// A shared record ignores isDefault and kindText and keeps NestedShared.
		if ( isShared )
		{
			context.ajtc( RecordKind2.NestedShared );
		}
		else
		{
			context.ajtc( ValueFormatter.amep( isDefault, kindText ) );
		}

		entryTexts.Add( context, stringBuilder.ToString() );
		workbook.rgx( context.ajtb() );
	}

	/// <summary>
	/// An empty element is skipped and leaves context unchanged; otherwise each known child updates
	/// context or one of its sub-containers.
	/// </summary>
	private void ReadNodeChildren( XmlTextReader reader, NamedStyleItem context )
	{
		if ( reader.IsEmptyElement )
		{
			reader.Skip();
			return;
		}

		reader.Read();
		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.MoveToContent();
			if ( reader.NodeType != XmlNodeType.Element )
			{
				reader.Skip();
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 9 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					context.ajtx( ValueFormatter.amgg( value ) );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 9 ) )
			{
				ReadOptionalChild( reader, context.ajtq().aaip() );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 9 ) )
			{
				ReadOptionalChild( reader, context.ajts().aaip() );
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Returns true when at least one matching child with content was read through
	/// ReadShapeContent; an empty element or only empty or unmatched children give false.
	/// </summary>
	private bool ReadOptionalChild( XmlTextReader reader, ChildContainer container )
	{
		if ( reader.IsEmptyElement )
		{
			reader.Skip();
			return false;
		}

		bool result = false;
		reader.Read();
		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.MoveToContent();
			if ( reader.NodeType == XmlNodeType.Element
				&& reader.LocalName == RecordTableEnumerator.b( "", 9 )
				&& !reader.IsEmptyElement )
			{
				ReadShapeContent( reader, container );
				result = true;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return result;
	}

	/// <summary>
	/// Reads a cell record; hasFormula and the formula text decide whether a formula is attached to
	/// the item after the loop.
	/// </summary>
	private void ReadCellContent( XmlTextReader reader, bool hasFormula )
	{
		NamedStyleItem context = new NamedStyleItem( workbook.rhe() );
		workbook.rhe().mdz( context );
		context.ajtc( RecordKind2.Cell );

		// These defaults hold unless matching children appear; firstText and secondText take
		// ReadStringValue's result directly, so either can become null.
		String firstText = RecordTableEnumerator.b( "", 15 );
		String secondText = RecordTableEnumerator.b( "", 15 );
		String formulaText = RecordTableEnumerator.b( "", 15 );
		StringBuilder stringBuilder = new StringBuilder( 20 );
		reader.Read();

		while ( reader.NodeType != XmlNodeType.EndElement )
		{
			reader.MoveToContent();
			if ( reader.NodeType != XmlNodeType.Element )
			{
				reader.Skip();
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				firstText = ReadStringValue( reader );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				secondText = ReadStringValue( reader );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					context.ajtm( value != RecordTableEnumerator.b( "", 15 ) );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				ReadWorksheet( reader, context );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					context.ajua( ValueFormatter.amgg( value ) );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					context.ajtx( ValueFormatter.amgg( value ) );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					workbook.ric( ValueFormatter.amgg( value ) );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				String text = ReadStringValue( reader );
				if ( text != null )
				{
					if ( stringBuilder.Length > 0 )
					{
						stringBuilder.Append( RecordTableEnumerator.b( "", 15 ) );
					}
					stringBuilder.Append( text );
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				String value = ReadStringValue( reader );
				if ( value != null )
				{
					// Only a non-null value replaces the default formula text.
					formulaText = value;
				}
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) && !reader.IsEmptyElement )
			{
				CellStyle2 style = new CellStyle2( workbook, workbook );
				ReadNodesWithOptions( reader, style, null );
				workbook.rhf().ajrb( context, style );
			}
			else if ( reader.LocalName == RecordTableEnumerator.b( "", 15 ) )
			{
				ReadOptionalChild( reader, context.ajul() );
				// Set after the child is read, whatever ReadOptionalChild returns.
				context.ajtf( true );
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();

		// All four inputs go to ValueFormatter.amep, and its result goes to ajsv whether or not a
		// formula follows.
		context.ajsv( ValueFormatter.amep( firstText, secondText, hasFormula, formulaText ) );
		if ( hasFormula && formulaText != null )
		{
			// When the value from amep is null, a new FormulaWrapper for this item is created
			// first, so olp always has a target.
			if ( context.ajsu() == null )
			{
				context.ajsv( new FormulaWrapper( context ) );
			}
			context.ajsu().olp( ValueFormatter.amha( formulaText ) );
		}

		entryTexts.Add( context, stringBuilder.ToString() );
		workbook.rgx( context.ajtb() );
	}
}
