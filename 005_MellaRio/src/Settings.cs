/*
 * Writes an XML document that describes the reference in m_reference, with one of three layouts
 * chosen by its kind. The table layout writes the part names, then the child entries, then
 * per-part row and value data taken from caches looked up by part name. TextEscapeScanner sets a
 * field on its shared state object according to the first character of the text it is given. sprḫ
 * holds a first and last row and column and sorts by the first row, then by the first column.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Source of every kind check, part list, child list and cell cache that this writer reads; it
    /// is set once in the constructor.
    /// </summary>
    private sprᴛ m_reference;
    /// <summary>
    /// Used only to reach the workbook value that WriteChildren passes to each child.
    /// </summary>
    private sprᾙ m_owner;

    /// <summary>
    /// Both arguments are stored without checks, so a null reference fails only later, when
    /// WriteDocument reads it.
    /// </summary>
    internal SheetXmlWriter( sprᾙ owner, sprᴛ reference )
    {
        m_owner = owner;
        m_reference = reference;
    }

    /// <summary>
    /// Writes a standalone declaration and one outer element, then fills it by reference kind. Any
    /// kind other than the three handled throws FormulaException before the outer element is
    /// closed. Flush runs last so that buffered output reaches the underlying stream.
    /// </summary>
    internal void WriteDocument( XmlTextWriter writer )
    {
        writer.WriteStartDocument( true );
        writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.TABLE );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.TABLE, ValueConverter2.rza );
        if ( m_reference.Kind() == TokenKind2.ᜀ )
        {
            WriteTable( writer );
        }
        else if ( m_reference.Kind() == TokenKind2.ᜃ )
        {
            WriteDefinitionTable( writer );
        }
        else if ( m_reference.Kind() == TokenKind2.ᜄ )
        {
            WriteNamedTable( writer );
        }
        else
        {
            throw new FormulaException( ErrorCode2.ᜆ, MellaRio.Core.Native.ExcelTags.TABLE + m_reference.Kind() );
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// The children follow a fixed order: part list, then child entries, then cell data.
    /// </summary>
    private void WriteTable( XmlTextWriter writer )
    {
        writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.TABLE );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.TABLE, MellaRio.Core.Native.ExcelTags.TABLE, null, MellaRio.Core.Native.ExcelTags.TABLE );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.TABLE, MellaRio.Core.Native.ExcelTags.TABLE );
        WriteParts( writer );
        WriteChildren( writer );
        WriteCells( writer );
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns without output when there are no parts or no part has a cache, so no empty wrapper
    /// element is written.
    /// </summary>
    private void WriteCells( XmlTextWriter writer )
    {
        string[] parts = m_reference.Parts();
        if ( parts == null || parts.Length == 0 )
        {
            return;
        }

        int count = parts.Length;
        bool hasCells = false;
        // First pass only looks for at least one cache. For example, with parts ["A","B"] where
        // only "B" has a cache, the wrapper is written and holds one entry.
        for ( int index = 0; index < count; index++ )
        {
            if ( m_reference.GetCellByName( parts[index] ) != null )
            {
                hasCells = true;
                break;
            }
        }

        if ( !hasCells )
        {
            return;
        }

        writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.TABLE );
        // Second pass looks each cache up again and skips parts without one.
        for ( int sheetIndex = 0; sheetIndex < count; sheetIndex++ )
        {
            BlockCache cache = m_reference.GetCellByName( parts[sheetIndex] );
            if ( cache == null )
                continue;

            writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.TABLE );
            // The index passed is the position in the full parts array, skipped parts included. In
            // the example above, "B" is written with index 1.
            writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.TABLE, ValueConverter2.ᜅ( sheetIndex ) );

            if ( cache.nsw != null )
            {
                // The name attribute needs both a non-null nsw and a non-null lookup result. A
                // non-string result throws InvalidCastException at the cast.
                object sheetName = cache.nsw.ᜀ( AttributeKeys.ᜂ );

                if ( sheetName != null )
                {
                    writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.TABLE, (string)sheetName );
                }
            }

            // Rows are written only when cache.ᜀ() is true; otherwise the part element stays empty
            // apart from its attributes.
            if ( cache.ᜀ() )
            {
                ArrayList rows = cache.nsv;
                int rowCount = rows.Count;

                for ( int rowIndex = 0; rowIndex < rowCount; rowIndex++ )
                {
                    PageCell row = (PageCell)rows[rowIndex];

                    writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.TABLE );
                    // The value passed is RowId plus one, so a row with RowId 0 is passed as 1.
                    writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.TABLE, ValueConverter2.ᜅ( row.RowId + 1 ) );

                    // A row whose IsLarge is false still gets its row element, but with no value
                    // children.
                    if ( row.IsLarge )
                    {
                        ArrayList values = row.CollectRecords();

                        int valueCount = values.Count;
                        for ( int valueIndex = 0; valueIndex < valueCount; ++valueIndex )
                        {
                            sprↄ value = (sprↄ)values[valueIndex];
                            writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.TABLE );
                            writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.TABLE, DateConverter.ᜀ( row.RowId, value.Tag ) );

                            string valueType = null;
                            string text = null;
                            // Each value becomes an element with a position attribute from row and
                            // tag, an optional type attribute, and a text child.
                            GetValueText( value, out valueType, out text );
                            if ( valueType != MellaRio.Core.Native.ExcelTags.TABLE )
                            {
                                writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.TABLE, valueType );
                            }
                            writer.WriteElementString( MellaRio.Core.Native.ExcelTags.TABLE, text );

                            writer.WriteEndElement();
                        }
                    }

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Chooses the type string and text from the value's kind. Each cast assumes Value matches its
    /// kind, so a mismatch throws InvalidCastException. In the default branch a null Value throws
    /// NullReferenceException at ToString.
    /// </summary>
    private void GetValueText( sprↄ cellValue, out string valueType, out string text )
    {
        object value = cellValue.Value;
        CellKind6 kind = cellValue.GetValueKind();

        switch ( kind )
        {
            case CellKind6.ᜀ:
                valueType = MellaRio.Core.Native.ExcelTags.TABLE;
                text = (bool)value ? MellaRio.Core.Native.ExcelTags.TABLE : MellaRio.Core.Native.ExcelTags.TABLE;
                return;

            case CellKind6.ᜅ:
                valueType = MellaRio.Core.Native.ExcelTags.TABLE;
                text = (string)value;
                return;

            // Both kinds hold a double and share the same formatting.
            case CellKind6.Text2:
            case CellKind6.ᜄ:
                valueType = MellaRio.Core.Native.ExcelTags.TABLE;
                text = ValueConverter2.ᜀ( (double)value );
                return;

            case CellKind6.ᜂ:
                valueType = MellaRio.Core.Native.ExcelTags.TABLE;
                text = ErrorConverter.ᜀ( (ErrorValue)value );
                return;

            default:
                valueType = MellaRio.Core.Native.ExcelTags.TABLE;
                text = value.ToString();
                return;
        }
    }

    /// <summary>
    /// A null or empty part array writes nothing; otherwise one wrapper holds one element per part
    /// name, in array order. This is the same array that WriteCells walks.
    /// </summary>
    private void WriteParts( XmlTextWriter writer )
    {
        int index;
        string[] parts = m_reference.Parts();
        string part;
        if ( parts == null )
        {
            return;
        }
        if ( parts.Length != 0 )
        {
            writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.X_COLUMN );
            for ( index = 0; index < parts.Length; index++ )
            {
                part = parts[index];
                writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.COLUMN_HEADER );
                writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.COLUMN_HEADER, part );
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Children() must not be null, because Count is read directly.
    /// </summary>
    private void WriteChildren( XmlTextWriter writer )
    {
        ArrayList children = m_reference.Children();
        SheetReference child;
        string text;
        if ( children.Count != 0 )
        {
            writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.BODY );
            for ( int index = 0; index < children.Count; ++index )
            {
                child = (SheetReference)children[index];
                writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.BODY );
                writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.BODY, child.ᜋ() );
                // The numeric attribute is written only for values strictly between 0 and 65535,
                // and it is written minus one. A value of 3 is passed as 2; 0 and 65535 are
                // omitted.
                if ( child.ᜅ() > 0 && child.ᜅ() < 65535 )
                {
                    writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.BODY, ValueConverter2.ᜅ( child.ᜅ() - 1 ) );
                }
                // Text is computed per child from the workbook value and skipped when null or
                // empty.
                text = child.ᜀ( m_owner.Workbook.ola() );
                if ( text != null && text != "" )
                    writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.BODY, text );
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// SplitDefinition supplies two strings, and both are written as attributes of the definition
    /// element before its children.
    /// </summary>
    private void WriteDefinitionTable( XmlTextWriter writer )
    {
        string bookPath, definition;
        writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.X_COLUMN );
        m_reference.SplitDefinition( out bookPath, out definition );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, MellaRio.Core.Native.ExcelTags.X_COLUMN, null, MellaRio.Core.Native.ExcelTags.X_COLUMN );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, bookPath );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, definition );

        WriteDefinitionChildren( writer );

        writer.WriteEndElement();
    }

    /// <summary>
    /// Each child gets its name plus up to two flag attributes, added only when ᜀ() or ᜍ() is true.
    /// </summary>
    private void WriteDefinitionChildren( XmlTextWriter writer )
    {
        ArrayList children = m_reference.Children();
        int count = children.Count;

        if ( count > 0 )
        {
            writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.X_COLUMN );
            for ( int i = 0; i < children.Count; ++i )
            {
                SheetReference child = (SheetReference)children[i];
                writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.X_COLUMN );
                writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, child.ᜋ() );

                if ( child.ᜀ() )
                {
                    writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, MellaRio.Core.Native.ExcelTags.X_COLUMN );
                }

                if ( child.ᜍ() )
                {
                    writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, MellaRio.Core.Native.ExcelTags.X_COLUMN );
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Only the first string from SplitDefinition is written as an attribute.
    /// </summary>
    private void WriteNamedTable( XmlTextWriter writer )
    {
        string tableName = null;
        string tableColumn = null;

        writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.ROW );
        m_reference.SplitDefinition( out tableName, out tableColumn );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.ROW, MellaRio.Core.Native.ExcelTags.ROW, null, MellaRio.Core.Native.ExcelTags.ROW );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.ROW, MellaRio.Core.Native.ExcelTags.ROW );
        writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.ROW, tableName );
        WriteNamedChildren( writer );
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same shape as WriteDefinitionChildren, but the flags come from ᜍ() and ᜆ().
    /// </summary>
    private void WriteNamedChildren( XmlTextWriter writer )
    {
        ArrayList children = m_reference.Children();
        int count = children.Count;

        if ( count != 0 )
        {
            writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.X_COLUMN );
            for ( int i = 0; i < children.Count; ++i )
            {
                SheetReference child = (SheetReference)children[i];
                writer.WriteStartElement( MellaRio.Core.Native.ExcelTags.X_COLUMN );
                writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, child.ᜋ() );

                if ( child.ᜍ() )
                {
                    writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, MellaRio.Core.Native.ExcelTags.X_COLUMN );
                }

                if ( child.ᜆ() )
                {
                    writer.WriteAttributeString( MellaRio.Core.Native.ExcelTags.X_COLUMN, MellaRio.Core.Native.ExcelTags.X_COLUMN );
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}

internal class TextEscapeScanner : CellHandler
{
    /// <summary>
    /// Stores the shared state in the inherited gly field; ScanEscapedText changes that state
    /// object rather than the text.
    /// </summary>
    public TextEscapeScanner( sprᯱ state )
    {
        gly = state;
    }

    /// <summary>
    /// Empty text returns ᜁ and leaves the state unchanged. Otherwise gly.ᜆ takes pkd for a leading
    /// newline or carriage return, ᜅ for '&amp;', and pkc for anything else, and the method returns
    /// ᜀ. A null text throws NullReferenceException at Length.
    /// </summary>
    public override SortDirection ScanEscapedText( ref string text )
    {
        if ( text.Length == 0 )
            return SortDirection.ᜁ;

        char ch = text[0];
        if ( ch == '\n' || ch == '\r' )
        {
            gly.ᜆ = gly.pkd;
        }
        else if ( ch == '&' )
        {
            gly.ᜆ = gly.ᜅ;
        }
        else
        {
            gly.ᜆ = gly.pkc;
        }
        return SortDirection.ᜀ;
    }
}

internal struct sprḫ : IComparable
{
    public int FirstRow;
    public int FirstColumn;
    public int LastRow;
    public int LastColumn;

    /// <summary>
    /// Orders by FirstRow, then FirstColumn, and ignores the last row and column, so spans that
    /// share a top-left corner compare as 0. For example, (2,5) against (2,3) returns 1. Unboxing a
    /// null throws NullReferenceException; any other type throws InvalidCastException.
    /// </summary>
    public int CompareTo( object obj )
    {
        sprḫ other = (sprḫ)obj;

        if ( FirstRow > other.FirstRow )
            return 1;
        else if ( FirstRow < other.FirstRow )
            return -1;
        else
        {
            if ( FirstColumn > other.FirstColumn )
                return 1;
            else if ( FirstColumn < other.FirstColumn )
                return -1;
            else
                return 0;
        }
    }

    /// <summary>
    /// Copies four values from the range fields nwh, ᜂ, ᜁ and ᜃ, in that order.
    /// </summary>
    public sprḫ( CellRange range )
    {
        FirstRow = range.nwh;
        FirstColumn = range.ᜂ;
        LastRow = range.ᜁ;
        LastColumn = range.ᜃ;
    }

    public sprḫ( int firstRow, int firstColumn )
    {
        FirstRow = firstRow;
        FirstColumn = firstColumn;
        // The last row and column are zero, so a span built from a single cell has only its first
        // corner set.
        LastRow = LastColumn = 0;
    }

    public sprḫ( int firstRow, int firstColumn, int lastRow, int lastColumn )
    {
        FirstRow = firstRow;
        FirstColumn = firstColumn;
        LastRow = lastRow;
        LastColumn = lastColumn;
    }

    /// <summary>
    /// Formats as first row, separator, first column, a space, last row, separator, last column.
    /// For example, (1,2,3,4) gives "1&lt;sep&gt;2 3&lt;sep&gt;4".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append( FirstRow );
        builder.Append( MellaRio.Core.Native.ExcelTags.COM_TYPE );
        builder.Append( FirstColumn );
        builder.Append( ' ' );
        builder.Append( LastRow );
        builder.Append( MellaRio.Core.Native.ExcelTags.COM_TYPE );
        builder.Append( LastColumn );
        return builder.ToString();
    }
}
