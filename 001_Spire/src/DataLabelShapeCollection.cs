/*
 * Reads and writes the XML of a group of data-label shapes. ReadShapes steps into a named root
 * child, keeps each optional sub-element in its own serializer field or as a kept node, and
 * collects the repeated entry elements into an item list. WriteShapes recreates that root child
 * and writes the stored parts back in a fixed order. The label shape type is read from a nested
 * style attribute; on write it is given to entries lacking their own type and applied to the shape
 * node through ApplyShapeStyle. ParseShapeType and FormatShapeType convert between attribute
 * strings and DataLabelShapeType values.
 */
using System.Collections.Generic;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

/// <summary>
/// Each serializer field stays null unless ReadShapes found its element, and WriteShapes skips null
/// fields, so elements absent on read are not written back.
/// </summary>
internal class DataLabelShapeCollection : System.Collections.IEnumerable
{
	internal FlagSerializer2 GroupWriter;
	internal DataLabelPositionSerializer TextBodyWriter;
	/// <summary>
	/// Kept as the live element read from the source and edited in place on write, rather than
	/// rebuilt from separate fields.
	/// </summary>
	internal ElementNode ShapeNode;
	internal ShapeNodeCopier NodeCopier;
	internal ReferenceSerializer StyleWriter;
	internal ShadowSerializer2 ListWriter;
	internal EnumAttributeSerializer ColorWriter;
	internal EnumAttributeSerializer KindOneWriter;
	internal EnumAttributeSerializer OffsetWriter;
	internal EnumAttributeSerializer FillWriter;
	internal EnumAttributeSerializer LineWriter;
	internal EnumAttributeSerializer EffectWriter;
	internal EnumAttributeSerializer KindFiveWriter;
	internal EnumAttributeSerializer VisibilityWriter;
	/// <summary>
	/// Holds the raw child element and is appended unchanged on write; the cast requires that
	/// element to be a ColorModeSettings or null, or it throws InvalidCastException.
	/// </summary>
	internal ColorModeSettings GeometryNode;
	internal ActiveSlideWriter SlideWriter;
	/// <summary>
	/// The enum's default value means "no shape type" both when WriteShapes fills entries and in
	/// ApplyShapeStyle.
	/// </summary>
	internal DataLabelShapeType ShapeType;
	/// <summary>
	/// Set only when the source child under the properties node existed on read; WriteShapes uses
	/// it to put that child back when visibility is enabled.
	/// </summary>
	internal ShapeNodeCopier ChildNodeCopier;
	internal static string RootElementName = TextLineFormatCollection.b("", 12);

