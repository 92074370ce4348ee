/*
 * Reads and writes one XML element that carries three margin values and an ordered list of typed
 * child elements. Reading parses the element's attributes into the margins, then walks its child
 * elements and wraps each recognized one in a ChildElement whose wrapped type depends on the local
 * name. Writing emits the start tag, then each margin that is not NaN, then each child in list
 * order, then the end tag. Children can also be appended through AddChild or created by name
 * through the Factory delegate, which points at CreateChild once InitializeFactory has run. Three
 * lazily built tables in AttributeNames map names to case indexes 0 to 27, and the three switches
 * give each index the same child type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Represents an Office Open XML element with margin values and child elements.
/// </summary>
internal class ElementMargins : XmlElementBase2
{
    /// <summary>
    /// Margin fields hold NaN until set, and NaN means the attribute is left out on write. A plain
    /// integer attribute is stored divided by 1000, and a percent attribute is stored as its
    /// number.
    /// </summary>
    private float leftMargin;
    private float topMargin;
    private float rightMargin;
    /// <summary>
    /// Insertion order is kept, and WriteElement writes children in this order.
    /// </summary>
    private List<ChildElement> children;
    /// <summary>
    /// Null until InitializeFactory runs, and the Factory property returns it as is.
    /// </summary>
    private ChildElement.ElementHandler factory;
    /// <summary>
    /// Reads the attributes and the child elements from the XML reader.
    /// </summary>
    /// <param name="A_0">Xml reader.</param>
	protected override void ReadElement(XmlReader A_0)
	{
	    // The element name is captured before ReadAttributes moves the reader onto attribute
	    // nodes, where LocalName would be an attribute's name. The loop below uses it to find this
	    // element's end tag.
	    var len = A_0.LocalName;
		ReadAttributes(A_0);
		// A self-closing element has no children or end tag, so reading stops after its
		// attributes.
		if (A_0.IsEmptyElement)
			return;

        // When true, the reader already sits on an unread node because of Skip. The next pass then
        // examines that node instead of calling Read, which would pass over it.
        bool flag = false;
		// Read runs only when flag is false, or when flag is true and the reader is at EOF, in
		// which case Read returns false and ends the loop.
		while((flag && !A_0.EOF) || A_0.Read())
		{
			// Only the local name is compared, not the namespace, so the first end tag with this
			// name ends the loop.
			if (A_0.NodeType == XmlNodeType.EndElement && A_0.LocalName == len)
				break;

			flag = false;
			// Text, whitespace, comments and other end tags are passed over, and only element
			// nodes are dispatched.
			if (A_0.NodeType != XmlNodeType.Element)
				continue;

			// The name-to-index table is built once on first use and stored in a field of
			// AttributeNames, so later reads by any instance reuse it. The capacity of 28 matches
			// the 28 entries.
			if (AttributeNames.ᦧ == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(28);
				names.Add(TextLineFormatCollection.b("", 17), 0);
				names.Add(TextLineFormatCollection.b("", 17), 1);
				names.Add(TextLineFormatCollection.b("", 17), 2);
				names.Add(TextLineFormatCollection.b("", 17), 3);
				names.Add(TextLineFormatCollection.b("", 17), 4);
				names.Add(TextLineFormatCollection.b("", 17), 5);
				names.Add(TextLineFormatCollection.b("", 17), 6);
				names.Add(TextLineFormatCollection.b("", 17), 7);
				names.Add(TextLineFormatCollection.b("", 17), 8);
				names.Add(TextLineFormatCollection.b("", 17), 9);
				names.Add(TextLineFormatCollection.b("", 17), 10);
				names.Add(TextLineFormatCollection.b("", 17), 11);
				names.Add(TextLineFormatCollection.b("", 17), 12);
				names.Add(TextLineFormatCollection.b("", 17), 13);
				names.Add(TextLineFormatCollection.b("", 17), 14);
				names.Add(TextLineFormatCollection.b("", 17), 15);
				names.Add(TextLineFormatCollection.b("", 17), 16);
				names.Add(TextLineFormatCollection.b("", 17), 17);
				names.Add(TextLineFormatCollection.b("", 17), 18);
				names.Add(TextLineFormatCollection.b("", 17), 19);
				names.Add(TextLineFormatCollection.b("", 17), 20);
				names.Add(TextLineFormatCollection.b("", 17), 21);
				names.Add(TextLineFormatCollection.b("", 17), 22);
				names.Add(TextLineFormatCollection.b("", 17), 23);
				names.Add(TextLineFormatCollection.b("", 17), 24);
				names.Add(TextLineFormatCollection.b("", 17), 25);
				names.Add(TextLineFormatCollection.b("", 17), 26);
				names.Add(TextLineFormatCollection.b("", 17), 27);
				AttributeNames.ᦧ = names;
			}

			// A name that is not in the table gives -1 and falls to the default case.
			switch(AttributeNames.ᦧ.TryGetValue(A_0.LocalName, out int val) ? val : -1)
			{
			case 0:
				// Each case wraps a child built from the reader at its current position and
				// appends it. Indexes 2, 3, 4, 8, 9, 26 and 27 use dedicated types, and every
				// other index uses ElementNode. CreateChild and WriteElement use the same pairing.
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 1:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 2:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ParagraphElement(A_0)));
				break;
			case 3:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new BreakElement(A_0)));
				break;
			case 4:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new BrushNode(A_0)));
				break;
			case 5:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 6:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 7:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 8:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new OutlineElement2(A_0)));
				break;
			case 9:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new OutlineElement2(A_0)));
				break;
			case 10:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 11:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 12:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 13:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 14:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 15:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 16:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 17:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 18:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 19:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 20:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 21:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 22:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 23:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 24:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 25:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ElementNode(A_0)));
				break;
			case 26:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new ColorEntry(A_0)));
				break;
			case 27:
				children.Add(ChildElement.ᜀ(TextLineFormatCollection.b("", 17), new HyperlinkElement(A_0)));
				break;
			default:
				// Skip moves past the whole unknown subtree onto the next node. Setting flag keeps
				// the loop's next Read from passing over that node.
				A_0.Skip();
				flag = true;
				break;
			}
		}
	}
    /// <summary>
    /// Walks every attribute of the current element and fills the margin fields. The reader is then
    /// returned to the element node.
    /// </summary>
    private void ReadAttributes(XmlReader A_0)
	{
        while (A_0.MoveToNextAttribute())
		{
            // Attributes whose prefix matches this string are ignored without parsing.
            if (A_0.Prefix == TextLineFormatCollection.b("", 0))
                continue;

            // A null result means the attribute is not one this class keeps, so it is skipped.
            string name = ᜂ(A_0);
            if (name == null)
                continue;

            // The value's last character picks the format. For example, "12.5%" is parsed without
            // the sign and stored as 12.5, while "25000" is parsed as an integer and stored as 25.
            // An empty value has no last character, and the indexing throws.
            if (name == TextLineFormatCollection.b("", 0))
                leftMargin = A_0.Value[A_0.Value.Length - 1] == '%' ? (float)System.Xml.XmlConvert.ToDouble(A_0.Value.Substring(0, A_0.Value.Length - 1)) : XmlConvert.ToInt32(A_0.Value) / 1000f;
            else if (name == TextLineFormatCollection.b("", 0))
                topMargin = A_0.Value[A_0.Value.Length - 1] == '%' ? (float)System.Xml.XmlConvert.ToDouble(A_0.Value.Substring(0, A_0.Value.Length - 1)) : XmlConvert.ToInt32(A_0.Value) / 1000f;
            else if (name == TextLineFormatCollection.b("", 0))
                rightMargin = A_0.Value[A_0.Value.Length - 1] == '%' ? (float)System.Xml.XmlConvert.ToDouble(A_0.Value.Substring(0, A_0.Value.Length - 1)) : XmlConvert.ToInt32(A_0.Value) / 1000f;
        }
        // Returning to the element node is required because IsEmptyElement reports false when the
        // reader is on an attribute, and ReadElement checks it next.
        A_0.MoveToElement();
    }
    /// <summary>
    /// Initializes a new instance of the ElementMargins
    /// class from the specified XmlReader.
    /// </summary>
    /// <param name="A_0">The XmlReader to read from.</param>
	public ElementMargins(XmlReader A_0) : base(A_0) {}
    /// <summary>
    /// Initializes a new instance of the ElementMargins
    /// class.
    /// </summary>
	public ElementMargins() {}
    /// <summary>
	/// Clears all property values of the ElementMargins object.
	/// </summary>
    protected override void InitializeDefaults()
	{
        // NaN marks each margin as unset, so WriteElement skips it.
        leftMargin = float.NaN;
        topMargin = float.NaN;
        rightMargin = float.NaN;
        // Every add path in this class, which is ReadElement, CreateChild and AddChild, appends to
        // this list, so it must exist before any of them runs.
        children = new List<ChildElement>();
    }
    protected override void InitializeFactory()
	{
        // Binds the exposed factory to CreateChild, so each call through Factory also appends the
        // new child to this element.
        this.factory = new ChildElement.ElementHandler(CreateChild);
    }
    protected override void ResetState()
	{
    }
    /// <summary>
    /// A_0 is the local name and A_2 the namespace passed to WriteStartElement, with a null prefix
    /// so the writer picks one. Margin attributes come before any child, because XmlWriter accepts
    /// attributes only before the element's content.
    /// </summary>
    public override void WriteElement(string A_0, XmlWriter A_1, string A_2)
	{
		A_1.WriteStartElement(A_0, A_2, null);
		if (!float.IsNaN(leftMargin))
			A_1.WriteAttributeString(cif.ᜁ(6134) , System.Xml.XmlConvert.ToString((int)System.Math.Round((double)(leftMargin * 1000f))));
		if (!float.IsNaN(topMargin))
			A_1.WriteAttributeString(cif.ᜁ(6148) , System.Xml.XmlConvert.ToString((int)System.Math.Round((double)(topMargin * 1000f))));
		if (!float.IsNaN(rightMargin))
			A_1.WriteAttributeString(cif.ᜁ(6161) , System.Xml.XmlConvert.ToString((int)System.Math.Round((double)(rightMargin * 1000f))));
		// The value from ᜂ() selects the case and is also passed as the third argument when the
		// child is written.
		foreach(ChildElement _ in children)
		{
			string val = _.ᜂ();
			// Children for which ᜂ() returns null are left out of the output.
			if (val == null)
				continue;

			// A separate lazily built table, shared through AttributeNames in the same way as the
			// one used on read.
			if (AttributeNames.ᦨ == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(28);
				names.Add(TextLineFormatCollection.b("", 3), 0);
				names.Add(TextLineFormatCollection.b("", 3), 1);
				names.Add(TextLineFormatCollection.b("", 3), 2);
				names.Add(TextLineFormatCollection.b("", 3), 3);
				names.Add(TextLineFormatCollection.b("", 3), 4);
				names.Add(TextLineFormatCollection.b("", 3), 5);
				names.Add(TextLineFormatCollection.b("", 3), 6);
				names.Add(TextLineFormatCollection.b("", 3), 7);
				names.Add(TextLineFormatCollection.b("", 3), 8);
				names.Add(TextLineFormatCollection.b("", 3), 9);
				names.Add(TextLineFormatCollection.b("", 3), 10);
				names.Add(TextLineFormatCollection.b("", 3), 11);
				names.Add(TextLineFormatCollection.b("", 3), 12);
				names.Add(TextLineFormatCollection.b("", 3), 13);
				names.Add(TextLineFormatCollection.b("", 3), 14);
				names.Add(TextLineFormatCollection.b("", 3), 15);
				names.Add(TextLineFormatCollection.b("", 3), 16);
				names.Add(TextLineFormatCollection.b("", 3), 17);
				names.Add(TextLineFormatCollection.b("", 3), 18);
				names.Add(TextLineFormatCollection.b("", 3), 19);
				names.Add(TextLineFormatCollection.b("", 3), 20);
				names.Add(TextLineFormatCollection.b("", 3), 21);
				names.Add(TextLineFormatCollection.b("", 3), 22);
				names.Add(TextLineFormatCollection.b("", 3), 23);
				names.Add(TextLineFormatCollection.b("", 3), 24);
				names.Add(TextLineFormatCollection.b("", 3), 25);
				names.Add(TextLineFormatCollection.b("", 3), 26);
				names.Add(TextLineFormatCollection.b("", 3), 27);
				AttributeNames.ᦨ = names;
			}

			// A key missing from the table gives -1, which matches no case, so that child is
			// silently not written.
			switch(AttributeNames.ᦨ.TryGetValue(val, out int type) ? type : -1)
			{
			case 0:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6174) , A_1, _.ᜂ());
				break;
			case 1:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6213) , A_1, _.ᜂ());
				break;
			case 2:
				_.ᜁ<ParagraphElement>().WriteElement(cif.ᜁ(6230) , A_1, _.ᜂ());
				break;
			case 3:
				_.ᜁ<BreakElement>().WriteElement(cif.ᜁ(6267) , A_1, _.ᜂ());
				break;
			case 4:
				_.ᜁ<BrushNode>().WriteElement(cif.ᜁ(6297) , A_1, _.ᜂ());
				break;
			case 5:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6337) , A_1, _.ᜂ());
				break;
			case 6:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6372) , A_1, _.ᜂ());
				break;
			case 7:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6395) , A_1, _.ᜂ());
				break;
			case 8:
				_.ᜁ<OutlineElement2>().WriteElement(cif.ᜁ(6421) , A_1, _.ᜂ());
				break;
			case 9:
				_.ᜁ<OutlineElement2>().WriteElement(cif.ᜁ(6460) , A_1, _.ᜂ());
				break;
			case 10:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6485) , A_1, _.ᜂ());
				break;
			case 11:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6510) , A_1, _.ᜂ());
				break;
			case 12:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6534) , A_1, _.ᜂ());
				break;
			case 13:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6557) , A_1, _.ᜂ());
				break;
			case 14:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6576) , A_1, _.ᜂ());
				break;
			case 15:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6598) , A_1, _.ᜂ());
				break;
			case 16:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6632) , A_1, _.ᜂ());
				break;
			case 17:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6658) , A_1, _.ᜂ());
				break;
			case 18:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6684) , A_1, _.ᜂ());
				break;
			case 19:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6711) , A_1, _.ᜂ());
				break;
			case 20:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6732) , A_1, _.ᜂ());
				break;
			case 21:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6756) , A_1, _.ᜂ());
				break;
			case 22:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6779) , A_1, _.ᜂ());
				break;
			case 23:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6800) , A_1, _.ᜂ());
				break;
			case 24:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6823) , A_1, _.ᜂ());
				break;
			case 25:
				_.ᜁ<ElementNode>().WriteElement(cif.ᜁ(6845) , A_1, _.ᜂ());
				break;
			case 26:
				_.ᜁ<ColorEntry>().WriteElement(cif.ᜁ(6866) , A_1, _.ᜂ());
				break;
			case 27:
				_.ᜁ<HyperlinkElement>().WriteElement(cif.ᜁ(6888) , A_1, _.ᜂ());
				break;
			}
		}
		// Closes the element opened by WriteStartElement. A_0 and A_2 are not used again after
		// that call.
		A_1.WriteEndElement();
	}
	/// <summary>
	/// Gets the handler that creates child elements by name.
	/// </summary>
	public ChildElement.ElementHandler Factory
	{
		// Returns null if InitializeFactory has not been called.
		get { return this.factory; }
	}
    /// <summary>
    /// Creates an empty child of the type that matches name A_0, appends it to children and returns
    /// it. Calling it twice with the same name therefore adds two entries.
    /// </summary>
    private ChildElement CreateChild(string A_0)
	{
		ChildElement ele = null;
		// Concatenating a null name adds nothing, so the exception message is only the prefix
		// text.
		if (A_0 == null)
			throw new Exception(cif.ᜁ(7518) + A_0);

		// The third lazily built table, shared through AttributeNames. It is filled on the first
		// call from any instance.
		if (AttributeNames.ᦩ == null)
		{
			Dictionary<string, int> names = new Dictionary<string, int>(28);
			names.Add(TextLineFormatCollection.b("", 5), 0);
			names.Add(TextLineFormatCollection.b("", 5), 1);
			names.Add(TextLineFormatCollection.b("", 5), 2);
			names.Add(TextLineFormatCollection.b("", 5), 3);
			names.Add(TextLineFormatCollection.b("", 5), 4);
			names.Add(TextLineFormatCollection.b("", 5), 5);
			names.Add(TextLineFormatCollection.b("", 5), 6);
			names.Add(TextLineFormatCollection.b("", 5), 7);
			names.Add(TextLineFormatCollection.b("", 5), 8);
			names.Add(TextLineFormatCollection.b("", 5), 9);
			names.Add(TextLineFormatCollection.b("", 5), 10);
			names.Add(TextLineFormatCollection.b("", 5), 11);
			names.Add(TextLineFormatCollection.b("", 5), 12);
			names.Add(TextLineFormatCollection.b("", 5), 13);
			names.Add(TextLineFormatCollection.b("", 5), 14);
			names.Add(TextLineFormatCollection.b("", 5), 15);
			names.Add(TextLineFormatCollection.b("", 5), 16);
			names.Add(TextLineFormatCollection.b("", 5), 17);
			names.Add(TextLineFormatCollection.b("", 5), 18);
			names.Add(TextLineFormatCollection.b("", 5), 19);
			names.Add(TextLineFormatCollection.b("", 5), 20);
			names.Add(TextLineFormatCollection.b("", 5), 21);
			names.Add(TextLineFormatCollection.b("", 5), 22);
			names.Add(TextLineFormatCollection.b("", 5), 23);
			names.Add(TextLineFormatCollection.b("", 5), 24);
			names.Add(TextLineFormatCollection.b("", 5), 25);
			names.Add(TextLineFormatCollection.b("", 5), 26);
			names.Add(TextLineFormatCollection.b("", 5), 27);
			AttributeNames.ᦩ = names;
		}

		switch(AttributeNames.ᦩ.TryGetValue(A_0, out int type) ? type : -1)
		{
		case 0:
			// The children built here use parameterless constructors, unlike ReadElement, which
			// passes the reader. The index-to-type pairing matches the other two switches.
			ele = ChildElement.ᜀ(cif.ᜁ(6919) , new ElementNode());
			break;
		case 1:
			ele = ChildElement.ᜀ(cif.ᜁ(6933) , new ElementNode());
			break;
		case 2:
			ele = ChildElement.ᜀ(cif.ᜁ(6946) , new ParagraphElement());
			break;
		case 3:
			ele = ChildElement.ᜀ(cif.ᜁ(6968) , new BreakElement());
			break;
		case 4:
			ele = ChildElement.ᜀ(cif.ᜁ(6993) , new BrushNode());
			break;
		case 5:
			ele = ChildElement.ᜀ(cif.ᜁ(7013) , new ElementNode());
			break;
		case 6:
			ele = ChildElement.ᜀ(cif.ᜁ(7033) , new ElementNode());
			break;
		case 7:
			ele = ChildElement.ᜀ(cif.ᜁ(7052) , new ElementNode());
			break;
		case 8:
			ele = ChildElement.ᜀ(cif.ᜁ(7075) , new OutlineElement2());
			break;
		case 9:
			ele = ChildElement.ᜀ(cif.ᜁ(7100) , new OutlineElement2());
			break;
		case 10:
			ele = ChildElement.ᜀ(cif.ᜁ(7120) , new ElementNode());
			break;
		case 11:
			ele = ChildElement.ᜀ(cif.ᜁ(7140) , new ElementNode());
			break;
		case 12:
			ele = ChildElement.ᜀ(cif.ᜁ(7161) , new ElementNode());
			break;
		case 13:
			ele = ChildElement.ᜀ(cif.ᜁ(7184) , new ElementNode());
			break;
		case 14:
			ele = ChildElement.ᜀ(cif.ᜁ(7202) , new ElementNode());
			break;
		case 15:
			ele = ChildElement.ᜀ(cif.ᜁ(7222) , new ElementNode());
			break;
		case 16:
			ele = ChildElement.ᜀ(cif.ᜁ(7252) , new ElementNode());
			break;
		case 17:
			ele = ChildElement.ᜀ(cif.ᜁ(7276) , new ElementNode());
			break;
		case 18:
			ele = ChildElement.ᜀ(cif.ᜁ(7299) , new ElementNode());
			break;
		case 19:
			ele = ChildElement.ᜀ(cif.ᜁ(7326) , new ElementNode());
			break;
		case 20:
			ele = ChildElement.ᜀ(cif.ᜁ(7346) , new ElementNode());
			break;
		case 21:
			ele = ChildElement.ᜀ(cif.ᜁ(7369) , new ElementNode());
			break;
		case 22:
			ele = ChildElement.ᜀ(cif.ᜁ(7391) , new ElementNode());
			break;
		case 23:
			ele = ChildElement.ᜀ(cif.ᜁ(7411) , new ElementNode());
			break;
		case 24:
			ele = ChildElement.ᜀ(cif.ᜁ(7435) , new ElementNode());
			break;
		case 25:
			ele = ChildElement.ᜀ(cif.ᜁ(7457) , new ElementNode());
			break;
		case 26:
			ele = ChildElement.ᜀ(cif.ᜁ(7477) , new ColorEntry());
			break;
		case 27:
			ele = ChildElement.ᜀ(cif.ᜁ(7498) , new HyperlinkElement());
			break;
		default:
				// An unrecognized name throws before anything is added, so the list is unchanged
				// on failure.
				throw new Exception(cif.ᜁ(7518) + A_0);
		}
		// The returned object is the same instance held in the list, so the caller's changes to it
		// appear in later writes.
		children.Add(ele);
		return ele;
	}
	/// <summary>
    /// Adds a ChildElement object to ElementMargins.
    /// </summary>
    public void AddChild(ChildElement A_0)
    {
        // No null or duplicate check is made. The child is appended at the end and written in that
        // position.
        children.Add(A_0);
    }

    /// <summary>
    /// Gets or sets the left margin.
    /// </summary>
	public float LeftMargin {
        // Setting NaN makes WriteElement omit the left margin attribute.
        get { return leftMargin; }
        set { leftMargin = value; }
    }
    /// <summary>
    /// Gets or sets the top margin.
    /// </summary>
	public float TopMargin
	{
        // Setting NaN makes WriteElement omit the top margin attribute.
        get { return topMargin; }
        set { topMargin = value;}
    }
    /// <summary>
    /// Gets or sets the right margin.
    /// </summary>
    public float RightMargin
	{
        // Setting NaN makes WriteElement omit the right margin attribute.
        get { return rightMargin; }
        set { rightMargin = value;}
    }
    /// <summary>
    /// Gets the child elements of ElementMargins.
    /// </summary>
    public ChildElement[] GetChildren
	{
        // Each get returns a new array, so changing the array leaves the list alone. The child
        // objects themselves are shared with the list.
        get { return children.ToArray(); }
    }

    /// <summary>
    /// Represents a method that takes an ElementMargins object.
    /// </summary>
    /// <param name="A_0">The object of the ElementMargins class</param>
    public delegate void ElementAction(ElementMargins A_0);
    /// <summary>
    /// Represents a method that takes an ElementMargins object.
    /// </summary>
    /// <param name="A_0">The object of the ElementMargins class</param>
    public delegate void ElementVisitor(ElementMargins A_0);
    /// <summary>
    /// Represents a method that returns an ElementMargins object.
    /// </summary>
    public delegate ElementMargins ElementCreator();
}
