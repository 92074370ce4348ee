/*
 * Reads one XML element into a uid, a type, three optional string or flag attributes and up to
 * three child objects, and writes them back out. ᜀ(XmlReader) reads the attributes first, then
 * walks the children until the matching end tag. It builds bqz or sprℿ objects for the child names
 * it recognizes and skips the rest. ᜀ(prefix, writer, localName) always writes uid and type,
 * writes the other attributes only when they differ from their defaults, and writes each child
 * only when it exists. ᜂ() sets the link and followed defaults. ᜀ() binds the creator and setter
 * delegates, which let outside code add or replace a child; a creator throws if its child already
 * exists.
 */
using System;
using System.Xml;
using System.Windows.Forms;

class TypedEntryElement : ef
{
	public const string DefaultLink = "";
	public const bool DefaultFollowed = false;
	private UInt32 uid;
	private string type;
	private string link;
	private string accent;
	private bool followed;
	private bqz dark;
	private bqz light;
	private sprℿ extensionList;
	private bqz.bra darkCreator;
	private bqz.brc darkSetter;
	private bqz.bra lightCreator;
	private bqz.brc lightSetter;
	private sprᩍ.lo extensionListCreator;
	private sprᩍ.lp extensionListSetter;

	public TypedEntryElement( XmlReader reader ) : base ( reader )
	{
	}

	public TypedEntryElement()
	{
	}

	protected override void ᜀ( XmlReader reader )
	{
		// The element's own name is kept so the loop can recognise its closing tag.
		String  locName = reader.LocalName;
		this.ReadAttributes ( reader );
		// An empty element has no children and no end tag, so reading on would consume the next
		// sibling.
		if ( reader.IsEmptyElement )
		{
			return;
		}
		// After Skip the reader already sits on the node after the skipped subtree, so the next
		// pass must not call Read or that node would be lost. At EOF, Read is forced so that its
		// false result ends the loop.
		bool  skipped = false;
		while ( true )
		{
			if ( !skipped || reader.EOF )
			{
				if ( !reader.Read () )
				{
					return;
				}
			}
			if ( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == locName )
			{
				return;
			}
			skipped = false;
			if ( reader.NodeType != XmlNodeType.Element )
			{
				continue;
			}
			string  childName = reader.LocalName;
			if ( childName == @"dark1" )
			{
				// Each child is built from the reader's current position, and a repeated child
				// name replaces the earlier object.
				this.dark = new bqz ( reader );
			}
			else if ( childName == @"acctHyperlink" )
			{
				this.light = new bqz ( reader );
			}
			else if ( childName == @"tx1" )
			{
				this.extensionList = new sprℿ ( reader );
			}
			else
			{
				reader.Skip ();
				skipped = true;
			}
		}
	}

	private void ReadAttributes( XmlReader reader )
	{
		while ( reader.MoveToNextAttribute () )
		{
			if ( reader.Prefix == @"xmlns" )
			{
				continue;
			}
			// ᜂ(reader) supplies the name to match, and a null result leaves the attribute
			// ignored.
			string  attrName = this.ᜂ ( reader );
			if ( attrName == null )
			{
				continue;
			}
			if ( attrName == @"uid" )
			{
				// The value is parsed as 64-bit before the cast, so values up to 4294967295 are
				// accepted.
				this.uid = (uint)XmlConvert.ToInt64 ( reader.Value );
			}
			else if ( attrName == @"type" )
			{
				this.type = reader.Value;
			}
			else if ( attrName == @"hlink" )
			{
				this.link = reader.Value;
			}
			else if ( attrName == @"accent1" )
			{
				this.accent = reader.Value;
			}
			else if ( attrName == @"folHlink" )
			{
				this.followed = XmlConvert.ToBoolean ( reader.Value );
			}
		}
		// This moves the reader from the last attribute back to the element, so the caller's
		// IsEmptyElement and Read act on the element itself.
		reader.MoveToElement ();
	}

	protected override void ᜂ()
	{
		this.link = @"";
		this.followed = false;
	}

	protected override void ᜀ()
	{
		this.darkCreator = new bqz.bra ( this.CreateDark );
		this.darkSetter = new bqz.brc ( this.SetDark );
		this.lightCreator = new bqz.bra ( this.CreateLight );
		this.lightSetter = new bqz.brc ( this.SetLight );
		this.extensionListCreator = new sprᩍ.lo ( this.CreateExtensionList );
		this.extensionListSetter = new sprᩍ.lp ( this.SetExtensionList );
	}

