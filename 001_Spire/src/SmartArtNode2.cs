/*
 * Holds one node's id, type, style and label references, along with two counts, and loads them
 * from an element node's attributes or saves them back to one. A node is built either from an
 * element, through Read, or from a type. ResolveStyle and ResolveLabel then take ids from NodeData
 * objects and count how many other nodes in a shared collection have the same type and id, storing
 * those counts in Rank and Level. SetCategory, SetKind and SetTitle fill the remaining text fields
 * directly.
 */
using System;
using Spire.Presentation.Collections;

internal partial class SmartArtNode2
{
	internal string StyleId;
	internal int Rank;
	internal string Uid;
	internal string Category;
	internal string Title;
	internal string Kind;
	internal string Label;
	internal int Level;
	internal ReflectionKind Colors;
	/// <summary>
	/// Label2, Colors2 and StyleId2 are read-only mirrors of their fields, used when this node
	/// compares itself with others in the Resolve methods.
	/// </summary>
	internal string Label2
	{
		get
		{
			return Label;
		}
	}
	internal ReflectionKind Colors2
	{
		get
		{
			return Colors;
		}
	}

	internal string StyleId2
	{
		get
		{
			return StyleId;
		}
	}

	/// <summary>
	/// Starts from empty strings and the b(13434, …) value, then overwrites the fields from the
	/// element's attributes when one is given. With a null element, Colors keeps the enum's default
	/// value.
	/// </summary>
	internal SmartArtNode2(ElementNode element)
	{
		int count = 0;
		this.StyleId = "";
		this.Uid = "";
		this.Category = Spire.Presentation.Collections.TextLineFormatCollection.b(13434,count);
		this.Title = "";
		this.Kind = Spire.Presentation.Collections.TextLineFormatCollection.b(13434,count);
		this.Label = "";
		if (element != null)
		{
			this.Read(element);
		}
	}

	/// <summary>
	/// Chains to the named constructor with an empty name, then replaces Uid with an uppercase new
	/// GUID placed between two b strings, so each call produces a different id.
	/// </summary>
	internal SmartArtNode2(ReflectionKind type) : this(type, string.Empty)
	{
		int count = 14;
		this.Uid = Spire.Presentation.Collections.TextLineFormatCollection.b(19065, count) + Guid.NewGuid().ToString().ToUpper() + Spire.Presentation.Collections.TextLineFormatCollection.b(12979, count);
	}

	/// <summary>
	/// Several fields are assigned twice. The end result is Uid = name, Colors = type, empty Title,
	/// StyleId and Label, and the b(34889, …) value for both Category and Kind.
	/// </summary>
	internal SmartArtNode2(ReflectionKind type, string name)
	{
		int count = 10;
		this.StyleId = "";
		this.Uid = "";
		this.Category = Spire.Presentation.Collections.TextLineFormatCollection.b(34889,count);
		this.Title = "";
		this.Kind = Spire.Presentation.Collections.TextLineFormatCollection.b(13434,count);
		this.Label = "";
		this.Uid = name;
		this.Colors = type;
		this.Title = string.Empty;
		this.StyleId = string.Empty;
		this.Label = string.Empty;
		this.Category = Spire.Presentation.Collections.TextLineFormatCollection.b(34889,count);
		this.Kind = Spire.Presentation.Collections.TextLineFormatCollection.b(34889,count);
	}

