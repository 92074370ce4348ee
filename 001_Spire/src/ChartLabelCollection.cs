/*
 * Maps one chart data-label XML block to an in-memory model and back. WriteShapeElement reads the
 * child named ElementName: it rebuilds the list of LabelEntry objects and creates a helper object
 * for each optional child it finds. WriteLabels then writes the entries and the non-null helpers
 * back in a fixed order and merges the flag state and label shape kind into the Root subtree.
 * WriteShapeNodeRef and WriteShapeNode add, update or remove the shape geometry. ParseShapeType
 * and FormatShapeType convert between the stored shape name and DataLabelShapeType in matching
 * pairs.
 */
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;


/// <summary>
/// Holds the ordered label entries plus one optional field per recognised child. A null field means
/// that child was absent when read, and WriteLabels then skips it.
/// </summary>
internal class ChartLabelCollection : IEnumerable
{
	/// <summary>
	/// Holds only LabelEntry objects, because the indexer casts every item to LabelEntry. The order
	/// follows the order in which the entries were read or added.
	/// </summary>
	private ArrayList labels = new ArrayList();
	internal FlagElementSerializer2 Writer;
	internal ShapeEditor Editor;
	internal XmlElementNode Root;
	internal LabelBuilder Builder;
	internal SlideWriter SlideWriterField;
	internal NodeWriter NodeWriterField;
	internal ValueNode FormatNode;
	internal ValueNode SizeNode;
	internal ValueNode FillNode;
	internal ValueNode LineNode;
	internal ValueNode TextNode;
	internal ValueNode ShadowNode;
	internal ValueNode OffsetNode;
	/// <summary>
	/// Created during reading only when Root and its properties child both exist. Its adha value
	/// decides whether WriteLabels creates the properties and flag elements.
	/// </summary>
	internal ValueNode FlagNode;
	internal BlackWhiteModeAttribute ExtraNode;
	internal TextBodyParser ActiveWriter;
	/// <summary>
	/// Stays at the enum default until a non-empty geometry name is read. WriteLabels gives it to
	/// entries whose own shape is None and passes it to WriteShapeNodeRef.
	/// </summary>
	internal Spire.Presentation.Charts.DataLabelShapeType ShapeKind;
	/// <summary>
	/// Set only when the Root properties contain the text child. It is written back only while
	/// FlagNode.adha is true.
	/// </summary>
	internal LabelBuilder ExtraBuilder;
	internal static string ElementName;
	static ChartLabelCollection()
	{
		// Both the reading and writing methods use this single name, so they address the same
		// child of the node they are given.
		ChartLabelCollection.ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 9);
	}
	/// <summary>
	/// Reads the model from the named child of node. Only the label list is cleared first. Optional
	/// fields are assigned only when their child exists, so a second call keeps any helpers left
	/// over from an earlier read whose children are now missing.
	/// </summary>
	internal void WriteShapeElement(XmlElementNode node)
	{
		// The result is used without a null check, so node must already contain this child.
		XmlElementNode element = node.dck(ChartLabelCollection.ElementName, node.NamespaceURI);
		if (element.dck(FlagElementSerializer2.ayed, element.NamespaceURI) != null)
		{
			this.Writer = new FlagElementSerializer2();
			this.Writer.ReadFlag(element);
		}
		XmlElementNode[] entries = element.dco(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI);
		// Clearing here means a repeat read replaces the entries instead of appending to them.
		// Each element returned by dco becomes one LabelEntry, in array order.
		this.labels.Clear();
		for (int i = 0; i < entries.Length; i++)
		{
			XmlElementNode entry = entries[i];
			this.labels.Add(new LabelEntry(entry));
		}
		if (element.dck(ShapeEditor.aijs, element.NamespaceURI) != null)
		{
			this.Editor = new ShapeEditor();
			this.Editor.aiju(element);
		}
		// Root keeps a reference to the element as read. WriteLabels edits this same node later
		// and appends it to the output.
		this.Root = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI);
		if (this.Root != null)
		{
			XmlElementNode properties = this.Root.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), this.Root.NamespaceURI);
			if (properties != null)
			{
				XmlElementNode flagElement = properties.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), Spire.Presentation.Collections.TextLineFormatCollection.b("", 16));
				// FlagNode is created whenever properties exist, even without a flag element. In
				// that case adha keeps the value the ValueNode constructor gives it.
				this.FlagNode = new ValueNode(NodeKind2.Fill);
				if (flagElement != null)
				{
					this.FlagNode.adha = flagElement.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), "", true);
				}
				XmlElementNode textElement = properties.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), Spire.Presentation.Collections.TextLineFormatCollection.b("", 16));
				if (textElement != null)
				{
					// Rebuilds the text element as a new node, using the name and namespace passed
					// here plus the dcj() value of the source. The inner XML is copied and the
					// copy replaces the original, so that ExtraBuilder.aqck parses the rebuilt
					// form.
					XmlElementNode textCopy = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), properties.NamespaceURI, textElement.dcj());
					textCopy.InnerXml = textElement.InnerXml;
					properties.AppendChild(textCopy);
					properties.RemoveChild(textElement);
					this.ExtraBuilder = new LabelBuilder();
					this.ExtraBuilder.aqck(properties);
					// After parsing, the copy is removed as well, so the text child is no longer
					// in Root's properties. WriteLabels regenerates it from ExtraBuilder.
					properties.RemoveChild(textCopy);
				}
				XmlElementNode shapeElement = properties.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), Spire.Presentation.Collections.TextLineFormatCollection.b("", 16));
				if (shapeElement != null)
				{
					XmlElementNode geometry = shapeElement.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), Spire.Presentation.Collections.TextLineFormatCollection.b("", 16));
					if (geometry != null)
					{
						string shapeName = geometry.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16));
						// An empty attribute leaves ShapeKind unchanged. Any non-empty name not in
						// the lookup table gives None, through ParseShapeType.
						if (shapeName.Length > 0)
						{
							this.ShapeKind = ChartLabelCollection.ParseShapeType(shapeName);
						}
					}
				}
			}
		}
		if (element.dck(LabelBuilder.aqcj, element.NamespaceURI) != null)
		{
			this.Builder = new LabelBuilder();
			this.Builder.aqck(element);
		}
		if (element.dck(SlideWriter.adhj, element.NamespaceURI) != null)
		{
			this.SlideWriterField = new SlideWriter();
			this.SlideWriterField.adhk(element);
		}
		if (element.dck(NodeWriter.dqu, element.NamespaceURI) != null)
		{
			this.NodeWriterField = new NodeWriter();
			this.NodeWriterField.dqv(element);
		}
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			this.NodeWriterField = new NodeWriter();
			this.NodeWriterField.dqv(element);
		}
		// Each ValueNode below is created only when its child is present and is tagged with its
		// NodeKind2. adhb reads that ValueNode's content from the element.
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			this.FormatNode = new ValueNode(NodeKind2.Format);
			this.FormatNode.adhb(element);
		}
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			this.SizeNode = new ValueNode(NodeKind2.Size);
			this.SizeNode.adhb(element);
		}
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			this.FillNode = new ValueNode(NodeKind2.Fill);
			this.FillNode.adhb(element);
		}
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			this.LineNode = new ValueNode(NodeKind2.Line);
			this.LineNode.adhb(element);
		}
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			this.TextNode = new ValueNode(NodeKind2.Text);
			this.TextNode.adhb(element);
		}
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			this.ShadowNode = new ValueNode(NodeKind2.Shadow);
			this.ShadowNode.adhb(element);
		}
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			this.OffsetNode = new ValueNode(NodeKind2.Offset);
			this.OffsetNode.adhb(element);
		}
		// The node found here is kept as ExtraNode, or null when it is absent, and WriteLabels
		// appends it back as it is.
		this.ExtraNode = (BlackWhiteModeAttribute)(object)element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI);
		if (element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI) != null)
		{
			// The parser is built without a slide, and atoj reads the named child from element.
			this.ActiveWriter = new TextBodyParser((Spire.Presentation.IActiveSlide)null);
			this.ActiveWriter.atoj(element, Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), element.NamespaceURI);
		}
	}
	/// <summary>
	/// Writes the model into the ElementName child of node. It emits the label entries first, then
	/// each non-null helper, then the Root subtree. If that child ends up with no children, it is
	/// removed from its parent.
	/// </summary>
	internal void WriteLabels(XmlElementNode node)
	{
		// The element from dcl must have a parent, because it is removed from ParentNode when
		// nothing is written into it.
		XmlElementNode element = node.dcl(ChartLabelCollection.ElementName, node.NamespaceURI);
		foreach (LabelEntry current in this)
		{
			// This assignment changes the entry itself, so after one write the entry keeps the
			// collection shape kind. For example, an entry with None and a ShapeKind of Oval
			// writes, and keeps, Oval.
			if (current.bbhj == Spire.Presentation.Charts.DataLabelShapeType.None && this.ShapeKind != Spire.Presentation.Charts.DataLabelShapeType.None)
			{
				current.bbhj = this.ShapeKind;
			}
			current.bbhn(element);
		}
		// The helpers are appended in this fixed sequence, which does not depend on the order in
		// which their children appeared when read. Reordering these blocks changes the order of
		// the output elements.
		if (this.SlideWriterField != null)
		{
			this.SlideWriterField.adhl(element);
		}
		if (this.ExtraNode != null)
		{
			element.AppendChild(this.ExtraNode);
		}
		if (this.ActiveWriter != null)
		{
			this.ActiveWriter.atok(element, Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), element.NamespaceURI);
		}
		if (this.Editor != null)
		{
			this.Editor.aijv(element);
		}
		if (this.LineNode != null)
		{
			this.LineNode.adhc(element);
		}
		if (this.OffsetNode != null)
		{
			this.OffsetNode.adhc(element);
		}
		if (this.SizeNode != null)
		{
			this.SizeNode.adhc(element);
		}
		if (this.ShadowNode != null)
		{
			this.ShadowNode.adhc(element);
		}
		if (this.TextNode != null)
		{
			this.TextNode.adhc(element);
		}
		if (this.FormatNode != null)
		{
			this.FormatNode.adhc(element);
		}
		if (this.NodeWriterField != null)
		{
			this.NodeWriterField.dqw(element);
		}
		if (this.Writer != null)
		{
			this.Writer.WriteFlag(element);
		}
		if (this.FillNode != null)
		{
			this.FillNode.adhc(element);
		}
		if (this.Builder != null)
		{
			this.Builder.aqcl(element);
		}
		// Merges the FlagNode state into Root. An existing flag element is always updated. A
		// missing properties or flag element, or a missing Root, is created only when adha is
		// true, so a false flag never adds new elements.
		if (this.Root != null)
		{
			XmlElementNode properties = this.Root.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), this.Root.NamespaceURI);
			if (properties != null)
			{
				XmlElementNode flagElement = properties.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
				if (flagElement != null)
				{
					// This branch reads FlagNode.adha directly. It therefore expects FlagNode to
					// have been set, as reading does whenever properties exist.
					flagElement.dcn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), "", this.FlagNode.adha);
				}
				else
				{
					if (this.FlagNode != null && this.FlagNode.adha)
					{
						XmlElementNode newFlag = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), properties.dcj());
						newFlag.dcn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), "", this.FlagNode.adha);
						properties.AppendChild(newFlag);
					}
				}
			}
			else
			{
				// Builds the properties element with two fixed attributes under the existing Root,
				// then adds the flag element inside it.
				if (this.FlagNode != null && this.FlagNode.adha)
				{
					properties = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), this.Root.NamespaceURI, this.Root.dcj());
					properties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
					properties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
					this.Root.AppendChild(properties);
					XmlElementNode newFlag = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), properties.dcj());
					newFlag.dcn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), "", this.FlagNode.adha);
					properties.AppendChild(newFlag);
				}
			}
		}
		else
		{
			// With no Root at all, the Root, properties and flag elements are all created here,
			// and the new Root is stored back into the field.
			if (this.FlagNode != null && this.FlagNode.adha)
			{
				this.Root = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), element.NamespaceURI, element.dcj());
				XmlElementNode properties = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), this.Root.NamespaceURI, this.Root.dcj());
				properties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
				properties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
				this.Root.AppendChild(properties);
				XmlElementNode newFlag = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), properties.dcj());
				newFlag.dcn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), "", this.FlagNode.adha);
				properties.AppendChild(newFlag);
			}
		}
		// The ref argument lets this call create Root when a shape kind is set and none existed.
		// Root is therefore checked again, after the call, before it is appended.
		ChartLabelCollection.WriteShapeNodeRef(ref this.Root, this.ShapeKind, element);
		if (this.Root != null)
		{
			element.AppendChild(this.Root);
		}
		// An empty child would otherwise stay in the output. This applies when no entries were
		// written, every helper is null and no Root was needed.
		if (element.ChildNodes.Count == 0)
		{
			element.ParentNode.RemoveChild(element);
		}
		// Runs after Root is appended, and edits that same node, so the text child it writes still
		// ends up in the output. It first removes any stale text child so that only one remains.
		if (this.FlagNode != null && this.FlagNode.adha && this.ExtraBuilder != null)
		{
			XmlElementNode properties = this.Root.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), this.Root.NamespaceURI);
			XmlElementNode oldText = properties.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
			if (oldText != null)
			{
				properties.RemoveChild(oldText);
			}
			this.ExtraBuilder.aqcl(properties);
			XmlElementNode written = properties.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), properties.NamespaceURI);
			// The element that aqcl wrote is rebuilt under the name and namespace passed here,
			// with its inner XML copied, and then takes the place of the original. This reverses
			// the rebuild done while reading.
			XmlElementNode renamed = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), written.dcj());
			renamed.InnerXml = written.InnerXml;
			properties.RemoveChild(written);
			properties.AppendChild(renamed);
		}
	}
	/// <summary>
	/// Builds a new shape-properties subtree and prepends it, so it becomes the first child of
	/// parent. The geometry element's attribute is the string that FormatShapeType returns for
	/// shapeType.
	/// </summary>
	internal static void WriteShapeNode(XmlElementNode parent, Spire.Presentation.Charts.DataLabelShapeType shapeType)
	{
		XmlElementNode shapeProperties = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), parent.dcj());
		shapeProperties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8));
		parent.PrependChild(shapeProperties);
		XmlElementNode geometry = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), shapeProperties.dcj());
		// A kind with no mapping, such as None, gives an empty string here. Callers only reach
		// this method with a kind other than None.
		string localName = ChartLabelCollection.FormatShapeType(shapeType);
		geometry.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), localName);
		shapeProperties.AppendChild(geometry);
		XmlElementNode adjustList = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), geometry.dcj());
		geometry.AppendChild(adjustList);
		XmlElementNode innerNode = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), shapeProperties.dcj());
		XmlElementNode wrapperNode = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), shapeProperties.dcj());
		shapeProperties.AppendChild(innerNode);
		wrapperNode.AppendChild(innerNode);
		shapeProperties.AppendChild(wrapperNode);
	}
	/// <summary>
	/// Keeps the shape geometry under root in line with shapeType. None removes an existing shape
	/// element. Any other kind creates the missing Root and properties elements and then builds or
	/// updates the geometry.
	/// </summary>
	internal static void WriteShapeNodeRef(ref XmlElementNode root, Spire.Presentation.Charts.DataLabelShapeType shapeType, XmlElementNode owner)
	{
		// With None, nothing is created, so a missing Root stays null and nothing is appended for
		// it.
		if (shapeType == Spire.Presentation.Charts.DataLabelShapeType.None)
		{
			if (root != null)
			{
				XmlElementNode properties = root.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), root.NamespaceURI);
				if (properties != null)
				{
					XmlElementNode shapeElement = properties.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
					if (shapeElement != null)
					{
						properties.RemoveChild(shapeElement);
					}
				}
			}
		}
		else
		{
			// Creates Root, a properties element with two fixed attributes, and a full shape
			// subtree. The new Root is returned through the ref parameter.
			if (root == null)
			{
				root = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), owner.NamespaceURI, owner.dcj());
				XmlElementNode properties = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), root.NamespaceURI, root.dcj());
				properties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
				properties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
				root.AppendChild(properties);
				ChartLabelCollection.WriteShapeNode(properties, shapeType);
			}
			else
			{
				XmlElementNode properties = root.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), root.NamespaceURI);
				if (properties == null)
				{
					properties = new XmlElementNode(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), root.NamespaceURI, root.dcj());
					properties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
					properties.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
					root.AppendChild(properties);
					ChartLabelCollection.WriteShapeNode(properties, shapeType);
				}
				else
				{
					XmlElementNode shapeElement = properties.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
					// A missing shape element is built from scratch. An existing one keeps its
					// other content, and only the geometry attribute is rewritten.
					if (shapeElement == null)
					{
						ChartLabelCollection.WriteShapeNode(properties, shapeType);
					}
					else
					{
						// If the shape element exists but has no geometry child, the new shape
						// kind is not written.
						XmlElementNode geometry = shapeElement.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
						if (geometry != null)
						{
							string shapeName = ChartLabelCollection.FormatShapeType(shapeType);
							geometry.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), shapeName);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Turns a stored shape name into a DataLabelShapeType in two steps. The string first maps to
	/// an index through a shared dictionary, and the switch then maps that index to the enum. For
	/// example, "oval_callout" becomes 9, which becomes OvalCallout.
	/// </summary>
	internal static Spire.Presentation.Charts.DataLabelShapeType ParseShapeType(string name)
	{
		Spire.Presentation.Charts.DataLabelShapeType result;
		if (name != null)
		{
			// The 14-entry table is built on first use and then kept in NameLookup.bdif for all
			// later calls.
			if (NameLookup.bdif == null)
			{
				NameLookup.bdif = new Dictionary<string, int>(14)
				{

					{
							"rectangle",
							0
						},

					{
							"rounded_rectangle",
							1
						},

					{
							"oval",
							2
						},

					{
							"right_arrow_callout",
							3
						},

					{
							"down_arrow_callout",
							4
						},

					{
							"left_arrow_callout",
							5
						},

					{
							"up_arrow_callout",
							6
						},

					{
							"rectangular_callout",
							7
						},

					{
							"rounded_rectangular_callout",
							8
						},

					{
							"oval_callout",
							9
						},

					{
							"line_callout_1_no_border",
							10
						},

					{
							"line_callout_2_no_border",
							11
						},

					{
							"line_callout_3_no_border",
							12
						},

					{
							"line_callout_4_no_border",
							13
						}
				};
			}
			int num;
			// The lookup is case-sensitive and exact, so "Oval" with a capital letter is not found
			// and falls through to None.
			if (NameLookup.bdif.TryGetValue(name, out num))
			{
				switch (num)
				{
				case 0:
					result = Spire.Presentation.Charts.DataLabelShapeType.Rectangle;
					return result;
				case 1:
					result = Spire.Presentation.Charts.DataLabelShapeType.RoundedRectangle;
					return result;
				case 2:
					result = Spire.Presentation.Charts.DataLabelShapeType.Oval;
					return result;
				case 3:
					result = Spire.Presentation.Charts.DataLabelShapeType.RightArrowCallout;
					return result;
				case 4:
					result = Spire.Presentation.Charts.DataLabelShapeType.DownArrowCallout;
					return result;
				case 5:
					result = Spire.Presentation.Charts.DataLabelShapeType.LeftArrowCallout;
					return result;
				case 6:
					result = Spire.Presentation.Charts.DataLabelShapeType.UpArrowCallout;
					return result;
				case 7:
					result = Spire.Presentation.Charts.DataLabelShapeType.RectangularCallout;
					return result;
				case 8:
					result = Spire.Presentation.Charts.DataLabelShapeType.RoundedRectangularCallout;
					return result;
				case 9:
					result = Spire.Presentation.Charts.DataLabelShapeType.OvalCallout;
					return result;
				case 10:
					result = Spire.Presentation.Charts.DataLabelShapeType.LineCallout1;
					return result;
				case 11:
					result = Spire.Presentation.Charts.DataLabelShapeType.LineCallout2;
					return result;
				case 12:
					result = Spire.Presentation.Charts.DataLabelShapeType.AccentCallout1;
					return result;
				case 13:
					result = Spire.Presentation.Charts.DataLabelShapeType.AccentCallout2;
					return result;
				}
			}
		}
		// A null name, an unknown name, or an index without a case all end here with None.
		result = Spire.Presentation.Charts.DataLabelShapeType.None;
		return result;
	}
	/// <summary>
	/// Inverse of ParseShapeType. Every kind that ParseShapeType can return maps back to the same
	/// string, so reading and writing a shape kind returns the kind unchanged.
	/// </summary>
	internal static string FormatShapeType(Spire.Presentation.Charts.DataLabelShapeType shapeType)
	{
		string result;
		switch (shapeType)
		{
		case Spire.Presentation.Charts.DataLabelShapeType.Rectangle:
			result = "rectangle";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.RoundedRectangle:
			result = "rounded_rectangle";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.Oval:
			result = "oval";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.RightArrowCallout:
			result = "right_arrow_callout";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.DownArrowCallout:
			result = "down_arrow_callout";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.LeftArrowCallout:
			result = "left_arrow_callout";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.UpArrowCallout:
			result = "up_arrow_callout";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.RectangularCallout:
			result = "rectangular_callout";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.RoundedRectangularCallout:
			result = "rounded_rectangular_callout";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.OvalCallout:
			result = "oval_callout";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.LineCallout1:
			result = "line_callout_1_no_border";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.LineCallout2:
			result = "line_callout_2_no_border";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.AccentCallout1:
			// AccentCallout1 and AccentCallout2 are written with the numbered callout names 3 and
			// 4, and ParseShapeType maps those same names back to the accent kinds.
			result = "line_callout_3_no_border";
			return result;
		case Spire.Presentation.Charts.DataLabelShapeType.AccentCallout2:
			result = "line_callout_4_no_border";
			return result;
		}
		// None and any other unmapped kind give an empty string. Reading an empty geometry
		// attribute leaves ShapeKind unchanged.
		result = "";
		return result;
	}
	/// <summary>
	/// Counts only the label entries, not the optional helper fields.
	/// </summary>
	public int LabelCount()
	{
		return this.labels.Count;
	}
	/// <summary>
	/// Index must be in the range 0 to LabelCount() - 1. Outside it, ArrayList throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public LabelEntry this[int index]
	{
		get
		{
			return (LabelEntry)this.labels[index];
		}
	}
	/// <summary>
	/// Returns the zero-based position at which the entry was stored. Duplicates are allowed.
	/// </summary>
	internal int Add(LabelEntry entry)
	{
		return this.labels.Add(entry);
	}
	/// <summary>
	/// Enumerates the ArrayList directly, so adding or removing entries during a foreach, including
	/// the one in WriteLabels, throws InvalidOperationException.
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		return this.labels.GetEnumerator();
	}
}
