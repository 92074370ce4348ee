/*
 * Holds an orientation and an anchor value read from an XML element's attributes and writes them
 * back as attributes. Reading parses the two attributes, then skips every child element up to the
 * matching end tag. Writing emits an attribute only when its value differs from the static
 * default, so attributes that held defaults are left out on output.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using System.Xml;

internal class DirectionAnchorMapper : XmlElementBase2
{
	public delegate void AnchorAction(DirectionAnchorMapper A_0);

	public delegate DirectionAnchorMapper AnchorFactory();

	public delegate void AnchorCompletion(DirectionAnchorMapper A_0);

	private Direction orientation;

	private SimpleValue anchor;

	public static readonly Direction DefaultOrientation;

	public static readonly SimpleValue DefaultAnchor;

	protected override void ReadXmlContent(XmlReader A_0)
	{
		bool flag = false;
		string localName = A_0.LocalName;
		ReadAttributes(A_0);
		if (A_0.IsEmptyElement)
		{
			return;
		}
		while (true)
		{
			// After Skip the reader already sits on the next node, so one Read is left out to
			// avoid passing over it; at end of input Read returns false and the loop ends.
			if (!flag || A_0.EOF)
			{
				if (!A_0.Read())
				{
					return;
				}
			}
			if (A_0.NodeType == XmlNodeType.EndElement && A_0.LocalName == localName)
			{
				return;
			}
			flag = false;
			if (A_0.NodeType == XmlNodeType.Element)
			{
				A_0.Skip();
				flag = true;
			}
		}
	}

	private void ReadAttributes(XmlReader A_0)
	{
		string b = null;
		while (A_0.MoveToNextAttribute())
		{
			if (A_0.Prefix == TextLineFormatCollection.b("#", 0))
			{
				continue;
			}
			b = ᜂ(A_0);
			if (b == TextLineFormatCollection.b("%'8", 0))
			{
				orientation = sprᷕ.ᜀ(A_0.Value);
			}
			else if (b == TextLineFormatCollection.b("2/1", 0))
			{
				anchor = AnchorConverter.ᜀ(A_0.Value);
			}
		}
		// Brings the reader back from the last attribute to the element, so the caller's
		// IsEmptyElement check tests the element itself.
		A_0.MoveToElement();
	}

	public DirectionAnchorMapper(XmlReader A_0) : base(A_0)
	{
	}

	public DirectionAnchorMapper()
	{
	}

	protected override void ResetState()
	{
		// Falls back to the static defaults, which WriteXmlContent also compares against when
		// deciding which attributes to omit.
		orientation = DefaultOrientation;
		anchor = DefaultAnchor;
	}

	protected override void Initialize()
	{
	}

	protected override void Finish()
	{
	}

	public override void WriteXmlContent(string A_0, XmlWriter A_1, string A_2)
	{
		// The three-string overload takes prefix, local name and namespace, so A_0 becomes the
		// prefix and A_2 the local name, with no namespace.
		A_1.WriteStartElement(A_0, A_2, null);
		int num = 3;
		if (orientation != DefaultOrientation)
		{
			A_1.WriteAttributeString(TextLineFormatCollection.b("#", num), sprᷕ.ᜀ(orientation));
		}
		if (anchor != DefaultAnchor)
		{
			A_1.WriteAttributeString(TextLineFormatCollection.b("#", num), AnchorConverter.ᜀ(anchor));
		}
		A_1.WriteEndElement();
	}

	public Direction Orientation
	{
		get
		{
			return orientation;
		}
		set
		{
			orientation = value;
		}
	}

	public SimpleValue Anchor
	{
		get
		{
			return anchor;
		}
		set
		{
			anchor = value;
		}
	}

	static DirectionAnchorMapper()
	{
		int num = 6;
		DefaultOrientation = sprᷕ.ᜀ(TextLineFormatCollection.b(":7>", num));
		DefaultAnchor = AnchorConverter.ᜀ(TextLineFormatCollection.b(":7>", num));
	}
}