	protected override void ᜁ()
	{
	}

	public override void ᜀ( string prefix, XmlWriter writer, string localName )
	{
		writer.WriteStartElement ( prefix, localName, null );
		writer.WriteAttributeString ( @"uid", System.Xml.XmlConvert.ToString ( this.uid ) );
		writer.WriteAttributeString ( @"type", this.type );
		// hlink is written only when it differs from the empty default, and folHlink only when
		// true, so default values add no attributes.
		if ( this.link != @"" )
		{
			writer.WriteAttributeString ( @"hlink", this.link );
		}
		if ( this.accent != null )
		{
			writer.WriteAttributeString ( @"accent1", this.accent );
		}
		if ( this.followed )
		{
			writer.WriteAttributeString ( @"folHlink", System.Xml.XmlConvert.ToString ( true ) );
		}
		// Children are written in the fixed order dark, light, extension list.
		if ( this.dark != null )
		{
			this.dark.ᜀ ( @"dk2", writer, @"" );
		}
		if ( this.light != null )
		{
			this.light.ᜀ ( @"lt2", writer, @"" );
		}
		if ( this.extensionList != null )
		{
			this.extensionList.ᜀ ( @"extLst", writer, @"" );
		}
		writer.WriteEndElement ();
	}

	public bqz.bra DarkCreator
	{
		get { return this.darkCreator; }
	}

	public bqz.brc DarkSetter
	{
		get { return this.darkSetter; }
	}

	private bqz CreateDark()
	{
		// A creator will not replace an existing child: it throws an Exception whose message is
		// this code (18 here, 11 for light, 16 for the extension list). Use the setter to replace
		// a child.
		int  errorCode = 18;
		if ( this.dark != null )
		{
			throw new System.Exception ( System.Convert.ToString ( errorCode ) );
		}
		this.dark = new bqz ();
		return this.dark;
	}

	private void SetDark( bqz value )
	{
		this.dark = value;
	}

	public bqz.bra LightCreator
	{
		get { return this.lightCreator; }
	}

	public bqz.brc LightSetter
	{
		get { return this.lightSetter; }
	}

	private bqz CreateLight()
	{
		int  errorCode = 11;
		if ( this.light != null )
		{
			throw new System.Exception ( System.Convert.ToString ( errorCode ) );
		}
		this.light = new bqz ();
		return this.light;
	}

	private void SetLight( bqz value )
	{
		this.light = value;
	}

	public sprᩍ.lo ExtensionListCreator
	{
		get { return this.extensionListCreator; }
	}

	public sprᩍ.lp ExtensionListSetter
	{
		get { return this.extensionListSetter; }
	}

	private sprᩍ CreateExtensionList()
	{
		int  errorCode = 16;
		if ( this.extensionList != null )
		{
			throw new System.Exception ( System.Convert.ToString ( errorCode ) );
		}
		this.extensionList = new sprℿ ();
		return this.extensionList;
	}

	private void SetExtensionList( sprᩍ value )
	{
		// Passing a sprᩍ that is not a sprℿ throws InvalidCastException; passing null clears the
		// child.
		this.extensionList = (sprℿ)value;
	}

	/// <summary>
	/// These delegate shapes create, set or handle a whole TypedEntryElement, mirroring the ones
	/// this class exposes for its own children.
	/// </summary>
	public delegate void Setter(TypedEntryElement element);

	public delegate void Handler(TypedEntryElement element);

	public delegate TypedEntryElement Creator();

	public UInt32 Uid
	{
		get { return this.uid; }
		set { this.uid = value; }
	}

	public string Type
	{
		get { return this.type; }
		set { this.type = value; }
	}

	public string Link
	{
		get { return this.link; }
		set { this.link = value; }
	}

	public string Accent
	{
		get { return this.accent; }
		set { this.accent = value; }
	}

	public bool Followed
	{
		get { return this.followed; }
		set { this.followed = value; }
	}

	/// <summary>
	/// Read-only; change the child through DarkCreator or DarkSetter.
	/// </summary>
	public bqz Dark
	{
		get { return this.dark; }
	}

	public bqz Light
	{
		get { return this.light; }
	}

	public sprᩍ ExtensionList
	{
		get { return this.extensionList; }
	}
}