	/// <summary>
	/// The root child must exist, because node is reassigned to it and dereferenced at once.
	/// </summary>
	internal void ReadShapes(ElementNode node)
	{
		node = node.dcg(RootElementName, node.NamespaceURI);
		if (node.dcg(FlagSerializer2.aydy, node.NamespaceURI) != null)
		{
			GroupWriter = new FlagSerializer2();
			GroupWriter.ReadFlag(node);
		}
		ElementNode[] entryNodes = node.dck(TextLineFormatCollection.b("", 2), node.NamespaceURI);
		// Clearing first makes a repeated read replace the entries instead of adding to them.
		items.Clear();
		foreach (ElementNode entryNode in entryNodes)
		{
			items.Add(new SlideXmlHandler(entryNode));
		}
		if (node.dcg(DataLabelPositionSerializer.ElementName, node.NamespaceURI) != null)
		{
			TextBodyWriter = new DataLabelPositionSerializer();
			TextBodyWriter.ReadDataLabelPosition(node);
		}
		ShapeNode = node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI);
		if (ShapeNode != null)
		{
			ElementNode propertiesNode = ShapeNode.dcg(TextLineFormatCollection.b("", 2), ShapeNode.NamespaceURI);
			if (propertiesNode != null)
			{
				ElementNode visibilityNode = propertiesNode.dcg(TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2));
				// Created whenever the properties node exists, even with no visibility element, in
				// which case IsEnabled keeps its initial value.
				VisibilityWriter = new EnumAttributeSerializer((AttributeKind2)6);
				if (visibilityNode != null)
				{
					VisibilityWriter.IsEnabled = visibilityNode.dcg(TextLineFormatCollection.b("", 2), "", true);
				}
				ElementNode sourceNode = propertiesNode.dcg(TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2));
				if (sourceNode != null)
				{
					// The source child is replaced by a copy named with the properties node's
					// namespace, ChildNodeCopier reads from the properties node, and then the copy
					// is removed. After reading, the kept ShapeNode therefore has no such child,
					// and WriteShapes rebuilds it.
					ElementNode copyNode = new ElementNode(TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2), propertiesNode.NamespaceURI, sourceNode.dcf());
					copyNode.InnerXml = sourceNode.InnerXml;
					propertiesNode.AppendChild(copyNode);
					propertiesNode.RemoveChild(sourceNode);
					ChildNodeCopier = new ShapeNodeCopier();
					ChildNodeCopier.aqcf(propertiesNode);
					propertiesNode.RemoveChild(copyNode);
				}
				ElementNode styleNode = propertiesNode.dcg(TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2));
				if (styleNode != null)
				{
					ElementNode styleValueNode = styleNode.dcg(TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2));
					if (styleValueNode != null)
					{
						string shapeTypeName = styleValueNode.GetAttribute(TextLineFormatCollection.b("", 2));
						// An empty attribute leaves ShapeType unchanged, while an unknown
						// non-empty string becomes DataLabelShapeType.None through ParseShapeType.
						if (shapeTypeName.Length > 0)
						{
							ShapeType = ParseShapeType(shapeTypeName);
						}
					}
				}
			}
		}
		// From here on, each optional element is detected by name and parsed from the root node by
		// its own serializer.
		if (node.dcg(ShapeNodeCopier.aqce, node.NamespaceURI) != null)
		{
			NodeCopier = new ShapeNodeCopier();
			NodeCopier.aqcf(node);
		}
		if (node.dcg(ReferenceSerializer.adhd, node.NamespaceURI) != null)
		{
			StyleWriter = new ReferenceSerializer();
			StyleWriter.ReadReference(node);
		}
		if (node.dcg(ShadowSerializer2.dqq, node.NamespaceURI) != null)
		{
			ListWriter = new ShadowSerializer2();
			ListWriter.dqr(node);
		}
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			ListWriter = new ShadowSerializer2();
			ListWriter.dqr(node);
		}
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			ColorWriter = new EnumAttributeSerializer((AttributeKind2)0);
			ColorWriter.ReadEnumAttribute(node);
		}
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			KindOneWriter = new EnumAttributeSerializer((AttributeKind2)1);
			KindOneWriter.ReadEnumAttribute(node);
		}
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			OffsetWriter = new EnumAttributeSerializer((AttributeKind2)6);
			OffsetWriter.ReadEnumAttribute(node);
		}
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			FillWriter = new EnumAttributeSerializer((AttributeKind2)2);
			FillWriter.ReadEnumAttribute(node);
		}
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			LineWriter = new EnumAttributeSerializer((AttributeKind2)3);
			LineWriter.ReadEnumAttribute(node);
		}
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			EffectWriter = new EnumAttributeSerializer((AttributeKind2)4);
			EffectWriter.ReadEnumAttribute(node);
		}
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			KindFiveWriter = new EnumAttributeSerializer((AttributeKind2)5);
			KindFiveWriter.ReadEnumAttribute(node);
		}
		// The cast runs on the raw lookup result; when the lookup finds nothing, GeometryNode is
		// null and WriteShapes skips it.
		GeometryNode = (ColorModeSettings)node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI);
		if (node.dcg(TextLineFormatCollection.b("", 2), node.NamespaceURI) != null)
		{
			SlideWriter = new ActiveSlideWriter((IActiveSlide)null);
			SlideWriter.atoe(node, TextLineFormatCollection.b("", 2), node.NamespaceURI);
		}
	}

	/// <summary>
	/// Creates the root child under node and writes entries and stored parts in the order below;
	/// this output order differs from the order used in ReadShapes.
	/// </summary>
	internal void WriteShapes(ElementNode node)
	{
		node = node.dch(RootElementName, node.NamespaceURI);
		foreach (SlideXmlHandler entry in this)
		{
			// An entry keeps its own non-default shape type. Only entries at the default value
			// inherit ShapeType, and only when ShapeType is itself set. Example: with ShapeType
			// Oval, a default entry gets Oval, but an entry set to Rectangle stays Rectangle.
			if (entry.bbhe == default(DataLabelShapeType) && ShapeType != default(DataLabelShapeType))
			{
				entry.bbhe = ShapeType;
			}
			entry.WriteElement(node);
		}
		if (StyleWriter != null)
		{
			StyleWriter.WriteReference(node);
		}
		if (GeometryNode != null)
		{
			node.AppendChild(GeometryNode);
		}
		if (SlideWriter != null)
		{
			SlideWriter.atof(node, TextLineFormatCollection.b("", 0), node.NamespaceURI);
		}
		if (TextBodyWriter != null)
		{
			TextBodyWriter.WriteDataLabelPosition(node);
		}
		if (FillWriter != null)
		{
			FillWriter.WriteEnumAttribute(node);
		}
		if (KindFiveWriter != null)
		{
			KindFiveWriter.WriteEnumAttribute(node);
		}
		if (KindOneWriter != null)
		{
			KindOneWriter.WriteEnumAttribute(node);
		}
		if (EffectWriter != null)
		{
			EffectWriter.WriteEnumAttribute(node);
		}
		if (LineWriter != null)
		{
			LineWriter.WriteEnumAttribute(node);
		}
		if (ColorWriter != null)
		{
			ColorWriter.WriteEnumAttribute(node);
		}
		if (ListWriter != null)
		{
			ListWriter.dqs(node);
		}
		if (GroupWriter != null)
		{
			GroupWriter.WriteFlag(node);
		}
		if (OffsetWriter != null)
		{
			OffsetWriter.WriteEnumAttribute(node);
		}
		if (NodeCopier != null)
		{
			NodeCopier.aqcg(node);
		}
		// An existing visibility element is updated with any value of the flag. Missing properties
		// or visibility elements are created only when the flag is enabled, so a disabled flag
		// never adds elements.
		if (ShapeNode != null)
		{
			ElementNode propertiesNode = ShapeNode.dcg(TextLineFormatCollection.b("", 0), ShapeNode.NamespaceURI);
			if (propertiesNode != null)
			{
				ElementNode visibilityNode = propertiesNode.dcg(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0));
				if (visibilityNode != null && VisibilityWriter != null)
				{
					visibilityNode.dcj(TextLineFormatCollection.b("", 0), "", VisibilityWriter.IsEnabled);
				}
				else if (VisibilityWriter != null && VisibilityWriter.IsEnabled)
				{
					ElementNode newVisibilityNode = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), propertiesNode.dcf());
					newVisibilityNode.dcj(TextLineFormatCollection.b("", 0), "", VisibilityWriter.IsEnabled);
					propertiesNode.AppendChild(newVisibilityNode);
				}
			}
			else if (VisibilityWriter != null && VisibilityWriter.IsEnabled)
			{
				propertiesNode = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), ShapeNode.NamespaceURI, ShapeNode.dcf());
				propertiesNode.SetAttribute(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0));
				propertiesNode.SetAttribute(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0));
				ShapeNode.AppendChild(propertiesNode);
				ElementNode visibilityNode = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), propertiesNode.dcf());
				visibilityNode.dcj(TextLineFormatCollection.b("", 0), "", VisibilityWriter.IsEnabled);
				propertiesNode.AppendChild(visibilityNode);
			}
		}
		else if (VisibilityWriter != null && VisibilityWriter.IsEnabled)
		{
			ShapeNode = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), node.NamespaceURI, node.dcf());
			ElementNode propertiesNode = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), ShapeNode.NamespaceURI, ShapeNode.dcf());
			propertiesNode.SetAttribute(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0));
			propertiesNode.SetAttribute(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0));
			ShapeNode.AppendChild(propertiesNode);
			ElementNode visibilityNode = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), propertiesNode.dcf());
			visibilityNode.dcj(TextLineFormatCollection.b("", 0), "", VisibilityWriter.IsEnabled);
			propertiesNode.AppendChild(visibilityNode);
		}
		// ApplyShapeStyle may create ShapeNode through the ref parameter, so the null check and
		// append must come after this call.
		ApplyShapeStyle(ref ShapeNode, ShapeType, node);
		if (ShapeNode != null)
		{
			node.AppendChild(ShapeNode);
		}
		// A root child left with no children is removed from its parent, so an empty group leaves
		// no element in the output.
		if (node.ChildNodes.Count == 0)
		{
			node.ParentNode.RemoveChild(node);
		}
		// Runs after ShapeNode is appended, so these edits land in the output. Any existing child
		// of this name is removed, ChildNodeCopier writes into the properties node, and the
		// written child is replaced by a renamed copy with the same inner XML, reversing the
		// rename done in ReadShapes.
		if (VisibilityWriter != null && VisibilityWriter.IsEnabled && ChildNodeCopier != null)
		{
			ElementNode propertiesNode = ShapeNode.dcg(TextLineFormatCollection.b("", 0), ShapeNode.NamespaceURI);
			ElementNode oldNode = propertiesNode.dcg(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0));
			if (oldNode != null)
			{
				propertiesNode.RemoveChild(oldNode);
			}
			ChildNodeCopier.aqcg(propertiesNode);
			ElementNode sourceNode = propertiesNode.dcg(TextLineFormatCollection.b("", 0), propertiesNode.NamespaceURI);
			ElementNode copyNode = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), sourceNode.dcf());
			copyNode.InnerXml = sourceNode.InnerXml;
			propertiesNode.RemoveChild(sourceNode);
			propertiesNode.AppendChild(copyNode);
		}
	}

	/// <summary>
	/// Builds a fresh style subtree and puts it first in node with PrependChild. The shape type
	/// string goes into an attribute of the nested element, so a type FormatShapeType does not map
	/// is written as an empty string.
	/// </summary>
	internal static void AppendShapeStyle(ElementNode node, DataLabelShapeType shapeType)
	{
		ElementNode nodeExt = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), node.dcf());
		nodeExt.SetAttribute(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0));
		node.PrependChild(nodeExt);

		ElementNode nodeDatalabelsShapeType = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), nodeExt.dcf());
		string value = FormatShapeType(shapeType);
		nodeDatalabelsShapeType.SetAttribute(TextLineFormatCollection.b("", 0), value);
		nodeExt.AppendChild(nodeDatalabelsShapeType);

		ElementNode nodeShow = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), nodeDatalabelsShapeType.dcf());
		nodeDatalabelsShapeType.AppendChild(nodeShow);

		ElementNode nodeOWConfigValue = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), nodeExt.dcf());
		ElementNode nodefOWConfig = new ElementNode(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), nodeExt.dcf());
		nodeExt.AppendChild(nodeOWConfigValue);
		nodefOWConfig.AppendChild(nodeOWConfigValue);
		nodeExt.AppendChild(nodefOWConfig);
	}

	/// <summary>
	/// When shapeType is set there are four cases: with no shape node, it creates shape and
	/// properties nodes plus a style subtree; with no properties node, it creates that; with no
	/// style node, it adds a style subtree; otherwise it only updates the value attribute. When
	/// shapeType is the default, an existing style node is removed, so clearing the type drops it
	/// from the output.
	/// </summary>
	internal static void ApplyShapeStyle(ref ElementNode shapeNode, DataLabelShapeType shapeType, ElementNode parent)
	{
		if (shapeType != default(DataLabelShapeType))
		{
			ElementNode propertiesNode;
			if (shapeNode == null)
			{
				// The new shape node takes the parent's namespace, but this method only assigns
				// the ref; appending it is left to the caller.
				shapeNode = new ElementNode(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15), parent.NamespaceURI, parent.dcf());
				propertiesNode = new ElementNode(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15), shapeNode.NamespaceURI, shapeNode.dcf());
				propertiesNode.SetAttribute(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
				propertiesNode.SetAttribute(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
				shapeNode.AppendChild(propertiesNode);
				AppendShapeStyle(propertiesNode, shapeType);
				return;
			}
			propertiesNode = shapeNode.dcg(TextLineFormatCollection.b("", 15), shapeNode.NamespaceURI);
			if (propertiesNode == null)
			{
				propertiesNode = new ElementNode(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15), shapeNode.NamespaceURI, shapeNode.dcf());
				propertiesNode.SetAttribute(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
				propertiesNode.SetAttribute(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
				shapeNode.AppendChild(propertiesNode);
				AppendShapeStyle(propertiesNode, shapeType);
				return;
			}
			ElementNode styleNode = propertiesNode.dcg(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
			if (styleNode == null)
			{
				AppendShapeStyle(propertiesNode, shapeType);
				return;
			}
			ElementNode styleValueNode = styleNode.dcg(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
			// A style node without its value element is left unchanged, so the new type is not
			// written in that case.
			if (styleValueNode != null)
			{
				string value = FormatShapeType(shapeType);
				styleValueNode.SetAttribute(TextLineFormatCollection.b("", 15), value);
			}
		}
		else if (shapeNode != null)
		{
			ElementNode propertiesNode = shapeNode.dcg(TextLineFormatCollection.b("", 15), shapeNode.NamespaceURI);
			if (propertiesNode != null)
			{
				ElementNode styleNode = propertiesNode.dcg(TextLineFormatCollection.b("", 15), TextLineFormatCollection.b("", 15));
				if (styleNode != null)
				{
					propertiesNode.RemoveChild(styleNode);
				}
			}
		}
	}

	/// <summary>
	/// Maps an attribute string to DataLabelShapeType through a shared table of indexes 0 to 13;
	/// null or an unknown string returns None.
	/// </summary>
	internal static DataLabelShapeType ParseShapeType(string val)
	{
		DataLabelShapeType dslt = DataLabelShapeType.None;
		if (val == null)
			return dslt;
		// The table is built on first use and stored in LookupTables.bdia. Dictionary.Add throws
		// on a duplicate key, so all fourteen keys must be distinct.
		if (LookupTables.bdia == null)
		{
			Dictionary<string, int> layoutDictionary = new Dictionary<string, int>(14);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 0);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 1);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 2);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 3);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 4);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 5);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 6);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 7);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 8);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 9);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 10);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 11);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 12);
			layoutDictionary.Add(TextLineFormatCollection.b("", 15), 13);
			LookupTables.bdia = layoutDictionary;
		}
		int texT_SHAPE_TYPE;
		if (LookupTables.bdia.TryGetValue(val, out texT_SHAPE_TYPE))
		{
			// Each index selects one enum member. For example, a string stored with index 2 yields
			// Oval, and one stored with 13 yields AccentCallout2.
			switch (texT_SHAPE_TYPE)
			{
				case 0: dslt = DataLabelShapeType.Rectangle; break;
				case 1: dslt = DataLabelShapeType.RoundedRectangle; break;
				case 2: dslt = DataLabelShapeType.Oval; break;
				case 3: dslt = DataLabelShapeType.RightArrowCallout; break;
				case 4: dslt = DataLabelShapeType.DownArrowCallout; break;
				case 5: dslt = DataLabelShapeType.LeftArrowCallout; break;
				case 6: dslt = DataLabelShapeType.UpArrowCallout; break;
				case 7: dslt = DataLabelShapeType.RectangularCallout; break;
				case 8: dslt = DataLabelShapeType.RoundedRectangularCallout; break;
				case 9: dslt = DataLabelShapeType.OvalCallout; break;
				case 10: dslt = DataLabelShapeType.LineCallout1; break;
				case 11: dslt = DataLabelShapeType.LineCallout2; break;
				case 12: dslt = DataLabelShapeType.AccentCallout1; break;
				case 13: dslt = DataLabelShapeType.AccentCallout2; break;
			}
		}
		return dslt;
	}

	/// <summary>
	/// Gives the string for each of the fourteen shape members; any other value, including None,
	/// returns the empty string, and callers write that as it is.
	/// </summary>
	internal static string FormatShapeType(DataLabelShapeType val)
	{
		string dslt = "";
		switch (val)
		{
			case DataLabelShapeType.RoundedRectangularCallout: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.LeftArrowCallout: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.LineCallout1: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.RectangularCallout: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.AccentCallout1: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.DownArrowCallout: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.UpArrowCallout: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.Oval: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.OvalCallout: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.LineCallout2: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.RoundedRectangle: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.Rectangle: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.AccentCallout2: dslt = TextLineFormatCollection.b("", 1); break;
			case DataLabelShapeType.RightArrowCallout: dslt = TextLineFormatCollection.b("", 1); break;
		}
		return dslt;
	}

	/// <summary>
	/// Counts the entries filled by ReadShapes or Add.
	/// </summary>
	public int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	/// <summary>
	/// An index outside 0 to Count minus 1 throws ArgumentOutOfRangeException, as ArrayList does.
	/// The cast relies on every stored item being a SlideXmlHandler.
	/// </summary>
	public SlideXmlHandler this[int index]
	{
		get
		{
			return (SlideXmlHandler)this.items[index];
		}
	}

	/// <summary>
	/// Returns the zero-based position of the new entry, as given by ArrayList.Add.
	/// </summary>
	internal int Add(SlideXmlHandler value)
	{
		return this.items.Add(value);
	}

	/// <summary>
	/// Enumerates the live list in insertion order, which is the order WriteShapes writes entries;
	/// changing the list during enumeration makes ArrayList's enumerator throw.
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	/// <summary>
	/// Untyped storage; ReadShapes and Add, the only paths that insert, add only SlideXmlHandler
	/// objects.
	/// </summary>
	private System.Collections.ArrayList items = (new System.Collections.ArrayList());
}
