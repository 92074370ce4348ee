/*
 * Models an XML element with two optional attributes, uid and a flag, plus up to three optional
 * children: an outline, an effect list, and a choice that wraps either a TileElement or a
 * TextRunElement. ReadElement reads the attributes first, then walks the child nodes until it
 * reaches this element's end tag, building each recognised child from the reader and skipping
 * anything else. WriteElement writes the same data back out, leaving out any attribute still at
 * its sentinel and any child that is null. The Create methods build each child at most once and
 * throw if it already exists.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Spire.Presentation.Collections;


internal class ParagraphProperties4 : ElementBase
{

    public ParagraphProperties4( XmlReader reader )
            : base( reader )
    {
    }

    public ParagraphProperties4()
    {
    }

    /// <summary>
    /// These sentinels mark "not set", so WriteElement leaves out both attributes until a value is
    /// assigned.
    /// </summary>
    protected override void ResetDefaults()
    {
    order = uint.MaxValue;
    enabled = OnOffValue.None;
    }

    protected override void InitializeHandlers()
      {
    outlineFactory = new OutlineStyle.OutlineFactory(CreateOutline);
    outlineReader = new OutlineStyle.OutlineReader(SetOutline);
    effectFactory = new PageMargins.EffectFactory(CreateEffectList);
    effectReader = new PageMargins.EffectReader(SetEffectList);
    choiceReader = new ChoiceContainer.ChangeHandler(CreateChoice);
      }

    protected override void ClearState()
    {
    }

    /// <summary>
    /// A child is written only when it is non-null, and the outline, effect list and choice always
    /// come out in that order.
    /// </summary>
    public override void WriteElement( string prefix, System.Xml.XmlWriter writer, string localName )
    {
    writer.WriteStartElement( prefix, localName, null );
    if( order != uint.MaxValue )
    writer.WriteAttributeString( "uid", XmlConvert.ToString( order ) );
    // On is written as "1" and Off as "0"; None is left out.
    if( enabled != OnOffValue.None )
    writer.WriteAttributeString( "dirty", enabled == OnOffValue.On ? "1" : "0" );
    if( outline != null )
    outline.WriteXml( "apt", writer, "http://schemas.microsoft.com/office/powerpoint/2012/main" );
    if( effectList != null )
    effectList.WriteXml( "extLst", writer, "http://schemas.openxmlformats.org/drawingml/2006/main" );
      if( choice != null )
      {
        // The tag picks which wrapped type to unwrap, and the tag is passed back as the namespace
        // argument when writing. A choice with any other tag writes nothing.
        string tag = choice.sog();
      if( tag == "oleObj" )
    choice.soi<TileElement>().WriteXml( "oleObj", writer, choice.sog() );
      else
      if( tag == "sldRg" )
    choice.soi<TextRunElement>().WriteXml( "sldRg", writer, choice.sog() );
      }
    writer.WriteEndElement();
    }

    public OutlineStyle.OutlineFactory OutlineFactory
      {
    get { return outlineFactory; }
      }

    public OutlineStyle.OutlineReader OutlineReader
      {
    get { return outlineReader; }
      }

    /// <summary>
    /// Allows only one outline per element, so a second creation attempt throws instead of
    /// replacing the first.
    /// </summary>
    private OutlineStyle CreateOutline()
      {
      if( outline != null )
        throw new Exception( TextLineFormatCollection.b("",1) );
    outline = new OutlineStyle();
    return outline;
      }

    private void SetOutline( OutlineStyle value )
      {
    outline = value;
      }

    public PageMargins.EffectFactory EffectFactory
      {
    get { return effectFactory; }
      }

    public PageMargins.EffectReader EffectReader
      {
    get { return effectReader; }
      }

    private PageMargins CreateEffectList()
      {
      if( effectList != null )
        throw new Exception( TextLineFormatCollection.b("",7) );
    effectList = new PageMargins();
    return effectList;
      }

    private void SetEffectList( PageMargins value )
      {
    effectList = value;
      }

    public ChoiceContainer.ChangeHandler ChoiceReader
      {
    get { return choiceReader; }
      }

    /// <summary>
    /// Builds a choice only for the two recognised names, throwing on any other name or if a choice
    /// already exists. The TileElement and TextRunElement variants share the same label argument.
    /// </summary>
    private ChoiceContainer CreateChoice( string name )
      {
      if( choice != null )
        throw new Exception( TextLineFormatCollection.b("",3) );
      if( name == TextLineFormatCollection.b("",8) )
    choice = ChoiceContainer.sof<TileElement>( TextLineFormatCollection.b("",4), new TileElement() );
      else
      if( name == TextLineFormatCollection.b("",13) )
    choice = ChoiceContainer.sof<TextRunElement>( TextLineFormatCollection.b("",4), new TextRunElement() );
      else
        throw new Exception( TextLineFormatCollection.b("",3)+name );
    return choice;
      }

    public uint Order
      {
    get { return order; }
    set { order = value; }
      }

    public OnOffValue Enabled
      {
    get { return enabled; }
    set { enabled = value; }
      }

    public OutlineStyle OutlineStyle
      {
    get { return outline; }
      }

    public PageMargins EffectList
      {
    get { return effectList; }
      }

    public ChoiceContainer Choice
      {
    get { return choice; }
    set { choice = value; }
      }

    /// <summary>
    /// The element name is stored before anything else so the loop stops at this element's own end
    /// tag and not at a nested one.
    /// </summary>
    protected override void ReadElement( System.Xml.XmlReader reader )
      {
    string name = reader.LocalName;
    ReadAttributes( reader );
    // A self-closing element has no children, so the method returns after reading the attributes.
    if( reader.IsEmptyElement )
    return;
    // This is set after reader.Skip(), which already leaves the reader on the following node. The
    // next pass then does not call Read, so that node is not lost. The one exception is when the
    // skip reached EOF.
    bool skipped = false;
      while( true )
      {
        if( !skipped || reader.EOF )
        {
        if( !reader.Read() )
        break;
        }
        if( reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == name )
        break;
    skipped = false;
        if( reader.NodeType != System.Xml.XmlNodeType.Element )
        continue;
    string tag = reader.LocalName;
    if( tag == TextLineFormatCollection.b("",9))
        {
    outline = new OutlineStyle( reader );
        }
    else
    if( tag == TextLineFormatCollection.b("",9))
        {
    effectList = new PageMargins( reader );
        }
    else
    if( tag == TextLineFormatCollection.b("",10))
        {
    choice = ChoiceContainer.sof<TileElement>( TextLineFormatCollection.b("",4), new TileElement( reader ) );
        }
    else
    if( tag == TextLineFormatCollection.b("",10))
        {
    choice = ChoiceContainer.sof<TextRunElement>( TextLineFormatCollection.b("",4), new TextRunElement( reader ) );
        }
    else
        {
    // Unrecognised children are skipped whole, including their subtrees, so their content never
    // reaches the fields.
    reader.Skip();
    skipped = true;
        }
      }
    }

    /// <summary>
    /// Attributes whose prefix matches the excluded value are ignored. The uid is parsed as Int64
    /// and then cast to uint.
    /// </summary>
    private void ReadAttributes( System.Xml.XmlReader reader )
    {
      while( reader.MoveToNextAttribute() )
        {
        if( reader.Prefix == TextLineFormatCollection.b("",3) )
          continue;
        string tag = XmlLocalName( reader );
        if( tag == "uid" )
    order = (uint)XmlConvert.ToInt64( reader.Value );
        else
        if( tag == TextLineFormatCollection.b("",3) )
    enabled = XmlConvert.ToBoolean( reader.Value ) ? OnOffValue.On : OnOffValue.Off;
        }
    // Moves the reader back to the element node, which the child loop in ReadElement needs as its
    // starting point.
    reader.MoveToElement();
    }

    OutlineStyle outline;

    PageMargins effectList;

    ChoiceContainer choice;

    /// <summary>
    /// uint.MaxValue means no uid is present, so a real uid of that value cannot be written.
    /// </summary>
    uint order;

    OnOffValue enabled;

    /// <summary>
    /// These delegates are static, yet InitializeHandlers assigns them to methods of the instance
    /// it runs on, so every instance shares whichever instance assigned them last.
    /// </summary>
    private static OutlineStyle.OutlineFactory outlineFactory;

    private static OutlineStyle.OutlineReader outlineReader;

    private static PageMargins.EffectFactory effectFactory;

    private static PageMargins.EffectReader effectReader;

    private static ChoiceContainer.ChangeHandler choiceReader;
  }