	/// <summary>
	/// Takes StyleId from layoutNodes, then sets Rank to the number of other nodes in stack with
	/// the same Colors and StyleId. For example, this node plus two others of its type, one of
	/// which shares its id, gives Rank 1. A null layoutNodes throws before anything changes, and
	/// the foreach casts every item in stack to SmartArtNode2.
	/// </summary>
	internal void ResolveStyle(NodeData layoutNodes, ConnectorCollection stack)
	{
		int num = 1;
		if (layoutNodes != null)
		{
			this.StyleId = layoutNodes.GetId();
			int num2 = 0;
			foreach (SmartArtNode2 current in stack)
			{
				if (current != this)
				{
					if (current.Colors2 == this.Colors)
					{
						if (current.StyleId2 == this.StyleId)
						{
							num2++;
						}
					}
				}
			}
			this.Rank = num2;
			return;
		}
		throw new ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.b(13434,num));
	}

	/// <summary>
	/// Uses the same counting as ResolveStyle, but compares Label and stores the count in Level.
	/// </summary>
	internal void ResolveLabel(NodeData classNodes, ConnectorCollection stack)
	{
		int count = 12;
		if (classNodes != null)
		{
			this.Label = classNodes.GetId();
			int num = 0;
			foreach (SmartArtNode2 current in stack)
			{
				if (current != this)
				{
					if (current.Colors2 == this.Colors)
					{
						if (current.Label2 == this.Label)
						{
							num++;
						}
					}
				}
			}
			this.Level = num;
			return;
		}
		throw new ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.b(13434, count));
	}

	/// <summary>
	/// SetCategory, SetKind and SetTitle each throw ArgumentNullException on null and leave the
	/// field unchanged.
	/// </summary>
	internal void SetCategory(NodeData textElementNodes)
	{
		int count = 4;
		if (textElementNodes != null)
		{
			this.Category = textElementNodes.GetId();
			return;
		}
		throw new ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.b(13434,count));
	}

	internal void SetKind(NodeData layoutNodes)
	{
		int count = 10;
		if (layoutNodes != null)
		{
			this.Kind = layoutNodes.GetId();
			return;
		}
		throw new ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.b(13434, count));
	}

	internal void SetTitle(string layoutName)
	{
		int count = 14;
		if (layoutName == null)
		{
			throw new ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.b(13434, count));
		}
		this.Title = layoutName;
	}

	/// <summary>
	/// Reads the ids and counts, falling back to 0 for numbers and to fixed arguments for text.
	/// </summary>
	internal void Read(ElementNode xmlReader)
	{
		string text;
		int count = 3;
		this.StyleId = xmlReader.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b(21575, count));
		this.Rank = xmlReader.AttributeValue(TextLineFormatCollection.b(20631, count), "", 0);
		this.Uid = xmlReader.GetAttribute(TextLineFormatCollection.b(14785, count));
		this.Category = xmlReader.AttributeValue(TextLineFormatCollection.b(13000, count), "", TextLineFormatCollection.b(13434, count));
		this.Title = xmlReader.AttributeValue(TextLineFormatCollection.b(13000, count), "", "");
		this.Kind = xmlReader.AttributeValue(TextLineFormatCollection.b(13000, count), "", TextLineFormatCollection.b(13434, count));
		this.Label = xmlReader.GetAttribute(TextLineFormatCollection.b(21575, count));
		this.Level = xmlReader.AttributeValue(TextLineFormatCollection.b(20631, count), "", 0);
		// The fallback for a missing type attribute is the same b(13484, …) value that maps to pt,
		// so an absent attribute yields pt. A value that matches none of the four leaves Colors
		// unchanged.
		if ((text = xmlReader.AttributeValue(TextLineFormatCollection.b(13000, count), "", TextLineFormatCollection.b(13484, count))) != null)
		{
			if (text == Spire.Presentation.Collections.TextLineFormatCollection.b(12428, count))
			{
				this.Colors = ReflectionKind.presNode;
				return;
			}
			if (text == Spire.Presentation.Collections.TextLineFormatCollection.b(12419, count))
			{
				this.Colors = ReflectionKind.parTrans;
				return;
			}
			if (text == Spire.Presentation.Collections.TextLineFormatCollection.b(13484, count))
			{
				this.Colors = ReflectionKind.pt;
				return;
			}
			if (text == Spire.Presentation.Collections.TextLineFormatCollection.b(19811, count))
			{
				this.Colors = ReflectionKind.sibTrans;
			}
		}
	}

	/// <summary>
	/// Writes Uid first, then the type attribute, then the label, style, counts and text fields.
	/// </summary>
	internal void Write(ElementNode xmlWriter)
	{
		int count = 14;
		xmlWriter.SetAttribute(TextLineFormatCollection.b(21575, count), this.Uid);

		// Only the four listed kinds write a type attribute; any other Colors value writes none.
		switch (Colors)
		{
			case ReflectionKind.pt:
				xmlWriter.AttributeValue(TextLineFormatCollection.b(13000, count), "", TextLineFormatCollection.b(13484, count), TextLineFormatCollection.b(13484, count));
				break;
			case ReflectionKind.presNode:
				xmlWriter.AttributeValue(TextLineFormatCollection.b(13000, count), "", TextLineFormatCollection.b(12428, count), TextLineFormatCollection.b(13484, count));
				break;
			case ReflectionKind.parTrans:
				xmlWriter.AttributeValue(TextLineFormatCollection.b(13000, count), "", Spire.Presentation.Collections.TextLineFormatCollection.b(12419,count), Spire.Presentation.Collections.TextLineFormatCollection.b(13484,count));
				break;
			case ReflectionKind.sibTrans:
				xmlWriter.AttributeValue(TextLineFormatCollection.b(13000, count), "", TextLineFormatCollection.b(19811,count), TextLineFormatCollection.b(13484, count));
				break;
		}

		xmlWriter.SetAttribute(TextLineFormatCollection.b(21575, count), this.Label);
		xmlWriter.SetAttribute(TextLineFormatCollection.b(20640, count), this.StyleId);
		xmlWriter.WriteAttribute(TextLineFormatCollection.b(20631, count), "", this.Level);
		xmlWriter.WriteAttribute(TextLineFormatCollection.b(20631, count), "", this.Rank);
		xmlWriter.AttributeValue(TextLineFormatCollection.b(20645, count), "", this.Category, TextLineFormatCollection.b(13434, count));
		xmlWriter.AttributeValue(TextLineFormatCollection.b(20663, count), "", this.Kind, TextLineFormatCollection.b(13434, count));
		xmlWriter.AttributeValue(TextLineFormatCollection.b(14785, count), "", this.Title, "");
	}
}
