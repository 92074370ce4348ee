/*
 * Reads and writes an XML element whose children with one fixed local name become sprṽ items, kept
 * in document order; other child elements are skipped. The list is created only in ResetFormat, so
 * that must run before ReadXml, CreateItem, AddItem, GetItems or WriteXml touch it. The delegates
 * built in InitializeHandlers let callers add items either new through CreateItem or ready-made
 * through AddItem.
 */
using System.Collections.Generic;

internal class LineFormatCollectionElement : XmlElementBase2 {
	
	public delegate void CollectionAction( LineFormatCollectionElement element );
	public delegate void CollectionHandler( LineFormatCollectionElement element );
	public delegate LineFormatCollectionElement CollectionFactory();
	
	
	public LineFormatCollectionElement( System.Xml.XmlReader reader ) : base( reader ) {

  
  }

  public LineFormatCollectionElement() : base() {

  
  }
	
	private List<sprṽ> items;
	private sprṽ.LineFormatCreator itemCreator;
	private sprṽ.LineFormatHandler itemHandler;
	protected override void ReadXml( System.Xml.XmlReader reader ) {
  	
  	string elementName = reader.LocalName;
  	ReadAttributes( reader );
  	if( reader.IsEmptyElement ) {
  		
  		return;
  		
  	}
  	// After Skip the reader already sits on the following node, so skipped stops the next pass
  	// from calling Read again and losing that node. Read is still tried if Skip reached EOF. The
  	// loop ends at a closing tag with the opening element's local name, or when Read returns
  	// false.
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
  			if( childName == Spire.Presentation.Collections.TextLineFormatCollection.b( "Ĥ^a_aWIJYNٻүљᯒ៰帎敐斒晔朖杘泚ɞ氠湢瑤給芨蜪䡬刮Ⱞ圲坴夶娸崺怼戾捀搂旄ਆ済汊漌爎燐牒皔礖说텚Ҝᱮℰ℮ὲ⑴㉶㥸⥺㭼爾牐", 15 ) ) {
  				
  				sprṽ item = new sprṽ( reader );
  				items.Add( item );
  				
  			}
  			else {
  				
  				reader.Skip();
  				skipped = true;
  				
  			}
  			
  		}
  		
  	}
  	
  	
  }

  private void ReadAttributes( System.Xml.XmlReader reader ) {

  
  }

  protected override void ResetFormat() {
  	
  	items = new List<sprṽ>();
  
  }

  protected override void InitializeHandlers() {
  	
		itemCreator = new sprṽ.LineFormatCreator( CreateItem );
		itemHandler = new sprṽ.LineFormatHandler( AddItem );
  
  }

  protected override void ClearState() {

  
  }

  public override void WriteXml( string prefix, System.Xml.XmlWriter writer, string localName ) {
  	
		// The prefix argument is ignored and the element always goes into the namespace given by
		// the fixed string. The attribute below is written only when the writer has no prefix
		// bound to that namespace, and it must come before any child is written.
		writer.WriteStartElement( "", localName, Spire.Presentation.Collections.TextLineFormatCollection.b( "Ĥ^a_aWIJYNٻүљᯒ៰帎敐斒晔朖杘泚ɞ氠湢瑤給芨蜪䡬刮Ⱞ圲坴夶娸崺怼戾捀搂旄ਆ済汊漌爎燐牒皔礖说텚Ҝᱮℰ℮ὲ⑴㉶㥸⥺㭼爾牐", 0 ) );
  	if( writer.LookupPrefix( Spire.Presentation.Collections.TextLineFormatCollection.b( "Ĥ^a_aWIJYNٻүљᯒ៰帎敐斒晔朖杘泚ɞ氠湢瑤給芨蜪䡬刮Ⱞ圲坴夶娸崺怼戾捀搂旄ਆ済汊漌爎燐牒皔礖说텚Ҝᱮℰ℮ὲ⑴㉶㥸⥺㭼爾牐", 0 ) ) == null ) {
  		
			writer.WriteAttributeString( Spire.Presentation.Collections.TextLineFormatCollection.b( "Ĥ^a_aWIJYNٻүљᯒ៰帎敐斒晔朖杘泚ɞ氠湢瑤給芨蜪䡬刮Ⱞ圲坴夶娸崺怼戾捀搂旄ਆ済汊漌爎燐牒皔礖说텚Ҝᱮℰ℮ὲ⑴㉶㥸⥺㭼爾牐", 0 ), Spire.Presentation.Collections.TextLineFormatCollection.b( "Ĥ^a_aWIJYNٻүљᯒ៰帎敐斒晔朖杘泚ɞ氠湢瑤給芨蜪䡬刮Ⱞ圲坴夶娸崺怼戾捀搂旄ਆ済汊漌爎燐牒皔礖说텚Ҝᱮℰ℮ὲ⑴㉶㥸⥺㭼爾牐", 0 ), null, Spire.Presentation.Collections.TextLineFormatCollection.b( "Ĥ^a_aWIJYNٻүљᯒ៰帎敐斒晔朖杘泚ɞ氠湢瑤給芨蜪䡬刮Ⱞ圲坴夶娸崺怼戾捀搂旄ਆ済汊漌爎燐牒皔礖说텚Ҝᱮℰ℮ὲ⑴㉶㥸⥺㭼爾牐", 0 ) );
  		
  	}
  	foreach ( sprṽ item in items ) {
  		
  		item.WriteXml( "", writer, Spire.Presentation.Collections.TextLineFormatCollection.b( "Ĥ^a_aWIJYNٻүљᯒ៰帎敐斒晔朖杘泚ɞ氠湢瑤給芨蜪䡬刮Ⱞ圲坴夶娸崺怼戾捀搂旄ਆ済汊漌爎燐牒皔礖说텚Ҝᱮℰ℮ὲ⑴㉶㥸⥺㭼爾牐", 0 ) );
  		
  	}
  	writer.WriteEndElement();
  	
  }

	public sprṽ.LineFormatCreator ItemCreator() {
		
		return itemCreator;
  
  }

	public sprṽ.LineFormatHandler ItemHandler() {
		
		return itemHandler;
  
  }

	private sprṽ CreateItem() {
		
		sprṽ item = new sprṽ();
		items.Add( item );
		return item;
  
  }

	private void AddItem( sprṽ item ) {
		
		items.Add( item );
  
  }
  	
	/// <summary>
	/// Returns a copy, so changing the array leaves the stored list untouched.
	/// </summary>
	public sprṽ[] GetItems() {

  	return items.ToArray();
  
  }
}
