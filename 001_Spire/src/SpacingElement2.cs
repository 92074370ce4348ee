/*
 * Reads and writes an element whose only state is a corner direction held in one attribute.
 * ReadAttributes ignores attributes with one fixed prefix or whose name lookup gives null, and
 * sets the direction from the attribute with the expected name. ReadXml skips any child elements
 * unread. WriteXml leaves the attribute out when the value equals DefaultCornerDirection, which
 * ResetCornerDirection restores.
 */
using System.Xml;

using Spire.Presentation.Drawing.Transition;

internal class SpacingElement2 : XmlElementBase2
{
	#region Members
	private TransitionCornerDirection cornerDirection;
	public static readonly TransitionCornerDirection DefaultCornerDirection = li.ᜀ(ᜈ.tde.dce);
	#endregion

	#region Protected functions
	protected override void ReadXml(XmlReader reader)
	{
		string elementName = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}

		bool skipped = false;
		while ((skipped && !reader.EOF) || reader.Read())
		{
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
			{
				return;
			}

			skipped = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(XmlReader reader)
	{
		while (reader.MoveToNextAttribute())
		{
			if (reader.Prefix == ᜈ.tde.dag)
			{
				continue;
			}

			string name = ᜂ(reader);
			if (name == null)
			{
				continue;
			}

			if (name == ᜈ.tde.dbg)
			{
				cornerDirection = li.ᜀ(reader.Value);
			}
		}
		// Moves the reader from the last attribute back to the element, so the IsEmptyElement test
		// in ReadXml sees the element itself.
		reader.MoveToElement();
	}
	#endregion

	#region Constructors
	public SpacingElement2(XmlReader reader)
		: base(reader)
	{
	}

	public SpacingElement2()
	{
	}
	#endregion

	#region Protected methods

	protected override void ResetCornerDirection()
	{
		cornerDirection = DefaultCornerDirection;
	}

	protected override void InitializeState()
	{
	}

	protected override void ClearState()
	{
	}
	#endregion

	#region Public's
	public override void WriteXml(string prefix, XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		// A default value writes no attribute, and a later read that finds no attribute leaves the
		// field at its current value.
		if (cornerDirection != DefaultCornerDirection)
		{
			writer.WriteAttributeString(ᜈ.tde.dbg, li.ᜀ(cornerDirection));
		}
		writer.WriteEndElement();
	}
	#endregion

	#region Properties
	public TransitionCornerDirection CornerDirection()
	{
		return cornerDirection;
	}

	public void CornerDirection(TransitionCornerDirection value)
	{
		cornerDirection = value;
	}
	#endregion

	#region Public's Delegates
	public delegate SpacingElement2 CornerDirectionFactory();
	public delegate void CornerDirectionHandler(SpacingElement2 element);
	public delegate void CornerDirectionAction(SpacingElement2 element);
	#endregion
}
