internal partial class LineFormatElement2 : XmlElementBase2 {
	
	public delegate LineFormatElement2 FormatFactory();
	public delegate void FormatHandler( LineFormatElement2 element );
	public delegate void FormatAction( LineFormatElement2 element );
	
	private TextFormat format;
	private XmlStyleElement style;
	private StyleBase3.StyleCreator styleCreator;
	private StyleBase3.StyleSetter styleSetter;
	/// <summary>
	/// Set once by the static constructor from a fixed string. ResetFormat starts each element with
	/// this value, and WriteXml omits the attribute while format still compares equal to it.
	/// </summary>
	public static readonly TextFormat DefaultFormat;
	
	static LineFormatElement2() {
		
		DefaultFormat = FormatConverter.ᜀ( Spire.Presentation.Collections.TextLineFormatCollection.b( "", 7 ) );
		
	}
	
	public LineFormatElement2( System.Xml.XmlReader reader ) : base( reader ) {
		
	}
	
	public LineFormatElement2() : base() {
		
	}
	
	protected override void ReadXml( System.Xml.XmlReader reader ) {
		
		string elementName = reader.LocalName;
		ReadAttributes( reader );
		if( reader.IsEmptyElement ) {
			
			return;
			
		}
		bool skipped = false;
		while( true ) {
			
			if( ( !skipped || reader.EOF ) && !reader.Read() ) {
				
				break;
				
			}
			if( reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == elementName ) {
				
				break;
				
			}
			skipped = false;
			if( reader.NodeType == System.Xml.XmlNodeType.Element ) {
				
				string childName = reader.LocalName;
				// A later matching child replaces any style read before it. Other children are
				// skipped using the same skipped-flag pattern as the collection element's reader.
				if( childName == Spire.Presentation.Collections.TextLineFormatCollection.b( "", 16 ) ) {
					
					style = new XmlStyleElement( reader );
					
				}
				else {
					
					reader.Skip();
					skipped = true;
					
				}
				
			}
			
		}
		
	}
	
	private void ReadAttributes( System.Xml.XmlReader reader ) {
		
		// Attributes with the excluded prefix are ignored. Of the rest, only the one whose name ᜂ
		// returns as the fixed string sets format; others are dropped. MoveToElement puts the
		// reader back on the element so that ReadXml's IsEmptyElement check reads the element and
		// not an attribute.
		while( reader.MoveToNextAttribute() ) {
			
			if( reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b( "", 2 ) ) {
				
				continue;
				
			}
			string attributeName = ᜂ( reader );
			if( attributeName == Spire.Presentation.Collections.TextLineFormatCollection.b( "", 2 ) ) {
				
				format = FormatConverter.ᜀ( reader.Value );
				
			}
			
		}
		reader.MoveToElement();
		
	}
	
	protected override void ResetFormat() {
		
		format = DefaultFormat;
		
	}
	
	protected override void InitializeHandlers() {
		
		styleCreator = new StyleBase3.StyleCreator( CreateStyle );
		styleSetter = new StyleBase3.StyleSetter( SetStyle );
		
	}
	
	protected override void ClearState() {
		
	}
	
	public override void WriteXml( string prefix, System.Xml.XmlWriter writer, string localName ) {
		
		// The element uses the caller's prefix and name and no namespace argument, while the style
		// child below is written with fixed strings for both.
		writer.WriteStartElement( prefix, localName, null );
		if( format != DefaultFormat ) {
			
			writer.WriteAttributeString( Spire.Presentation.Collections.TextLineFormatCollection.b( "", 15 ), FormatConverter.ᜀ( format ) );
			
		}
		if( style != null ) {
			
			style.WriteXml( Spire.Presentation.Collections.TextLineFormatCollection.b( "", 15 ), writer, Spire.Presentation.Collections.TextLineFormatCollection.b( "", 15 ) );
			
		}
		writer.WriteEndElement();
		
	}
	
	public StyleBase3.StyleCreator StyleFactory() {
		
		return styleCreator;
		
	}
	
	public StyleBase3.StyleSetter StyleHandler() {
		
		return styleSetter;
		
	}
	
	private StyleBase3 CreateStyle() {
		
		// Only one style may be created: a second call throws while style is set. SetStyle
		// replaces it freely and throws InvalidCastException if given a StyleBase3 that is not an
		// XmlStyleElement.
		if( style != null ) {
			
			throw new System.Exception( Spire.Presentation.Collections.TextLineFormatCollection.b( "", 2 ) );
			
		}
		style = new XmlStyleElement();
		return style;
		
	}
	
	private void SetStyle( StyleBase3 value ) {
		
		style = ( XmlStyleElement )value;
		
	}
	
	public TextFormat GetFormat() {
		
		return format;
		
	}
	
	public void SetFormat( TextFormat value ) {
		
		format = value;
		
	}
	
	public StyleBase3 GetStyle() {
		
		return style;
		
	}
}
